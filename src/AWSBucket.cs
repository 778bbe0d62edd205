using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Uploads to and downloads from the S3 bucket.
/// </summary>
public class AWSBucket : MonoBehaviour
{
    public static AWSBucket instance;

    public IEnumerator UploadFile(string localPath, string key, UploadS3ResponseContainer container) => throw new NotImplementedException();

    public void DownloadPDFObject(PDFCalibrationDataObject pdf, Action<float> onProgress, Action<bool, Exception> onComplete) => throw new NotImplementedException();

    public IEnumerator DownloadFileFromS3(string key, string localPath, Action<bool, Exception> onComplete) => throw new NotImplementedException();

    public void DownloadLogo(string clientName, Action<float> onProgress, Action<bool, Exception, string> onComplete) => throw new NotImplementedException();
}
