/*
 * Shares the scene camera rig so other scripts can retarget the free-look camera and read the main
 * camera's heading.
 */
using Cinemachine;
using UnityEngine;

namespace valbedex
{
    public class CameraManager : MonoBehaviour
    {
        public static CameraManager Instance;

        [SerializeField] private CinemachineFreeLook _cinemachine;
        public Camera MainCam;

        // Start is called before the first frame update
        void Start()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetFollow(Transform target)
        {
            _cinemachine.Follow = target;
            _cinemachine.LookAt = target;
        }

        /// <summary>
        /// Yaw of the main camera in degrees, as Unity reports it in the range 0 to 360.
        /// </summary>
        public float GetEuler()
        {
            return MainCam.transform.eulerAngles.y;
        }
    }
}
