/*
 * Sends Auto_deck on the next manager tick after Activate; repeated activations before that tick
 * collapse into one send.
 */
using UnityEngine;


public class AutoDeckAnalyticsEvent : AnalyticsEventBase 
{
    public void Activate()
    {
        SetDirty();
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Auto_deck", null);
    }
}
