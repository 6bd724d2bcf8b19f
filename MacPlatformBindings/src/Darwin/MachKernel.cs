/*
 * Binds Mach kernel calls for task, thread and host information and uses them to report memory
 * figures. task_info and host_statistics64 take the struct by ref, along with a count in 32-bit
 * words. The count is derived from the managed struct's marshalled size, so the struct layout
 * decides how much the kernel fills in. GetProcessResidentMemory asks about the current task.
 * GetFreeMemory takes a host port and releases it afterward.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace MacPlatformBindings.Darwin;

/// <summary>
/// Bindings to low-level Mach kernel and host structures.
/// </summary>
public static partial class MachKernel
{
    private const string LibSystem = "libSystem.B.dylib";

    public const int KERN_SUCCESS = 0;
    public const int MACH_PORT_NULL = 0;

    /// <summary>
    /// Flavor selectors that choose which info struct task_info or host_statistics64 fills.
    /// </summary>
    public const uint MACH_TASK_BASIC_INFO = 20;
    public const uint TASK_VM_INFO = 22;
    public const int HOST_VM_INFO64 = 4;

    public const int ARM_THREAD_STATE64 = 6;
    public const int x86_THREAD_STATE64 = 4;
    /// <summary>
    /// Sizes of the thread-state flavors, in 32-bit words, passed as the state count to
    /// thread_get_state.
    /// </summary>
    public const int ARM_THREAD_STATE64_COUNT = 68;
    public const int x86_THREAD_STATE64_COUNT = 42;

    [LibraryImport(LibSystem)]
    public static partial int mach_task_self();

    [LibraryImport(LibSystem)]
    public static partial int vm_deallocate(int targetTask, IntPtr address, int size);

    [LibraryImport(LibSystem)]
    public static partial int mach_thread_self();

    [LibraryImport(LibSystem)]
    public static partial int thread_suspend(int targetThread);

    [LibraryImport(LibSystem)]
    public static partial int thread_resume(int targetThread);

    [LibraryImport(LibSystem)]
    public static partial int mach_host_self();

    [LibraryImport(LibSystem)]
    private static partial int mach_port_deallocate(int task, int name);

    [LibraryImport(LibSystem)]
    public static partial int task_info(int targetTask, uint flavor, ref MachTaskBasicInfo taskInfo, ref uint count);

    [LibraryImport(LibSystem)]
    public static partial int task_info(int targetTask, uint flavor, ref TaskVmInfo taskInfo, ref uint count);

    /// <summary>
    /// Returns an array of thread ports allocated in the caller's address space. The caller frees
    /// the array with vm_deallocate and releases each port.
    /// </summary>
    [LibraryImport(LibSystem)]
    public static partial int task_threads(int targetTask, out nint threadList, out int threadCount);

    [LibraryImport(LibSystem)]
    public static partial int thread_get_state(int targetThread, int flavor, nint oldState, ref int oldStateCnt);

    [LibraryImport(LibSystem)]
    public static partial int host_page_size(int host, out uint pageSize);

    [LibraryImport(LibSystem)]
    public static partial int host_statistics64(int host, int flavor, ref VmStatistics64 stats, ref uint count);

    public static long GetProcessResidentMemory()
    {
        TaskVmInfo taskInfo = new();
        // Mach counts are in 32-bit words: the struct's byte size divided by 4. On return, the
        // count holds how many words the kernel wrote.
        uint count = (uint)(Marshal.SizeOf<TaskVmInfo>() / 4);
        if (task_info(mach_task_self(), TASK_VM_INFO, ref taskInfo, ref count) != KERN_SUCCESS)
        {
            return 0;
        }
        // Reports the physical footprint from the VM info, not the resident size field. A failed
        // call yields 0.
        return (long)taskInfo.phys_footprint;
    }

    public static long GetFreeMemory()
    {
        int host = mach_host_self();
        try
        {
            // The page size converts the page counts below into bytes.
            host_page_size(host, out uint pageSize);
            VmStatistics64 stats = new();
            uint count = (uint)(Marshal.SizeOf<VmStatistics64>() / 4);
            if (host_statistics64(host, HOST_VM_INFO64, ref stats, ref count) == KERN_SUCCESS)
            {
                // Free memory is the sum of free, inactive, purgeable, speculative and file-backed
                // pages, times the page size. For example, 1,000 pages at 16,384 bytes each gives
                // 16,384,000.
                return (long)(stats.free_count + stats.inactive_count + stats.purgeable_count + stats.speculative_count + stats.external_page_count) * (long)pageSize;
            }
            return 0;
        }
        finally
        {
            // mach_host_self returns a port right owned by this task. The right is given back on
            // every path, including when the statistics call fails.
            mach_port_deallocate(mach_task_self(), host);
        }
    }
}
