/*
 * Reusable message popup with three modes: two buttons with OK and Cancel callbacks, one centered
 * button, or a wait message with no buttons. Each Popup method sets fonts, texts, button
 * visibility, mode and the back button's listener. Closing hides the popup through ViewManager,
 * animates it out and then runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : Singleton<PopUp>, IPopup
{
	public RectTransform background;
	public RectTransform tint;
	public RectTransform body;
	
	public Text messageText;
	public Button backButton;

	public Button OkButton;
	public Text OkText;
	public Button CancelButton;
	public Text CancelText;

    public Button CenterOkBtn;
    public Text CenterOkText;

	/// <summary>
	/// Callbacks for the current showing; ClosePopup clears them before the close animation starts.
	/// </summary>
	public System.Action OnOK;
	public System.Action OnCancel;

	public TextEqualer textEqualer;

    /// <summary>
    /// Read by Back to choose how a back press closes the popup.
    /// </summary>
    PopUpMode mode = PopUpMode.TwoButtons;

    public enum PopUpMode
    {
        TwoButtons,
        SingleButton,
        Wait
    }
	
	public void Popup(string message, System.Action okAction = null, System.Action cancelAction = null, string ok_text = null, string cancel_text = null)
	{
		ViewManager.inst.ShowPopup (this);
		messageText.font = ApplicationController.inst.ActualFont;
		OkText.font = ApplicationController.inst.ActualFont;
		CancelText.font = ApplicationController.inst.ActualFont;
	    CenterOkText.font = ApplicationController.inst.ActualFont;
		// A null caption falls back to the localized default.
		if (ok_text == null) {
			OkText.text = Localization.GetText("util_ok");
		} else {
			OkText.text = ok_text;		
		}
		if (cancel_text == null) {
			CancelText.text = Localization.GetText("util_cancel");
		} else {
			CancelText.text = cancel_text;
		}
		CancelButton.gameObject.SetActive (true);
		OkButton.gameObject.SetActive (true);
	    CenterOkBtn.gameObject.SetActive (false);
		messageText.text = message;
		this.OnOK = okAction;
		this.OnCancel = cancelAction;
        mode = PopUpMode.TwoButtons;
		// Listeners are replaced rather than added, so repeated shows don't stack close handlers.
		backButton.onClick.RemoveAllListeners ();
		backButton.onClick.AddListener (Close);
		textEqualer.EqualTexts ();
	}

    /// <summary>
    /// Only the centered button shows, and a back press closes the popup as if OK was pressed.
    /// </summary>
    public void PopupInfo(string message, System.Action okAction = null, string ok_text = null)
    {
        ViewManager.inst.ShowPopup(this);
        messageText.font = ApplicationController.inst.ActualFont;
        OkText.font = ApplicationController.inst.ActualFont;
        CancelText.font = ApplicationController.inst.ActualFont;
        CenterOkText.font = ApplicationController.inst.ActualFont;

        if (ok_text == null) {
            CenterOkText.text = Localization.GetText("util_ok");
        } else {
            CenterOkText.text = ok_text;
        }

        CancelButton.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(false);
        CenterOkBtn.gameObject.SetActive(true);

        messageText.text = message;
        this.OnOK = okAction;
        mode = PopUpMode.SingleButton;
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(CloseOK);
    }

	/// <summary>
	/// No buttons are shown, and back presses go to Back, which ignores Wait mode, so a back press
	/// leaves this popup open; Close dismisses it.
	/// </summary>
	public void PopupWait()
	{
		ViewManager.inst.ShowPopup (this);
		messageText.font = ApplicationController.inst.ActualFont;
		OkText.font = ApplicationController.inst.ActualFont;
		CancelText.font = ApplicationController.inst.ActualFont;
		CenterOkText.font = ApplicationController.inst.ActualFont;
		CancelButton.gameObject.SetActive (false);
		OkButton.gameObject.SetActive (false);
		CenterOkBtn.gameObject.SetActive (false);
		messageText.text = Localization.inst["util_pleaseWait"];

        mode = PopUpMode.Wait;
		backButton.onClick.RemoveAllListeners ();
		backButton.onClick.AddListener (Back);
	}
	
	public void OkPress()
	{
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		CloseOK ();
	}
	
	public void CancelPress()
	{
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		Close ();
	}
	
	public void Close ()
	{
		ClosePopup (false);
	}
	
	private void CloseOK ()
	{
		ClosePopup (true);
	}
	
	private void ClosePopup (bool isOk)
	{
		ViewManager.inst.HidePopup (this);
		// Callbacks are copied to locals and the fields cleared first. Each one runs at most once,
		// and a popup reopened during the animation keeps its new callbacks.
		System.Action ok = OnOK;
		System.Action cancel = OnCancel;
		OnOK = null;
		OnCancel = null;
		PopupBaseUtils.Disappear (gameObject, background, tint, delegate {
			// The OK action runs only on an OK close when one is set; otherwise a set cancel
			// action runs.
			if (isOk && ok != null) {
				ok.Invoke ();
			}
			else if (cancel != null) {
				cancel.Invoke ();
			}
		});
	}
	
	public void Show ()
	{
		PopupBaseUtils.Appear (gameObject, background, tint, body);
	}
	
	public void Hide ()
	{
	}
	
	public bool isActive ()
	{
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Wait mode matches neither branch, so the back press is ignored.
	/// </summary>
	public void Back ()
	{
        if (mode == PopUpMode.TwoButtons)
        {
            Close ();
        } 
        else if (mode == PopUpMode.SingleButton)
        {
            CloseOK();
        }
	}
}
