// The attachments: the attach panel's photographs (its prefab is filled as the scene's default),
// and the PDF certificate panel that the action menu opens for the selected instrument, with its
// rows and date picker.
using System.Collections.Generic;
using Bitsplash.DatePicker;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Option = ContextOptions.ContextOption;

public static partial class MainScene
{
    static partial void Attachments()
    {
        // The panel selects a row itself; the scene leaves its selection empty.
        Scene.LeaveEmpty(typeof(AttachPDFPanel), "currentlySelectedItem");
        Panel<AttachPDFPanel>("AttachPDF", "ATTACH PDF", p =>
        {
            p.createdAttachments = new List<AttachedPDFDetail>();
            Scene.Set(p, "attachPDFS", Text(Scene.Add<Button>("attachPDFS", p.transform), "ATTACH PDFS"));
            Scene.Set(p, "buildPoint", Child<Transform>("buildPoint", p.transform));
            Scene.Set(p, "attachedPDFDetail", Scene.Prefab<AttachedPDFDetail>("PDF", d => d.button = d.gameObject.AddComponent<Button>()));
            var picker = Scene.Add<DatePickerSettings>("datePicker", p.transform, d => d.gameObject.SetActive(false));
            Scene.Set(p, "datepicker", picker);
            Scene.Set(p, "datePickerObject", picker.gameObject);
            Scene.Set(p, "explanationObject", Text(Child<Transform>("explanation", p.transform), "CHOOSE A PDF TO SET ITS DATE OF CALIBRATION").gameObject);
            var upload = Scene.Add<Button>("uploadPDFS", p.transform);
            Scene.Set(p, "uploadPDFS", upload);
            Scene.Set(p, "uploadPDFSText", Text(upload, "UPLOAD CALIBRATIONS").GetComponent<TMP_Text>());
        }, Option.CloseWindow);
        Text(Button("attachPDF", actionButtons, () => ContextTarget.ShowPanel<AttachPDFPanel>()), "ATTACH PDF");
    }
}
