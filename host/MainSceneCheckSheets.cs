// The check sheets: the templates (hazardous area, loop, one generic inspection), the panel that
// builds a sheet from them with its row prefabs, and their registration with the PDF creator.
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Option = ContextOptions.ContextOption;
using SheetType = CreateCheckSheetPanel.CheckSheetTypes;

public static partial class MainScene
{
    /// <summary>
    /// Runs after Services, which set pdfCreator. The three templates are built first because the
    /// panel's maps, the start buttons and the PDF creator all refer to them.
    /// </summary>
    static partial void CheckSheets()
    {
        var hazard = Template("Hazardous Area", t => t.BuildHazards());
        var loop = Template("Loop", t => t.BuildLoop());
        // This template's name, "Pressure Equipment", is the key in genericScriptablesByName and
        // in the PDF creator's generic map. It is also the start button's name and the source of
        // its label, "PRESSURE EQUIPMENT CHECKSHEET".
        var generic = Template("Pressure Equipment", t =>
        {
            // rowSets is set to a new list that starts with the Equipment property table.
            t.rowSets = new List<CheckSheetTableRow>()
            {
                new CheckSheetTable_PropertyDescriptor()
                {
                    // Each descriptor pairs a label shown on the sheet with a property name. Date
                    // is the only one given the Date input type.
                    title = "Equipment",
                    elements =
                    {
                        new PropertyDescriptor() { HumanReadableName = "Tag", ReflectedPropertyName = "tagIdentifier" },
                        new PropertyDescriptor() { HumanReadableName = "Location", ReflectedPropertyName = "location" },
                        new PropertyDescriptor() { HumanReadableName = "Job number", ReflectedPropertyName = "jobNumber" },
                        new PropertyDescriptor() { HumanReadableName = "Date", ReflectedPropertyName = "date", InputType = CheckSheetScriptable.InputType.Date },
                    },
                },
            };
            t.BuildFullInspectionSet("Inspection|Remarks|Nameplate readable\nNo leaks at the joints\nGauge reads zero when isolated");
            // The signing row is added last, with all four of its boxes switched on.
            t.rowSets.Add(new CheckSheetSigningUser() { showSigningUserBox = true, showDate = true, includeWitness = true, includeThirdParty = true });
        });

        foreach (string field in new[] { "columnTemplate", "rowTemplate", "buildElement", "subsectionChecklist", "subheading", "haSwitch", "haColumn", "haConductee", "ckColumnHeader", "ckColumnContent" })
            Scene.MarkPrefab(typeof(CreateCheckSheetPanel), field);
        Panel<CreateCheckSheetPanel>("CheckSheet", "CHECKSHEET", p =>
        {
            // The sheet panel shares the header's SystemState, reached through the toolbar's
            // framingWindow, which Toolbar() set to the header.
            Scene.Set(p, "systemState", toolbar.framingWindow.systemState);
            // haHeader and haColumnTitles are separate prefabs that show the same three titles.
            p.haHeader = Labels("haHeader", "Check", "Result", "Comment");
            p.haColumnTitles = Labels("haColumnTitles", "Check", "Result", "Comment");
            // The conductee prefab carries one sign button for the witness and one for the third
            // party. When it signs, it uses Save, Discard and Close as its options.
            p.ckConductee = Scene.Prefab<ChecksheetConductee>("ckConductee", c =>
            {
                c.witnessSignature = Signable("witnessSign", c.transform, "WITNESS SIGNATURE");
                c.thirdPartySignature = Signable("thirdPartySign", c.transform, "THIRD PARTY SIGNATURE");
                Scene.Set(c, "signContext", new UIPanel.OverrideContext() { availableOptions = Options(Option.SaveChanges, Option.DiscardChanges, Option.CloseWindow) });
            });
            // Maps each sheet type to its template. The hazardous-area and loop buttons below
            // start sheets by type.
            p.scriptableBySheet = new Dictionary<SheetType, CheckSheetScriptable>()
            {
                [SheetType.HazardousArea] = hazard,
                [SheetType.Loop] = loop,
                [SheetType.Generic] = generic,
            };
            // Keyed by the template's own name, so a change to that name carries through to every
            // place that uses it.
            p.genericScriptablesByName = new Dictionary<string, CheckSheetScriptable>() { [generic.name] = generic };
        }, Option.SaveChanges, Option.DiscardChanges, Option.Attach, Option.Finalize);

        // The action menu's start buttons, one per kind, for the selected instrument.
        void StartButton(string name, string label, System.Action<CreateCheckSheetPanel, InstrumentObject> start)
        {
            // C# evaluates the arguments left to right, so the panel is shown before the selected
            // instrument is read, and both happen at click time.
            Text(Button(name, actionButtons, () => start(ContextTarget.ShowPanel<CreateCheckSheetPanel>(), InspecRealm.instance.GetSelectedInstrument())), label);
        }
        StartButton("hazardousAreaSheet", "HAZARDOUS AREA CHECKSHEET", (p, i) => p.CreateCheckSheet(i, SheetType.HazardousArea));
        StartButton("loopSheet", "LOOP CHECKSHEET", (p, i) => p.CreateCheckSheet(i, SheetType.Loop));
        // The generic sheet is started from the template object itself, not from a sheet type.
        StartButton(generic.name, generic.name.ToUpper() + " CHECKSHEET", (p, i) => p.CreateCheckSheet(i, generic));

        // Scene.Set fills the PDF creator's ha and loop fields by name.
        Scene.Set(pdfCreator, "ha", hazard);
        Scene.Set(pdfCreator, "loop", loop);
        // ??= keeps any dictionary the PDF creator already has. Indexer assignment overwrites an
        // existing key instead of throwing, as Add would.
        pdfCreator.checksheetsByRealmObject ??= new Dictionary<System.Type, CheckSheetScriptable>();
        pdfCreator.checksheetsByRealmObject[typeof(CheckSheetHazardousArea)] = hazard;
        pdfCreator.checksheetsByRealmObject[typeof(CheckSheetLoop)] = loop;
        pdfCreator.genericPermutationsByRealmObject ??= new Dictionary<string, CheckSheetScriptable>();
        pdfCreator.genericPermutationsByRealmObject[generic.name] = generic;
    }

    static CheckSheetScriptable Template(string name, System.Action<CheckSheetScriptable> build)
    {
        // The name is set before build runs, so the builder can already read it.
        var template = ScriptableObject.CreateInstance<CheckSheetScriptable>();
        template.name = name;
        build(template);
        return template;
    }

    /// <summary>
    /// A prefab of fixed column titles.
    /// </summary>
    static Transform Labels(string name, params string[] texts)
    {
        // Each title becomes a child that is named after its own text and shows that text.
        return Scene.Prefab<RectTransform>(name, r =>
        {
            foreach (string text in texts)
                Text(text, r, text);
        });
    }

    static ChecksheetConductee.SignableObject Signable(string name, Transform parent, string title)
    {
        var button = Child<Button>(name, parent);
        // The sign button gets a "label" child that shows SIGN. onSignTitle carries the heading
        // passed in, such as "WITNESS SIGNATURE".
        return new ChecksheetConductee.SignableObject() { onSignTitle = title, signButton = button, targetText = Text("label", button.transform, "SIGN") };
    }
}
