/*
 * Standalone input module that skips all input processing while the SDK reports touch as locked.
 */
using UnityEngine.EventSystems;

public class HCSDKInputModule : StandaloneInputModule  {

    public override void Process()
    {
        if (!HCSDKWrapper.Instance.IsTouchLocked())
        {
            base.Process();
        }
    }
}
