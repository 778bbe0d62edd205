// The one scene: the objects and components that it holds, the values that the inspector would
// set and the fields that hold prefabs. The engine stand-in fills every other empty reference.
using StandIn;
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        Transform canvas = Scene.Add<Canvas>("Canvas").transform;
        Scene.Add<AspectRatioMaxHeight>("Preview", canvas, a =>
        {
            Scene.Set(a, "rectTransform1", Rect("Picture", a.transform, 400, 300));
            Scene.Set(a, "rectTransform2", Rect("Frame", a.transform, 400, 200));
        });
    }

    static RectTransform Rect(string name, Transform parent, float width, float height)
    {
        var rect = (RectTransform)new GameObject(name).transform;
        rect.SetParent(parent, false);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }
}
