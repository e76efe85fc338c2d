/*
 * Shows a smoothed frame rate in a UI Text. Every half second it writes the mean of the per-frame
 * rates seen in that window. When the ShowFPS setting is off, Start deactivates the object and it
 * never updates. Start also reads the first line of streamingAssets/rev.info, if that file exists,
 * into revInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class FPSCounter : MonoBehaviour
{
	
	private float updateInterval = 0.5F;
	private float accum = 0f; 
    private int frames = 0; 
    private float timeleft; 
	private string counter	= string.Empty;
	private string revInfo	= string.Empty;

    bool debug_mode = false;

	[SerializeField]
	private Text text;

	void Start() 
	{ 
        if(!ApplicationSettings.ShowFPS) {
            gameObject.SetActive(false);
            return;
        }

        string path	= Application.streamingAssetsPath + "/rev.info";
        Debug.Log("rev.info path: " + path);
        if(File.Exists(path)) {
				DebugExtension.Log("rev.info opened!");
            StreamReader reader	= new StreamReader(path);
				if(reader.Peek() >= 0) {
					DebugExtension.Log("read " + path);
					revInfo	= reader.ReadLine();
				}
        } else {
				DebugExtension.Log("cant open! " + path);
			}

		timeleft = updateInterval; 
    } 

	void Update() {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale. With deltaTime 0.02 and timeScale 1, each
        // frame adds 50; 25 such frames fill the 0.5 s window, which then shows 50.00.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0) {
            counter = (accum / frames).ToString("f2");
            string txt = "FPS: " + counter;
			txt += "\nv. 1.2.3";
            text.text = txt;

            timeleft = this.updateInterval;
				
            accum = 0.0F;
            frames = 0;
        }
    }
}
