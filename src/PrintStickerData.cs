/// <summary>
/// What one sticker shows: the instrument and the project's printer settings.
/// </summary>
public class PrintStickerData
{
    public InstrumentObject instrument;
    public BuildProjectAction.PrintDefinitionValue definition;

    public PrintStickerData(InstrumentObject instrument, BuildProjectAction.PrintDefinitionValue definition)
    {
        this.instrument = instrument;
        this.definition = definition;
    }
}
