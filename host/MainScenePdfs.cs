// The PDF part of the scene: the job queue beside the PDF creator, with the inspector buttons of
// its maintenance entries, and the art of the certificate's ticked check box (a dot; the empty
// box is drawn around it).
using StandIn;
using UnityEngine;

public static partial class MainScene
{
    static partial void Pdfs()
    {
        var jobs = Scene.Add<JobController>("Jobs", pdfCreator.transform.parent);
        Button("DeleteAllJobs", jobs.transform, jobs.DeleteAllJobs);
        Button("LogSetAllJobs", jobs.transform, jobs.LogSetAllJobs);
        var tick = new Texture2D(8, 8) { name = "checkboxTick" };
        for (int i = 0; i < 64; i++)
            if (i % 8 is > 1 and < 6 && i / 8 is > 1 and < 6)
                tick.SetPixel(i % 8, i / 8, Color.black);
        Scene.Set(pdfCreator, "checkboxTick", Sprite.Create(tick, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f)));
    }
}
