/*
 * Shared slide-and-fade animation for popups. Appear scales the body for the device, places the
 * background below the screen and tweens it up while the tint fades in. Disappear tweens it back
 * down and deactivates the popup once the tint fade ends.
 */
using System;
using UnityEngine;

public class PopupBaseUtils : MonoBehaviour
{
	const float ANM_TM_S = 0.4f;
	const float ANM_TM_E = 0.25f;

	/// <summary>
	/// Set once, in the static constructor, from the screen aspect at first use, e.g. 1080x1920
	/// gives -1420 / 0.5625 ≈ -2524.
	/// </summary>
	private static float INIT_Y = -1420.0f;

	static PopupBaseUtils ()
	{
		INIT_Y /= (float) Screen.width / Screen.height;
	}
	
	public static void Appear (GameObject popup, RectTransform background, RectTransform tint, RectTransform body, Action onActivateIn = null, Action afterAppearIn = null)
	{
		SetScale (body);
		// A background above the start position is snapped down and its tint cleared, so the slide
		// always begins off screen.
		if (background.anchoredPosition.y > INIT_Y) 
		{
			background.anchoredPosition = new Vector2 (background.anchoredPosition.x, INIT_Y);
			tint.gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(0,0,0,0);
		}
		popup.SetActive (true);
		if (onActivateIn != null) {
			onActivateIn.Invoke();
		}
		AudioController.inst.PlaySound (SoundType.Popup);
		LeanTween.moveY (background, 0.0f, ANM_TM_S).setEase (LeanTweenType.easeOutCirc);
		// afterAppearIn is tied to the tint fade, which lasts the same 0.4 s as the slide.
		LeanTween.alpha (tint, 0.65f, ANM_TM_S).setOnComplete (delegate {
			if (afterAppearIn != null) {
				afterAppearIn.Invoke();
			}
		});
	}

	private static void SetScale (RectTransform body)
	{
		// Tablets get 0.8 and content ratios from 0.7 up get 0.9; everything else stays full size.
		float scale = 1.0f;
		if (ApplicationController.inst.IsPad) {
			scale = 0.8f;
		} else if (ApplicationController.inst.ContentRatio >= 0.7f) {
			scale = 0.9f;
		}
		body.localScale = new Vector3 (scale, scale, 1f);
	}
	
	public static void Disappear (GameObject popup, RectTransform background, RectTransform tint, Action onDeativateIn = null)
	{
		AudioController.inst.PlaySound (SoundType.Popup);
		LeanTween.moveY (background, INIT_Y, ANM_TM_E).setEase (LeanTweenType.easeInCirc);
		LeanTween.alpha (tint, 0.0f, ANM_TM_E).setOnComplete (delegate {
			// The callback runs before the popup is deactivated.
			if (onDeativateIn != null) {
				onDeativateIn.Invoke();
			}
			popup.SetActive (false);
		});
	}
	
	/// <summary>
	/// Uses zero-length tweens and plays no sound and runs no callback.
	/// </summary>
	public static void DisappearImmediate (GameObject popup, RectTransform background, RectTransform tint)
	{
		LeanTween.moveY (background, INIT_Y, 0);
		LeanTween.alpha (tint, 0.0f, 0).setOnComplete (delegate {
			popup.SetActive (false);
		});
	}
}
