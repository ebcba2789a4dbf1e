// Stand-in for the uTools alpha tween (uTools.TweenAlpha): fades the UI graphic on its object.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
    /// <summary>
    /// Sets the alpha of the Graphic (Image, Text, ...) on the same object from "from" to "to".
    /// </summary>
    public class TweenAlpha : Tweener
    {
        public float from = 1f;
        public float to = 1f;

        Graphic graphic;

        protected override void OnUpdate(float factor)
        {
            if (graphic == null)
            {
                graphic = GetComponent<Graphic>();
                if (graphic == null)
                {
                    return;
                }
            }
            Color color = graphic.color;
            color.a = Mathf.Lerp(from, to, factor);
            graphic.color = color;
        }
    }
}
