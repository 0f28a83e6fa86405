/*
 * Declares six operation values, implicitly numbered zero through five in declaration order.
 */
#pragma warning disable CS1591
#pragma warning disable CS8605

namespace AP_Tool_CLI
{
    enum ap_tool_operations
    {
        scan,
        fw_update,
        fw_update_all,
        export,
        restart,
        production
    }
}
