// An instrument's history in its action menu: the card of each calibration, check sheet, PDF and
// pending job (a prefab), the three view buttons, and the PDF viewer screen that a card opens.
using System.Collections.Generic;
using Paroxe.PdfRenderer;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using Option = ContextOptions.ContextOption;
using View = UIActionMenuPreviousCalibrationsViewSelect.ViewSelect;

public static partial class MainScene
{
    static partial void History()
    {
        var menu = actionButtons.GetComponentInParent<UIActionMenu>();
        var history = Scene.Get<UIActionMenuPreviousCalibrations>(menu, "previousCalibrations");
        // The plant screen owns the menu and starts the history once (PlantPanel.Start).
        Scene.Set(menu.GetComponentInParent<PlantPanel>(), "history", history);
        Scene.Set(history, "calibrationSets", Scene.Prefab<UIActionMenuCalibration>("card", c =>
        {
            c.titleObject = Scene.Add<TextMeshProUGUI>("titleObject", c.transform);
            c.date = Scene.Add<TextMeshProUGUI>("date", c.transform);
            // Each Set of the card shows the buttons that apply to its record.
            foreach (string name in new[] { "rawDataButton", "checksheetButton" })
                Scene.Set(c, name, Scene.Add<Button>(name, c.transform, b => b.gameObject.SetActive(false)));
            Button pdf = Scene.Add<Button>("pdfButton", c.transform, b => b.gameObject.SetActive(false));
            Scene.Set(c, "pdfButton", pdf);
            Scene.Set(c, "fileStateIcon", Scene.Add<Image>("fileStateIcon", pdf.transform));
            Scene.Set(c, "loaderIcon", Scene.Add<Image>("loaderIcon", pdf.transform, i => i.type = Image.Type.Filled));
            c.pdfTitle = Scene.Add<TextMeshProUGUI>("pdfTitle", pdf.transform);
            Transform arrows = Scene.Add<RectTransform>("buttonBase", c.transform);
            Scene.Set(c, "buttonBase", arrows);
            Scene.Set(c, "leftButtonPDF", Scene.Add<Button>("leftButtonPDF", arrows));
            Scene.Set(c, "rightButtonPDF", Scene.Add<Button>("rightButtonPDF", arrows));
            Scene.Set(c, "deleteButton", Scene.Add<Button>("deleteButton", c.transform));
            // Blank icons, named so that the screen shows which one a card carries.
            foreach (string name in new[] { "pdfSprite", "cloudSprite", "downloadFailed", "existsAsJob", "notUploaded" })
                Scene.Set(c, name, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(.5f, .5f)).Named(name));
        }));
        Scene.Set(history, "viewSelect", Scene.Add<UIActionMenuPreviousCalibrationsViewSelect>("viewSelect", history.transform, v =>
        {
            (v.selectedColor, v.nonSelectedColor) = (new Color(.1f, .3f, .6f), Color.white);
            (v.selectedFontColor, v.nonSelectedFontColor) = (Color.white, new Color(.1f, .3f, .6f));
            foreach (var (view, title) in new[] { (View.all, "ALL"), (View.calibrationsOnly, "CALIBRATIONS"), (View.checksheetsOnly, "CHECK SHEETS") })
            {
                Button button = Scene.Add<Button>(view.ToString(), v.transform);
                v.buttonsByViewSelect[view] = new UIActionMenuPreviousCalibrationsViewSelectDataSet
                {
                    button = button,
                    backing = button.gameObject.AddComponent<ProceduralImage>(),
                    title = Scene.Add<TextMeshProUGUI>("title", button.transform, t => t.text = title),
                };
            }
        }));
        Panel<ViewPDFPanel>("ViewPDF", "PDF", p => Scene.Set(p, "viewer", Scene.Add<PDFViewer>("viewer", p.transform)), Option.CloseWindow);
    }

    static T Named<T>(this T o, string name) where T : Object
    {
        o.name = name;
        return o;
    }
}
