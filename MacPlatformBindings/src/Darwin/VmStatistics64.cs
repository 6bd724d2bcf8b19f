namespace MacPlatformBindings.Darwin;

/// <summary>
/// struct vm_statistics64 (HOST_VM_INFO64 flavor). Counts are in pages; the count passed to
/// host_statistics64 is the size in 32-bit words.
/// </summary>
public struct VmStatistics64
{
    public uint free_count;             // natural_t
    public uint active_count;
    public uint inactive_count;
    public uint wire_count;
    public ulong zero_fill_count;       // uint64_t
    public ulong reactivations;
    public ulong pageins;
    public ulong pageouts;
    public ulong faults;
    public ulong cow_faults;
    public ulong lookups;
    public ulong hits;
    public ulong purges;
    public uint purgeable_count;        // natural_t
    public uint speculative_count;
    public ulong decompressions;        // uint64_t
    public ulong compressions;
    public ulong swapins;
    public ulong swapouts;
    public uint compressor_page_count;  // natural_t
    public uint throttled_count;
    public uint external_page_count;
    public uint internal_page_count;
    public ulong total_uncompressed_pages_in_compressor; // uint64_t
}
