using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The plain sign-off of a sheet: who conducted it and when.
/// </summary>
public class BuilderConductee : MonoBehaviour
{
    public TMP_Dropdown conducteeDropdown;
    public TMP_InputField timeSet;

    public void Set(CheckSheetSigningUser signingUser)
    {
        throw new NotImplementedException();
    }

    public void Set(UserObject user, DateTimeOffset date)
    {
        throw new NotImplementedException();
    }
}
