/*
 * Copies files between local paths and an S3 bucket. Each coroutine yields once, then Run blocks
 * on the SDK's async call and returns any failure as an Exception instead of throwing. Uploads
 * report through the caller's response container. Downloads call back with the success flag and
 * the exception. The PDF and logo wrappers start the download on this component and add a final
 * progress call.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.S3;
using Amazon.S3.Model;
using UnityEngine;

/// <summary>
/// The S3 bucket that mirrors the local client tree: certificates, photographs and logos.
/// Each request runs to its end within the coroutine step that starts it.
/// </summary>
public class AWSBucket : MonoBehaviour
{
    public static AWSBucket instance;

    public string serviceURL;
    public string bucketName;
    public string identityPoolId;

    private AmazonS3Client client;
    /// <summary>
    /// Created on first use, so later changes to serviceURL or identityPoolId don't reach an
    /// existing client.
    /// </summary>
    private AmazonS3Client Client => client ??= new AmazonS3Client(new CognitoAWSCredentials(identityPoolId, RegionEndpoint.USEast1),
        new AmazonS3Config { ServiceURL = serviceURL, ForcePathStyle = true });

    void Awake()
    {
        instance = this;
    }

    private static Exception Run(Func<Task> request)
    {
        try
        {
            // Blocks the calling thread until the request ends. Wait wraps failures in
            // AggregateException, and GetBaseException returns the innermost one.
            Task.Run(request).Wait();
            return null;
        }
        catch (Exception e)
        {
            return e.GetBaseException();
        }
    }

    public IEnumerator UploadFile(string localFile, string key, UploadS3ResponseContainer container)
    {
        // The first step does nothing; the request runs on the coroutine's next resumption.
        yield return null;
        Exception e = Run(() => Client.PutObjectAsync(new PutObjectRequest { BucketName = bucketName, Key = key, FilePath = localFile }));
        if (e != null)
        {
            Debug.LogError($"Upload of {localFile} to {key} failed: {e.Message}");
        }
        container.response = new UploadS3ResponseContainer.UploadResponse { Success = e == null };
    }

    public IEnumerator DownloadFileFromS3(string key, string localPath, Action<bool, Exception> onComplete)
    {
        yield return null;
        Exception e = Run(async () =>
        {
            using GetObjectResponse response = await Client.GetObjectAsync(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            using FileStream file = File.Create(localPath);
            await response.ResponseStream.CopyToAsync(file);
        });
        // A failed download removes any partly written file.
        if (e != null && File.Exists(localPath))
        {
            File.Delete(localPath);
        }
        onComplete(e == null, e);
    }

    public void DownloadPDFObject(PDFCalibrationDataObject pdf, Action<float> onProgress, Action<bool, Exception> onComplete)
    {
        StartCoroutine(DownloadFileFromS3(pdf.localAndS3Path, pdf.localPath, (success, e) =>
        {
            // Progress is reported once, as 1, after either success or failure.
            onProgress(1);
            onComplete(success, e);
        }));
    }

    public void DownloadLogo(string clientName, Action<float> onProgress, Action<bool, Exception, string> onComplete)
    {
        string localPath = ClientEx.GetLocalLogoPath(clientName);
        StartCoroutine(DownloadFileFromS3($"logos/{clientName}.png", localPath, (success, e) =>
        {
            onProgress(1);
            onComplete(success, e, localPath);
        }));
    }
}
