using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The plain sign-off of a sheet: who conducted it, chosen from the workgroup, and when.
/// </summary>
public class BuilderConductee : MonoBehaviour
{
    public TMP_Dropdown conducteeDropdown;
    public TMP_InputField timeSet;

    /// <summary>
    /// A new sheet: the workgroup's users to choose from and today's date; the flags show or hide
    /// each part.
    /// </summary>
    public void Set(CheckSheetSigningUser signingUser)
    {
        Util.Set(conducteeDropdown, Util.SetToStringList(InspecRealm.instance.GetUsersBelongingToUserGroup()), "");
        timeSet.text = DateTimeOffset.Now.ToLocalDate();

        conducteeDropdown.gameObject.SetActive(signingUser.showSigningUserBox);
        timeSet.gameObject.SetActive(signingUser.showDate);
    }

    /// <summary>
    /// A stored sheet: who conducted it and its date.
    /// </summary>
    public void Set(UserObject user, DateTimeOffset date)
    {
        Util.Set(conducteeDropdown, Util.SetToStringList(InspecRealm.instance.GetUsersBelongingToUserGroup()), user?.fullName);
        timeSet.text = date.ToLocalDate();
    }
}
