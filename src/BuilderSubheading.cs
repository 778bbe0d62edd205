using TMPro;
using UnityEngine;

/// <summary>
/// A section title inside a sheet's checklist.
/// </summary>
public class BuilderSubheading : MonoBehaviour
{
    [SerializeField] private TMP_Text title;

    public void Set(string text)
    {
        title.text = text;
    }
}
