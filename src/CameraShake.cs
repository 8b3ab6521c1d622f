/*
 * Holds the Perlin noise stage of the virtual camera named "CM vcam1" and offers a coroutine that
 * sets its amplitude and frequency, waits _shakeTime (0.3 s), then sets the amplitude back to
 * zero.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private CinemachineVirtualCamera _virtualCamera;
    [Header("Shake Properties")]
    private float _shakeTime = 0.3f;
    private CinemachineBasicMultiChannelPerlin _noise;

    void Start()
    {
        _virtualCamera = GameObject.Find("CM vcam1").GetComponent<CinemachineVirtualCamera>();
        _noise = _virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();

    }

    public IEnumerator Noise(float amplitudeGain, float frequencyGain)
    {
        _noise.m_AmplitudeGain = amplitudeGain;
        _noise.m_FrequencyGain = frequencyGain;

        yield return new WaitForSeconds(_shakeTime);
        // Only amplitude is reset, because with zero amplitude the leftover frequency moves
        // nothing.
        _noise.m_AmplitudeGain = 0;
    }
}
