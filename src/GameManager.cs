/*
 * Keeps session state shared across scenes in a lazily created, persistent singleton: game mode,
 * stage score and reward thresholds, sign-in, opponent profile, multiplayer queues and in-app
 * prices. Adapter writes most of it as native messages arrive, and game code reads it. Several
 * setters have side effects: isSignin triggers achievement, leaderboard and saved-game calls,
 * enemyBallType raises enemyBallChange, and myLanguage selects the localization language. Country,
 * language and version come from the native side on first read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public struct PIN_INFO {
		public float  _delayTime;
		public bool   _isKinematic;

		public PIN_INFO(float delayTime, bool isKinematic) {
			_delayTime = delayTime;
			_isKinematic = isKinematic;
		}
	}
	
	private static GameManager _instance = null;
	/// <summary>
	/// Never searches the scene: the first access creates a new object and marks it persistent.
	/// </summary>
	public static GameManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("GameManager");
				_instance = go.AddComponent<GameManager> ();
				DontDestroyOnLoad (go);
			}
			
			return _instance;
		}
	}

	public enum GameModeType {
		STAGE		= 0,
		OFFLINE		= 1,
		MULTI		= 2,
		PIN_100		= 3
	}

	public GameModeType gameMode {
		set;
		get;
	}

	/// <summary>
	/// Filled by Adapter.receiveByteArray in arrival order: whole RECEIVE_MULTI_DATA payloads here,
	/// and the first byte of each MULTI_MESSAGE in _multiMessage.
	/// </summary>
	public Queue<byte[]> multiData = new Queue<byte[]> ();

	public Queue<int> _multiMessage = new Queue<int> ();

	public List<Vector3> _sendVector = new List<Vector3> ();
	public List<Vector3> _receiveVector = new List<Vector3> ();

	public PIN_INFO[] _sendPinInfo = new PIN_INFO[10];
	public PIN_INFO[] _receivePinInfo = new PIN_INFO[10];

	/// <summary>
	/// 스테이지 1까지의 점수 별 기준.
	/// </summary>
	public int stageScore1 {
		set;
		get;
	}

	/// <summary>
	/// 스테이지 2까지의 점수 별 기준.
	/// </summary>
	public int stageScore2 {
		set;
		get;
	}

	/// <summary>
	/// 스테이지 3까지의 점수 별 기준.
	/// </summary>
	public int stageScore3 {
		set;
		get;
	}

	/// <summary>
	/// 스테이지 퍼펙트까지의 점수 별 기준.
	/// </summary>
	public int stageScorePerfect {
		set;
		get;
	}

	// Return Stage Reward

	/// <summary>
	/// 스테이지 1까지의 칩 보상.
	/// </summary>
	public int stageReward1 {
		get;
		set;
	}

	/// <summary>
	/// 스테이지 2까지의 칩 보상.
	/// </summary>
	public int stageReward2 {
		get;
		set;
	}

	/// <summary>
	/// 스테이지 3까지의 칩 보상.
	/// </summary>
	public int stageReward3 {
		get;
		set;
	}

	/// <summary>
	/// 스테이지 퍼펙트까지의 칩 보상.
	/// </summary>
	public int stageRewardPerfect {
		get;
		set;
	}

	// Return Bonus Reward

	/// <summary>
	/// 보너스 게임의 칩 보상.
	/// </summary>
	public int bonusRewardChip {
		set;
		get;
	}

	// Return Bonus Reward Type

	/// <summary>
	/// 보너스 게임 핀 1개 이상일 때의 보상.
	/// </summary>
	public RewardType bonusRewardType1 {
		set;
		get;
	}

	/// <summary>
	/// 보너스 게임 핀 3개 이상일 때의 보상.
	/// </summary>
	public RewardType bonusRewardType2 {
		set;
		get;
	}

	/// <summary>
	/// 보너스 게임 핀 5개 이상일 때의 보상.
	/// </summary>
	public RewardType bonusRewardType3 {
		set;
		get;
	}

	/// <summary>
	/// 보너스 게임 핀 9개의 보상.
	/// </summary>
	public RewardType bonusRewardTypePerfect {
		set;
		get;
	}

	public bool isBonusStage { set; get; }

	public int continueCount { set; get; }

	private bool _isSignin;
	public bool isSignin {
		get { return _isSignin; }
		set {
			_isSignin = value;

			// Only signing in triggers the follow-ups; signing out just clears the flag.
			if(_isSignin) {
				PlayerInfo.Instance.checkAchievements();
				PlayerInfo.Instance.submitAllLeaderboards();
				
				Adapter.Instance.send(MESSAGE.LOAD_SAVEDGAME);
			}
		}
	}

	public long bettingPrice { get; set; }
	
	public int isWin { get; set; }

	public bool isComputer { get; set; }

	public int startPlayer { set; get; }

	public delegate void enemyBallEquip(int index);
	public event enemyBallEquip enemyBallChange;

	private int _enemyBallType;

	//benchmark for Multi Mode
	public int enemyBallType {
		set { 
			_enemyBallType = value;
			
			// Fires on every assignment, even when the index is unchanged, including those from
			// gamestart and RECEIVE_BALL_TYPE.
			if (enemyBallChange != null) {
				enemyBallChange (_enemyBallType);
			}
		}
		get {
			return _enemyBallType;
		}
	}

	public int multiBGInfo {
		get;
		set;
	}

	/// <summary>
	/// Builds a fresh 12-byte profile on each read: bytes 0-1 the country code as UTF-8 or zeros
	/// for "none", 2-5 wins and 6-9 total plays as BitConverter Int32 values, 10 the equipped ball,
	/// 11 a background index.
	/// </summary>
	public byte[] myMultiInfo {
		get {
			byte[] data = new byte[12];;

			if(Instance.myNational.Equals("none")) {
				data[0] = 0;
				data[1] = 0;
			} else {
				byte[] nationalBytes = System.Text.Encoding.UTF8.GetBytes(Instance.myNational);
				// Copies exactly two bytes, so the code must encode to at least two bytes or
				// Array.Copy throws.
				System.Array.Copy(nationalBytes, 0, data, 0, 2);
			}

			byte[] countBytes = System.BitConverter.GetBytes(PlayerInfo.Instance.win);
			System.Array.Copy (countBytes, 0, data, 2, 4);

			countBytes = System.BitConverter.GetBytes(PlayerInfo.Instance.totalPlay);
			System.Array.Copy (countBytes, 0, data, 6, 4);

			// ball inpo
			data[10] = (byte)PlayerInfo.Instance.equipBall;

			// Random.Range with int bounds excludes 5, so this is 0 to 4 and can differ between
			// reads.
			int bgInfo = Random.Range(0, 5);

			data[11] = (byte)bgInfo;

			return data;
		}
	}

	public bool isSkipRound { get; set; }

	public bool isReadyForStart { get; set; }

	private string _versionName;
	public string versionName {
		get {
			// Fetched once; an empty result is asked for again on the next read.
			if (string.IsNullOrEmpty(_versionName)) {
				_versionName = Adapter.Instance.getVersionName();
			}
			return _versionName;
		}
	}

	// network information
	private string _myNational;
	public bool isKorVer { 
		get {
			bool isKor = myLanguage.Equals("ko") || myNational.Equals("none") || myNational.Equals("kr");
			return false;
		} 
	}

	public bool isRealKorVer {
		get {
			// True for Korean language, a "kr" country code, or an unknown country.
			return myLanguage.Equals("ko") || myNational.Equals("none") || myNational.Equals("kr");
		}
	}
	
	public string myNational {
		get {
			// Stores the raw native code but returns at most its first two characters, e.g. "abc"
			// reads as "ab"; "none" is kept whole, and the setter stores its value untouched.
			if (string.IsNullOrEmpty(_myNational)) {
				_myNational = Adapter.Instance.getNationalCode ();
			}
			
			if (_myNational.Length > 2 && !_myNational.Equals ("none")) {
				return _myNational.Substring (0, 2);
			} else {
				return _myNational;
			}

		} set {
			_myNational = value;
		}
	}
	
	private string _myLanguage;
	public string myLanguage {
		get {
			if (string.IsNullOrEmpty(_myLanguage)) {
				// Assigns through the setter, so the first read also applies the "en" fallback and
				// sets the localization language.
				myLanguage = Adapter.Instance.getLanguageCode();
			}
			return _myLanguage;
		}
		set {
			_myLanguage = value;

			if (string.IsNullOrEmpty (_myLanguage)) {
				_myLanguage = "en";
			}

			// Only exact matches count; any other code selects English.
			if (_myLanguage.Equals ("ko")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.ko;
			} else if (_myLanguage.Equals ("ja")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.ja;
			} else if (_myLanguage.Equals ("zhs")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.zhs;
			} else if (_myLanguage.Equals ("zht")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.zht;
			} else if (_myLanguage.Equals ("de")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.de;
			} else if (_myLanguage.Equals ("it")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.it;
			} else if (_myLanguage.Equals ("es")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.es;
			} else if (_myLanguage.Equals ("fr")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.fr;
			} else if (_myLanguage.Equals ("id")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.id;
			} else if (_myLanguage.Equals ("pt")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.pt;
			} else if (_myLanguage.Equals ("vi")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.vi;
			} else if (_myLanguage.Equals ("tr")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.tr;
			} else if (_myLanguage.Equals ("th")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.th;
			} else if (_myLanguage.Equals ("ru")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.ru;
			} else if (_myLanguage.Equals ("hi")) {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.hi;
			} else {
				XmlLocalization.Instance.m_GameLanguage = XmlLocalization.Language.en;
			}
		}
	}

	public bool isKorLan {
		get {
			return myLanguage.CompareTo ("ko") == 0;
		}
	}

	private string _enemyNational = "none";
	public string enemyNational {
		get {
			return _enemyNational;
		}
		set { 
			_enemyNational = value;
		}
	}

	private string _myName = "ME";
	public string myName {
		get { return _myName; }
		set { 
			// Null or empty names are ignored, keeping the previous value or the default.
			if (!string.IsNullOrEmpty (value)) {
				_myName = value;
			}
		}
	}

	
	private string _enemyName = "Player"; 
	public string enemyName {
		get { return _enemyName; }
		set {
			if (!string.IsNullOrEmpty (value)) {
				_enemyName = value;
			}
		}
	}

	public int enemyWin {
		get;
		set;
	}

	public int enemyTotalPlay {
		get;
		set;
	}



	// inapp

	private string[] _price = new string[9];
	public void setInappPrice(string price) {
		// Expects nine '|'-separated prices in product index order; any other count replaces every
		// slot with Def.INAPP_PRICE.
		string[] datas = price.Split ('|');

		if (datas.Length == _price.Length) {
			_price = datas;
		} else {
			for (int i = 0; i < _price.Length; i++) {
				_price[i] = Def.INAPP_PRICE;
			}
		}
	}

	public string getInappPrice(int index) {
		// Index must be 0 to 8; an empty slot falls back to Def.INAPP_PRICE.
		if (string.IsNullOrEmpty(_price[index])) {
			return Def.INAPP_PRICE;
		}
		return _price[index];
	}

	public void rewardInappPurchase(int index) {
		// Called for RESTORE_INAPP_COUNT with a product index from Def; an index outside 0 to 8
		// grants nothing.
		switch (index) {
			case Def.INAPP_DIA_3000 :
				PlayerInfo.Instance.Diamond += 15;
				break;
			case Def.INAPP_DIA_5000 :
				PlayerInfo.Instance.Diamond += 26;
				break;
			case Def.INAPP_DIA_10000 :
				PlayerInfo.Instance.Diamond += 55;
				break;
			case Def.INAPP_DIA_30000 :
				PlayerInfo.Instance.Diamond += 173;
				break;
			case Def.INAPP_DIA_50000 :
				PlayerInfo.Instance.Diamond += 300;
				break;
			case Def.INAPP_DIA_100000 :
				PlayerInfo.Instance.Diamond += 625;
				break;
			case Def.INAPP_PACK_10000 :
				PlayerInfo.Instance.Diamond += 20;
				PlayerInfo.Instance.Gold += 40000;
				PlayerInfo.Instance.Item_SizeUp += 2;
				PlayerInfo.Instance.Item_NoGutter += 2;
				PlayerInfo.Instance.Item_BonusPin += 2;
				break;
			case Def.INAPP_PACK_30000 :
				PlayerInfo.Instance.Diamond += 100;
				PlayerInfo.Instance.Gold += 200000;
				break;
			case Def.INAPP_PACK_50000 :
				PlayerInfo.Instance.Item_SizeUp += 10;
				PlayerInfo.Instance.Item_NoGutter += 10;
				PlayerInfo.Instance.Item_BonusPin += 10;
				PlayerInfo.Instance.Item_TwinBall += 15;
				PlayerInfo.Instance.Item_GhostBall += 15;
				break;
		}
	}

	public bool isCheckSpecialPackage {
		get;
		set;
	}

	/// <summary>
	/// Set from UPDATE_DELAY_TIME messages.
	/// </summary>
	public int pingDelayTime { get; set; }

	public bool isYoutubeButton { get; set; }

	public bool isCloudSaveAble { get; set; }

	public bool isNeedTouchRestore { get; set; }

	public bool isRewardAdReady { get; set; }
}
