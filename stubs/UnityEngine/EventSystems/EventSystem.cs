// Stand-in for Unity's UnityEngine.EventSystems EventSystem (engine UI input, not rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        private static EventSystem _current;

        public static EventSystem current => _current ?? (_current = new EventSystem());

        // Every enabled raycast-target UI graphic whose screen rect (centre at its world x,y in pixels,
        // size = sizeDelta scaled by lossyScale) holds the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (Graphic g in Object.FindObjectsOfType<Graphic>())
            {
                RectTransform rt = g.rectTransform;
                if (!g.isActiveAndEnabled || !g.raycastTarget || rt == null)
                    continue;
                Vector3 centre = rt.position;
                Vector3 scale = rt.lossyScale;
                float halfW = Math.Abs(rt.sizeDelta.x * scale.x) / 2f;
                float halfH = Math.Abs(rt.sizeDelta.y * scale.y) / 2f;
                if (Math.Abs(eventData.position.x - centre.x) <= halfW && Math.Abs(eventData.position.y - centre.y) <= halfH)
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
