// Stand-in for the CameraFade plug-in, which can't be had here: it draws no fade, and calls
// onComplete once delay + duration of game time has passed, across a scene load.
using System;
using UnityEngine;

public static class CameraFade {
	public static void StartAlphaFade(Color color, bool fadeIn, float duration, float delay, Action onComplete = null) {
		if (onComplete != null) Engine.After(delay + duration, onComplete);
	}
}
