/*
 * Shows one pack in the packs menu: its style, the daily-goal crowns earned for it, and the
 * effects used when it is active or being unlocked. Taps open the levels of an unlocked pack or,
 * for a locked one, the paid-pack offer or a locked message.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class PackView : MonoBehaviour 
{
    public PackInfo packInfo;
    public GameObject flashGO;
    public GameObject rayGO;
    public GameObject spikesGO;
    public ParticleSystem goldDust;
    public Color[] goldDustColors;
    public Image[] shineImgs;

    public GameObject[] crowns;
    public PackStyler styler;

    public void FillPack(PackInfo pi, Boolean forceLocked)
    {
        packInfo = pi;
        styler.SetStyle(pi, forceLocked);
        
        flashGO.SetActive(false);
        rayGO.SetActive(false);
        spikesGO.SetActive(false);
        goldDust.gameObject.SetActive(false);

        // Every crown is set, so a reused view drops ones shown before.
        for (int i = 0; i < crowns.Length; i++)
        {
            // Slots below the earned count are shown: 2 crowns lights slots 0 and 1.
            crowns[i].SetActive(i < Singleton<DailyGoal>.inst.GetCrownsForPack(pi.packId));
        }
    }

    public void AnimateActivePack()
    {
        // A negative crystall value means no gold dust; otherwise it indexes goldDustColors, so it
        // has to stay below that array's length.
        if (packInfo.crystall >= 0)
        {
            goldDust.gameObject.SetActive(true);
            var main = goldDust.main;
            main.startColor = goldDustColors[packInfo.crystall];
        }

        AnimShine();
    }

    private void AnimShine()
    {
    }

    public void ShowPack()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
		if (Singleton<LevelSerialization>.inst.IsPackLocked(packInfo.packId))
		{
            if (packInfo.IsPaidPack)
            {
                Singleton<PaidPackPopup>.inst.ShowPopup(packInfo);
            }
            else
            {
                Singleton<PopUp>.inst.PopupInfo(Singleton<Localization>.inst["packs_packLocked_message"], null, null);
            }
		}
		else
		{
            Singleton<LevelsMenuView>.inst.OpenPack(packInfo);
		}
	}

    public void AnimateUnlock(Action callback)
    {
        flashGO.SetActive(true);
        rayGO.SetActive(true);
        spikesGO.SetActive(true);        
        Singleton<AudioController>.inst.PlaySound(SoundType.LevelCompleted2);
        styler.SetPackOpened();
        // The flash, ray and spikes stay on for 3 s before the active-pack effects start and the
        // callback runs; the next FillPack turns them off again.
        LeanTween.delayedCall(3f, () => 
          {
              AnimateActivePack();
              if (callback != null)
              {
                  callback();
              }
          }); 
    }

    public void BuyPackClicked()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        ShowPack();
    }
}
