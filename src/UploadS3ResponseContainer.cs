/// <summary>
/// Carries the result of an upload coroutine back to its caller.
/// </summary>
public class UploadS3ResponseContainer
{
    public class Response
    {
        public bool Success;
    }

    public Response response;
}
