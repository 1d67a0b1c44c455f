/*
 * Loads JSON text from StreamingAssets, from the folder in Global.pathChallengesAndroid, or from
 * the REST server at Global.urlServer. It reports the result either through static events or
 * through the caller's success and failure callbacks. The file loaders are coroutines: a path
 * containing "://" is fetched with UnityWebRequest, and any other path is read with
 * File.ReadAllText. Every variant treats an empty result as a failure. The event versions invoke
 * their events directly, so a handler must be subscribed before the call.
 */
using System;
using System.Collections;
using System.IO;
using BestHTTP;
using UnityEngine;
using UnityEngine.Networking;

public static class MyUtils
{
	public delegate void JsonLoadCompleted(string jsonStr);

	public delegate void JsonLoadFail(string error);

	/// <summary>
	/// Raised with the file text by the single-argument StreamingAssets loader. The REST loader
	/// raises OnJsonLoadFromAPIComplete instead.
	/// </summary>
	public static event JsonLoadCompleted OnJsonLoadComplete;

	public static event JsonLoadCompleted OnJsonLoadFromAPIComplete;

	public static event JsonLoadFail OnJsonLoadFail;

	public static event JsonLoadFail OnJsonLoadFromAPIFail;

	public static IEnumerator C_ReturnJsonFromStreamingAssets(string folderAndFilename)
	{
		string filePath = Path.Combine(Application.streamingAssetsPath, folderAndFilename);
		// Only local paths can be checked with File.Exists. URL-style paths skip this check and
		// rely on the web request's error instead.
		if (!filePath.Contains("://") && !File.Exists(filePath))
		{
			MyUtils.OnJsonLoadFail("ERROR: File not exists");
			yield break;
		}
		string dataAsJson;
		if (filePath.Contains("://") || filePath.Contains(":///"))
		{
			Debug.Log("UNITY:" + Environment.NewLine + filePath);
			using (UnityWebRequest www = UnityWebRequest.Get(filePath))
			{
				yield return www.SendWebRequest();
				// A failed request reports its error, not the text of an error page.
				if (www.isNetworkError || www.isHttpError)
				{
					MyUtils.OnJsonLoadFail(www.error);
					yield break;
				}
				dataAsJson = www.downloadHandler.text;
			}
		}
		else
		{
			dataAsJson = File.ReadAllText(filePath);
		}
		// Example: an existing but empty file gives Length 0, so OnJsonLoadFail is raised instead
		// of OnJsonLoadComplete.
		if (dataAsJson.Length > 0)
		{
			MyUtils.OnJsonLoadComplete(dataAsJson);
		}
		else
		{
			MyUtils.OnJsonLoadFail("ERROR: No json data in file");
		}
	}

	/// <summary>
	/// This version has no File.Exists check, so a missing local file throws from File.ReadAllText
	/// instead of reaching callbackFail.
	/// </summary>
	public static IEnumerator C_ReturnJsonFromStreamingAssets(string folderAndFilename, Action<string> callbackOk, Action<string> callbackFail)
	{
		string filePath = Path.Combine(Application.streamingAssetsPath, folderAndFilename);
		Debug.Log(filePath);
		string dataAsJson;
		if (filePath.Contains("://") || filePath.Contains(":///"))
		{
			Debug.Log("UNITY:" + Environment.NewLine + filePath);
			using (UnityWebRequest www = UnityWebRequest.Get(filePath))
			{
				yield return www.SendWebRequest();
				if (www.isNetworkError || www.isHttpError)
				{
					callbackFail(www.error);
					yield break;
				}
				dataAsJson = www.downloadHandler.text;
			}
		}
		else
		{
			dataAsJson = File.ReadAllText(filePath);
		}
		if (dataAsJson.Length > 0)
		{
			callbackOk(dataAsJson);
		}
		else
		{
			callbackFail("ERROR: No json data in file");
		}
	}

	public static IEnumerator C_ReturnJsonFromFolder(string filename, Action<string> callbackOk, Action<string> callbackFail)
	{
		// Follows the same flow as the callback StreamingAssets loader, but is rooted at
		// Global.pathChallengesAndroid. That path must be set first, because Path.Combine throws
		// on null.
		string filePath = Path.Combine(Global.pathChallengesAndroid, filename);
		Debug.Log(filePath);
		string dataAsJson;
		if (filePath.Contains("://") || filePath.Contains(":///"))
		{
			Debug.Log("UNITY:" + Environment.NewLine + filePath);
			using (UnityWebRequest www = UnityWebRequest.Get(filePath))
			{
				yield return www.SendWebRequest();
				if (www.isNetworkError || www.isHttpError)
				{
					callbackFail(www.error);
					yield break;
				}
				dataAsJson = www.downloadHandler.text;
			}
		}
		else
		{
			dataAsJson = File.ReadAllText(filePath);
		}
		if (dataAsJson.Length > 0)
		{
			callbackOk(dataAsJson);
		}
		else
		{
			callbackFail("ERROR: No json data in file");
		}
	}

