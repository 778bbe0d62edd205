/*
 * Checks that, after one simulated second, the RectTransform found on the scene's
 * AspectRatioMaxHeight under rectTransform1 measures 266.7 by 200, to one decimal.
 */
using UnityEngine;
using Xunit;

public class AspectRatioMaxHeightTest
{
    [Fact]
    public void APictureTallerThanItsFrameSettlesAtTheFramesHeight()
    {
        using var host = new TestHost();
        var helper = Object.FindObjectOfType<AspectRatioMaxHeight>();
        var picture = StandIn.Scene.Get<RectTransform>(helper, "rectTransform1");

        host.Run("wait 1");

        Assert.Equal(266.7, picture.rect.width, 1);
        Assert.Equal(200, picture.rect.height, 1);
    }
}
