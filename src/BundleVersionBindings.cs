/// <summary>
/// Declares only an empty protected static GetVersionInfo, which does nothing when called.
/// </summary>
public class BundleVersionBindings
{
    protected static void GetVersionInfo()
    {
    }
};
