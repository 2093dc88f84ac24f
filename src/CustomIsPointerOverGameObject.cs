/*
 * Reports whether any UI raycast target lies under the mouse, by raycasting a pointer event at
 * Input.mousePosition through the current EventSystem.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;

public class CustomIsPointerOverGameObject : MonoBehaviour
{
    public static bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        // A hit on any object at all counts as being over UI.
        return results.Count > 0;
    }
}
