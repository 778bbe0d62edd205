/// <summary>
/// What one sticker shows: the instrument and the project's printer settings, with the
/// instrument's tag and QR text filled in.
/// </summary>
public class PrintStickerData
{
    public InstrumentObject instrument;
    public BuildProjectAction.PrintDefinitionValue definition;

    public PrintStickerData(InstrumentObject instrument, BuildProjectAction.PrintDefinitionValue definition)
    {
        this.instrument = instrument;
        this.definition = definition;
        definition.tagID = instrument.tagIdentifier;
        definition.qrCode = instrument.ID.ToString();
    }
}
