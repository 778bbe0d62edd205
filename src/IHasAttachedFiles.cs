using System.Collections.Generic;

/// <summary>
/// A record that carries attached photographs and files.
/// </summary>
public interface IHasAttachedFiles
{
    IList<AttachedFileObject> attachedFileObjects { get; }
}
