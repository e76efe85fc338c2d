/*
 * Shows a low-performance dialog once QualityController has finished its requirement check and
 * found the device below its low tier, first waiting checkDelay seconds after Awake.
 */
using UnityEngine;

namespace Utils.Quality
{
    public class LowPerfomanceWatcher : MonoBehaviour 
    {
        [SerializeField]
        private GameObject lowPerfomanceDialog;

        [SerializeField]
        private float checkDelay = 2f;
        private float checkTime;

        void Awake()
        {
            // Time.time is seconds since startup, so with checkDelay 2 an Awake at 10 s allows the
            // check from just after 12 s.
            checkTime = Time.time + checkDelay;
        }

        void Update()
        {
            // IsPassRequirements is set in the same QualityController.Update call in which Load
            // sets IsReady, so it is settled before this reads it. If the dialog is deactivated
            // later, it is shown again on the next frame while the requirements still fail.
            if(Time.time > checkTime && !lowPerfomanceDialog.activeSelf && QualityController.IsReady)
            {
                if(!QualityController.IsPassRequirements)
                {
                    lowPerfomanceDialog.SetActive(true);
                }            
            }        
        }
    }
}
