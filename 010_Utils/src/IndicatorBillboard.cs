/*
 * Keeps an indicator facing a camera and, when it is drawn by the indicator camera, scales it with
 * distance. Start resolves the camera and throws if none is found: it takes the assigned camera,
 * the main camera, or a child of the main camera on the InfoLayer layer. LateUpdate works out the
 * facing from a point on the view's vertical center line and, in indicator mode, sets a uniform
 * scale.
 */
using UnityEngine;

public class IndicatorBillboard : MonoBehaviour
{
    public Camera cameraToFollow;

    public bool renderToIndicatorCamera;

    public float projectionDistance = 50f;

    private Vector3 scaleBuffer;

    private void Start()
    {
        InitCamera();

        if (cameraToFollow == null)
        {
            throw new System.Exception("No camera was found to follow");
        }
    }

    private void InitCamera()
    {
        if (cameraToFollow == null)
        {
            if (renderToIndicatorCamera)
            {
                //HACK! getting HUD camera, need to find more acceptable solution!
                Transform mainCamera = Camera.main.gameObject.GetComponent<Transform>();
                for (int i = 0; i < mainCamera.childCount; i++)
                {
                    Transform mainCameraChild = mainCamera.GetChild(i);
                    if (mainCameraChild != null &&
                        mainCameraChild.gameObject.layer == LayerMask.NameToLayer("InfoLayer"))
                        cameraToFollow = mainCameraChild.gameObject.GetComponent<Camera>();
                }
            }
            else
            {
                cameraToFollow = Camera.main;
            }
        }
    }

    private void LateUpdate()
    {
        if (renderToIndicatorCamera)
        {
            Vector3 iPosition = new Vector3(transform.position.x, transform.position.y,
                transform.position.z);

            Vector3 vec = cameraToFollow.WorldToViewportPoint(iPosition);
            // Moving the object to the horizontal center of the view before LookAt gives every
            // indicator at the same viewport height and depth the same rotation; the real position
            // is restored right after.
            vec.x = 0.5f;
            Vector3 pos = cameraToFollow.ViewportToWorldPoint(vec);
            transform.position = pos;

            transform.LookAt(cameraToFollow.transform);

            transform.position = iPosition;

            float fov = cameraToFollow.fieldOfView;
            fov = fov / 2;

            float angle = fov * Mathf.Deg2Rad;
            float cosFov = Mathf.Cos(angle);
            float nearClip = cameraToFollow.nearClipPlane;
            float hypotenuseLength = nearClip / cosFov;
            // Equals nearClip * tan(fov/2), the frustum half-height at the near plane; farHalfH is
            // the same at the far plane.
            float nearHalfH = Mathf.Sqrt(hypotenuseLength * hypotenuseLength - nearClip * nearClip);
            float farClip = cameraToFollow.farClipPlane;
            hypotenuseLength = farClip / cosFov;
            float farHalfH = Mathf.Sqrt(hypotenuseLength * hypotenuseLength - farClip * farClip);

            float fHsubNH = farHalfH - nearHalfH;
            float yDistance = Vector3.Distance(iPosition, cameraToFollow.GetComponent<Transform>().position);
            if (yDistance > cameraToFollow.nearClipPlane && yDistance < cameraToFollow.farClipPlane)
            {
                // The linear blend from near to far half-height equals distance * tan(fov/2). With
                // fov 60 at distance 20 that is about 11.55, and times 0.05 a scale of about 0.58,
                // so the indicator keeps a steady size on screen. Outside the clip range the scale
                // is left unchanged.
                float h = (yDistance - cameraToFollow.nearClipPlane) /
                          (cameraToFollow.farClipPlane - cameraToFollow.nearClipPlane);
                float halfH = (fHsubNH * h + nearHalfH) * 0.05f;
                scaleBuffer.x = halfH;
                scaleBuffer.y = halfH;
                scaleBuffer.z = halfH;
                transform.localScale = scaleBuffer;
            }
        }
        else
        {
            //simple code to accept billboarding
            Vector3 iPosition = new Vector3(transform.position.x, transform.position.y,
                transform.position.z);

            Vector3 vec = cameraToFollow.WorldToViewportPoint(iPosition);
            vec.x = 0.5f;
            Vector3 pos = cameraToFollow.ViewportToWorldPoint(vec);
            transform.position = pos;

            transform.LookAt(cameraToFollow.transform);

            transform.position = iPosition;
        }
    }
}
