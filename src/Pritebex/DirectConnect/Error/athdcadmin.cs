/*
 * Defines numeric event identifiers for trace output, grouped by where the event comes from, and
 * log category flags whose bits sit above every identifier. Callers OR one identifier with one
 * category to form a single trace event id. The file also declares the DCFDEventHandler delegate.
 */
namespace Pritebex.DirectConnect.Error {
/// <summary>
/// Values are grouped by origin: GUI events from 1 to 72, service events from 301 to 316 and DHCP
/// server events from 601 to 604. Numbers inside a group are not contiguous, e.g. 20 and 60 to 69
/// are unused.
/// </summary>
public enum AthErr {
    /**************************************
    * DC GUI events
    **************************************/
    DCUIStart = 1,
    DCUIStop = 2,
    UIExcGetUIVersion = 3,
    UIExcGetDCWlanVersion = 4,
    UIExcGetDriverVersion = 5,
    UIExcCreateAdapterManager= 6,
    UIExcGetAdapters = 7,
    UIExcCreateWlanInterface = 8,
    UIExcSetACMControl = 9,
    UIExcGetAdapterName = 10,
    UIExcGetConnectionStatus = 11,
    UIExcGetSSID = 12,
    UIExcGetRadioState = 13,
    UIExcGetHWRadioState = 14,
    UIExcSetSWRadionState = 15,
    UIExcGetBSSID = 16,
    UIExcGetBand = 17,
    UIExcGetSignal = 18,
    UIExcRefreshSharedFolders = 19,
    UIExcGetProfile = 21,
    UIExcGetProfileArray = 23,
    UIExcGetActiveProfile = 25,
    UIExcCreateProfile = 27,
    UIExcGetFirstHostProfile = 29,
    UIExcApplyProfile = 31,
    UIExcDeleteProfile = 33,
    UIExcRenameProfile = 34,
    UIExcEditProfile = 36,
    UIExcScanNetwork = 38,
    UIExcGetNetworkList = 39,
    UIExcGetDeviceList = 40,
    UIExcStartWPSPinMode = 41,
    UIExcStartWPSPushButtonMode = 42,
    UIExcDisconnect = 43,
    UIExcSetprofilePos = 44,
    UIExcStartSoftAP = 45,
    UIExcStopSoftAP = 46,
    UIExcEnableDHCP = 47,
    UIExcGetDHCPState = 48,
    UIExcGetNumOfDevices = 49,
    UIExcResolveDeviceType = 50,
    UIExcStartHttp = 51,
    UIExcStopHttp = 52,
    UIExcCheckHttpState =53,
    UIExcGetICSState =54 ,
    UIExcEnableICS = 55 ,
    UIExcStartDiagnose = 56 ,
    UIExcLaunchDcAdmin = 57 ,
    UIExcShellExecCmd = 58 ,
    UIExcCancelWPSProcess = 59 ,
    UIExcFileSyncDetectChanges = 70,
    UIExcFileSyncSync = 71,
    UIExcFileSyncCancel = 72,
    /**************************************
    * DC Service events
    **************************************/
    SrvWarning = 301,
    SrvServiceStart = 302,
    SrvServiceStop = 303,
    SrvExcTimerhandler = 304,
    SrvExcGetDHCPObject = 305,
    SrvExcRegDHCPObject = 306,
    SrvExcSetStaticIPAddress = 307,
    SrvExcCheckDHCPState = 308,
    SrvErrSubnetNotSet = 309,
    SrvExcStartDHCPCOMServer = 310,
    SrvExcGetHttpObj = 311,
    SrvExcRegHttpObject = 312,
    /// <summary>
    /// Used by DCHttpServerHelper.SaveWebConfig together with LogCategory.Fatal.
    /// </summary>
    SrvExcSaveHttpSettingToXML = 313,
    SrvExcCreateCassiniServer = 314,
    /// <summary>
    /// Logged by the internal Start and by DeleteFile for each kind of failure.
    /// </summary>
    SrvExcStartHttpWebServer = 315,
    SrvExcStopHttpWebServer=316,
    /************************************
    * DHCP Server events
     ************************************/
    DHCPInitializing = 601,
    DHCPFailedToCreateConfigureFile = 602,
    DHCPStart = 603,
    DHCPStop = 604
};

/**************************************
* Log categories.
**************************************/
public enum LogCategory {
    /// <summary>
    /// Each category is a single bit at or above 0x2000, higher than every AthErr value, so OR with
    /// an id keeps both readable: 316 | 0x4000 gives 16700.
    /// </summary>
    None            = 0,
    AutoRecover     = 0x2000,
    Repairable      = 0x4000,
    Fatal           = 0x8000
};
}
namespace DCFDHelper {

    /// <summary>
    /// Follows the sender and event-args pattern of .NET event handlers.
    /// </summary>
    public delegate void DCFDEventHandler(object sender, DCFDEventArgs e);

}
