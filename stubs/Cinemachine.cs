// Stand-in for Cinemachine 2.x: the free-look rig holds its targets; the host turns the camera.
using UnityEngine;

namespace Cinemachine;

public class CinemachineFreeLook : MonoBehaviour
{
    public Transform Follow { get; set; }
    public Transform LookAt { get; set; }
}
