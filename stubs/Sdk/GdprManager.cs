// Stand-in for the ad-consent (GDPR) SDK's GdprManager, which cannot be had here.
// A device with no consent form shows no GDPR option: isGDPROptionBtnOn is false unless the
// host or a test sets it.
public class GdprManager
{
	private static GdprManager _instance = null;

	public static GdprManager Instance {
		get {
			if (_instance == null) {
				_instance = new GdprManager();
			}
			return _instance;
		}
	}

	public bool isGDPROptionBtnOn = false;
}
