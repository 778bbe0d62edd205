using System;
using MongoDB.Bson;

/// <summary>
/// Hosts the project menus: the list, the editor and the run view.
/// </summary>
public class BuildProjectSubpanel : SubPanel
{
    /// <summary>
    /// Opens the run view of a project.
    /// </summary>
    public static Action<ObjectId> actionProject = (id) => { };

    /// <summary>
    /// Opens the editor of a project.
    /// </summary>
    public static Action<ObjectId> editProject = (id) => { };

    public BuildProjectEdit edit;

    /// <summary>
    /// Shows that menu, or the project list for null.
    /// </summary>
    public void ShowMenu(BuildProjectMenu menu)
    {
        throw new NotImplementedException();
    }
}
