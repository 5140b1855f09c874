/*
 * Invokes a UnityEvent when a UI move event comes in from one of the listed directions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIChangeMenuTabOnMove : MonoBehaviour, IMoveHandler
{
    public MoveDirection[] DirectionsAllowed;
    public UnityEvent OnMoveUnityEvent;

    public void OnMove(AxisEventData eventData)
    {
        var moveIsValid = false;

        // Stops at the first match. An empty list means nothing is ever invoked.
        foreach (var direction in DirectionsAllowed)
        {
            if (eventData.moveDir == direction)
            {
                moveIsValid = true;
                break;
            }
        }

        if (moveIsValid)
        {
            OnMoveUnityEvent.Invoke();
        }
    }
}
