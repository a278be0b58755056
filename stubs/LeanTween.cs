// Stand-in for the LeanTween tweening plug-in: move and rotateAround tweens that change their
// object over their time as frames pass (linear; the ease type is kept but not applied).
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutExpo, easeOutBack, easeInOutQuad }

public class LTDescr
{
	internal GameObject target;
	internal float time, delay, elapsed;
	internal int repeat = 1;
	internal Vector3 from, to, axis;
	internal float angle, turned;
	internal bool rotate, begun;
	internal LeanTweenType ease = LeanTweenType.linear;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }
	/// <summary>-1 repeats without end.</summary>
	public LTDescr setRepeat(int times) { repeat = times; return this; }

	/// <summary>Moves the tween on; true when it has finished.</summary>
	internal bool Step(float dt)
	{
		if (target == null) return true;
		if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
		if (!begun) { begun = true; from = target.transform.position; }
		elapsed += dt;
		float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
		if (rotate)
		{
			float next = angle * t;
			target.transform.RotateAround(target.transform.position, axis, next - turned);
			turned = next;
		}
		else
		{
			target.transform.position = Vector3.Lerp(from, to, t);
		}
		if (t < 1f) return false;
		if (repeat < 0 || --repeat > 0) { elapsed = 0; turned = 0; return false; }
		return true;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr d = new LTDescr { target = gameObject, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		LTDescr d = new LTDescr { target = gameObject, axis = axis, angle = add, time = time, rotate = true };
		tweens.Add(d);
		return d;
	}

	internal static void Tick(float dt)
	{
		foreach (LTDescr d in new List<LTDescr>(tweens))
			if (d.Step(dt)) tweens.Remove(d);
	}
}
