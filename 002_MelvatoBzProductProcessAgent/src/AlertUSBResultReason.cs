namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>USB検知アラート・許可処理の結果理由</summary>
    public enum AlertUSBResultReason
    {
        Success = 0,
        InvalidArgument = -100,
        PermitCurrentUsbDevice_PolicyCheckError = -200,
        PermitCurrentUsbDevice_PolicyRegistryDispMessageOff = -201,
        PermitCurrentUsbDevice_PolicyUsbAccessLimitProhibitMessageOff = -202,
        PermitCurrentUsbDevice_PolicyForbiddenDeviceDispMessageOff = -203,
        PermitCurrentUsbDevice_PolicyRemovableTakeOutOff = -204,
    }
}
