namespace MacPlatformBindings.Darwin;

/// <summary>
/// struct mach_task_basic_info (MACH_TASK_BASIC_INFO flavor).
/// </summary>
public struct MachTaskBasicInfo
{
    /// <summary>
    /// Native memory is read by value, so the field order and widths must match exactly. Each time
    /// is split into seconds plus microseconds.
    /// </summary>
    public ulong virtual_size;          // mach_vm_size_t
    public ulong resident_size;         // mach_vm_size_t
    public ulong resident_size_max;     // mach_vm_size_t
    public int user_time_seconds;       // time_value.seconds
    public uint user_time_microseconds; // time_value.microseconds
    public int system_time_seconds;     // time_value.seconds
    public uint system_time_microseconds; // time_value.microseconds
    public int policy;                  // policy_t
    public int suspend_count;           // integer_t
}
