/*
 * Binds the shared toggle button to PlayGamesController's Play Games enabled flag, read and
 * written through its property and followed through its state-change event.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class PlayGamesButton : ToggleButton
{
    public override Boolean GetState()
    {
        return Singleton<PlayGamesController>.inst.IsPlayGamesEnabled;
    }
    protected override void SetState(Boolean value)
    {
        Singleton<PlayGamesController>.inst.IsPlayGamesEnabled = value;
    }
    protected override void SubscribeStateChangedEvent()
    {
        Singleton<PlayGamesController>.inst.OnPlayGamesStateChanged += OnStateChanged;
    }
}
