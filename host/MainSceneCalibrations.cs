// The calibration screen: the form of each calibration type, the rows of test points (prefabs),
// the signature panel, and the attach panel that a calibration binds its photographs to.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Option = ContextOptions.ContextOption;

public static partial class MainScene
{
    /// <summary>
    /// The attach panel, with what the calibration screen needs of it; Attachments() adds the rest.
    /// </summary>
    public static AttachPanel attachPanel;

    /// <summary>
    /// Build calls this after Navigation(home), and the order matters: Navigation sets
    /// actionButtons, which this method uses near its end. It also relies on Toolbar() having
    /// already built the toolbar's Finalize button.
    /// </summary>
    static partial void Calibrations()
    {
        Scene.MarkPrefab(typeof(AttachPanel), "photograph");
        Scene.MarkPrefab(typeof(UITestGearSelector), "gearOption");
        Scene.LeaveEmpty(typeof(UIAddCalibrationReadWrite), "pdfButton");
        // Kept in the static attachPanel field. Its photograph list starts empty rather than null.
        attachPanel = Panel<AttachPanel>("Attach", "ATTACH", p => p.photoDatas = new List<UIAttachedPhotograph.PhotographData>(), Option.CloseWindow);
        Panel<SignaturePanel>("Signature", "SIGNATURE", Option.SaveChanges, Option.DiscardChanges, Option.CloseWindow);
        Panel<CreateCalibrationPanel>("Calibration", "CALIBRATION", p =>
        {
            // The Sections strip is active only on a mobile build. It holds the Details and
            // Readings buttons added at the end of this setup.
            Transform sections = Child<Transform>("Sections", p.transform);
            sections.gameObject.SetActive(settings.MobileBuild);
            Transform form = Child<Transform>("Form", p.transform);
            // Declared out here so that the Graph setup can pass the toggle out; it ends up as the
            // panel's autofillOutputToggle further down.
            Toggle autofill = null;
            // The graph is made before the forms because FormView gives each form this graph as
            // its graphCreation. Its Rows child is set as its buildPoint.
            GraphCreation graph = Scene.Add<GraphCreation>("Graph", p.transform, g =>
            {
                autofill = Scene.Add<Toggle>("autofill", g.transform);
                Scene.Set(g, "buildPoint", Child<Transform>("Rows", g.transform));
            });
            // Each form's dropdowns get their options in the order they are listed here, so index
            // 0 is the first string.
            var transmitter = FormView<TransmitterView>("Transmitter", form, graph, v =>
            {
                v.failoutputValue = Choices("failoutputValue", v.transform, "None", "Upscale", "Downscale", "Hold Last");
                v.temperatureCalibrationUnit = Choices("temperatureCalibrationUnit", v.transform, "°C", "°F");
            });
            var valve = FormView<ControlValveView>("ControlValve", form, graph, v => v.airPresureUnit = Choices("airPresureUnit", v.transform, "kPa", "bar", "psi"));
            var digitalSwitch = FormView<DigitalSwitchView>("DigitalSwitch", form, graph, v =>
            {
                v.normalRadio = RadioGroup("normalRadio", v.transform, "NO", "NC");
                v.failRadio = RadioGroup("failRadio", v.transform, "Open", "Closed", "HoldLast");
                // A persistent OnClick that calls SetPassing on the shared graph.
                Button("passAll", v.transform, graph.SetPassing);
            });
            // Only the transmitter row template gets its view field set, pointing at the
            // transmitter form. The valve and switch rows get no setup.
            Scene.Set(graph, "transmitterRow", RowTemplate<GraphRowTransmitter>(r => Scene.Set(r, "view", transmitter)));
            Scene.Set(graph, "controlValveRow", RowTemplate<GraphRowControlValve>());
            Scene.Set(graph, "digitalSwitchRow", RowTemplate<GraphRowDigitalSwitch>());

            // Each calibration mode maps to its own form; all three were built inactive by
            // FormView.
            p.equipmentViewsByMode[CalibrationModesTypes.transmitter] = transmitter;
            p.equipmentViewsByMode[CalibrationModesTypes.controlValve] = valve;
            p.equipmentViewsByMode[CalibrationModesTypes.digitalSwitch] = digitalSwitch;
            // Scene.Set assigns the two forms by field name, while digitalSwitchView is assigned
            // directly.
            var readWrite = Scene.Add<UIAddCalibrationReadWrite>("ReadWrite", p.transform, r =>
            {
                Scene.Set(r, "transmitterView", transmitter);
                Scene.Set(r, "controlValveView", valve);
                r.digitalSwitchView = digitalSwitch;
            });
            // The data component's self is the panel's canvas group. Panel() creates that group
            // before it runs this setup, so it already exists here.
            var data = Scene.Add<UIAddCalibrationData>("Data", p.transform, d =>
            {
                Scene.Set(d, "transmitterView", transmitter);
                Scene.Set(d, "controlValveView", valve);
                Scene.Set(d, "digitalSwitchView", digitalSwitch);
                Scene.Set(d, "readWrite", readWrite);
                Scene.Set(d, "self", p.canvasGroup);
            });
            Scene.Set(p, "graphCreation", graph);
            Scene.Set(p, "readWrite", readWrite);
            Scene.Set(p, "calibrationData", data);
            Scene.Set(p, "autofillOutputToggle", autofill);
            // This is the toolbar's Finalize button, which Toolbar() built as a
            // ContextSignCalibrationButton. Looking it up needs the map that Gather filled when
            // the toolbar was built.
            Scene.Set(p, "signButton", toolbar.ContextsOptionsByBase[Option.Finalize]);
            // When the panel is revisited, this override replaces the title and swaps the panel's
            // four options for these five, adding Back.
            p.revisitCalibrationContext = new UIPanel.OverrideContext()
            {
                overrideTitle = "CALIBRATION RECORD",
                availableOptions = Options(Option.SaveChanges, Option.DiscardChanges, Option.Back, Option.Attach, Option.Finalize),
            };
            // The action menu is found upward from actionButtons (GetComponentInParent also checks
            // actionButtons itself), and it gets the same data component.
            Scene.Set(actionButtons.GetComponentInParent<UIActionMenu>(), "addCalibrationData", data);
            // The instrument is read at click time, inside StartCalibration, not while the scene
            // is built.
            Button("Calibration", actionButtons, () => StartCalibration(p));
            // On a phone the form and the readings are shown one at a time.
            foreach (var (title, target) in new[] { ("Details", form), ("Readings", graph.transform) })
            {
                // For example, "Details" pairs with the form object and "Readings" with the graph.
                // The strip's button for each one sends its title to the panel.
                p.mobilebuttons.Add(new UIPanel.MobileButton() { title = title, target = target.gameObject });
                Button(title, sections, () => p.SendStringParameter(title));
            }
        }, Option.SaveChanges, Option.DiscardChanges, Option.Attach, Option.Finalize);
    }

