// Stand-in for DOTween's one call used here, Transform.DOLocalRotate: it turns localEulerAngles
// to the end value over the duration, frame by frame, each angle the short way round; a new
// tween on the same transform replaces the running one. Engine.Step ticks it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
	public static class TransformTweens {
		sealed class Tween {
			public Vector3 from, to;
			public float duration, elapsed;
		}
		static readonly Dictionary<Transform, Tween> running = new Dictionary<Transform, Tween>();

		public static void DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
			running[target] = new Tween { from = target.localEulerAngles, to = endValue, duration = duration };

		internal static void Clear() => running.Clear();

		internal static void Tick(float deltaTime) {
			foreach(var pair in running.ToArray()) {
				Tween t = pair.Value;
				t.elapsed += deltaTime;
				float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
				pair.Key.localEulerAngles = new Vector3(t.from.x + Mathf.DeltaAngle(t.from.x, t.to.x) * k,
					t.from.y + Mathf.DeltaAngle(t.from.y, t.to.y) * k, t.from.z + Mathf.DeltaAngle(t.from.z, t.to.z) * k);
				if(k >= 1 || pair.Key.destroyed) running.Remove(pair.Key);
			}
		}
	}
}
