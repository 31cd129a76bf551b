/*
 * Tracks the current view, the previous view and one current popup. It routes the Escape key to
 * whichever is on top. View changes normally run through ScreenLock: the screen fades out, the old
 * view is hidden and the new one shown, then the screen brightens. Overlay popups are shown and
 * hidden without becoming the current popup.
 */
using UnityEngine;

public class ViewManager : Singleton<ViewManager>
{	
	public IView CurrentView{ get; private set; }
	public IView PreviousView{ get; private set; }
  public IPopup CurrentPopup { get; private set; }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			PerformBack();
		}
	}

	public void Back()
	{
		// PreviousView is replaced on every switch, so calling Back twice returns to the view
		// shown before the first Back.
		ShowView(PreviousView);
	}

	public void ShowView(IView view, bool noFade = false)
  {
    // The check runs before the fade, so asking for the view already shown does not fade the
    // screen.
    if (view == CurrentView)
    {
      return;
    }

    if (noFade)
    {
      ShowViewInternal(view);
    }
    else
    {
      ScreenLock.Instance.FadeScreen(delegate {
        ShowViewInternal(view);
      });
    }
  }

  private void ShowViewInternal(IView view)
  {
    if (CurrentView != null)
    {
      CurrentView.Hide();
    }

    // The outgoing view becomes PreviousView, even when it is null.
    PreviousView = CurrentView;
    CurrentView = view;

    if (CurrentView != null)
    {
      CurrentView.Show();
    }

    // BrightenScreen runs on both paths, including noFade.
    ScreenLock.Instance.BrightenScreen();
  }

  public void ShowPopup(IPopup popup)
  {
    // An overlay never replaces CurrentPopup, so Escape keeps going to the underlying popup or
    // view.
    if (!(popup is IOverlay))
    {
      CurrentPopup = popup;
    }

    popup.Show();
  }

  public void HidePopup(IPopup popup)
  {
    // Special case for overlays
    if (popup is IOverlay)
    {
      popup.Hide();
      return;
    }

    // A non-overlay popup is hidden only if it is the current popup. Any other popup passed in is
    // left as it is.
    if (CurrentPopup != null && popup == CurrentPopup)
    {
      popup.Hide();
      CurrentPopup = null;
    }
  }

	private void PerformBack()
	{
		if (CurrentPopup != null)
		{
      CurrentPopup.Back();
		}
		else if (CurrentView != null)
		{
			// With no popup open, Escape goes to CurrentView; with no view shown it does nothing.
			CurrentView.Back();
		}
	}
}
