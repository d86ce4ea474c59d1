/*
 * Thin static wrappers that convert JSON text to LitJson JsonData trees and back.
 */
using LitJson;
using UnityEngine;

public class JSONParser
{
	public JSONParser()
	{
	}

	public static string Write(JsonData data)
	{
		return data.ToString();
	}

	public static JsonData Read(string strJson)
	{
		return JsonMapper.ToObject(strJson);
	}
}
