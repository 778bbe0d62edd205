/*
 * Each frame, narrows or widens rectTransform1 by the difference between its height and
 * rectTransform2's height, splitting the change equally between its left and right edges.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(AspectRatioFitter))]
public class AspectRatioMaxHeight : MonoBehaviour
{
    [SerializeField]
    RectTransform rectTransform1;
    [SerializeField]
    RectTransform rectTransform2;

    void Update()
    {
        float diff = rectTransform1.rect.height - rectTransform2.rect.height;
        float half = Mathf.Abs(diff) / 2;

        Vector2 min = rectTransform1.offsetMin;
        Vector2 max = rectTransform1.offsetMax;
        // Example: heights 500 and 400 give diff 100 and half 50, so each edge moves in 50 and the
        // width drops by 100; this repeats every frame while the heights differ.
        if (diff > 0)
        {
            min.x += half;
            max.x -= half;
        }
        else if (diff < 0)
        {
            min.x -= half;
            max.x += half;
        }
        rectTransform1.offsetMin = min;
        rectTransform1.offsetMax = max;
    }
}
