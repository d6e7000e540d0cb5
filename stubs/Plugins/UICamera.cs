// Stand-in of NGUI's UICamera for running the game here: it delivers a touch event to the touched
// object's scripts, first showing it to the global handler if one is set.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate bool EventHandler(string eventName);

    public static EventHandler evtHandler;

    /// <summary>
    /// Sends the event (such as "OnClick", or "OnPress" with a bool) to the object, as a touch on it
    /// does.
    /// </summary>
    public static void Notify(GameObject go, string eventName, object argument)
    {
        if (evtHandler != null)
        {
            evtHandler(eventName);
        }

        if (argument == null)
        {
            go.SendMessage(eventName);
        }
        else
        {
            go.SendMessage(eventName, argument);
        }
    }
}
