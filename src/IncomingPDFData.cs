using System;

/// <summary>
/// A PDF arriving from outside for an instrument: its file and certificate date.
/// </summary>
public class IncomingPDFData
{
    public string filePath;
    public DateTimeOffset date;
    public InstrumentObject instrumentObject;
}
