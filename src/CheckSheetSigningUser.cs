using System;
using Sirenix.OdinInspector;

/// <summary>
/// Places the sign-off block; the flags choose which parts it shows.
/// </summary>
[IncludeMyAttributes]
[Serializable]
public class CheckSheetSigningUser : CheckSheetTableRow
{
    public bool showSigningUserBox;
    public bool showDate;
    public bool includeWitness;
    public bool includeThirdParty;
}
