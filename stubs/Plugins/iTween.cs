// Stand-in for the iTween plug-in: ValueTo tweens a number with real easing in scaled time and sends
// each value to the named methods with SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeOutCubic }

    Hashtable args;
    string tweenName;
    float from, to, time, delay, elapsed;
    EaseType easeType;
    bool started;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.tweenName = args["name"] as string;
        tween.from = System.Convert.ToSingle(args["from"]);
        tween.to = System.Convert.ToSingle(args["to"]);
        tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        // An easetype that is not given is linear in this stub, while iTween's own default is
        // easeOutExpo; this stub's EaseType also has only three of iTween's many types.
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
    }

    /// <summary>Stops every tween.</summary>
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType(typeof(iTween))) Destroy(tween);
    }

    public static void StopByName(string name)
    {
        foreach (iTween tween in FindObjectsOfType(typeof(iTween)))
            if (tween.tweenName == name) Destroy(tween);
    }

    void Update()
    {
        // Scaled time is used in every case: iTween's ignoretimescale argument is not read here.
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!started)
        {
            started = true;
            Send("onstart", null);
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Send("onupdate", from + (to - from) * Ease(t));
        if (t >= 1f)
        {
            Destroy(this);
            Send("oncomplete", null);
        }
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            default: return t;
        }
    }

    void Send(string key, object value)
    {
        if (!args.ContainsKey(key)) return;
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage((string)args[key], value);
    }
}
