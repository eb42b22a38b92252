// Stand-in for UnityEngine.EventSystems (not the engine's input system): which UI object the
// last tap selected. host/ sets it before it calls a button handler.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}
