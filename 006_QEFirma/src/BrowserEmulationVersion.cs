namespace QEFirma
{
    /// <summary>
    /// Values of the FEATURE_BROWSER_EMULATION registry setting read and written by Helper.
    /// </summary>
    public enum BrowserEmulationVersion
    {
        Default = 0,
        Version7 = 7000,
        Version8 = 8000,
        Version9 = 9000,
        Version10 = 10000,
        Version11 = 11000
    }
}
