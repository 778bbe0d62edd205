using System;
using UnityEngine;

/// <summary>
/// One photograph in the attach panel, stored or newly chosen.
/// </summary>
public class UIAttachedPhotograph : MonoBehaviour
{
    /// <summary>
    /// What is saved for the photograph: its file, where it goes in S3, rotation, comment and the
    /// record it belongs to.
    /// </summary>
    [Serializable]
    public class PhotographData
    {
        public string localPath;
        public string urlLink;
        public float rotation;
        public string comment;
        public string linkingID;
    }

    public PhotographData photoData = new PhotographData();

    public void Set(AttachedFileObject file, InstrumentObject instrument)
    {
        throw new NotImplementedException();
    }

    public void Set(string path, InstrumentObject instrument, string linkingID)
    {
        throw new NotImplementedException();
    }
}
