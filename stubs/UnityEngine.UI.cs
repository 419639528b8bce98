// Stand-in for Unity's UI and event system: texts, images and buttons hold their values; typed commands
// are never over the UI.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class BaseInputModule : MonoBehaviour { }
    public class TouchInputModule : BaseInputModule { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public BaseInputModule currentInputModule;

        void OnEnable() => current = this;

        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
