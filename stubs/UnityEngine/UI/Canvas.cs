// Stand-in for UnityEngine's Canvas and UnityEngine.UI's GraphicRaycaster: hits come from the graphics' RectTransforms.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
        // Screen mapping of this stand-in: a graphic covers the screen rectangle centred on its world x,y
        // (pivot in the middle, as an overlay canvas places things in pixels) with half-size sizeDelta * lossyScale / 2.
        // Hits are the active, enabled graphics under this object, topmost (last drawn) first.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                if (!g.enabled) continue;
                var rt = g.transform as RectTransform;
                if (rt == null) continue;
                Vector3 c = rt.position, s = rt.lossyScale;
                Vector2 size = rt.sizeDelta;
                float hw = System.Math.Abs(size.x * s.x) * 0.5f, hh = System.Math.Abs(size.y * s.y) * 0.5f;
                Vector2 p = eventData.position;
                if (p.x < c.x - hw || p.x > c.x + hw || p.y < c.y - hh || p.y > c.y + hh) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }
    }
}
