// Stand-in for LeanTween (tweening plug-in): alpha, color, scale, moveY, moveZ, rotateY and value tweens that
// advance with the engine's frames in scaled time (Engine.FrameUpdate, Time.deltaTime), with delay, ease and a
// completion call; cancel and isTweening by object. A tween whose object is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInQuad, easeOutQuad }

public class LTDescr {
	internal GameObject target;
	internal float time, passed, delay;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Func<Action<float>> begin;	// reads the start values when the tween starts; gives the setter of a ratio
	internal Action<float> apply;
	internal Action onComplete;
	internal bool done;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	internal float Eased(float r) {
		switch (ease) {
		case LeanTweenType.easeInQuad: return r * r;
		case LeanTweenType.easeOutQuad: return 1f - (1f - r) * (1f - r);
		default: return r;
		}
	}
}

public static class LeanTween {
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static float L(float a, float b, float r) { return a + (b - a) * r; }

	static LTDescr Add(GameObject go, float time, Func<Action<float>> begin) {
		// Hooked on each use, so the hooks hold even if the host clears its events.
		Engine.FrameUpdate -= Tick; Engine.FrameUpdate += Tick;
		Engine.Resetting -= Clear; Engine.Resetting += Clear;
		LTDescr d = new LTDescr { target = go, time = time, begin = begin };
		tweens.Add(d);
		return d;
	}

	static void Clear() { tweens.Clear(); }

	static void Tick() {
		float dt = Time.deltaTime;
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.done) continue;
			if (!d.target) { Remove(d); continue; }
			try { Advance(d, dt); }
			catch (Exception e) { Remove(d); Debug.LogException(e); }
		}
	}

	static void Advance(LTDescr d, float dt) {
		if (d.delay > 0f) {
			d.delay -= dt;
			if (d.delay > 0f) return;
			dt = -d.delay; d.delay = 0f;
		}
		if (d.apply == null) d.apply = d.begin();
		d.passed += dt;
		float r = d.passed + 1e-5f >= d.time ? 1f : d.passed / d.time;	// the margin absorbs float sums of frame steps
		d.apply(d.Eased(r));
		if (r < 1f) return;
		Remove(d);
		if (d.onComplete != null) d.onComplete();
	}

	static void Remove(LTDescr d) { d.done = true; tweens.Remove(d); }

	// The materials of the object's renderers and its children's, with the colour each had when the tween started.
	static Action<float> Colours(GameObject go, Func<Color, float, Color> to) {
		List<Material> ms = new List<Material>();
		foreach (Renderer rd in go.GetComponentsInChildren<Renderer>(true)) if (rd.material != null) ms.Add(rd.material);
		Color[] from = ms.ConvertAll(m => m.color).ToArray();
		return r => {
			for (int i = 0; i < ms.Count; i++) ms[i].color = to(from[i], r);
		};
	}

	public static LTDescr alpha(GameObject go, float to, float time) {
		return Add(go, time, () => Colours(go, (c, r) => new Color(c.r, c.g, c.b, L(c.a, to, r))));
	}

	public static LTDescr color(GameObject go, Color to, float time) {
		return Add(go, time, () => Colours(go, (c, r) => new Color(L(c.r, to.r, r), L(c.g, to.g, r), L(c.b, to.b, r), L(c.a, to.a, r))));
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time) {
		return Add(go, time, () => {
			Transform t = go.transform; Vector3 f = t.localScale;
			return r => t.localScale = new Vector3(L(f.x, to.x, r), L(f.y, to.y, r), L(f.z, to.z, r));
		});
	}

	public static LTDescr moveY(GameObject go, float to, float time) {
		return Add(go, time, () => {
			Transform t = go.transform; float f = t.position.y;
			return r => { Vector3 p = t.position; p.y = L(f, to, r); t.position = p; };
		});
	}

	public static LTDescr moveZ(GameObject go, float to, float time) {
		return Add(go, time, () => {
			Transform t = go.transform; float f = t.position.z;
			return r => { Vector3 p = t.position; p.z = L(f, to, r); t.position = p; };
		});
	}

	public static LTDescr rotateY(GameObject go, float to, float time) {
		return Add(go, time, () => {
			Transform t = go.transform; float f = t.eulerAngles.y;
			return r => { Vector3 e = t.eulerAngles; e.y = L(f, to, r); t.eulerAngles = e; };
		});
	}

	public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time) {
		return Add(go, time, () => r => callOnUpdate(L(from, to, r)));
	}

	public static void cancel(GameObject go) {
		foreach (LTDescr d in tweens.ToArray()) if (d.target == go) Remove(d);
	}

	public static bool isTweening(GameObject go) {
		foreach (LTDescr d in tweens) if (!d.done && d.target == go) return true;
		return false;
	}
}
