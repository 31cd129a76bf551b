/*
 * Shows a three-step purchase bonus bar. Each purchase advances one step, and every third purchase
 * completes the cycle, pays out the coin bonuses and starts over. Awake records the purchase count
 * and draws the bar without animation. UpdateProgress, once the count has risen, works out the old
 * and new step and passes them to AnimateStage. AnimateStage tweens the fill line, then calls
 * AnimateCoinsAndMark, which pops in a check mark and flies a coin pile, crediting the bonus when
 * the pile lands. currentPurchases is the only state carried between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoyaltyScale : MonoBehaviour
{
    public GameObject globalContainer;
    public Text title;
    public Image fillLine;
    /// <summary>
    /// Four marks: index 0 lights once any purchase exists, and indices 1 to 3 mark completed
    /// steps; AnimateCoinsAndMark(i) lights doneImages[i].
    /// </summary>
    public List<Image> doneImages;
    /// <summary>
    /// Coin piles per step: pile i pays PurchaseBonuses[i] and flies to coinsTo[i] when mark i + 1
    /// is played.
    /// </summary>
    public List<GameObject> coinContainers;
    public List<Vector3> coinsTo;
    public List<Text> bonusTexts;
                          
    public TopPanelFacade topPanel;

    /// <summary>
    /// Purchase count the bar currently reflects; UpdateProgress compares the live count against
    /// it.
    /// </summary>
    int currentPurchases;


    void Awake()
    {
        title.font = ApplicationController.inst.ActualFont;
        title.text = Localization.GetText("shop_purchasesBonus");

        // These labels show the first three configured purchase bonuses, the same amounts
        // AnimateCoinsAndMark credits.
        for(int i = 0; i < 3; i++)
        {
            bonusTexts[i].text = "+" + ServerConfig.inst.Config.Shop.PurchaseBonuses[i].ToString();
        }

        currentPurchases = PlayerProgressManager.inst.AllPurchasesCount;
        SetStartValues();
    }

    public void UpdateProgress()
    {
        if(PlayerProgressManager.inst.AllPurchasesCount <= currentPurchases)
            return;

        // -1 means no purchase was shown before, so AnimateStage skips the fill tween and only
        // pops a mark.
        var fromStage = currentPurchases == 0 ? -1 : CalculateStage(currentPurchases);

        currentPurchases = PlayerProgressManager.inst.AllPurchasesCount;

        var toStage = CalculateStage(currentPurchases);

        AnimateStage(fromStage, toStage);
    }

    void SetStartValues()
    {
        if(currentPurchases <= 0)
            return;

        doneImages[0].gameObject.SetActive(true);
        
        var stage = CalculateStage(currentPurchases);
        
        for(int i = 0; i < stage; i++)
        {
            doneImages[i + 1].gameObject.SetActive(true);
            coinContainers[i].SetActive(false);
        }

        SetFillProgress(stage);
    }

    void SetFillProgress(float stage)
    {
        fillLine.fillAmount = stage / 3.0f;
    }

    void ResetProgress()
    {
        for(int i = 0; i < 4; i++)
        {
            doneImages[i].gameObject.SetActive(false);

            if(i < 3)
            {
                coinContainers[i].SetActive(true);
            }
        }

        SetFillProgress(0);
    }

    int CalculateStage(int purchases)
    {
        // Maps a purchase count to a step from 0 to 2 that cycles every three purchases: 1 gives
        // 0, 3 gives 2, 4 gives 0 again. Zero purchases would give -1, which is why callers check
        // for zero first.
        return (purchases - 1) % 3;
    }

    void AnimateStage(int from, int to)
    {
        // A smaller new step means the cycle wrapped. Example: going from 3 purchases (step 2) to
        // 4 (step 0), to becomes 3, so the fill runs from 2 to 3 and the last mark and pile play.
        // After that the bar is cleared and step 0 is marked again.
        bool reset = to < from;

        if(reset && to == 0)
            to = 3;

        if(from == -1)
        {
            AnimateCoinsAndMark(to);
        }
        else
        {
            LeanTween.value(gameObject, delegate(float value) { SetFillProgress(value); }, from, to, 0.3f).setOnComplete(() =>
               {
                   if(!reset)
                   {
                       AnimateCoinsAndMark(to);                         
                   }
                   else
                   {                     
                       AnimateCoinsAndMark(to, delegate
                                {
                                    LeanTween.delayedCall(0.1f, () => 
                                    {
                                        // Clearing waits until the last pile has landed, so the
                                        // final bonus is paid before its pile is shown again.
                                        ResetProgress();
                                        AnimateStage(-1, 0);
                                    });
                                });
                   }
               });
        }
    }

    void AnimateCoinsAndMark(int index, Action callback = null)
    {
        var image = doneImages[index];

        // The mark starts six times larger and fully transparent, then shrinks and fades in over
        // 0.3 s.
        image.transform.localScale = new Vector3(6.0f, 6.0f, 1);

        image.color = new Color(1, 1, 1, 0);

        image.gameObject.SetActive(true);

        LeanTween.scale(image.gameObject, Vector3.one, 0.3f);

        
        LeanTween.alpha(image.gameObject.GetComponent<RectTransform>(), 1f, 0.3f).setOnComplete(() =>
        {

            AudioController.inst.PlaySound(SoundType.Success);
            // Index 0 has no coin pile, so its callback fires here; for other indices the callback
            // fires when the pile lands.
            if(index == 0 && callback != null)
                callback.Invoke();
        });
                          

        if(index > 0)
        {
            var coins = coinContainers[index - 1];
            var coinsVector = coinsTo[index - 1];
            
            if(ApplicationController.inst.IsPad)
            {
                // Pad layouts shift the flight target by a fixed offset.
                coinsVector += new Vector3(165f, -10, 0);
            }

            LeanTween.moveLocal(coins, coinsVector, 5).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
                {
                    AudioController.inst.PlaySound(SoundType.ChainUnlock);
                    LeanTween.scale(topPanel.ShopBtn, new Vector3(1.05f, 1.05f, 1.05f), 0.1f).setLoopPingPong(1);
                    coins.SetActive(false);

                    // The bonus is credited only when the pile's 5 s flight completes. The pile is
                    // then hidden and returned to its local origin for the next cycle.
                    PlayerProgressManager.inst.Coins += ServerConfig.inst.Config.Shop.PurchaseBonuses[index - 1];

                    coins.transform.localPosition = Vector3.zero;

                    if(callback != null)
                        callback.Invoke();
                });
        }
    }

    void AnimateShake()
    {
        // Squeezes the whole bar to 95% and lets it spring back over 0.3 s.
        globalContainer.transform.localScale = new Vector3(0.95f, 0.95f, 1);
        LeanTween.scale(globalContainer, new Vector3(1f, 1f, 1f), 0.3f);
    }
}
