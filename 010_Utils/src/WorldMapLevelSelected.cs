/*
 * Sets a world-map level button's sprite and clickability from the active campaign, looking the
 * level up by this GameObject's name. StartLevel plays a click sound and broadcasts
 * UIShowLevelInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapLevelSelected : MonoBehaviour {

    public Sprite imageDanger;
    public Sprite imagePassed;
    public Sprite imageLocked;
    public GameObject buttonObject;

    private AudioEventsController AC;

    private void OnDestroy ()
    {
    }

    void Start () {
        if(buttonObject != null)
        {
            bool isTurnOffButton = false;

            Image buttonImage = buttonObject.GetComponent<Image> ();
            Button button = buttonObject.GetComponent<Button> ();

            // AC is fetched only when buttonObject is set, so without a button StartLevel skips
            // the sound.
            AC = GetComponent<AudioEventsController> ();
            // A locked campaign shows the locked sprite but leaves the Button enabled, since
            // disabling happens only in the per-level branch.
            if (CampaignsController.Instance.getActiveCampaign ().isLocked) {
                buttonImage.sprite = imageLocked;
            } else {
                LevelDescriptor levelDescriptor = CampaignsController.Instance.getActiveCampaign ().getLevel(this.name);

                // Danger keeps the Button enabled, Passed and Locked disable it, and any other
                // location type leaves sprite and Button unchanged.
                switch (levelDescriptor.locationType)
                {
                    case LocationType.Danger:
                        buttonImage.sprite = imageDanger;
                        break;
                    case LocationType.Passed:
                        buttonImage.sprite = imagePassed;
                        isTurnOffButton = true;
                        break;
                    case LocationType.Locked:
                        buttonImage.sprite = imageLocked;
                        isTurnOffButton = true;
                        break;
                }

                if(isTurnOffButton)
                {
                    button.enabled = false;
                }
            }
        }
    }

    public void StartLevel()
    {
        if (AC != null)
        {
            AC.TriggerEvent(AudioEvent.EventClick);
        }
            
        EventManager.SendEvent (GlobalEvents.UIShowLevelInfo);
    }
    
}
