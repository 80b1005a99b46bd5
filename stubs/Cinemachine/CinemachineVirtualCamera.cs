// Stand-in for the Cinemachine package: a virtual camera's priority, lens and follow target; the
// player loop moves a camera onto its Follow target after LateUpdate.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;
        public Transform Follow;
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5 };
    }
}
