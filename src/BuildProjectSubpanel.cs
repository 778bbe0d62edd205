using System;
using System.Linq;
using MongoDB.Bson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hosts the project menus: the list of saved projects (its home), the editor and the run view.
/// </summary>
public class BuildProjectSubpanel : SubPanel
{
    /// <summary>
    /// Opens the run view of a project.
    /// </summary>
    public static Action<ObjectId> actionProject = (id) => { };

    /// <summary>
    /// Cleared when the editor deletes a project.
    /// </summary>
    public static ObjectId? editProject;

    public BuildProjectEdit edit;
    public BuildProjectAction action;

    [SerializeField] GameObject home;
    [SerializeField] Transform projectList;
    [SerializeField] Button projectButton;
    [SerializeField] Button newProject;

    void Awake()
    {
        actionProject = id =>
        {
            ShowMenu(action);
            action.Set(id);
        };
        newProject.onClick.AddListener(() => ShowMenu(edit));
    }

    public override void OnOpen()
    {
        ShowMenu(null);
    }

    /// <summary>
    /// Shows that menu, or the project list for null.
    /// </summary>
    public void ShowMenu(BuildProjectMenu menu)
    {
        home.SetActive(menu == null);
        edit.gameObject.SetActive(menu == edit);
        action.gameObject.SetActive(menu == action);
        if (menu != null)
        {
            menu.OnOpen();
            return;
        }
        Util.DestroyChildren(projectList);
        foreach (ProjectObject project in InspecRealm.instance.CurrentRealm.All<ProjectObject>().AsEnumerable().OrderBy(p => p.projectName))
        {
            Button entry = Instantiate(projectButton, projectList);
            ObjectId id = project.ID;
            entry.name = project.projectName;
            entry.GetComponentInChildren<TMP_Text>().text = project.projectName + " (" + project.includedInstruments.Count + " tags)";
            entry.onClick.AddListener(() => actionProject(id));
        }
    }
}
