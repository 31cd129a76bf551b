/*
 * Binds the shared toggle button to ApplicationController's notifications flag, reading and
 * writing the property and subscribing to its change event so the button follows changes made
 * elsewhere.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class NotificationsButton : ToggleButton
{
    public override Boolean GetState()
    {
        return Singleton<ApplicationController>.inst.IsNotificationsEnabled;
    }
    protected override void SetState(Boolean value)
    {
        Singleton<ApplicationController>.inst.IsNotificationsEnabled = value;
    }
    protected override void SubscribeStateChangedEvent()
    {
        Singleton<ApplicationController>.inst.OnNotificationStateChanged += OnStateChanged;
    }
}
