// Replacement for the iTween tweening library, written from the calls the scripts make: only
// ValueTo and Hash. A tween is a component on its target, so it ends with the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	object from, to;
	float time, delay, elapsed;
	bool ignoreTimeScale, forward = true, finished;
	LoopType loopType;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>Tweens a number (an int is taken as a float), Vector2, Vector3 or Color from "from" to
	/// "to" over "time" seconds (or at "speed" per second) after "delay", calling "onupdate" with
	/// each value and "oncomplete" at the end; "looptype" loop or pingPong repeats it.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = Number(args["from"]);
		tween.to = Number(args["to"]);
		tween.time = args.ContainsKey("speed") ? Distance(tween.from, tween.to) / Convert.ToSingle(args["speed"]) : args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		tween.ignoreTimeScale = args["ignoretimescale"] is bool b && b;
		tween.loopType = args["looptype"] is LoopType l ? l : LoopType.none;
	}

	static object Number(object value) => value is Vector2 || value is Vector3 || value is Color ? value : Convert.ToSingle(value);

	static float Distance(object a, object b)
	{
		switch (a)
		{
			case Vector2 v: return (v - (Vector2)b).magnitude;
			case Vector3 v: return (v - (Vector3)b).magnitude;
			case Color c: Color d = c - (Color)b; return (float)Math.Sqrt(d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a);
			default: return Math.Abs((float)a - (float)b);
		}
	}

	static object Lerp(object a, object b, float t)
	{
		switch (a)
		{
			case Vector2 v: return Vector2.Lerp(v, (Vector2)b, t);
			case Vector3 v: return Vector3.Lerp(v, (Vector3)b, t);
			case Color c: return c + ((Color)b - c) * t;
			default: return (float)a + ((float)b - (float)a) * t;
		}
	}

	void Update()
	{
		if (finished)
			return;
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < delay)
			return;
		float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
		(args["onupdate"] as Action<object>)?.Invoke(forward ? Lerp(from, to, t) : Lerp(to, from, t));
		if (t < 1)
			return;
		elapsed = delay;
		if (loopType == LoopType.pingPong)
			forward = !forward;
		if (loopType != LoopType.none)
			return;
		finished = true;
		Destroy(this);
		object complete = args["oncomplete"], parameters = args["oncompleteparams"];
		if (complete is Action<object> action)
			action(parameters);
		else if (complete is string method)
			(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method, parameters);
	}
}
