// Stands in for iTween (pixelplacement's tweening library): tweens run as iTween components over the frames, callbacks go by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc,
		easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
		easeInOutElastic, punch }

	// what the update forms take of the time they are given, as smoothing time
	const float updateTimePercentage = 0.05f;

	public string type;
	public string method;
	public float time = 1f;
	public float delay;
	public EaseType easeType = EaseType.easeOutExpo;
	public bool isRunning;
	public bool isPaused;

	Hashtable args;
	bool isLocal, ignoreTimeScale, started, finished;
	float runningTime, percentage;
	Vector3 fromV, toV;
	float fromF, toF;

	// ---- building and launching

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) {
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// keys lower case, whole numbers as floats, in a copy: callers reuse and change their tables
	static Hashtable CleanArgs(Hashtable args) {
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args) {
			object v = e.Value;
			if (v is int) v = (float)(int)v;
			else if (v is double) v = (float)(double)v;
			clean[e.Key.ToString().ToLowerInvariant()] = v;
		}
		return clean;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method) {
		if (target == null || args == null) return;
		Hashtable clean = CleanArgs(args);
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = clean;
		// Only these five keys are read, so keys such as path, looptype, orienttopath or
		// looktarget, which iTween honours, stay in args and are never acted on. Every tween runs
		// once and stops.
		if (clean.Contains("time")) tween.time = (float)clean["time"];
		if (clean.Contains("delay")) tween.delay = (float)clean["delay"];
		if (clean.Contains("easetype")) tween.easeType = ToEaseType(clean["easetype"]);
		if (clean.Contains("islocal")) tween.isLocal = (bool)clean["islocal"];
		if (clean.Contains("ignoretimescale")) tween.ignoreTimeScale = (bool)clean["ignoretimescale"];
	}

	static EaseType ToEaseType(object value) {
		if (value is EaseType) return (EaseType)value;
		return (EaseType)Enum.Parse(typeof(EaseType), value.ToString(), true);
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		Launch(target, args, "value", "to");
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, args, "move", "to");
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, args, "scale", "to");
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time) {
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, args, "rotate", "to");
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time) {
		Launch(target, Hash("amount", amount, "time", time), "shake", "position");
	}

	// ---- stopping

	public static void Stop(GameObject target) {
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.Dispose();
		}
	}

	public static void Resume(GameObject target) {
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.isPaused = false;
			tween.enabled = true;
		}
	}

	void Dispose() {
		finished = true;
		isRunning = false;
		enabled = false;
		Destroy(this);
	}

	// ---- running over the frames

	void Update() {
		if (finished || isPaused || args == null) return;
		float dt = ignoreTimeScale ? Engine.frameStep : Time.deltaTime;
		if (!started) {
			if (delay > 0f) {
				delay -= dt;
				return;
			}
			TweenStart();
			if (finished) return;
		}
		if (percentage < 1f) {
			Apply(percentage);
			CallBack("onupdate");
			runningTime += dt;
			percentage = time > 0f ? runningTime / time : 1f;
		} else {
			percentage = 1f;
			Apply(1f);
			if (type == "value") CallBack("onupdate");
			Dispose();
			CallBack("oncomplete");
		}
	}

	void TweenStart() {
		started = true;
		CallBack("onstart");
		if (ConflictCheck()) return;
		Transform t = transform;
		if (type == "value") {
			if (args["from"] is Vector3) {
				fromV = (Vector3)args["from"];
				toV = (Vector3)args["to"];
			} else {
				// Anything but a Vector3 is converted to a number, so Color, Vector2 or Rect
				// values, which iTween's ValueTo also tweens, make Convert.ToSingle throw.
				fromF = ToFloat(args["from"]);
				toF = ToFloat(args["to"]);
			}
		} else if (type == "move") {
			fromV = isLocal ? t.localPosition : t.position;
			// With only a path and no position, the goal equals the start and the object stays
			// put, while iTween would follow the path.
			toV = TargetVector("position", fromV);
		} else if (type == "scale") {
			fromV = t.localScale;
			toV = TargetVector("scale", fromV);
		} else if (type == "rotate") {
			fromV = isLocal ? t.localEulerAngles : t.eulerAngles;
			toV = TargetVector("rotation", fromV);
			// the shortest way round on each axis
			toV = new Vector3(fromV.x + Mathf.DeltaAngle(fromV.x, toV.x), fromV.y + Mathf.DeltaAngle(fromV.y, toV.y), fromV.z + Mathf.DeltaAngle(fromV.z, toV.z));
		} else if (type == "shake") {
			fromV = isLocal ? t.localPosition : t.position;
			toV = (Vector3)args["amount"];
		}
		if (args.Contains("speed") && type != "value" && type != "shake") {
			float speed = (float)args["speed"];
			time = speed > 0f ? (toV - fromV).magnitude / speed : 0f;
		}
		isRunning = true;
	}

	// the goal: a Vector3, or a Transform whose own value of that kind is taken, and single axes
	Vector3 TargetVector(string key, Vector3 current) {
		Vector3 v = current;
		Transform goal = args[key] as Transform;
		if (goal != null) {
			if (key == "scale") v = goal.localScale;
			else if (key == "rotation") v = isLocal ? goal.localEulerAngles : goal.eulerAngles;
			else v = isLocal ? goal.localPosition : goal.position;
		} else if (args[key] is Vector3) {
			v = (Vector3)args[key];
		}
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	static float ToFloat(object o) {
		return o == null ? 0f : Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture);
	}

	// a newer tween of the same kind replaces a running one; an identical one gives way to it
	bool ConflictCheck() {
		if (type == "value") return false;
		foreach (iTween other in GetComponents<iTween>()) {
			if (other == this || !other.isRunning || other.finished || other.type != type || other.method != method) continue;
			if (SameArgs(other.args, args)) {
				Dispose();
				return true;
			}
			other.Dispose();
		}
		return false;
	}

	static bool SameArgs(Hashtable a, Hashtable b) {
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a) {
			if (!b.Contains(e.Key) || !object.Equals(e.Value, b[e.Key])) return false;
		}
		return true;
	}

	void Apply(float p) {
		Transform t = transform;
		if (type == "shake") {
			float d = 1f - p;
			Vector3 offset = new Vector3(UnityEngine.Random.Range(-toV.x * d, toV.x * d), UnityEngine.Random.Range(-toV.y * d, toV.y * d), UnityEngine.Random.Range(-toV.z * d, toV.z * d));
			if (isLocal) t.localPosition = fromV + offset; else t.position = fromV + offset;
			return;
		}
		float e = Ease(easeType, p);
		Vector3 v = fromV + (toV - fromV) * e;
		if (type == "value") {
			if (args["from"] is Vector3) args["onupdateparams"] = v;
			else args["onupdateparams"] = fromF + (toF - fromF) * e;
		} else if (type == "move") {
			if (isLocal) t.localPosition = v; else t.position = v;
		} else if (type == "scale") {
			t.localScale = v;
		} else if (type == "rotate") {
			if (isLocal) t.localEulerAngles = v; else t.eulerAngles = v;
		}
	}

	void CallBack(string kind) {
		if (!args.Contains(kind)) return;
		GameObject target = args.Contains(kind + "target") ? args[kind + "target"] as GameObject : gameObject;
		string message = args[kind] as string;
		if (target == null || message == null) return;
		target.SendMessage(message, args[kind + "params"], SendMessageOptions.DontRequireReceiver);
	}

	// ---- easing: each family from its ease-in curve; out and in-out mirror it

	static float Ease(EaseType ease, float t) {
		switch (ease) {
			case EaseType.linear: return t;
			case EaseType.spring: return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.punch: return Mathf.Sin(t * Mathf.PI) * (1f - t);
		}
		string name = ease.ToString();
		string family = name.Replace("easeInOut", "").Replace("easeIn", "").Replace("easeOut", "");
		if (name.StartsWith("easeInOut")) return t < 0.5f ? EaseIn(family, 2f * t) * 0.5f : 1f - EaseIn(family, 2f - 2f * t) * 0.5f;
		if (name.StartsWith("easeOut")) return 1f - EaseIn(family, 1f - t);
		return EaseIn(family, t);
	}

	static float EaseIn(string family, float t) {
		switch (family) {
			case "Quad": return t * t;
			case "Cubic": return t * t * t;
			case "Quart": return t * t * t * t;
			case "Quint": return t * t * t * t * t;
			case "Sine": return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case "Expo": return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case "Circ": return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case "Back": return t * t * (2.70158f * t - 1.70158f);
			case "Elastic":
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
			case "Bounce": return 1f - BounceOut(1f - t);
		}
		return t;
	}

	static float BounceOut(float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	// ---- the update forms: called each frame, each call moves a damped step toward the goal

	static float DampStep(float from, float to, float smoothTime, float dt) {
		// a step of a critically damped spring starting at rest (as Mathf.SmoothDamp from zero velocity)
		if (smoothTime <= 0f) return to;
		float x = 2f / smoothTime * dt;
		return to + (from - to) * (1f + x) / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
	}

	static Vector3 DampStep(Vector3 from, Vector3 to, float time, float dt) {
		float smooth = time * updateTimePercentage;
		return new Vector3(DampStep(from.x, to.x, smooth, dt), DampStep(from.y, to.y, smooth, dt), DampStep(from.z, to.z, smooth, dt));
	}

	public static void MoveUpdate(GameObject target, Vector3 position, float time) {
		MoveUpdate(target, position, time, false);
	}

	public static void MoveUpdate(GameObject target, Vector3 position, float time, bool ignoreTimeScale) {
		if (target == null) return;
		float dt = ignoreTimeScale ? Engine.frameStep : Time.deltaTime;
		target.transform.position = DampStep(target.transform.position, position, time, dt);
	}

	public static void ScaleUpdate(GameObject target, Vector3 scale, float time) {
		if (target == null) return;
		target.transform.localScale = DampStep(target.transform.localScale, scale, time, Time.deltaTime);
	}

	public static void RotateUpdate(GameObject target, Vector3 rotation, float time) {
		if (target == null) return;
		Vector3 from = target.transform.eulerAngles;
		Vector3 to = new Vector3(from.x + Mathf.DeltaAngle(from.x, rotation.x), from.y + Mathf.DeltaAngle(from.y, rotation.y), from.z + Mathf.DeltaAngle(from.z, rotation.z));
		target.transform.eulerAngles = DampStep(from, to, time, Time.deltaTime);
	}

	// ---- paths: a Catmull-Rom spline through the points, its ends extended by one mirrored point

	static Vector3[] ControlPoints(Vector3[] path) {
		Vector3[] pts = new Vector3[path.Length + 2];
		Array.Copy(path, 0, pts, 1, path.Length);
		int last = pts.Length - 1;
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[last] = pts[last - 1] + (pts[last - 1] - pts[last - 2]);
		if (pts[1] == pts[last - 1]) {
			// a closed path wraps round
			pts[0] = pts[last - 2];
			pts[last] = pts[2];
		}
		return pts;
	}

	static Vector3 Interp(Vector3[] pts, float t) {
		int sections = pts.Length - 3;
		int i = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
		float u = t * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent) {
		return Interp(ControlPoints(path), percent);
	}

	public static float PathLength(Vector3[] path) {
		Vector3[] pts = ControlPoints(path);
		float length = 0f;
		Vector3 prev = Interp(pts, 0f);
		int steps = path.Length * 20;
		for (int i = 1; i <= steps; i++) {
			Vector3 p = Interp(pts, (float)i / steps);
			length += Vector3.Distance(prev, p);
			prev = p;
		}
		return length;
	}

	public static void PutOnPath(Transform target, Vector3[] path, float percent) {
		target.position = PointOnPath(path, percent);
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent) {
		PutOnPath(target.transform, path, percent);
	}

	// nothing is drawn
	public static void DrawPath(Vector3[] path, Color color) {
	}

	/// <summary>
	/// Also empty, while iTween's version draws the curve through the transforms' positions with
	/// Gizmos.
	/// </summary>
	public static void DrawPath(Transform[] path, Color color) {
	}
}
