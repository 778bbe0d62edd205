using TMPro;
using UnityEngine;

/// <summary>
/// One check row of a hazardous-area or loop sheet: its text, result and comment.
/// </summary>
public class BuilderHAColumn : MonoBehaviour
{
    [SerializeField] private TMP_Text description;
    [SerializeField] private UIBuildableSwitchButton result;
    [SerializeField] private TMP_InputField comment;

    public void Set(CheckSheetTableElement element)
    {
        description.text = element.description;
    }

    public void Set(BuilderColumnObject stored)
    {
        result.SetValue(stored.result);
        comment.text = stored.commentInputField ?? "";
    }

    public BuilderColumnObject ToRealmObject()
    {
        return new BuilderColumnObject()
        {
            result = result.GetValue(),
            commentInputField = comment.text,
        };
    }
}
