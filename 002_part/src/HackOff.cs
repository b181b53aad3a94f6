/*
 * Watches this car's ground-plane movement twice a second and files a "Speeding" report when its
 * averaged speed climbs past maxSpeed. Start caches the Game and Car, stamps the first sample time
 * and launches the step coroutine. step keeps a ring of ten speed samples, averages them and
 * raises topAvgSpeed. Every twentieth pass it may call sendReport, which shares the
 * isSendingReport flag with the sendingReport coroutine so only one HTTP post runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HackOff : Photon.MonoBehaviour {
    public float maxSpeed = 260f;

    public bool reported;

    int avgSpeed;
    public int topAvgSpeed;
    float cAvgSpeedTime;
    int cPrevAvgSpeedSamples;
    Vector3 prevAvgSpeedPos = Vector3.zero;
    int[] prevAvgSpeedSamples = new int[10];
    int prevDistTraveled;
    int cAvgSpeedTimeSample;

    float reportedTopAvgSpeed;

    long timeOfLastSample;

    void Start() {
        g = FindObjectOfType(typeof(Game)) as Game;
        car = gameObject.GetComponent<Car>();
        // Ticks are 100 ns units, so dividing by 10000 gives milliseconds.
        timeOfLastSample = DateTime.Now.Ticks / 10000;
        StartCoroutine(step());
    }

    void Update() {
    }

    IEnumerator step() {
        yield return new WaitForSeconds(0.5f);

        while (true) {
            DateTime now = DateTime.Now;
            long nowTicks = now.Ticks / 10000;
            // Milliseconds since the last sample, converted to seconds, e.g. 500 ms gives 0.5.
            float timeElapsed = Mathf.RoundToInt(nowTicks - timeOfLastSample) * 0.001f;
            Vector3 curPos = car.tf.position;
            // Flattening y means climbs and drops do not add to the measured distance.
            curPos.y = 0;
            int distTraveled = Mathf.FloorToInt(Vector3.Distance(curPos, prevAvgSpeedPos));
            // A sample more than 400 units longer than the previous one reuses the previous
            // distance, e.g. previous 30 and now 500 gives 470, so 30 is kept.
            if ((distTraveled - prevDistTraveled) > 400) { //HACK: 400 tolerates a lapse when a player disconnects, jumps way forward, then comes back
                                                                  //need to use the prev's [not this sample's] count...
                distTraveled = prevDistTraveled;
            }

            // Cycles 1..10, so the write below hits slots 0..9 in turn and overwrites the oldest
            // sample.
            if (++cPrevAvgSpeedSamples > 10) {
                cPrevAvgSpeedSamples = 1;
            }

            // Units per second, e.g. 60 units in 0.5 s stores 120.
            prevAvgSpeedSamples[cPrevAvgSpeedSamples - 1] = Mathf.FloorToInt(distTraveled / timeElapsed);
            timeOfLastSample = nowTicks;

            avgSpeed = 0;
            for (int i = 0; i < 10; i++) {
                avgSpeed += prevAvgSpeedSamples[i];
            }
            // Divides by all ten slots, so slots not yet written count as zero and the average
            // ramps up over the first five seconds.
            avgSpeed = Mathf.FloorToInt(avgSpeed * 0.1f);  //avgSpeed/prevAvgSpeedSamples.length

            // topAvgSpeed only ever rises; it is never reset here.
            if (topAvgSpeed < avgSpeed) {
                topAvgSpeed = avgSpeed;
            }

            cAvgSpeedTimeSample++;
            // At 0.5 s per pass, every 20th pass is about every 10 s. A report also needs the top
            // above maxSpeed and above the last reported top.
            if (cAvgSpeedTimeSample % 20 == 0 && topAvgSpeed > maxSpeed && reportedTopAvgSpeed < topAvgSpeed) { //every 10s

                if (Application.isEditor) print("REPORTING:" + car.nickname + " speeding:" + topAvgSpeed);
                sendReport("Speeding");
                reported = true;
                car.reported = true;
                // The same top speed is not reported twice; only a higher top triggers the next
                // report.
                reportedTopAvgSpeed = topAvgSpeed;

            }

            prevAvgSpeedPos = curPos;
            prevDistTraveled = distTraveled;
            cAvgSpeedTime = 0;

            yield return new WaitForSeconds(0.5f);
        }
    }

    Car car;
    Game g;



    #region ------------------- reporting ---------------------------
    bool isSendingReport;
    public void sendReport(string type) {
        // A call made while a post is running is dropped, not queued.
        if (isSendingReport)
            return;


        isSendingReport = true;
        base.StartCoroutine(sendingReport(type));
    }

    IEnumerator sendingReport(string type) {

        WWWForm form = new WWWForm();
        form.AddField("type", type);

        // The IP-based login is preferred when it is non-empty.
        if (phpLogin.loggedWithIP.Length > 0)
            form.AddField("login", phpLogin.loggedWithIP);
        else
            form.AddField("login", phpLogin.formLogin);

        form.AddField("nickname", g.player.nickname);

        form.AddField("level", g.player.curLevel);

        form.AddField("reportSpeed", gameObject.GetComponent<HackOff>().topAvgSpeed);

        // These fields describe the owner of this photonView, that is, the watched car, not the
        // local player.
        form.AddField("reportLogin", (string)photonView.owner.customProperties["login"]);
        form.AddField("reportLevel", (int)car.curLevel);
        form.AddField("reportXP", (int)car.curXP);

        form.AddField("game", Game.title);
        form.AddField("room", PhotonNetwork.room.name);

        form.AddField("reportUpgrades", (string)photonView.owner.customProperties["upgrades"]);
        form.AddField("reportNickname", car.nickname);

        if (type == "cheating") {
            string messagesTxt = string.Empty;
            // Walks the list from its last entry to its first and joins the entries with no
            // separator.
            for (int i = ChatVik.messages.Count - 1; i >= 0; i--)
                messagesTxt += ChatVik.messages[i];

            form.AddField("chat", messagesTxt);
        }

        WWW www = new WWW(phpLogin.URL_reportPlayer, form);

        // Polls once a second until the request finishes or errors.
        while (!www.isDone && www.error == null)
            yield return new WaitForSeconds(1);

        // Cleared before the result is checked, so a failed post still lets later reports start.
        isSendingReport = false;

        if (www.error != null)
            print("www.error=" + www.error);

        // Only a body of exactly "success" counts as accepted. Speeding auto-reports fail or
        // succeed silently.
        if (www.error != null || !string.Equals(www.text, "success")) {
            if (type == "cheating")
                g.inform("** OOPS: Report Failed! **");
            yield break;
        } else {
            if (type == "cheating") //else auto-report
                g.inform("Thank You!");
        }
    }
    #endregion
}
