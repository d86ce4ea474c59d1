// Stand-in for the cross-promotion ("more games") SDK's MoreManager, which cannot be had here.
// Its MoreScene is not rebuilt: with no more-games page, isMoreViewOk() answers false unless the
// host or a test sets moreViewOk.
public class MoreManager
{
	private static MoreManager _instance = null;

	public static MoreManager Instance {
		get {
			if (_instance == null) {
				_instance = new MoreManager();
			}
			return _instance;
		}
	}

	public bool moreViewOk = false;

	public bool isMoreViewOk()
	{
		return moreViewOk;
	}
}
