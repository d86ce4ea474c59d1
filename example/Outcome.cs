// Host part: the physics outcome of the throw in play, which the engine stand-in has no physics to
// find out: which pins fall, the ball dropping into the gutter, the ball reaching the pit. Each
// returns null when delivered, or a short message saying why not.
using System.Collections.Generic;
using UnityEngine;

public static class Outcome
{
	// The throw whose ball already entered pin areas (PinControl triggers), and those areas.
	private static string _throw;
	private static readonly List<PinControl> _entered = new List<PinControl>();

	/// <summary>
	/// The named pins (numbered as the game's pin bitmask counts them: 1-10, or 1-100 in BonusScene)
	/// are knocked over: the ball enters their rack's area, touches each (Pin times its first hit)
	/// and each lies on its side, so PinControl counts it down. Allowed while the ball rolls and
	/// while the pins settle before the count.
	/// </summary>
	public static string Fall(int[] pinNumbers)
	{
		Game game = Game.Instance;
		if (game == null || (game._ball.ballStatus != MoveBall.BallStatus.MOVE && !Build.Get<bool>(game, "_isOrganizing"))) {
			return "no throw in play";
		}
		List<Pin> pins = new List<Pin>();
		List<PinControl> racks = new List<PinControl>();
		foreach (int number in pinNumbers) {
			Pin pin = null;
			foreach (PinControl rack in Build.Get<PinControl[]>(game, "_pinControls")) {
				int first = Build.Get<int>(rack, "_firstPinNumber");
				Pin[] rackPins = Build.Get<Pin[]>(rack, "_pins");
				if (number >= first && number < first + rackPins.Length) {
					pin = rackPins[number - first];
					racks.Add(rack);
				}
			}
			if (pin == null) {
				return "no pin " + number;
			}
			pins.Add(pin);
		}

		string key = game.GetInstanceID() + "/" + game.currentPlayer + "/" + game.currentFrame + "/" + game.currentRound;
		if (key != _throw) {
			_throw = key;
			_entered.Clear();
		}
		Collider ball = game._ball.GetComponent<Collider>();
		List<int> already = new List<int>();
		for (int i = 0; i < pins.Count; i++) {
			if (!pins[i].gameObject.activeSelf) {
				already.Add(pinNumbers[i]);
				continue;
			}
			if (!_entered.Contains(racks[i])) {
				_entered.Add(racks[i]);
				racks[i].gameObject.SendMessage("OnTriggerEnter", ball);
			}
			pins[i].gameObject.SendMessage("OnCollisionEnter", new Collision { collider = ball });
			game._ball.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = pins[i].GetComponent<Collider>() });
			pins[i].transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			pins[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		return already.Count == 0 ? null : "already down: " + string.Join(" ", already);
	}

	/// <summary>The ball touches the gutter on its side of the lane (MoveBall then rolls it down the gutter).</summary>
	public static string Gutter()
	{
		Game game = Game.Instance;
		if (game == null || game._ball.ballStatus != MoveBall.BallStatus.MOVE) {
			return "no throw in play";
		}
		if (Build.Get<GameObject>(game, "_gutterBlocker").activeSelf) {
			return "the gutter blocker keeps the ball out";
		}
		GameObject gutter = GameObject.Find(game._ball.transform.position.x < 0f ? "GutterLeft" : "GutterRight");
		game._ball.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = gutter.GetComponent<Collider>() });
		return null;
	}

	/// <summary>
	/// The ball reaches the pit and stops. A thrown ball then falls below its finish speed and
	/// MoveBall.FixedUpdate ends the throw (Game.onFinishLine) on the next physics step; a ball led
	/// along a path (the computer's, an opponent's replay) is not watched for speed, so the finish
	/// line is reported for it here.
	/// </summary>
	public static string Pit()
	{
		Game game = Game.Instance;
		if (game == null || game._ball.ballStatus != MoveBall.BallStatus.MOVE) {
			return "no throw in play";
		}
		MoveBall ball = game._ball;
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		ball._twinBall.velocity = Vector3.zero;
		if (Build.Get<bool>(ball, "_isAI") || Build.Get<bool>(ball, "_isReplay")) {
			game.onFinishLine();
		}
		return null;
	}
}
