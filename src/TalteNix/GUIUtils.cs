using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalteNix
{
    public static class GUIUtils
    {
        /// <summary>
        /// Covers the screen with an overlay that survives scene loads, fading it in over fadeIn
        /// seconds; action runs once it fully covers, then it fades out over fadeOut and is removed.
        /// </summary>
        public static void FadeTransition (float fadeIn, float fadeOut, Action action) {
            GameObject overlay = new GameObject("FadeOverlay");
            overlay.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            Image image = overlay.AddComponent<Image>();
            image.color = Color.clear;
            UnityEngine.Object.DontDestroyOnLoad(overlay);
            Action<float> cover = (float a) => { image.color = new Color(0, 0, 0, a); };

            LeanTween.value(overlay, cover, 0, 1, fadeIn).setOnComplete(() => {
                action();
                LeanTween.value(overlay, cover, 1, 0, fadeOut).setOnComplete(() => {
                    UnityEngine.Object.Destroy(overlay);
                });
            });
        }
    }
}
