// Stand-in for Unity's UI (Image, Text, Button), TextMeshPro and Cinemachine: only the members that
// the game's scripts and the example host use. Nothing is drawn; the host prints what they hold.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : UnityEngine.Component
    {
        public UnityEngine.Transform Follow;
        public LensSettings m_Lens;
    }
}
