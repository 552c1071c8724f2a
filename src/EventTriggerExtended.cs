using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// extends the standard UI.EventTrigger of Unity to handle the onEnable and onDisable events
/// </summary>
public class EventTriggerExtended : MonoBehaviour {

    [SerializeField]
    EventTrigger.TriggerEvent onEnable;
    [SerializeField]
    EventTrigger.TriggerEvent onDisable;

    void OnEnable() {
        // Listeners get null event data, as no UI event caused this call.
        onEnable.Invoke(null);
    }

    void OnDisable() {
        onDisable.Invoke(null);
    }
}
