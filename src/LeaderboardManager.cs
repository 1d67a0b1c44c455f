/*
 * Opening the leaderboard shows its screen and asks MyUtils for the server's "leaderboard" JSON. A
 * reply replaces all rows under holderBars with one bar for each entry of scoresDB. A failed fetch
 * is only logged, so the rows already shown stay.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The daily challenge's leaderboard: its button shows the leaderboard screen with one row a score
/// from the server, best first.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    public GameObject barLeaderBoardPrefab;
    public Transform holderBars;

    /// <summary>
    /// These are the bars on screen, kept so the next reply can destroy them first; otherwise rows
    /// would pile up each time the screen opens.
    /// </summary>
    private List<BarLeaderBoard> listBars = new List<BarLeaderBoard>();

    private void Awake()
    {
        Global.leaderBoardManager = this;
    }

    public void ButtonLeaderboard()
    {
        Global.menusManager.ShowScreen("Screen_Leaderboard");
        // The screen shows before the reply arrives, so the previous rows stay visible until then.
        MyUtils.ReturnJsonFromRestAPI("leaderboard", LeaderboardReceivedOK, LeaderboardReceivedFail);
    }

    void LeaderboardReceivedOK(string strJson)
    {
        LeaderboardJson leaderboardJson = JsonConvert.DeserializeObject<LeaderboardJson>(strJson);

        for (int i = 0; i < listBars.Count; i++)
        {
            Destroy(listBars[i].gameObject);
        }
        listBars.Clear();

        // The server sends the scores best first.
        for (int i = 0; i < leaderboardJson.scoresDB.Length; i++)
        {
            BarLeaderBoard bar = Instantiate(barLeaderBoardPrefab, holderBars).GetComponent<BarLeaderBoard>();
            // The rank is the position plus one, so the third entry shows "3".
            bar.SetData((i + 1).ToString(), leaderboardJson.scoresDB[i].nick, leaderboardJson.scoresDB[i].score);
            listBars.Add(bar);
        }
    }

    void LeaderboardReceivedFail(string error)
    {
        Debug.Log("Get Leaderboard Fail: " + error);
    }
}

public class LeaderboardJson
{
    public string ok;
    public ChallengeScoreJSon[] scoresDB;
}
