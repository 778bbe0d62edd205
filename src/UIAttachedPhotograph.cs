using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One photograph in the attach panel, stored or newly chosen.
/// </summary>
public class UIAttachedPhotograph : MonoBehaviour
{
    /// <summary>
    /// What is saved for the photograph: its file, where it goes in S3, rotation and comment.
    /// </summary>
    [Serializable]
    public class PhotographData
    {
        public string localPath;
        public string urlLink;
        public float rotation;
        public string comment;
    }

    public PhotographData photoData = new PhotographData();

    [SerializeField] private RawImage preview;
    [SerializeField] private TMP_Text fileName;
    [SerializeField] private TMP_InputField comment;
    [SerializeField] private Button rotate;
    [SerializeField] private Button remove;

    void Awake()
    {
        rotate.onClick.AddListener(Rotate);
        remove.onClick.AddListener(Remove);
        comment.onEndEdit.AddListener(c => photoData.comment = c);
    }

    /// <summary>
    /// A stored photograph: shown from its cached copy, downloaded first when the cache lacks it.
    /// </summary>
    public void Set(AttachedFileObject file, InstrumentObject instrument)
    {
        photoData = new PhotographData()
        {
            localPath = Util.GetPlatformPath(Constants.clientLocation + "/" + file.urlLink),
            urlLink = file.urlLink,
            rotation = file.rotation,
            comment = file.comment,
        };
        Show();
        StartCoroutine(Load(file));
    }

    private IEnumerator Load(AttachedFileObject file)
    {
        var holder = new AttachedFileObject.TextureHolder();
        yield return file.GetTexture(holder);
        preview.texture = holder.texture;
    }

    /// <summary>
    /// A newly chosen file; its S3 key sits in the instrument's folder under photos and the
    /// linking ID, made unique so the same file may be attached twice.
    /// </summary>
    public void Set(string path, InstrumentObject instrument, string linkingID)
    {
        photoData = new PhotographData()
        {
            localPath = path,
            urlLink = Util.s3FriendlyString(instrument.clientIdentifier + "/" + instrument.siteIdentifier + "/" + instrument.plantIdentifier + "/" + instrument.tagIdentifier
                + "/photos/" + linkingID + "/" + Util.GetRandomCharacters(6) + "_" + Path.GetFileName(path)),
        };
        Show();
        var texture = new Texture2D(2, 2);
        preview.texture = File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
        GetComponentInParent<AttachPanel>().UpdatePhotoData();
    }

    private void Show()
    {
        fileName.text = Path.GetFileName(photoData.urlLink) + " (" + photoData.rotation + "°)";
        comment.SetTextWithoutNotify(photoData.comment ?? "");
    }

    private void Rotate()
    {
        photoData.rotation = (photoData.rotation + 90) % 360;
        Show();
    }

    private void Remove()
    {
        AttachPanel panel = GetComponentInParent<AttachPanel>();
        transform.SetParent(null);
        Destroy(gameObject);
        panel.UpdatePhotoData();
    }
}
