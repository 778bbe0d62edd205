/// <summary>
/// Lets the upload coroutine hand back its outcome, since iterators cannot return values.
/// </summary>
public class UploadS3ResponseContainer
{
    public UploadResponse response;

    public class UploadResponse
    {
        public bool Success;
    }
}
