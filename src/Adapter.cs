/*
 * Bridges game code and the native Android layer as a persistent singleton component. Outgoing
 * calls go through send overloads that turn a MESSAGE into its int value and pass it, with any
 * payload, to AndroidManager; two types are dropped or handled locally first. Incoming calls
 * arrive as one string, are split on '|' into an int type and a payload, and a switch on the type
 * updates GameManager, PlayerInfo or the running Game. gamestart decodes both players' profile
 * blobs, sets up a multiplayer match and loads the game scene.
 */
using UnityEngine;

public class Adapter : MonoBehaviour {

	private AndroidManager _manager;
	private static Adapter _instance = null;
	/// <summary>
	/// Reuses an Adapter already in the scene, else creates one on a new GameObject; AddComponent
	/// runs Awake on that active object at once, so _manager exists before the first send.
	/// </summary>
	public static Adapter Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(Adapter)) as Adapter;
			}
			if (_instance == null) {
				GameObject go = new GameObject("Adapter");
				_instance = go.AddComponent<Adapter>();
			}

			return _instance;
		}
	}

	void Awake() {
		// Keeps this object, and with it the receive entry points, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		createManager();
	}

	/// <summary>
	/// 시스템 객체 생성.
	/// </summary>
	private void createManager() {
		_manager = new AndroidManager();
	}

	// No parameter request
	public void send(MESSAGE type) {
		// An interstitial request is dropped while PlayerInfo.reviewVisibleCount equals 2.
		if (type == MESSAGE.SHOW_ADMOB_INTER) {
			if (PlayerInfo.Instance.reviewVisibleCount == 2) {
				return;
			}
		}
		send ((int)type);
	}
	void send(int type) {
		_manager.send (type);
	}

	// One parameter request
	public void send(MESSAGE type, int data) {
		send ((int)type, data);
	}
	void send(int type, int data) {
		_manager.send (type, data);
	}
	public void send(MESSAGE type, string data) {
		// Screen names are logged on the C# side, and this type never reaches AndroidManager.
		if (type == MESSAGE.ANALYTICS_SCREEN) {
			GoogleAnalyticsV4.getInstance().LogScreen(data);

			return;
		}

		send ((int)type, data);
	}
	void send(int type, string data) {
		_manager.send (type, data);
	}
	public void send(MESSAGE type, string strData, int intData) {
		send ((int)type, strData, intData);
	}
	void send(int type, string strData, int intData) {
		_manager.send (type, strData, intData);
	}
	public void send (MESSAGE type, byte[] data) {
		send ((int)type, data);
	}
	void send (int type, byte[] data) {
		_manager.send (type, data);
	}
	public void send (MESSAGE type, int data, byte[] byteArray) {
		send ((int)type, data, byteArray);
	}
	void send (int type, int data, byte[] byteArray) {
		_manager.send (type, data, byteArray);
	}

	// Three parameter request
	public void send (MESSAGE type, string strData0, string strData1, string strData2) {
		send ((int)type, strData0, strData1, strData2);
	}
	void send (int type, string strData0, string strData1, string strData2) {
		_manager.send (type, strData0, strData1, strData2);
	}

	// Receiving Methods.

	// No parameter response.
	public void receive(string data) {
		// The whole string is the message type; a non-numeric string makes int.Parse throw.
		int type = int.Parse (data);

		receive (type);
	}
	public void receive(int type) {
		switch (type) {
		case (int)MESSAGE.SIGNIN_OK :
			GameManager.Instance.isSignin = true;
			break;
		case (int)MESSAGE.SIGNOUT_OK :
			GameManager.Instance.isSignin = false;
			break;
		case (int)MESSAGE.START_COMPUTER :
			GameManager.Instance.isComputer = true;
			break;
		case (int)MESSAGE.REQUEST_MYINFO :
			// Answers the native side with the 12-byte profile built by GameManager.myMultiInfo,
			// the same layout gamestart decodes.
			send (MESSAGE.SEND_MYINFO, GameManager.Instance.myMultiInfo);
			break;
		case (int)MESSAGE.GVELROVO_TOUCH_RESTORE :
			GameManager.Instance.isNeedTouchRestore = true;
			break;
		case (int)MESSAGE.REWARD_READY :
			GameManager.Instance.isRewardAdReady = true;
			break;
		case (int)MESSAGE.REQUEST_REWARD :
			PlayerInfo.Instance.Diamond = PlayerInfo.Instance.Diamond + 2;
			break;
		default :
			break;
		}
	}

	// One Int parameter response
	public void receiveInt(string receiveData) {
		// Expects "type|value", e.g. "3|40" gives type 3 and value 40; extra fields are ignored
		// and a missing value throws.
		string[] datas = receiveData.Split ('|');

		int type = int.Parse (datas [0]);
		int data = int.Parse (datas [1]);

		receiveInt (type, data);
	}
	public void receiveInt(int type, int data) {
		switch (type) {
		case (int)MESSAGE.RESTORE_INAPP_COUNT :
			GameManager.Instance.rewardInappPurchase (data); 
			break;
		case (int)MESSAGE.RESTORE_RUBY :
			// Negative counts are ignored, so this case can only add diamonds.
			if (data >= 0)
				PlayerInfo.Instance.Diamond = PlayerInfo.Instance.Diamond + data;
			break;
		case (int)MESSAGE.UPDATE_DELAY_TIME :
			GameManager.Instance.pingDelayTime = data;
			break;
		default :
			break;
		}
	}

	// One String parameter response
	public void receiveString(string receiveData) {
		string[] datas = receiveData.Split ('|');

		int type = int.Parse (datas [0]);
		string data = datas [1];

		// Fields after the type are joined back with '|', so a payload may hold pipes: "5|a|b"
		// gives type 5 and data "a|b", which setInappPrice splits again.
		for (int i = 2; i < datas.Length; i++) {
			data = string.Format ("{0}|{1}", data, datas [i]);
		}

		receiveString (type, data);
	}
	public void receiveString(int type, string data) {
		switch (type) {
			case (int)MESSAGE.RECEIVE_ENEMYNAME :
				GameManager.Instance.enemyName = data;
				break;
			case (int)MESSAGE.RECEIVE_MYNAME :
				GameManager.Instance.myName = data;
				break;
			case (int)MESSAGE.RECEIVE_INAPP_PRICE :
				GameManager.Instance.setInappPrice (data);
				break;
			case (int)MESSAGE.RESTORE_PROFILE :
				// The flag is raised before parsing, and saveCloudForce runs only after jsonParse
				// has loaded the cloud data.
				GameManager.Instance.isCloudSaveAble = true;
				PlayerInfo.Instance.jsonParse (data);
				PlayerInfo.Instance.saveCloudForce (); // save cloud when complete loading cloud data.
				break;
			case (int)MESSAGE.TOAST :
				// Known status keywords are replaced by localized text and sent back as a TOAST;
				// any other text is dropped.
				if(data.Equals("USER_CANCEL")) {
					send(MESSAGE.TOAST, XmlLocalization.GetValue(30));
				} else if (data.Equals("CONNECT_FAIL")) {
					send(MESSAGE.TOAST, XmlLocalization.GetValue(31));
				} else if (data.Equals("CONNECTED")) {
					send(MESSAGE.TOAST, XmlLocalization.GetValue(32));
				} else if (data.Equals("WAIT_RESPONSE")) {
					send(MESSAGE.TOAST, XmlLocalization.GetValue(34));
				}
				break;
			default :
				break;
		}
	}

	public void receiveByteArray(string data) {
		// Expects the type followed by decimal byte values, e.g. "7|1|200" gives type 7 and bytes
		// {1, 200}; a value above 255 makes byte.Parse throw.
		string[] datas = data.Split ('|');
		byte[] byteArray = new byte[datas.Length - 1];
		for(int i=0; i<byteArray.Length; i++) {
			byteArray[i] = byte.Parse(datas[i + 1]);
		}

		receiveByteArray (int.Parse(datas[0]), byteArray);
	}
	public void receiveByteArray(int type, byte[] data) {
		switch (type) {
			case (int)MESSAGE.RECEIVE_READY_FOR_START :
				GameManager.Instance.isReadyForStart = true;
				break;
			case (int)MESSAGE.RECEIVE_MULTI_DATA :
				GameManager.Instance.multiData.Enqueue (data);
				break;
			case (int)MESSAGE.MULTI_MESSAGE :
				// Only the first payload byte is queued; the cases that read data[0] throw on an
				// empty payload.
				GameManager.Instance._multiMessage.Enqueue (data [0]);
				break;
			case (int)MESSAGE.RECEIVE_BALL_TYPE :
				GameManager.Instance.enemyBallType = data[0];
				break;
			case (int)MESSAGE.RECEIVE_ENEMY_ITEM :
				// Enemy items apply only while currentPlayer is PLAYER_MULTI and the ball is
				// stopped; otherwise the message is dropped.
				if (Game.Instance != null && Game.Instance.currentPlayer == Def.PLAYER_MULTI && Game.Instance._ball.ballStatus == MoveBall.BallStatus.STOP) {
					Def.ITEM_TYPE itemType = (Def.ITEM_TYPE)data[0];

					if (itemType == Def.ITEM_TYPE.SIZE_UP) {
						Game.Instance.item_SizeUp (true);
					} else if (itemType == Def.ITEM_TYPE.NO_GUTTER) {
						Game.Instance.item_gutterBlocker (true);
					} else if (itemType == Def.ITEM_TYPE.BONUS_PIN) {
						Game.Instance.item_randomBonusPin (true);
					} else if (itemType == Def.ITEM_TYPE.TWIN_BALL) {
						Game.Instance.item_twinBall (true);
					} else {
						Game.Instance.item_ghostBall (true);
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Expects "flag|mine|enemy", where flag 1 means the local player starts and each blob is
	/// comma-separated decimal bytes in the myMultiInfo layout.
	/// </summary>
	public void gamestart(string receiveData) {
		string[] datas = receiveData.Split ('|');

		bool isMy = int.Parse (datas [0]) == 1;

		string[] myByteTexts = datas [1].Split (',');
		byte[] myData = new byte[myByteTexts.Length];
		for (int i = 0; i < myData.Length; i++) {
			myData [i] = byte.Parse (myByteTexts [i]);
		}

		string[] enemyByteTexts = datas [2].Split (',');

		byte[] enemyData = new byte[enemyByteTexts.Length];
		for (int i = 0; i < enemyData.Length; i++) {
			enemyData [i] = byte.Parse (enemyByteTexts [i]);
		}

		// Two zero bytes mark an unknown country; otherwise the first two bytes decode as UTF-8
		// text.
		if (enemyData [0] == 0 && enemyData [1] == 0) {
			GameManager.Instance.enemyNational = "none";
		} else {
			char[] chars = System.Text.Encoding.UTF8.GetChars (enemyData, 0, 2);
			GameManager.Instance.enemyNational = new string (chars);
		}

		// Win and play counts are read with BitConverter, the same way myMultiInfo wrote them.
		GameManager.Instance.enemyWin = System.BitConverter.ToInt32 (enemyData, 2);
		GameManager.Instance.enemyTotalPlay = System.BitConverter.ToInt32 (enemyData, 6);

		int ballInfo = enemyData [10];
		// Clamps the ball index to the last product, e.g. 12 becomes 9 with ten products.
		if (ballInfo >= Def.BALL_PRODUCT_COUNT)
			ballInfo = Def.BALL_PRODUCT_COUNT - 1;
		GameManager.Instance.enemyBallType = ballInfo;

		// The background byte comes from the blob of whichever side starts; 5 or more falls back
		// to 0, matching the 0 to 4 range myMultiInfo draws.
		int bgInfo = isMy ? myData [11] : enemyData [11];
		if (bgInfo >= 5)
			bgInfo = 0;
		GameManager.Instance.multiBGInfo = bgInfo;

		GameManager.Instance.startPlayer = isMy ? Def.PLAYER_1 : Def.PLAYER_MULTI;
		GameManager.Instance.isBonusStage = false;
		GameManager.Instance.isComputer = false;
		GameManager.Instance.gameMode = GameManager.GameModeType.MULTI;

		UIManager.Instance.changeScene ("GameScene");
	}

	/// <summary>
	/// These getters pass straight through to AndroidManager, which supplies defaults when the
	/// native side returns nothing.
	/// </summary>
	public string getNationalCode() {
		return _manager.getNationalCode ();
	}

	public string getLanguageCode() {
		return _manager.getLanguageCode ();
	}

	public string getUUID() {
		return _manager.getUUID ();
	}

	public string getVersionName() {
		return _manager.getVersionName ();
	}
}
