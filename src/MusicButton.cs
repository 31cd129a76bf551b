/*
 * Binds the shared toggle button to AudioController's music on/off state, reading it, setting it
 * and following its change event.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class MusicButton : ToggleButton
{
    public override Boolean GetState()
    {
        return Singleton<AudioController>.inst.GetOn("music");
    }
    protected override void SetState(Boolean value)
    {
        Singleton<AudioController>.inst.OnOffMusic(value);
    }
    protected override void SubscribeStateChangedEvent()
    {
        Singleton<AudioController>.inst.OnMusicStateChanged += OnStateChanged;
    }
}
