/*
 * Skins a pack tile as free or paid and as locked or opened, picking sprites from its serialized
 * sets. SetStyle stores the pack and chooses which state to apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackStyler : MonoBehaviour
{
	public Image background;
	public Image titleBackground;
	public Image packCrystall;
	public Text packName;

	public Sprite freeLockedSprite;
	public Sprite freeOpenedSprite;
	public Sprite premiumLockedSprite;
	public Sprite premiumOpenedSprite;
	public Sprite freeTitleBackSprite;
	public Sprite premiumTitleBackSprite;
	public Sprite[] crystallSprites;

	private PackInfo packInfo;


	void Awake()
	{
		packName.font = ApplicationController.inst.ActualFont;
	}

	public void SetStyle (PackInfo pi, bool forceLocked)
	{
		this.packInfo = pi;
		// A pack counts as locked if saved progress says so or the caller forces it.
		bool isLocked = LevelSerialization.inst.IsPackLocked (pi.packId) || forceLocked;
		titleBackground.sprite = packInfo.IsPaidPack ? premiumTitleBackSprite : freeTitleBackSprite;
		packName.text = packInfo.title;

		if (isLocked) {
			SetPackLocked ();
		} else {
			SetPackOpened ();
		}
	}

	private void SetPackLocked ()
	{
		background.sprite = packInfo.IsPaidPack ? premiumLockedSprite : freeLockedSprite;
		packCrystall.gameObject.SetActive (false);
	}

	/// <summary>
	/// Public, but it reads the pack stored by SetStyle, so SetStyle must have run first.
	/// </summary>
	public void SetPackOpened ()
	{
		background.sprite = packInfo.IsPaidPack ? premiumOpenedSprite : freeOpenedSprite;
		// crystall is an index into crystallSprites, e.g. 2 shows crystallSprites[2]; a negative
		// value hides the crystal.
		if (packInfo.crystall >= 0) {
			packCrystall.gameObject.SetActive (true);
			packCrystall.sprite = crystallSprites [packInfo.crystall];
		} else {
			packCrystall.gameObject.SetActive (false);
		}
	}
}
