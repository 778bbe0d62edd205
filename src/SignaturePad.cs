using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A surface to draw a signature on: each drag draws a stroke onto its texture, in the pad's own
/// pixels from the bottom left. The strokes are read and written as an encoded image.
/// </summary>
public class SignaturePad : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    [SerializeField] private RawImage image;
    [SerializeField] private int width = 400;
    [SerializeField] private int height = 150;
    [SerializeField] private int penRadius = 1;

    private Texture2D texture;
    private bool drawn;
    private Vector2 last;

    public bool HasSignature => drawn;

    public byte[] GetSignature()
    {
        return Surface().EncodeToPNG();
    }

    public void SetSignature(byte[] signature)
    {
        drawn = Surface().LoadImage(signature);
    }

    public void ClearSignature()
    {
        texture = null;
        drawn = false;
        Surface();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        last = eventData.position;
    }

    /// <summary>
    /// Draws a line from the last point to this one.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Texture2D surface = Surface();
        Vector2 to = eventData.position;
        int steps = System.Math.Max(1, Mathf.CeilToInt((to - last).magnitude));
        for (int i = 0; i <= steps; i++)
        {
            Vector2 p = last + (to - last) * i / steps;
            for (int x = -penRadius; x <= penRadius; x++)
            {
                for (int y = -penRadius; y <= penRadius; y++)
                {
                    surface.SetPixel(Mathf.RoundToInt(p.x) + x, Mathf.RoundToInt(p.y) + y, Color.black);
                }
            }
        }
        surface.Apply();
        last = to;
        drawn = true;
    }

    /// <summary>
    /// The texture drawn on, made clear (transparent) when there is none yet.
    /// </summary>
    private Texture2D Surface()
    {
        if (texture == null)
        {
            texture = new Texture2D(width, height);
            image.texture = texture;
        }
        return texture;
    }
}
