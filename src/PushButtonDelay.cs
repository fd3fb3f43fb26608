/*
 * Disables the button on each click and re-enables it two seconds later through Invoke, blocking
 * rapid repeat presses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PushButtonDelay : MonoBehaviour, IPointerClickHandler {

    public Button button;


    public void OnPointerClick(PointerEventData eventData)
    {
        button.interactable = false;
        Invoke("Activate", 2f);
    }

    public void Activate()
    {
        button.interactable = true;
    }
}
