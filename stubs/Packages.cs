// Stand-in for Unity's packages that the scripts use: UI (UnityEngine.UI), the scene manager
// (UnityEngine.SceneManagement), TextMeshPro (TMPro), Cinemachine and URP's Volume
// (UnityEngine.Rendering, UnityEngine.Rendering.Universal). Plain holders of the values the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Changing minValue or maxValue leaves the stored value unclamped until it is set again,
        /// whereas Unity's Slider clamps it at once.
        /// </summary>
        public float minValue, maxValue = 1;
        float _value;

        /// <summary>Kept within minValue..maxValue.</summary>
        public float value { get => _value; set => _value = Math.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
        /// <summary>
        /// A name that no registered scene has makes First throw here, while Unity logs an error
        /// and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.LoadScene(Host.SceneIndex(sceneName));
        public static Scene GetActiveScene() => new Scene { name = Host.ActiveScene };
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float Dutch;
    }

    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public LensSettings m_Lens;

        /// <summary>The pipeline's stages sit on the camera's own object.</summary>
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : UnityEngine.Behaviour
    {
        public float m_AmplitudeGain, m_FrequencyGain;
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent { }

    public class FloatParameter
    {
        public float value;
    }

    public class VolumeProfile
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile = new VolumeProfile();
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class ChromaticAberration : VolumeComponent
    {
        public FloatParameter intensity = new FloatParameter();
    }
}
