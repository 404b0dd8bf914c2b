// Stand-in for iTween (tweening library; this project's copy adds the twin ease enum `A` and the
// "ispartical" key for local space). A tween applies its end value at once and then sends its
// "oncomplete" message; nothing animates, so no iTween component is ever left on an object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	// The project's twin of EaseType: same values, so (A)23 is easeInBounce.
	public enum A
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSin, easeOutSin, easeInOutSin, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (args["position"] is Vector3)
		{
			Vector3 p = (Vector3)args["position"];
			if (IsLocal(args)) target.transform.localPosition = p; else target.transform.position = p;
		}
		Complete(target, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (args["scale"] is Vector3) target.transform.localScale = (Vector3)args["scale"];
		Complete(target, args);
	}

	// The eased value between start and end at value (0..1) along the curve.
	public static float easeValue(A type, float start, float end, float value)
	{
		float d = end - start;
		switch ((EaseType)type)
		{
			case EaseType.easeInSine: return -d * Mathf.Cos(value * (Mathf.PI / 2f)) + d + start;
			case EaseType.easeOutSine: return d * Mathf.Sin(value * (Mathf.PI / 2f)) + start;
			case EaseType.easeInOutSine: return -d / 2f * (Mathf.Cos(Mathf.PI * value) - 1f) + start;
			case EaseType.spring:
				value = Mathf.Clamp01(value);
				value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + 1.2f * (1f - value));
				return start + d * value;
			case EaseType.easeOutBounce: return start + d * BounceOut(value);
			case EaseType.easeInBounce: return start + d * (1f - BounceOut(1f - value));
			default: return start + d * value; // linear; the other curves are not called by the game
		}
	}

	static float BounceOut(float v)
	{
		if (v < 1f / 2.75f) return 7.5625f * v * v;
		if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return 7.5625f * v * v + 0.75f; }
		if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return 7.5625f * v * v + 0.9375f; }
		v -= 2.625f / 2.75f;
		return 7.5625f * v * v + 0.984375f;
	}

	static bool IsLocal(Hashtable args)
	{
		return true.Equals(args["islocal"]) || true.Equals(args["ispartical"]);
	}

	static void Complete(GameObject target, Hashtable args)
	{
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (receiver == null) receiver = target;
		receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}
}
