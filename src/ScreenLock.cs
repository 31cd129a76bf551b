using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Full-screen blocker over every view. Activate/Deactivate block and release input (one lock, not
/// counted: a second Activate is released by one Deactivate). FadeScreen covers the screen, runs
/// its action once covered, and keeps it covered until BrightenScreen uncovers it; input is blocked
/// all the while. BrightenScreen with nothing covered does nothing.
/// </summary>
public class ScreenLock : Singleton<ScreenLock>
{
	public const float FadeTime = 0.25f;

	// Optional: its alpha follows the fade and it blocks raycasts while the screen is locked.
	public CanvasGroup fader;
	// Optional: shown while Activate(true) holds the lock.
	public GameObject indicator;

	private bool locked;
	private float alpha;
	private float targetAlpha;
	private readonly Queue<Action> pendingActions = new Queue<Action>();

	public static ScreenLock Instance
	{
		get { return inst; }
	}

	public bool IsLocked
	{
		get { return locked || alpha > 0f || targetAlpha > 0f; }
	}

	public void Activate(bool showIndicator = true)
	{
		locked = true;
		if (indicator != null)
		{
			indicator.SetActive(showIndicator);
		}
		Apply();
	}

	public void Deactivate(bool hideIndicator = true)
	{
		locked = false;
		if (indicator != null && hideIndicator)
		{
			indicator.SetActive(false);
		}
		Apply();
	}

	public void FadeScreen(Action onCovered)
	{
		targetAlpha = 1f;
		pendingActions.Enqueue(onCovered);
		Apply();
	}

	public void BrightenScreen()
	{
		// A fade still waiting for its cover keeps the screen covered.
		if (pendingActions.Count == 0)
		{
			targetAlpha = 0f;
		}
	}

	void Update()
	{
		if (alpha < targetAlpha)
		{
			alpha = Math.Min(targetAlpha, alpha + Time.deltaTime / FadeTime);
		}
		else if (alpha > targetAlpha)
		{
			alpha = Math.Max(targetAlpha, alpha - Time.deltaTime / FadeTime);
		}
		Apply();

		// Each action is taken off before it runs, so its BrightenScreen can uncover the screen.
		while (alpha >= 1f && pendingActions.Count > 0)
		{
			Action action = pendingActions.Dequeue();
			if (action != null)
			{
				action();
			}
		}
	}

	private void Apply()
	{
		if (fader != null)
		{
			fader.alpha = alpha;
			fader.blocksRaycasts = IsLocked;
		}
	}
}
