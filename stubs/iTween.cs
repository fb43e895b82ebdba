// A small working replacement for the iTween tweening library, with only what the game calls:
// MoveTo moves the object's y to the hash's "y" over its "time" in seconds, on the easeInBack curve.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInBack }
    public enum LoopType { none }

    float startY, endY, duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.startY = target.transform.position.y;
        tween.endY = (float)args["y"];
        tween.duration = (float)args["time"];
    }

    void Update()
    {
        if (elapsed >= duration)
            return;
        elapsed += Time.deltaTime;
        float t = System.Math.Min(1f, elapsed / duration);
        // easeInBack: pulls back a little, then speeds to the end.
        float s = 1.70158f;
        transform.position.y = startY + (endY - startY) * t * t * ((s + 1) * t - s);
    }
}
