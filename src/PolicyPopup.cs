/*
 * Shows the welcome and privacy notice with a countdown; a placeholder button stands in for
 * Continue until the countdown ends. Close saves a shown flag and hands control to the main menu
 * after the slide-out. Back and Hide do nothing, so a back press leaves the popup open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PolicyPopup : Singleton<PolicyPopup>, IPopup
{
	public RectTransform background;
	public RectTransform tint;
	public RectTransform body;
	

	public Text headerText;
	public Text messageTextUp;
	public Text messageTextDown;
	public Text readText;
	public Text fakeText;
	public Text okText;

	public GameObject fakeButton;
	public GameObject okButton;

	/// <summary>
	/// Countdown length in seconds and the interval between text updates.
	/// </summary>
	private float delay = 5;
	private float updateInterval = 0.2f;
	private string url = "https://www.iubenda.com/privacy-policy/8288864";

	void Awake()
	{
		headerText.font = ApplicationController.inst.ActualFont;
		messageTextUp.font = ApplicationController.inst.ActualFont;
		messageTextDown.font = ApplicationController.inst.ActualFont;
		readText.font = ApplicationController.inst.ActualFont;
		fakeText.font = ApplicationController.inst.ActualFont;
		okText.font = ApplicationController.inst.ActualFont;

		headerText.text = Localization.GetText ("info_welcome");
		messageTextUp.text = Localization.GetText ("info_privacyInfo");
		messageTextDown.text = Localization.GetText ("info_privacyAgree");
		readText.text = Localization.GetText ("info_privacyRead");
		fakeText.text = string.Format (Localization.GetText ("info_privacyWait"), delay);
		okText.text = Localization.GetText ("info_privacyContinue");

		// Every TextEqualer on this object runs once, after all texts are set.
		TextEqualer[] equalers = GetComponents<TextEqualer> ();
		foreach (var equaler in equalers) {
			equaler.EqualTexts ();
		}

		// Started from Awake, so the countdown runs from the object's first activation rather than
		// from Show.
		StartCoroutine (Countdown ());
	}

	private IEnumerator Countdown ()
	{
		float timePassed = 0;
		while (true) {
			if (timePassed < delay) {
				// Remaining seconds are rounded up, e.g. after 4.2 seconds it shows ceil(0.8) = 1.
				fakeText.text = string.Format (Localization.GetText ("info_privacyWait"), Mathf.Ceil (delay - timePassed));
				timePassed += updateInterval;
			} else {
				fakeText.text = "Continue";
				// When time is up the placeholder button is swapped for the real one and the
				// coroutine ends.
				fakeButton.SetActive (false);
				okButton.SetActive (true);
				break;
			}
			yield return new WaitForSeconds (updateInterval);
		}
	}

	public void Close ()
	{
		PlayerPrefs.SetInt ("policy_popup_shown_", 1);
		AudioController.inst.PlaySound (SoundType.ButtonClick);
		ViewManager.inst.HidePopup (this);
		// MainMenu.AfterPolicy runs only after the popup has slid out.
		PopupBaseUtils.Disappear (gameObject, background, tint, delegate {
			MainMenu.inst.AfterPolicy ();
		});
	}

	public void OpenLink ()
	{
		Application.OpenURL (url);
	}
	
	public void Show ()
	{
		PopupBaseUtils.Appear (gameObject, background, tint, body);
		AnalyticsController.inst.RegisterPopupView ("PolicyPopup");
	}
	
	public void Hide ()
	{

	}
	
	public bool isActive ()
	{
		return gameObject.activeSelf;
	}
	
	public void Back ()
	{

	}
}
