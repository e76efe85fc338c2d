/*
 * On main menu start, reads LevelLoadController.Parameters and sends the event that opens the
 * matching window. "OpenDeckEditor" is matched anywhere in the string, and the whole string, split
 * on ';', is sent as that event's payload. Every other keyword must equal the entire parameter
 * string.
 */
using System;
using UnityEngine;


public class UIMainMenuController : MonoBehaviour
{
    void Start()
    {
        if (GlobalControllers.Instance.LevelLoadController.Parameters.IndexOf("OpenDeckEditor") >= 0)
        {
			string[] pars = GlobalControllers.Instance.LevelLoadController.Parameters.Split(new char[]{';'});
            EventManager.SendEvent(GlobalEvents.UIShowDeckEditor, pars);
        }

        if (GlobalControllers.Instance.LevelLoadController.Parameters == "OpenShop")
        {
            EventManager.SendEvent(GlobalEvents.UIShowShop);
        }

        if (GlobalControllers.Instance.LevelLoadController.Parameters == "OpenHighscores")
        {
            EventManager.SendEvent(GlobalEvents.UIShowHighscores);
        }

        if (GlobalControllers.Instance.LevelLoadController.Parameters == "OpenLibCard")
        {
            EventManager.SendEvent(GlobalEvents.UIShowCardLib);
        }

        if (GlobalControllers.Instance.LevelLoadController.Parameters == "OpenAchivements")
        {
            EventManager.SendEvent(GlobalEvents.UIShowAchievementsWindow);
        }
    }
}
