/*
 * Shows the photographs attached to a calibration or check-sheet record as UIAttachedPhotograph
 * rows under photographBuildPoint. Each Set overload rebuilds the rows, using stored
 * AttachedFileObjects when the record has them. It also rebinds the attach button, so that chosen
 * image files become new rows tagged with the record's linkingID. UpdatePhotoData gathers every
 * row's photoData into photoDatas and reports the count to the controller's Attach context button.
 * It runs at the end of each Set and whenever the Attach action is sent.
 */
using MongoDB.Bson;
using SFB;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handler panel for attaching and retrieving images from
/// </summary>
public class AttachPanel : UIPanel
{
    public Button attachPhotograph;

    [SerializeField] private UIAttachedPhotograph photograph;
    [SerializeField] private Transform photographBuildPoint;
    [SerializeField] private ScrollRect scrollView;

    private InstrumentObject instrumentObject;
    private BaseCalibrationDataObject baseCalibrationDataObject;

    private string pathKey = "attachFileDirectory";
    /// <summary>
    /// Holds the last image folder, kept in PlayerPrefs under pathKey with the Documents folder as
    /// the default.
    /// </summary>
    private string outputPath { get { return PlayerPrefs.GetString(pathKey, System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments)); } set { PlayerPrefs.SetString(pathKey, value); } }

    public List<UIAttachedPhotograph.PhotographData> photoDatas;

    public override void Start()
    {
        base.Start();
        Util.DestroyChildren(photographBuildPoint);
    }

    /// <summary>
    /// Rebuilds the photo list from the photos stored on the calibration's base object.
    /// </summary>
    public void Set(InstrumentObject o, ICalibrationDataObject c)
    {
        Util.DestroyChildren(photographBuildPoint,true);
        
        BaseCalibrationDataObject currentData = c.baseObject;
        if (currentData != null)
        {
            if (currentData.attachedFileObjects != null)
            {
                foreach (AttachedFileObject file in currentData.attachedFileObjects)
                {
                    Instantiate(photograph, photographBuildPoint).Set(file, o);
                }
            }
        }

        // Listeners are cleared first so that repeated Set calls don't stack handlers, which would
        // open the picker once for each earlier call.
        attachPhotograph.onClick.RemoveAllListeners();
        attachPhotograph.onClick.AddListener(() => AttachPhotograph(o, c.linkingID));
        UpdatePhotoData();
    }

    internal void Set(InstrumentObject o, ICheckSheetCommonObject b)
    {
        Util.DestroyChildren(photographBuildPoint, true);
        if (b.baseData != null)
        {
            if (b.baseData.attachedFileObjects != null)
            {
                foreach (AttachedFileObject file in b.baseData.attachedFileObjects)
                {
                    Instantiate(photograph, photographBuildPoint).Set(file, o);
                }
            }
        }

        attachPhotograph.onClick.RemoveAllListeners();
        attachPhotograph.onClick.AddListener(() => AttachPhotograph(o, b.linkingID));
        UpdatePhotoData();
    }

    /// <summary>
    /// Starts with no rows; only newly picked images are tagged with linkingID.
    /// </summary>
    public void Set(InstrumentObject o, string linkingID)
    {
        Util.DestroyChildren(photographBuildPoint,true);
        attachPhotograph.onClick.RemoveAllListeners();
        attachPhotograph.onClick.AddListener(() => AttachPhotograph(o, linkingID));
        UpdatePhotoData();
    }

    public void UpdatePhotoData()
    {
        // Passing true includes inactive rows in the count.
        UIAttachedPhotograph[] photographs = photographBuildPoint.GetComponentsInChildren<UIAttachedPhotograph>(true);
        photoDatas.Clear();
        foreach(UIAttachedPhotograph p in photographs)
        {
            photoDatas.Add(p.photoData);
        }
        controller.UpdateContextButtonWithCustomParameter(ContextOptions.ContextOption.Attach,photoDatas.Count);
        Debug.Log("Photodata count " + photoDatas.Count);
    }

    void AttachPhotograph(InstrumentObject o, string linkingID = null)
    {
        List<string> paths = StandaloneFileBrowser.OpenFilePanel("Attach Image Files", outputPath,new[] { new ExtensionFilter("Image Files", "jpg", "jpeg", "png", "bmp")}, true).ToList();
        foreach (string p in paths)
        {
            Debug.Log(linkingID);
            // New rows reach photoDatas only at the next UpdatePhotoData call, after a Set or the
            // Attach action.
            Instantiate(this.photograph, photographBuildPoint).Set(p, o, linkingID);
        }

        ScrollToBottom();
    }

    void ScrollToBottom()
    {
        // Forcing a canvas update lays out the new rows first; a vertical normalized position of 0
        // is the bottom.
        Canvas.ForceUpdateCanvases();
        scrollView.verticalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Refreshes photoDatas before the base class handles the Attach option.
    /// </summary>
    public override void SendAction(ContextOptions.ContextOption option)
    {
        if (option == ContextOptions.ContextOption.Attach)
        {
            UpdatePhotoData();
        }
        base.SendAction(option);
    }

}
