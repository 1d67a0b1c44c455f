/*
 * Runs callbacks after a delay by keeping a list of pending actions, each with its start time, and
 * checking them every frame; other scripts reach it through Global.myTimer.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyTimer : MonoBehaviour {

    private class MyTimerObject {
        public float timeToExecute;
        public float timeStart;
        public System.Action method;

        public MyTimerObject(float timeToExecute, System.Action method) {
            this.timeToExecute = timeToExecute;
            this.timeStart = Time.time;
            this.method = method;
        }
    }

    private List<MyTimerObject> listTimersObjects = new List<MyTimerObject>();

	void Awake () {
        Global.myTimer = this;
	}

	void Update () {
        for (int i = 0; i < listTimersObjects.Count; i++) {
            // A timer fires on the first frame where the elapsed time strictly exceeds its delay,
            // then it is removed, and i-- keeps the next entry from being skipped. A 1 s timer
            // added at time 5 fires on the first frame after 6.
            if (Time.time - listTimersObjects[i].timeStart > listTimersObjects[i].timeToExecute) {
                listTimersObjects[i].method();
                listTimersObjects.RemoveAt(i);
                i--;
            }
        }
	}

    public void DoActionInXSeconds(float timeToExecute, System.Action method) {
        MyTimerObject newTimerObj = new MyTimerObject(timeToExecute, method);
        listTimersObjects.Add(newTimerObj);
    }

}
