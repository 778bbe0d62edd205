using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sirenix.OdinInspector;

/// <summary>
/// Editor asset describing a checksheet layout as an ordered list of rows.
/// </summary>
public class CheckSheetScriptable:SerializedScriptableObject
{
    public enum InputType
    {
        TMP_InputBox,
        CheckBox,
        Date,
        Tuple_BoolBool
    }

    /*
     * When a form is loaded, we need to build the switch group which will contain various options tied to it
     * then we will need to cycle through each group causing the elements to be built using their switch states.
     * We will use a dictionary to map the row tied to each switch state. 
     * 
     */
    public enum SwitchValue
    {
        ex_I,
        ex_ID,
        ex_NL
    }

    public Dictionary<SwitchValue, List<CheckSheetTableRow>> elementsBySwitchSet =
        new Dictionary<SwitchValue, List<CheckSheetTableRow>>();

    public List<CheckSheetTableRow> rowSets;

    /// <summary>
    /// Returns the first switch-set row in rowSets, or null when there is none; it throws if
    /// rowSets has not been assigned.
    /// </summary>
    public CheckSheetSwitchSet getSwitchSet
    {
        get
        {
            foreach (var row in rowSets)
                if (row is CheckSheetSwitchSet switchSet)
                    return switchSet;

            return null;
        }
    }

    public void GenerateElements(System.Type b)
    {
    }

    //Given a variable such as NotesForEmployees, this function transform the word into a more
    //grammatical readable text with spacing and a first word capital.
    private string FormatPropertyNameToHumanReadable(string propertyName)
    {
        // Inserts a space before every capital except the first character, e.g.
        // "NotesForEmployees" becomes "Notes For Employees". Input must be non-empty, since s[0]
        // is read.
        string s = Regex.Replace(propertyName, "(?<!^)([A-Z])", " $1");
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    public void BuildHazards()
    {
        CheckSheetScriptableEx.BuildForHazard(this);
    }

    public void BuildLoop()
    {
        CheckSheetScriptableEx.BuildForLoop(this);
    }

    /// <summary>
    /// Input is pipe-delimited in triples: header line one, header line two, then the row text,
    /// e.g. "A|B|rows|C|D|rows2" gives two groups.
    /// </summary>
    public void BuildFullInspectionSet(string s)
    {
        //Each tuple in here represents 3 string to drop down, first line, and second line.
        //Then we need to offset by 3 from i to get the next mapping 0->2, 3->5,6->0
        string[] parts = s.Split(new[] {"|"}, System.StringSplitOptions.None);
        for (var i = 0; i < parts.Length; i += 3)
            if (i + 2 < parts.Length)
            {
                var group = new CheckSheetInspectionGroup();
                // Every imported group shows numbering, pass/fail/NA and custom headers.
                group.showNumbering = group.showPassFailNA = group.customHeaderValues = true;
                group.headerValues = new() {parts[i].Trim(), parts[i + 1].Trim()};

                //Grab the rows tied to this header and build them.
                group.CreateElements(parts[i + 2].Trim());
                // Groups are appended, so running the import twice adds duplicates; rowSets must
                // already exist.
                rowSets.Add(group);
            }
    }
}
