// Stand-in for the LeanTween tween plug-in: alphaCanvas only, moved by the stand-in's frames.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
	class Tween
	{
		public float from, to, time, elapsed;
	}

	static readonly Dictionary<CanvasGroup, Tween> tweens = new Dictionary<CanvasGroup, Tween>();

	internal static bool busy => tweens.Count > 0;

	// A new tween of a group takes the place of the one that runs on it.
	public static void alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		tweens[canvasGroup] = new Tween { from = canvasGroup.alpha, to = to, time = time };
	}

	internal static void Update(float deltaTime)
	{
		foreach (var pair in tweens.ToList())
		{
			Tween t = pair.Value;
			t.elapsed += deltaTime;
			float k = t.time <= 0 ? 1 : Mathf.Clamp(t.elapsed / t.time, 0f, 1f);
			pair.Key.alpha = t.from + (t.to - t.from) * k;
			if (k >= 1) tweens.Remove(pair.Key);
		}
	}

	internal static void Clear() => tweens.Clear();
}
