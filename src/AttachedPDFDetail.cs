/*
 * One row of the PDF attach list: it holds a file path and a calibration date, shows the file name
 * and date, and toggles its selected icon.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttachedPDFDetail : MonoBehaviour
{
    [SerializeField]
    private TMP_Text pdfDocumentName;
    [SerializeField]
    private TMP_Text calibrationDate;

    [SerializeField]
    private Image selectedIcon;

    [SerializeField] public Button button;
    [SerializeField] public Button removeEntry;

    public string path;
    public DateTime date;
    public bool viable = false;
    public void Set(string documentPath,DateTime d)
    {
        path = documentPath;
        selectedIcon.enabled = false;
        pdfDocumentName.text = Path.GetFileName(documentPath);
        date = d;
        UpdateDate();
    }

    public void UpdateDate()
    {
        // Writing the date marks the row viable; the heading uses a TextMeshPro rich-text font
        // tag.
        calibrationDate.text = "<font=AvenirLTStd-Black SDF>Date Of Calibration:</font> \r\n" + date.ToShortDateString();
        viable = true;
        Debug.Log("In set process date set as " + date.ToShortDateString());

    }

    public void OnClick(bool clicked)
    {
        selectedIcon.enabled = clicked;
    }
}