	public static void ReturnJsonFromRestAPI(string urlCommand)
	{
		// Sends an asynchronous request to Global.urlServer plus urlCommand and raises one of the
		// API events from the response callback. urlCommand is appended as it is, so it must hold
		// any path and query text and form a valid Uri.
		HTTPRequest request = new HTTPRequest(new Uri(Global.urlServer + urlCommand), delegate(HTTPRequest req, HTTPResponse resp)
		{
			string jsonFail = string.Empty;
			// Finished covers any completed response, so a non-success status is reported as a
			// failure with its code, message and body. Other listed states map to fixed messages,
			// and states not listed raise neither event.
			switch (req.State)
			{
			case HTTPRequestStates.Finished:
				if (resp.IsSuccess)
				{
					MyUtils.OnJsonLoadFromAPIComplete(resp.DataAsText);
				}
				else
				{
					jsonFail = $"Request Finished Successfully, but the server sent an error. Status Code: {resp.StatusCode}-{resp.Message} Message: {resp.DataAsText}";
					MyUtils.OnJsonLoadFromAPIFail(jsonFail);
				}
				break;
			case HTTPRequestStates.Error:
				jsonFail = "Request Finished with Error! " + ((req.Exception != null) ? req.Exception.Message : "No Exception");
				MyUtils.OnJsonLoadFromAPIFail(jsonFail);
				break;
			case HTTPRequestStates.Aborted:
				jsonFail = "Request Aborted!";
				MyUtils.OnJsonLoadFromAPIFail(jsonFail);
				break;
			case HTTPRequestStates.ConnectionTimedOut:
				jsonFail = "Connection Timed Out!";
				MyUtils.OnJsonLoadFromAPIFail(jsonFail);
				break;
			case HTTPRequestStates.TimedOut:
				jsonFail = "Processing the request Timed Out!";
				MyUtils.OnJsonLoadFromAPIFail(jsonFail);
				break;
			}
		});
		request.AddHeader("Content-Type", "application/json; charset=utf-8");
		// A request that has not finished within 8 seconds ends in the TimedOut branch above.
		request.Timeout = TimeSpan.FromSeconds(8.0);
		request.Send();
	}

	/// <summary>
	/// Sends the same request as the event version, but delivers results only to the given
	/// callbacks, so concurrent calls do not share handlers.
	/// </summary>
	public static void ReturnJsonFromRestAPI(string urlCommand, Action<string> callbackOk, Action<string> callbackFail)
	{
		HTTPRequest request = new HTTPRequest(new Uri(Global.urlServer + urlCommand), delegate(HTTPRequest req, HTTPResponse resp)
		{
			string jsonFail = string.Empty;
			switch (req.State)
			{
			case HTTPRequestStates.Finished:
				if (resp.IsSuccess)
				{
					callbackOk(resp.DataAsText);
				}
				else
				{
					jsonFail = $"Request Finished Successfully, but the server sent an error. Status Code: {resp.StatusCode}-{resp.Message} Message: {resp.DataAsText}";
					callbackFail(jsonFail);
				}
				break;
			case HTTPRequestStates.Error:
				jsonFail = "Request Finished with Error! " + ((req.Exception != null) ? req.Exception.Message : "No Exception");
				callbackFail(jsonFail);
				break;
			case HTTPRequestStates.Aborted:
				jsonFail = "Request Aborted!";
				callbackFail(jsonFail);
				break;
			case HTTPRequestStates.ConnectionTimedOut:
				jsonFail = "Connection Timed Out!";
				callbackFail(jsonFail);
				break;
			case HTTPRequestStates.TimedOut:
				jsonFail = "Processing the request Timed Out!";
				callbackFail(jsonFail);
				break;
			}
		});
		request.AddHeader("Content-Type", "application/json; charset=utf-8");
		request.Timeout = TimeSpan.FromSeconds(8.0);
		request.Send();
	}
}