    /// <summary>
    /// The action menu's Calibration button: the calibration screen for the selected instrument.
    /// </summary>
    static void StartCalibration(CreateCalibrationPanel panel)
    {
        // The panel is filled with the selected instrument before it is shown.
        panel.Set(InspecRealm.instance.GetSelectedInstrument());
        ContextTarget.ShowPanel(panel);
    }

    /// <summary>
    /// A form, hidden until the panel opens it for an instrument of its type.
    /// </summary>
    static T FormView<T>(string name, Transform parent, GraphCreation graph, Action<T> setup) where T : EquipmentView
    {
        // graphCreation is set before the caller's setup runs, so the setup can use it. The form
        // is deactivated only after that setup has finished.
        return Scene.Add<T>(name, parent, v =>
        {
            v.graphCreation = graph;
            setup(v);
            v.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// A row template with one cell per piece field, each cell carrying its control.
    /// </summary>
    static T RowTemplate<T>(Action<T> setup = null) where T : GraphRow
    {
        // Every row template is a prefab named "Row". Only public fields whose type derives from
        // MonoBehaviour get a cell.
        return Scene.Prefab<T>("Row", r =>
        {
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                if (!typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
                    continue;
                // Each cell is a child object named after its field, and it carries a component of
                // the field's exact type.
                GameObject cell = Child<Transform>(f.Name, r.transform).gameObject;
                Component piece = cell.AddComponent(f.FieldType);
                // The checks run in this order and the first match wins. A piece of none of the
                // three types gets no control.
                if (piece is GraphPiece number)
                    number.value = cell.AddComponent<TMP_InputField>();
                else if (piece is GraphPieceLabel label)
                    label.value = cell.AddComponent<TextMeshProUGUI>();
                else if (piece is GraphPieceToggle state)
                {
                    state.toggle = cell.AddComponent<Toggle>();
                    // A toggle cell also gets a "caption" child that shows ON.
                    Child<Transform>("caption", cell.transform).gameObject.AddComponent<TextMeshProUGUI>().text = "ON";
                }
                // The new piece is stored in the row's field, so the template is complete before
                // it is copied.
                f.SetValue(r, piece);
            }
            // The optional setup runs after all cells exist; the transmitter row's view is set at
            // this point.
            setup?.Invoke(r);
        });
    }

    static TMP_Dropdown Choices(string name, Transform parent, params string[] options)
    {
        // The strings are copied in the given order, so the dropdown's option indices follow the
        // arguments.
        return Scene.Add<TMP_Dropdown>(name, parent, d => d.AddOptions(new List<string>(options)));
    }

    /// <summary>
    /// One toggle per option, named after it, the first on.
    /// </summary>
    static UIRadioGroup RadioGroup(string name, Transform parent, params string[] options)
    {
        // Each option becomes a child Toggle named after its text, joined to one ToggleGroup on
        // the group object.
        return Scene.Add<UIRadioGroup>(name, parent, r =>
        {
            var group = r.gameObject.AddComponent<ToggleGroup>();
            foreach (string option in options)
                Scene.Add<Toggle>(option, r.transform, t => (t.group, t.isOn) = (group, option == options[0]));
        });
    }
}
