/// <summary>
/// Receives the signature captured by the signature panel.
/// </summary>
public interface ISignable
{
    void OnSign(byte[] signature);
}
