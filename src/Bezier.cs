/*
 * Evaluates a Bézier curve over control points p at parameter mu, weighting each point by its
 * Bernstein polynomial.
 */
using UnityEngine;
 
public class Bezier {
	public static Vector3 GetPosition(Vector3[] p, float mu) {
		return GetPosition (p, p.Length - 1, mu);
	}

	public static Vector3 GetPosition(Vector3[] p, int n, float mu) {
		// Returning the end point here also keeps the divide by (1 - mu) below from reaching zero.
		if (mu >= 1) {
			return p [n];
		}

		int k;
		float blend, muk, nmuk;
		Vector3 b = Vector3.zero;
		muk = 1;
		nmuk = Mathf.Pow (1 - mu, n);
		for (k = 0; k <= n; k++) {
			int nn, kn, nkn;
			
			nn = n;
			kn = k;
			nkn = n - k;
			blend = muk * nmuk;
			
			muk *= mu;
			nmuk /= (1 - mu);
			// Interleaves multiplies and divides to apply the binomial coefficient; for n=2, k=1
			// the start mu*(1-mu) becomes 2*mu*(1-mu).
			while (nn >= 1) {
				blend *= nn;
				nn--;
				if (kn > 1) {
					blend /= kn;
					kn--;
				}
				if (nkn > 1) {
					blend /= nkn;
					nkn--;
				}
			}
			
			b.x += p [k].x * blend;
			b.y += p [k].y * blend;
			b.z += p [k].z * blend;
		}
		
		return b;
	}
}
