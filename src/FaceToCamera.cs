/*
 * Each frame, after updates, turns this object to share the main camera's forward and up axes, so
 * it lies flat toward the view.
 */
using UnityEngine;

namespace valbedex
{
    public class FaceToCamera : MonoBehaviour
    {
        // Update is called once per frame
        void LateUpdate()
        {
            transform.LookAt(transform.position + CameraManager.Instance.MainCam.transform.rotation * Vector3.forward,
                CameraManager.Instance.MainCam.transform.rotation * Vector3.up);
        }
    }
}
