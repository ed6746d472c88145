// Replacement for DOTween (DG.Tweening), which no package registry serves: the calls that the game's scripts
// make, as real tweens that the engine stand-in steps once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public enum Ease { Linear, OutQuad, OutBack }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { LocalAxisAdd }

	public static class DOTween {
		// Recycling and safe mode need no setting here: tweens are never recycled, and one whose target is
		// destroyed is always dropped.
		public static void Init(bool recycleAllByDefault, bool useSafeMode) { }
	}

	public class Tween {
		static readonly List<Tween> running = new List<Tween>();
		readonly UnityEngine.Object target;
		readonly float duration;
		readonly Func<Action<float>> setup;
		Action<float> apply;
		float delay, elapsed;
		int loops = 1;
		LoopType loopType;
		Ease ease = Ease.OutQuad;
		Action onComplete;

		// setup reads the start value when the tween starts, after its delay, and gives the step to apply.
		internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> setup) {
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			running.Add(this);
		}

		public Tween SetEase(Ease ease) { this.ease = ease; return this; }
		public Tween SetDelay(float delay) { this.delay = delay; return this; }
		public Tween OnComplete(Action action) { onComplete = action; return this; }

		// -1 loops forever.
		public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart) {
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		internal static void StepAll(float deltaTime) {
			foreach (var tween in running.ToArray()) {
				if (tween.target == null || tween.Step(deltaTime)) {
					running.Remove(tween);
					Engine.Run(() => { if (tween.target != null) tween.onComplete?.Invoke(); });
				}
			}
		}

		// True once the last loop is over.
		bool Step(float deltaTime) {
			elapsed += deltaTime;
			float time = elapsed - delay;
			if (time < 0) {
				return false;
			}
			apply ??= setup();
			bool done = loops >= 0 && time >= duration * loops;
			int loop = done ? loops - 1 : (int)(time / duration);
			float progress = done ? 1 : time / duration - loop;
			apply(Eased(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - progress : progress));
			return done;
		}

		float Eased(float p) {
			switch (ease) {
				case Ease.Linear:
					return p;
				case Ease.OutQuad:
					return p * (2 - p);
				default:
					const float overshoot = 1.70158f;
					p -= 1;
					return p * p * ((overshoot + 1) * p + overshoot) + 1;
			}
		}
	}

	public static class ShortcutExtensions {
		static float Lerp(float from, float to, float p) => from + (to - from) * p;
		static Vector3 Lerp(Vector3 from, Vector3 to, float p) => new Vector3(Lerp(from.x, to.x, p), Lerp(from.y, to.y, p), Lerp(from.z, to.z, p));

		public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration) => new Tween(target, duration, () => {
			var from = target.anchoredPosition;
			return p => target.anchoredPosition = new Vector2(Lerp(from.x, endValue, p), from.y);
		});

		public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration) => new Tween(target, duration, () => {
			var from = target.anchoredPosition;
			return p => target.anchoredPosition = new Vector2(from.x, Lerp(from.y, endValue, p));
		});

		public static Tween DOColor(this Image target, Color endValue, float duration) => new Tween(target, duration, () => {
			var from = target.color;
			return p => target.color = new Color(Lerp(from.r, endValue.r, p), Lerp(from.g, endValue.g, p), Lerp(from.b, endValue.b, p), Lerp(from.a, endValue.a, p));
		});

		public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => new Tween(target, duration, () => {
			var from = target.localScale;
			return p => target.localScale = Lerp(from, endValue, p);
		});

		public static Tween DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		// LocalAxisAdd: the angles are added to the current ones.
		public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) => new Tween(target, duration, () => {
			var from = target.localEulerAngles;
			return p => target.localEulerAngles = Lerp(from, new Vector3(from.x + endValue.x, from.y + endValue.y, from.z + endValue.z), p);
		});

		static readonly System.Random shake = new System.Random();

		// Moves the scale at random around its start, fading out when asked, and ends where it began.
		public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut) => new Tween(target, duration, () => {
			var from = target.localScale;
			return p => {
				float offset = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1) * (float)(shake.NextDouble() * 2 - 1);
				target.localScale = new Vector3(from.x + offset, from.y + offset, from.z + offset);
			};
		}).SetEase(Ease.Linear);
	}
}
