using System;
using System.IO;
using System.Text;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily challenge's calls to the game's server: downloads its images and level file into
/// Global.pathChallenges, posts a first score and updates it.
/// </summary>
public class BackendManager : MonoBehaviour
{
    private void Awake()
    {
        Global.backend = this;
    }

    public void DownloadFileImage(string name, Image img)
    {
        DownloadFile(name, data =>
        {
            Texture2D texLoaded = new Texture2D(2, 2);
            texLoaded.LoadImage(data);
            img.sprite = Sprite.Create(texLoaded, new Rect(0, 0, texLoaded.width, texLoaded.height), new Vector2(0.5F, 0.5F));
            Global.challengeManager.DailyImageDownloaded();
        });
    }

    public void DownloadFileJson(string name)
    {
        DownloadFile(name, data => Global.challengeManager.DailyJsonDownloaded());
    }

    /// <summary>
    /// A failed download goes on to the menu without the challenge, as a failed challenge fetch does.
    /// </summary>
    void DownloadFile(string name, Action<byte[]> callbackSaved)
    {
        SendRequest(HTTPMethods.Get, "files/" + name, null, resp =>
        {
            File.WriteAllBytes(Global.pathChallenges + name, resp.Data);
            callbackSaved(resp.Data);
        }, Global.challengeManager.DailyChallengeReceivedFail);
    }

    public void PostFirstScore(string json)
    {
        // The reply's "scoreDB" holds the saved entry with its _id.
        SendRequest(HTTPMethods.Post, "score", json, resp => Global.challengeManager.NewScoreRegisterResponseReceived(resp.DataAsText), ScoreFail);
    }

    public void UpdateScore(string json)
    {
        SendRequest(HTTPMethods.Put, "score", json, resp => Debug.Log("Score updated: " + resp.DataAsText), ScoreFail);
    }

    void ScoreFail(string error)
    {
        Debug.Log("Send Score Fail: " + error);
    }

    void SendRequest(HTTPMethods method, string urlCommand, string json, Action<HTTPResponse> callbackOk, Action<string> callbackFail)
    {
        HTTPRequest request = new HTTPRequest(new Uri(Global.urlServer + urlCommand), method, delegate (HTTPRequest req, HTTPResponse resp)
        {
            if (req.State == HTTPRequestStates.Finished && resp.IsSuccess)
            {
                callbackOk(resp);
            }
            else
            {
                callbackFail(urlCommand + ": " + req.State + " " + (resp != null ? resp.StatusCode + " " + resp.DataAsText : req.Exception?.Message));
            }
        });
        request.AddHeader("Content-Type", "application/json; charset=utf-8");
        request.Timeout = TimeSpan.FromSeconds(8.0);
        if (json != null)
        {
            request.RawData = Encoding.UTF8.GetBytes(json);
        }
        request.Send();
    }
}
