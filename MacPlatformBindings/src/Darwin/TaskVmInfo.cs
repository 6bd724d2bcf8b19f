namespace MacPlatformBindings.Darwin;

/// <summary>
/// struct task_vm_info (TASK_VM_INFO flavor) up to phys_footprint, the first field of revision 1;
/// the count passed to task_info is the size in 32-bit words, so the kernel fills no more than this.
/// </summary>
public struct TaskVmInfo
{
    public ulong virtual_size;          // mach_vm_size_t
    public int region_count;            // integer_t
    public int page_size;               // integer_t
    public ulong resident_size;         // mach_vm_size_t
    public ulong resident_size_peak;
    public ulong device;
    public ulong device_peak;
    public ulong @internal;
    public ulong internal_peak;
    public ulong external;
    public ulong external_peak;
    public ulong reusable;
    public ulong reusable_peak;
    public ulong purgeable_volatile_pmap;
    public ulong purgeable_volatile_resident;
    public ulong purgeable_volatile_virtual;
    public ulong compressed;
    public ulong compressed_peak;
    public ulong compressed_lifetime;
    public ulong phys_footprint;        // mach_vm_size_t, revision 1
}
