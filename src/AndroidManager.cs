/*
 * Calls into the Android Java layer through Unity's AndroidJavaClass and AndroidJavaObject. The
 * UnityPlayer class and its current activity are looked up on first use and cached, and every send
 * overload invokes the activity's Java send method with the same arguments. The getters ask a
 * plugin singleton for a value and return a fixed default when it gives null or empty text.
 */
using UnityEngine;

public class AndroidManager {

	/// <summary>
	/// 안드로이드 클래스 지정.
	/// </summary>
	private AndroidJavaClass _jc;

	/// <summary>
	/// 안드로이드 객체 지정.
	/// </summary>
	private AndroidJavaObject _jo;

	private AndroidJavaClass jc {
		get {
			if (_jc == null) {
				_jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			}
			
			return _jc;
		}
	}
	
	private AndroidJavaObject jo {
		get {
			if (_jo == null) {
				// Goes through jc, so the first send resolves both the class and the activity.
				_jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			
			return _jo;
		}
	}

	public void send(int type) {
		jo.Call ("send", type);
	}

	public void send(int type, int data) {
		jo.Call ("send", type, data);
	}
	public void send(int type, string data) {
		jo.Call ("send", type, data);
	}
	public void send(int type, string strData, int intData) {
		jo.Call ("send", type, strData, intData);
	}
	public void send(int type, byte[] data) {
		jo.Call ("send", type, data);
	}
	public void send(int type, int data, byte[] byteArray) {
		jo.Call ("send", type, data, byteArray);
	}

	public void send(int type, string strData0, string strData1, string strData2) {
		jo.Call ("send", type, strData0, strData1, strData2);
	}

	public string getNationalCode() {
		string code = "none";
		// Each getter creates and disposes its Java wrappers on every call instead of caching
		// them.
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.velrovo.plugins.Plugins")) {
			using (AndroidJavaObject plugin = pluginClass.CallStatic<AndroidJavaObject>("Instance")) {
				string result = plugin.Call<string>("GetNationalCode");
				if (!string.IsNullOrEmpty(result))
					code = result;
			}
		}

		return code;
	}
	public string getLanguageCode() {
		string lang = "en";
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.velrovo.plugins.Plugins")) {
			using(AndroidJavaObject plugin = pluginClass.CallStatic<AndroidJavaObject>("Instance")) {
				string result = plugin.Call<string>("GetLanguageCode");
				if(!string.IsNullOrEmpty(result))
					lang = result;
			}
		}
		return lang;
	}

	public string getUUID() {
		string id = string.Empty;
		using (AndroidJavaClass rewardClass = new AndroidJavaClass("com.velrovo.plugins.Reward")) {
			// The device id lookup takes the current activity as its argument; an empty string is
			// returned when it yields nothing.
			string result = rewardClass.CallStatic<string>("getDeviceUuid", new object[]{ jo });
			if (!string.IsNullOrEmpty(result)) {
				id = result;
			}
		}
		
		return id;
	}

	public string getVersionName() {
		string ver = "1.0.0";
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.velrovo.plugins.Plugins")) {
			using (AndroidJavaObject plugin = pluginClass.CallStatic<AndroidJavaObject>("Instance")) {
				string result = plugin.Call<string>("getVersionName");
				if(!string.IsNullOrEmpty(result))
					ver = result;
			}
		}
		return ver;
	}
}
