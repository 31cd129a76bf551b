/*
 * Shows the player's energy on a button: a count and fill bar normally, or an infinity sign and a
 * countdown while energy is unlimited. It redraws when enabled and whenever the energy controller
 * raises its count-updated event, and it unsubscribes when disabled. Clicking opens the store
 * popup only when energy is limited.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyButton : MonoBehaviour
{
    [SerializeField]
    Image energyFillImage;

    [SerializeField]
    Text energyAmount;

    [SerializeField]
    Text energyTimer;

    void OnEnable()
    {
        UpdateEnergyInternal();
        Singleton<EnergyController>.inst.EnergyCountUpdated += UpdateEnergyButton;
    }

    void OnDisable()
    {
        // Unsubscribing is skipped when the controller instance is already gone.
        if (Singleton<EnergyController>.inst != null)
        {
            Singleton<EnergyController>.inst.EnergyCountUpdated -= UpdateEnergyButton;
        }
    }

    public void OnClick()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        if (!Singleton<EnergyController>.inst.IsEnergyUnlimited)
        {
            Singleton<EnergyStorePopup>.inst.ShowPopup();
        }
    }

    void UpdateEnergyButton(EnergyController.EnergyCountUpdateType updateType)
    {
        UpdateEnergyInternal();
    }

    void UpdateEnergyInternal()
    {
        if (Singleton<EnergyController>.inst.IsEnergyUnlimited)
        {
            energyAmount.text = "∞";
            energyFillImage.fillAmount = 0.0f;
            energyTimer.gameObject.SetActive(true);
            UpdateEnergyUnlimitedTimer();
            StartCoroutine(UnlimitedEnergyCountdown());
        }
        else
        {
            energyAmount.text = Singleton<EnergyController>.inst.EnergyCount.ToString();
            // Fills by the missing share of nominal energy, e.g. 3 of 5 gives 1 - 0.6 = 0.4.
            energyFillImage.fillAmount = 1.0f - (float)Singleton<EnergyController>.inst.EnergyCount / Singleton<ServerConfig>.inst.Config.Common.NominalEnergy;
            energyTimer.gameObject.SetActive(false);
        }
    }

    void UpdateEnergyUnlimitedTimer()
    {
        energyTimer.text = TimeFormatter.GetFormattedTime(Singleton<EnergyController>.inst.UnlimitedEnergyTimer);
    }

    System.Collections.IEnumerator UnlimitedEnergyCountdown()
    {
        while (true)
        {
            // Waits before checking, so the timer text set just before it shows for 0.2 seconds.
            yield return new WaitForSeconds(0.2f);
            // When unlimited mode ends, hides the timer and stops the loop.
            if (!Singleton<EnergyController>.inst.IsEnergyUnlimited)
            {
                energyTimer.gameObject.SetActive(false);
                break;
            }

            UpdateEnergyUnlimitedTimer();
        }
    }
}
