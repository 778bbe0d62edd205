using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AspectRatioMaxHeightTest
{
    [Fact]
    public void EachFrameMovesTheOffsetsInwardByHalfTheHeightDifference()
    {
        Scene.Reset();
        MainScene.Build();
        var helper = Object.FindObjectOfType<AspectRatioMaxHeight>();
        var picture = Scene.Get<RectTransform>(helper, "rectTransform1");
        Vector2 min = picture.offsetMin, max = picture.offsetMax;

        Commands.Run("wait 0.1");

        Assert.Equal(min.x + 100, picture.offsetMin.x, 3);
        Assert.Equal(max.x - 100, picture.offsetMax.x, 3);
    }
}
