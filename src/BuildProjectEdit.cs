/*
 * Builds a new project or edits an existing one. The user types tag identifiers, which are matched
 * against active instruments in the realm and shown as removable items, while the CSV and printer
 * panels hold the project's definitions. Typing in the tag box is debounced; Process then runs as
 * a coroutine that splits the text, queries each tag, adds matches and writes rejected tags back
 * in red. The instruments list is the shared state: it drives the summary text, the duplicate
 * checks and the ids stored on save. OnOpen resets everything for a new project; Set loads an
 * existing one into existingProject, which SaveProject then updates in place and DeleteProject
 * removes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Realms;
using Realms.Sync;
using MongoDB.Bson;
using System.Linq;

public class BuildProjectEdit : BuildProjectMenu
{
    /// <summary>
    /// Instruments currently in the project, in the order added. Each has one tag item under
    /// buildPoint: the two are added together in CreateNewInstrumentViewable, removed together in
    /// RemoveItem, and cleared together by ClearAll.
    /// </summary>
    [SerializeField]
    List<InstrumentObject> instruments = new();
    [SerializeField]
    private TMP_InputField projectName, tagInsert;
    [SerializeField]
    private RectTransform tagInsertRect;
    [SerializeField]
    ProjectTagItem tagItem;
    [SerializeField]
    Transform buildPoint;
    [SerializeField]
    private TMP_Text processingText;
    [SerializeField]
    private CanvasGroup processingInputTextCanvas;
    [SerializeField]
    SubViewInsetTarget target;
    [SerializeField]
    BuildProjectDefineCSV defineCSV;
    [SerializeField]
    BuildProjectDefinePrinter definePrinter;
    [SerializeField]
    Button clearAll, deleteProject, saveProject, saveRunProject;
    [SerializeField]
    private TMP_Text summaryOutline;

    /// <summary>
    /// The pending debounce; it is stopped and restarted on every keystroke.
    /// </summary>
    Coroutine debounceCoroutine;
    /// <summary>
    /// Null for a new project. It decides whether a save updates or adds a project, and whether
    /// delete is enabled.
    /// </summary>
    ProjectObject existingProject;

    Coroutine fadeCanvas;

    private void Start()
    {
        clearAll.onClick.AddListener(ClearAll);
        defineCSV.Initalize();
        // Clears any items placed under buildPoint in the scene before the first use.
        Util.DestroyChildren(buildPoint);

        projectName.onFocusSelectAll = false;

        // Every name edit re-evaluates which buttons are enabled.
        projectName.onValueChanged.AddListener(e => { ProjectUpdated(); });
        saveProject.onClick.AddListener(() => { SaveProject();});
        saveRunProject.onClick.AddListener(SaveRunProject);
        deleteProject.onClick.AddListener(DeleteProject);
    }
    public override void OnOpen()
    {
        // Cleared first, so the ProjectUpdated call below disables delete and a later save adds a
        // new project instead of overwriting the last one.
        existingProject = null;
        ClearAll();
        tagInsert.Select();
        instruments.Clear();
        target.OnTargetSelected("CSV");

        Util.EnableCanvasGroup(processingInputTextCanvas, false);
        // Old listeners are removed first so that reopening the menu does not register
        // OnTextChanged twice.
        tagInsert.onValueChanged.RemoveAllListeners();
        tagInsert.onValueChanged.AddListener(OnTextChanged);
        UpdateSummaryView();
        projectName.text = tagInsert.text = "";
        ProjectUpdated();
        projectName.Select();
    }
    void DeleteProject()
    {
        // Asks for confirmation; cancelling does nothing. Delete acts only on a project loaded
        // through Set.
        UIModalDialog.Show($"Are you sure you want to delete this project '{projectName.text}'?", () =>
        {
            if (existingProject != null)
            {
                var realm = InspecRealm.instance.CurrentRealm;
                realm.Write(() =>
                {
                    // Realm removals must happen inside a write transaction. Afterwards the
                    // subpanel's editProject is cleared and no menu is shown.
                    realm.Remove(existingProject);
                });
                BuildProjectSubpanel.editProject = null;
                projectHome.ShowMenu(null);
            }
        }, () => { });
    }

    void SaveRunProject()
    {
        ProjectObject savedProject = SaveProject();
        // Hands the saved project's id to the subpanel's actionProject.
        BuildProjectSubpanel.actionProject.Invoke(savedProject.ID);
    }

    ProjectObject SaveProject()
    {
        var realm = InspecRealm.instance.CurrentRealm;
        ProjectObject project = null;

        // All changes happen in one write transaction. An existing project has its definitions and
        // instrument ids cleared and rebuilt from the panels, so removed tags disappear; a new
        // project is added to the realm before its lists are filled.
        realm.Write(() =>
        {
            if (existingProject != null)
            {
                project = existingProject;
                project.projectName = projectName.text;
                project.definitionObjects.Clear();
                project.includedInstruments.Clear();
            }
            else
            {
                project = new() { projectName = projectName.text };
                realm.Add(project);
            }

            ProjectDefinitionObject csvDefinition = defineCSV.SaveSetupAsRealmObject();
            ProjectDefinitionObject printerDefinition = definePrinter.SaveSetupAsRealmObject();

            project.definitionObjects.Add(csvDefinition);
            project.definitionObjects.Add(printerDefinition);

            Debug.Log($"Saw instruments count: {instruments.Count}");
            foreach (var o in instruments)
            {
                // Ids are stored in the order of the instruments list, which is the order in which
                // Execute later writes rows and prints stickers.
                project.includedInstruments.Add(o.ID);
            }
        });
        Debug.Log("Project saved successfully.");
        projectHome.ShowMenu(null);
        return project;
    }

    private void ProjectUpdated()
    {
        // Saving needs a non-empty name; a name of only spaces still counts.
        saveRunProject.interactable = saveProject.interactable = projectName.text.Length > 0;
        deleteProject.interactable = existingProject != null;
    }

    public void Set(ObjectId o)
    {
        // The work happens in a coroutine, so the fields update over later frames, and this object
        // must be active.
        StartCoroutine(SetSequence(o));
    }
    System.Collections.IEnumerator SetSequence(ObjectId objectID)
    {
        ProjectObject o = ProjectObject.GetProjectObject(objectID);

        if (o == null)
        {
            Debug.LogError("Empty project");
            yield break;
        }

        existingProject = o;
        deleteProject.interactable = true;

        instruments.Clear();
        Util.DestroyChildren(buildPoint);
        // Unity defers Destroy until the end of the frame, so waiting one frame makes sure the old
        // items are gone before new ones are built.
        yield return null;

        Debug.Log(o.includedInstruments.Count);
        foreach (var m in o.includedInstruments)
        {
            InstrumentObject instrument = InspecRealm.instance.CurrentRealm.Find<InstrumentObject>(m);

            // Check if the instrument exists before accessing its properties
            if (instrument != null)
            {
                CreateNewInstrumentViewable(instrument);
            }
            else
            {
                Debug.LogWarning($"Instrument with ID {m} not found in Realm.");
            }
        }
        projectName.text = o.projectName;
        ProjectUpdated();
        UpdateSummaryView();

        // Definitions of any other type are ignored. If the project lacks one of the two, that
        // panel keeps its previous state.
        foreach(var definition in o.definitionObjects)
        {
            if(definition.definitionType == "CSV")
            {
                defineCSV.ReadAndSetFromRealmObject(definition);
            }
            else if(definition.definitionType == "Printer")
            {
                definePrinter.ReadAndSetFromRealmObject(definition);
            }
        }
        LayoutRebuilder.MarkLayoutForRebuild(GetComponent<RectTransform>());
        projectName.Select();
    }
    private void ClearAll()
    {
        tagInsert.text = "";
        Util.DestroyChildren(buildPoint);
        instruments.Clear();
        UpdateSummaryView();
        Debug.Log("calling clear, calling delete");
    }
    private void UpdateSummaryView()
    {
        string textValue = "";
        clearAll.gameObject.SetActive(instruments.Count > 0);
        if (instruments.Count > 0)
        {
            // Counts distinct values. For example, three instruments in plants A, A and B at one
            // site give "3 instruments over 2 plants at 1 location."
            int plantCount = instruments.Select(i => i.plantIdentifier).Distinct().Count();
            int siteCount = instruments.Select(i => i.siteIdentifier).Distinct().Count();

            string instrumentText = instruments.Count == 1 ? "instrument" : "instruments";
            string plantText = plantCount == 1 ? "plant" : "plants";
            string locationText = siteCount == 1 ? "location" : "locations";

            textValue = string.Format("{0} {1} over {2} {3} at {4} {5}.",
                instruments.Count, instrumentText, plantCount, plantText, siteCount, locationText);
        }
        else
        {
            textValue = "Insert tags on the left to populate the contents of the project.";
        }
        summaryOutline.text = textValue;
    }
    /// <summary>
    /// Each change restarts the 0.1-second timer, so processing runs only once typing pauses.
    /// </summary>
    private void OnTextChanged(string currentText)
    {
        if (debounceCoroutine != null)
        {
            StopCoroutine(debounceCoroutine);
        }
        debounceCoroutine = StartCoroutine(DebounceProcess());
    }

    private IEnumerator DebounceProcess()
    {
        yield return new WaitForSeconds(0.1f);
        // The listener is detached while Process runs, because Process rewrites tagInsert.text,
        // which would otherwise start another debounce.
        tagInsert.onValueChanged.RemoveListener(OnTextChanged);
        tagInsert.interactable = false;
        // Waits for the whole Process coroutine before input is re-enabled.
        yield return StartCoroutine(Process(tagInsert.text));
        tagInsert.interactable = true;
        tagInsert.onValueChanged.AddListener(OnTextChanged);
        LayoutRebuilder.ForceRebuildLayoutImmediate(tagInsertRect);
        tagInsert.Select();
    }

    private IEnumerator Process(string inputText)
    {
        List<InstrumentObject> foundInstruments = new List<InstrumentObject>();
        List<string> nonProcessedIdentifiers = new List<string>();
        // Tags may be separated by commas or newlines; blank entries are dropped and whitespace
        // trimmed. The red markup and reason that rejected tags are written back with are
        // stripped, so a corrected tag is matched again.
        List<string> tagIdentifiers = inputText.Split(new[] { ',', '\n' }, System.StringSplitOptions.RemoveEmptyEntries).Select(tag => System.Text.RegularExpressions.Regex.Replace(tag, @"</?color[^>]*>| \((duplicate|inactive instrument|no match)\)", "").Trim()).ToList();

        if (tagIdentifiers.Count == 0)
        {
            Debug.LogWarning("No valid tag identifiers found in the input.");
            processingText.text = "No valid tag identifiers found.";
            yield break;
        }

        processingText.text = "Starting process...";

        for (int i = 0; i < tagIdentifiers.Count; i++)
        {
            var tagIdentifier = tagIdentifiers[i];
            processingText.text = $"Processing {i + 1}/{tagIdentifiers.Count}...";
            // Several records may share a tag. The first active one is taken, and only if none is
            // active is the tag rejected.
            var queryResults = InspecRealm.instance.CurrentRealm.All<InstrumentObject>().Where(t => t.tagIdentifier == tagIdentifier).ToList();

            if (queryResults.Count > 0)
            {
                var validInstrument = queryResults.FirstOrDefault(t => t.isActive);
                if (validInstrument != null)
                {
                    // This checks only against instruments already in the project. The same tag
                    // typed twice, as in "T1,T1", lands in foundInstruments twice; the display
                    // loop adds the first one and rejects the second as "(duplicate)".
                    if (!instruments.Contains(validInstrument))
                    {
                        foundInstruments.Add(validInstrument);
                    }
                    else
                    {
                        nonProcessedIdentifiers.Add(tagIdentifier + " (duplicate)");
                    }
                }
                else
                {
                    nonProcessedIdentifiers.Add(tagIdentifier + " (inactive instrument)");
                }
            }
            else
            {
                nonProcessedIdentifiers.Add(tagIdentifier + " (no match)");
            }

            // Yields at i = 0, 10, 20 and so on, so the progress text can be drawn during long
            // inputs.
            if (i % 10 == 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (foundInstruments.Count > 0)
        {
            processingText.text = $"Found {foundInstruments.Count} instruments. Displaying them...";
            int batchSize = 10;

            for (int i = 0; i < foundInstruments.Count; i++)
            {
                if (!instruments.Contains(foundInstruments[i]))
                {
                    CreateNewInstrumentViewable(foundInstruments[i]);
                }
                else
                {
                    nonProcessedIdentifiers.Add(foundInstruments[i].tagIdentifier + " (duplicate)");
                }
                processingText.text = $"Displaying instrument {i + 1}/{foundInstruments.Count}...";
                // Yields one frame at i = 0, 10, 20 and so on while items are spawned.
                if (i % batchSize == 0)
                {
                    yield return null; // Yield every batchSize instruments
                }
            }
        }

        if (nonProcessedIdentifiers.Count > 0)
        {
            // Rejected tags go one per line, so "X9 (no match)" becomes a red-wrapped "X9 (no
            // match)" that the next run strips before matching again.
            var newtext = string.Join("\n", nonProcessedIdentifiers.Select(id => "<color=red>" + id + "</color>"));
            tagInsert.text = newtext;

            Debug.Log($"!{newtext}");
            processingText.text = $"Some identifiers could not be processed.";
        }
        else
        {
            // On full success the tag box is emptied, ready for new input.
            tagInsert.text = string.Empty;
            processingText.text = $"All identifiers processed successfully.";
        }

        UpdateSummaryView();
        yield return new WaitForSeconds(0.1f);
    }
    /// <summary>
    /// Shows a status message and enables the processing canvas group.
    /// </summary>
    private void UpdateProcessingTextValue(string s)
    {
        processingText.text = s;
        Util.EnableCanvasGroup(processingInputTextCanvas, true);

        if (fadeCanvas != null)
        {
            fadeCanvas = StartCoroutine(FadeOutProcessingTextValue());
        }
    }

    /// <summary>
    /// After a 1.5-second wait, alpha fades from 1 to 0 over 1.5 seconds (0.5 at 0.75 seconds in).
    /// The group then stops blocking raycasts and stops taking input.
    /// </summary>
    private IEnumerator FadeOutProcessingTextValue()
    {
        yield return new WaitForSeconds(1.5f);
        float duration = 1.5f;
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            processingInputTextCanvas.alpha = Mathf.Lerp(1f, 0f, elapsedTime / duration);
            yield return null;
        }
        processingInputTextCanvas.blocksRaycasts = processingInputTextCanvas.interactable = false;
    }

    /// <summary>
    /// The list entry and the spawned item are created together; clicking the item removes both.
    /// </summary>
    private void CreateNewInstrumentViewable(InstrumentObject o)
    {
        instruments.Add(o);
        var item = Instantiate(tagItem, buildPoint);
        item.Set(o).onClick.AddListener(() => { RemoveItem(o, item); });
    }
    /// <summary>
    /// The list entry is removed at once; the item's destruction happens at the end of the frame.
    /// The summary is refreshed afterwards.
    /// </summary>
    private void RemoveItem(InstrumentObject o, ProjectTagItem item)
    {
        instruments.Remove(o);
        Destroy(item.gameObject);
        UpdateSummaryView();
    }
}
