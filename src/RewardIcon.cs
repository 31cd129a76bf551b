/*
 * One day slot on the daily reward track, switching between its number, received and missed signs.
 * The Animate methods shrink a sign into place while it fades in, then play a sound and shake the
 * rewards popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardIcon : MonoBehaviour
{
	public GameObject numberSign;
	public GameObject receivedSign;
	public GameObject missedSign;
	public Image signBack;
	
	public Text numberText;

	public void SetReceived()
	{
		numberSign.SetActive (false);
		missedSign.SetActive (false);
		// The sign backing shows in the received and missed states and is hidden with the plain
		// number.
		signBack.enabled = true;
		receivedSign.SetActive (true);
	}

	public void SetMissed()
	{
		numberSign.SetActive (false);
		receivedSign.SetActive (false);
		signBack.enabled = true;
		missedSign.SetActive (true);
	}

	public void SetOriginal()
	{
		signBack.enabled = false;
		receivedSign.SetActive (false);
		missedSign.SetActive (false);
		numberSign.SetActive (true);
	}

	public void AnimateReceived()
	{
		numberSign.SetActive (false);
		missedSign.SetActive (false);
		signBack.enabled = true;
		// Starts six times larger at half opacity and settles to normal size and full opacity over
		// 0.5 s.
		receivedSign.transform.localScale = new Vector3 (6f, 6f, 1f);
		receivedSign.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
		receivedSign.SetActive (true);
		LeanTween.scale (receivedSign, Vector3.one, 0.5f).setEase (LeanTweenType.easeInQuad);
		// Sound and shake fire when the alpha tween completes, which takes the same time as the
		// scale tween.
		LeanTween.alpha (receivedSign.GetComponent<RectTransform>(), 1.0f, 0.5f).setOnComplete (delegate {
			AudioController.inst.PlaySound (SoundType.Success);
			RewardsPopup.inst.AnimateShake();
		});
	}

	public void AnimateMissed()
	{
		numberSign.SetActive (false);
		receivedSign.SetActive (false);
		signBack.enabled = true;
		// The missed sign starts three times larger and fully transparent.
		missedSign.transform.localScale = new Vector3 (3f, 3f, 1f);
		missedSign.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
		missedSign.SetActive (true);
		LeanTween.scale (missedSign, Vector3.one, 0.5f).setEase (LeanTweenType.easeInQuad);
		LeanTween.alpha (missedSign.GetComponent<RectTransform>(), 1.0f, 0.5f).setOnComplete (delegate {
			AudioController.inst.PlaySound (SoundType.Fail);
			RewardsPopup.inst.AnimateShake();
		});
	}
}
