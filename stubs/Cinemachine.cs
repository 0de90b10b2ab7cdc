// Stand-in for Cinemachine: only what the scripts and the start call.
using UnityEngine;

namespace Cinemachine
{
    public class NoiseSettings : ScriptableObject { }

    public class CinemachineBasicMultiChannelPerlin
    {
        public NoiseSettings m_NoiseProfile;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
        private CinemachineBasicMultiChannelPerlin noise = new();
        /// <summary>
        /// Always returns a noise component, unlike Cinemachine, which returns null when none
        /// exists.
        /// </summary>
        public T GetCinemachineComponent<T>() where T : class => noise as T;
    }
}
