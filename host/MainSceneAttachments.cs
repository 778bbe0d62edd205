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
        T Labelled<T>(T c, string text) where T : Component
        {
            c.gameObject.AddComponent<TextMeshProUGUI>().text = text;
            return c;
        }

        // The panel selects a row itself; the scene leaves its selection empty.
        Scene.LeaveEmpty(typeof(AttachPDFPanel), "currentlySelectedItem");
        Panel<AttachPDFPanel>("AttachPDF", "ATTACH PDF", p =>
        {
            p.createdAttachments = new List<AttachedPDFDetail>();
            Scene.Set(p, "attachPDFS", Labelled(Scene.Add<Button>("attachPDFS", p.transform), "ATTACH PDFS"));
            Scene.Set(p, "buildPoint", Holder("buildPoint", p.transform));
            Scene.Set(p, "attachedPDFDetail", Scene.Prefab<AttachedPDFDetail>("PDF", d => d.button = d.gameObject.AddComponent<Button>()));
            var picker = Scene.Add<DatePickerSettings>("datePicker", p.transform, d => d.gameObject.SetActive(false));
            Scene.Set(p, "datepicker", picker);
            Scene.Set(p, "datePickerObject", picker.gameObject);
            Scene.Set(p, "explanationObject", Labelled(Holder("explanation", p.transform), "CHOOSE A PDF TO SET ITS DATE OF CALIBRATION").gameObject);
            var upload = Scene.Add<Button>("uploadPDFS", p.transform);
            Scene.Set(p, "uploadPDFS", upload);
            Scene.Set(p, "uploadPDFSText", Labelled(upload, "UPLOAD CALIBRATIONS").GetComponent<TMP_Text>());
        }, Option.CloseWindow);
        Labelled(Button("attachPDF", actionButtons, () => ContextTarget.ShowPanel<AttachPDFPanel>()), "ATTACH PDF");
    }
}
