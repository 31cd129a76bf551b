/*
 * Binds the generic toggle switch to the audio controller's sound on/off flag and refreshes it
 * when the sound-state event fires.
 */
using UnityEngine;

public class SoundButton : ToggleButton
{
    public override bool GetState()
    {
        return AudioController.inst.GetOn("sound");
    }

    protected override void SetState(bool value)
    {
        AudioController.inst.OnOffSound(value);
    }

    protected override void SubscribeStateChangedEvent()
    {
        AudioController.inst.OnSounsStateChanged += OnStateChanged;
    }
}
