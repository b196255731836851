// A small working replacement for LeanTween with just what the scripts call: move(GameObject,
// Vector3, float) moves the object in a straight line to that point over that many seconds of
// game time; setEase(LeanTweenType.linear) keeps the ease. Like the library, it runs its tweens
// from one hidden object kept across scene loads.
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear }

public class LTDescr
{
    internal GameObject target;
    internal Vector3 from, to;
    internal float time, passed;

    // Linear is the only ease the scripts ask for, and the one every tween here has.
    public LTDescr setEase(LeanTweenType easeType) => this;
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        if (!runner)
        {
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = gameObject, from = gameObject.transform.position, to = to, time = time };
        runner.tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            tween.passed += Time.deltaTime;
            float done = tween.time <= 0 ? 1 : Mathf.Clamp01(tween.passed / tween.time);
            if (tween.target)
                tween.target.transform.position = tween.from + (tween.to - tween.from) * done;
            if (done >= 1 || !tween.target)
                tweens.Remove(tween);
        }
    }
}
