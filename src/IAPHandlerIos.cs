/// <summary>
/// Uses the simulated store unchanged, so iPhone purchases succeed locally.
/// </summary>
public class IAPHandlerIos : IAPHandlerDummy
{
    public IAPHandlerIos() : base()
    {
    }
}
