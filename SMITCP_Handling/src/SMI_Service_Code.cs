namespace SMITCP_Handling
{
    /// <summary>
    /// The different SMI services that can be requested and/or handled.
    /// </summary>
    public enum SMI_Service_Code
    {
        SMI_FUNC_STATECHANGEDIND        = 0x003,

        SMI_FUNC_EVENTIND               = 0x005,

        SMI_FUNC_CONFIG_CHANGEDIND      = 0x007,

        SMI_FUNC_WRITE_REQ              = 0x00A,

        /// <summary>
        /// A response code is its request code with bit 0x8000 set, e.g. 0x00A becomes 0x800A.
        /// </summary>
        SMI_FUNC_WRITE_RES              = 0x800A,

        SMI_FUNC_READ_REQ               = 0x00B,

        SMI_FUNC_READ_RES               = 0x800B,
    }
}
