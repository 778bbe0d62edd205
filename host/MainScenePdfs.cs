// The PDF part of the scene: the job queue beside the PDF creator, with the inspector buttons of
// its maintenance entries.
using StandIn;

public static partial class MainScene
{
    static partial void Pdfs()
    {
        var jobs = Scene.Add<JobController>("Jobs", pdfCreator.transform.parent);
        Button("DeleteAllJobs", jobs.transform, jobs.DeleteAllJobs);
        Button("LogSetAllJobs", jobs.transform, jobs.LogSetAllJobs);
    }
}
