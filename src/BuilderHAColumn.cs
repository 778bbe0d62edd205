using System;
using UnityEngine;

/// <summary>
/// One check row of a hazardous-area or loop sheet: its text, result and comment.
/// </summary>
public class BuilderHAColumn : MonoBehaviour
{
    public void Set(CheckSheetTableElement element)
    {
        throw new NotImplementedException();
    }

    public void Set(BuilderColumnObject stored)
    {
        throw new NotImplementedException();
    }

    public BuilderColumnObject ToRealmObject()
    {
        throw new NotImplementedException();
    }
}
