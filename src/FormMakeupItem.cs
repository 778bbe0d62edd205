using System;

/// <summary>
/// Describes one input of a generated form: its title and starting value.
/// </summary>
[Serializable]
public class FormMakeupItem
{
    public string title;
    public string value;
}
