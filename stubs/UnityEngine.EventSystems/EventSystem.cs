// Stand-in for UnityEngine.EventSystems: there is no UI ray caster, so no pointer is ever over a
// UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get
            {
                var system = FindObjectOfType<EventSystem>();
                return system != null && system.enabled ? system : null;
            }
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
