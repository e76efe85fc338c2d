/*
 * Turns this object to face a camera each frame after movement. Start finds the camera by object
 * name or falls back to Camera.main, and throws if neither exists. LateUpdate retries Camera.main
 * once the camera is gone.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Camera cameraToFollow;
    public string cameraToFollowName = "MainCamera";

    private void Start()
    {
        var obj = GameObject.Find(cameraToFollowName);
        cameraToFollow = obj == null ? null : obj.GetComponent<Camera>();
        if (cameraToFollow == null)
        {
            cameraToFollow = Camera.main;
        }

        if (cameraToFollow == null)
        {
            throw new System.Exception("No camera was found to follow");
        }
    }

    private void LateUpdate()
    {
        if (cameraToFollow == null)
        {
            cameraToFollow = Camera.main;
        }

        transform.LookAt(cameraToFollow.transform);
    }
}
