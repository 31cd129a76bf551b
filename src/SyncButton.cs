/*
 * Binds the generic toggle switch to the sync controller's enabled flag and refreshes it when the
 * sync-state event fires.
 */
using UnityEngine;

public class SyncButton : ToggleButton
{
    public override bool GetState()
    {
        return SyncController.inst.IsSyncEnabled;
    }

    protected override void SetState(bool value)
    {
        SyncController.inst.IsSyncEnabled = value;
    }

    protected override void SubscribeStateChangedEvent()
    {
        SyncController.inst.OnSyncStateChanged += OnStateChanged;
    }
}
