using UnityEngine;

/// <summary>
/// The form that edits the selected instrument's details.
/// </summary>
public class UIModifyAssetData : MonoBehaviour
{
}
