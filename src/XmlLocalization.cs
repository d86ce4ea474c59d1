using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Game texts by id, read once from Resources/Localization.xml:
/// &lt;texts&gt;&lt;text id="1"&gt;&lt;en&gt;..&lt;/en&gt;&lt;ko&gt;..&lt;/ko&gt;&lt;/text&gt;..&lt;/texts&gt;, one element per
/// language named as in Language. A text missing in the game language falls back to English.
/// </summary>
public class XmlLocalization {

	public enum Language {
		ko, ja, zhs, zht, de, it, es, fr, id, pt, vi, tr, th, ru, hi, en
	}

	private const string FILE_NAME = "Localization";

	private static XmlLocalization _instance = null;
	public static XmlLocalization Instance {
		get {
			if (_instance == null) {
				_instance = new XmlLocalization ();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Set by GameManager.myLanguage from the device language; English until then.
	/// </summary>
	public Language m_GameLanguage = Language.en;

	/// <summary>
	/// id -> language name -> text.
	/// </summary>
	private Dictionary<int, Dictionary<string, string>> _texts = null;

	public static string GetValue(int id) {
		return Instance.getText (id);
	}

	private string getText(int id) {
		if (_texts == null) {
			load ();
		}

		Dictionary<string, string> texts = null;
		if (!_texts.TryGetValue (id, out texts)) {
			Debug.LogWarning (string.Format ("XmlLocalization: no text for id {0}", id));
			return string.Empty;
		}

		string value = null;
		if (texts.TryGetValue (m_GameLanguage.ToString (), out value)) {
			return value;
		}
		if (texts.TryGetValue (Language.en.ToString (), out value)) {
			return value;
		}
		return string.Empty;
	}

	private void load() {
		_texts = new Dictionary<int, Dictionary<string, string>> ();

		TextAsset asset = Resources.Load<TextAsset> (FILE_NAME);
		if (asset == null) {
			Debug.LogError (string.Format ("XmlLocalization: Resources/{0} not found", FILE_NAME));
			return;
		}

		XmlDocument doc = new XmlDocument ();
		// A byte order mark left at the start of the text would stop the parser.
		doc.LoadXml (asset.text.TrimStart ('\uFEFF'));

		foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
			XmlElement text = node as XmlElement;
			if (text == null || text.Name != "text") {
				continue;
			}

			Dictionary<string, string> texts = new Dictionary<string, string> ();
			foreach (XmlNode child in text.ChildNodes) {
				XmlElement language = child as XmlElement;
				// An empty element counts as missing, so it falls back to English.
				if (language != null && !string.IsNullOrEmpty (language.InnerText)) {
					texts[language.Name] = language.InnerText;
				}
			}

			_texts[int.Parse (text.GetAttribute ("id"))] = texts;
		}
	}
}
