/*
 * Debug harness driven by keyboard input: Start subscribes to MyUtils' StreamingAssets JSON events
 * and starts a coroutine loading a level file. Space schedules a delayed log through
 * Global.myTimer, A logs the heap size, and S subscribes to the REST events and requests
 * "connection". Each handler unsubscribes both its success and its fail handler, so each
 * subscription serves one result.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Test : MonoBehaviour {

    static System.Action atx;

	// Use this for initialization
	void Start ()
    {

        // Handlers are attached before the coroutine starts, so a result raised on its first step
        // is still received.
        MyUtils.OnJsonLoadComplete += JsonReceived;
        MyUtils.OnJsonLoadFail += JsonFail;
        StartCoroutine(MyUtils.C_ReturnJsonFromStreamingAssets("Levels/disney/alien.js"));

    }
	
	// Update is called once per frame
	void Update ()
    {

        if (Input.GetKeyDown(KeyCode.Space))
        {
            DoAction();
        }

        if (Input.GetKeyDown(KeyCode.A))
        {

            // Passing true forces a garbage collection before measuring, so the logged byte count
            // covers live objects only and the key press can stall a frame.
            Debug.Log(System.GC.GetTotalMemory(true));

        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            // Every press adds another pair of subscriptions, and each handler call removes one
            // pair.
            MyUtils.OnJsonLoadFromAPIComplete += JsonRestAPIReceived;
            MyUtils.OnJsonLoadFromAPIFail += JsonRestAPIFail;
            MyUtils.ReturnJsonFromRestAPI("connection");
            
        }

    }

    public void JsonReceived(string jsonStr)
    {
        Debug.Log("JSON OK: " + jsonStr);

        MyUtils.OnJsonLoadComplete -= JsonReceived;
        MyUtils.OnJsonLoadFail -= JsonFail;

    }

    public void JsonFail(string error)
    {
        Debug.Log("ERROR: Json Received Fail");

        MyUtils.OnJsonLoadComplete -= JsonReceived;
        MyUtils.OnJsonLoadFail -= JsonFail;
    }

    public void JsonRestAPIReceived(string jsonStr)
    {
        // Any response containing "ok" anywhere counts as ready; for example, a body of
        // {"status":"ok"} sets true.
        Global.isInternetReady = jsonStr.Contains("ok");

        Debug.Log("INTERNET READY: " + Global.isInternetReady);

        MyUtils.OnJsonLoadFromAPIComplete -= JsonRestAPIReceived;
        MyUtils.OnJsonLoadFromAPIFail -= JsonRestAPIFail;

    }

    public void JsonRestAPIFail(string error)
    {
        Debug.Log("ERROR Getting Json from Rest API: " + error);

        MyUtils.OnJsonLoadFromAPIComplete -= JsonRestAPIReceived;
        MyUtils.OnJsonLoadFromAPIFail -= JsonRestAPIFail;

    }

    void DoAction()
    {
        // The lambda runs one second after the key press.
        Global.myTimer.DoActionInXSeconds(1f, () => {
            Debug.Log("Delegado");
        });

    }

}
