using UnityEngine;
using Xunit;

public class AspectRatioMaxHeightTest
{
    [Fact]
    public void EachFrameMovesTheOffsetsInwardByHalfTheHeightDifference()
    {
        using var host = new TestHost();
        var helper = Object.FindObjectOfType<AspectRatioMaxHeight>();
        var picture = StandIn.Scene.Get<RectTransform>(helper, "rectTransform1");
        Vector2 min = picture.offsetMin, max = picture.offsetMax;

        host.Run("wait 0.1");

        Assert.Equal(min.x + 100, picture.offsetMin.x, 3);
        Assert.Equal(max.x - 100, picture.offsetMax.x, 3);
    }
}
