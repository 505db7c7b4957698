namespace AlbeLix.Helper
{
    /// <summary>
    /// WindowsVersions
    /// </summary>
    public enum WindowsVersion
    {
        /// <summary>
        /// Windows unknown
        /// </summary>
        UnknownVersion,

        /// <summary>
        /// Windows98
        /// </summary>
        Win98,

        /// <summary>
        /// WindowsME
        /// </summary>
        WinME,

        /// <summary>
        /// Windows2000
        /// </summary>
        Win2000,

        /// <summary>
        /// WindowsNT
        /// </summary>
        WinNT,

        /// <summary>
        /// WindowsServer2003
        /// </summary>
        WinServer2003,

        /// <summary>
        /// WindowsXP
        /// </summary>
        WinXP,

        /// <summary>
        /// WindowsVista
        /// </summary>
        WinVista,

        /// <summary>
        /// Windows7
        /// </summary>
        Win7,

        /// <summary>
        /// Windows8
        /// </summary>
        Win8,

        /// <summary>
        /// Windows8.1
        /// </summary>
        Win81,

        /// <summary>
        /// Windows10
        /// </summary>
        Win10,

        /// <summary>
        /// WindowsServer2016
        /// </summary>
        WinServer2016 = 24,

        /// <summary>
        /// WindowsServer2019
        /// </summary>
        WinServer2019,

        /// <summary>
        /// Windows11
        /// </summary>
        Win11,

        /// <summary>
        /// WindowsServer2022
        /// </summary>
        WinServer2022
    }

    /// <summary>
    /// Windows10Version
    /// </summary>
    public enum Windows10Version
    {
        /// <summary>
        /// 1507
        /// </summary>
        Win10_1507 = 10240,

        /// <summary>
        /// 1511
        /// </summary>
        Win10_1511 = 10586,

        /// <summary>
        /// 1607
        /// </summary>
        Win10_1607 = 14393,

        /// <summary>
        /// 1703
        /// </summary>
        Win10_1703 = 15063,

        /// <summary>
        /// 1709
        /// </summary>
        Win10_1709 = 16299,

        /// <summary>
        /// 1803
        /// </summary>
        Win10_1803 = 17134,

        /// <summary>
        /// 1809
        /// </summary>
        Win10_1809 = 17763,

        /// <summary>
        /// 1903
        /// </summary>
        Win10_1903 = 18362,

        /// <summary>
        /// 1909
        /// </summary>
        Win10_1909 = 18363,

        /// <summary>
        /// 2004
        /// </summary>
        Win10_2004 = 19041,

        /// <summary>
        /// 20H2
        /// </summary>
        Win10_20H2 = 19042,

        /// <summary>
        /// 21H1
        /// </summary>
        Win10_21H1 = 19043,

        /// <summary>
        /// 21H2
        /// </summary>
        Win10_21H2 = 19044,

        /// <summary>
        /// 22H2
        /// </summary>
        Win10_22H2 = 19045
    }

    /// <summary>
    /// Windows11Version
    /// </summary>
    public enum Windows11Version
    {
        /// <summary>
        /// 21H2
        /// </summary>
        Win11_21H2 = 22000,

        /// <summary>
        /// 22H2
        /// </summary>
        Win11_22H2 = 22621,

        /// <summary>
        /// 23H2
        /// </summary>
        Win11_23H2 = 22631,

        /// <summary>
        /// 24H2
        /// </summary>
        Win11_24H2 = 26100
    }
}
