namespace Domain.Entities
{
    /// <summary>
    /// Keys of the app settings; each one has a default in Configuration.
    /// </summary>
    public enum Cfg
    {
        AppDomain,
        ApiDomain,
        FilesDomain,
        Fps,
        Lang,
        UseAzimuth,
        HintMode,
        TeleportDistance,
        Teleport,
        Volume,
        TargetCubemapFaceResolution,
        RenderScale
    }

    public enum HintMode
    {
        OncePerLaunch
    }
}
