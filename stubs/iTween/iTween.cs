// Stands in for the iTween asset (the tweening library), with only what the game's scripts call:
// iTween.ValueTo with "from"/"to" (float), "time" (seconds, default 1), "onupdate" and "oncomplete".
// The tween is a component on the target, driven each frame by Time.deltaTime, easing linear;
// its callbacks reach the target's scripts by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    float from;
    float to;
    float time = 1f;
    float elapsed;
    string onupdate;
    string oncomplete;
    bool done;

    /// <summary>Tweens a float from "from" to "to" over "time" seconds, sending each frame's value to
    /// the target's "onupdate" method and then calling its "oncomplete" method.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        if (args.ContainsKey("time")) tween.time = Convert.ToSingle(args["time"]);
        tween.onupdate = args["onupdate"] as string;
        tween.oncomplete = args["oncomplete"] as string;
    }

    void Update()
    {
        if (done) return;
        elapsed += Time.deltaTime;
        // Within a ten-thousandth of a second of the end counts as the end (the frame steps add up in floats).
        float t = elapsed >= time - 1e-4f ? 1f : elapsed / time;
        float value = t >= 1f ? to : from + (to - from) * t;
        if (onupdate != null) gameObject.SendMessage(onupdate, value, SendMessageOptions.DontRequireReceiver);
        if (t < 1f) return;
        done = true;
        if (oncomplete != null) gameObject.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }
}
