namespace BrilaLia.Base.Regions;

/// <summary>
/// Names of the regions the shell declares.
/// </summary>
public static class KnownRegionNames
{
    public const string MainContentRegion = "MainContentRegion";
}
