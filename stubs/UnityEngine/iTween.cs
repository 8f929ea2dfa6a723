// Stand-in for the iTween animation asset: MoveTo moves an object along a path of points over a
// time, linear or easing out.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad }

    Vector3[] path;
    float time, elapsed;
    EaseType ease;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.path = (Vector3[])args["path"];
        tween.time = Convert.ToSingle(args["time"]);
        tween.ease = args["easetype"] is EaseType e ? e : EaseType.linear;
        target.transform.position = tween.path[0];
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = time > 0 ? Math.Min(1, elapsed / time) : 1;
        if (ease == EaseType.easeOutQuad) k = k * (2 - k);
        // Moves in straight lines between path points, where iTween follows a smooth curve through
        // them.
        float along = k * (path.Length - 1);
        int i = Math.Min((int)along, path.Length - 2);
        transform.position = path[i] + (path[i + 1] - path[i]) * (along - i);
        if (k >= 1) Destroy(this);
    }
}
