/*
 * Makes this point trail a target at a fixed height above it.
 */
using UnityEngine;

namespace valbedex
{
    public class TargetLookPoint : MonoBehaviour
    {
        public Transform TargetFollow;

        private void Update()
        {
            if (TargetFollow != null)
            {
                // At 60 fps, 30 * deltaTime is 0.5, which halves the gap each frame.
                transform.position = Vector3.Lerp(transform.position,
                    TargetFollow.transform.position + new Vector3(0f, 1.172f, 0f), 30 * Time.deltaTime);
            }
        }
    }
}
