/*
 * Declares sequential-layout structs for passing authorization items to native code, plus flag and
 * status enums for authorization calls.
 */
using System;
using System.Runtime.InteropServices;

namespace MacPlatformBindings.Security
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct AuthorizationItem
    {
        /// <summary>
        /// Name and Value hold pointers to unmanaged memory, and ValueLength gives the size of
        /// Value.
        /// </summary>
        public nint Name;
        public nint ValueLength;
        public nint Value;
        public uint Flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct AuthorizationItemSet
    {
        /// <summary>
        /// Count is the number of AuthorizationItem records that Items points to as one contiguous
        /// array.
        /// </summary>
        public uint Count;
        public nint Items;
    }

    [Flags]
    public enum AuthorizationFlags : uint
    {
        Defaults = 0,
        InteractionAllowed = 1 << 0,
        ExtendRights = 1 << 1,
        PartialRights = 1 << 2,
        DestroyRights = 1 << 3,
        PreAuthorize = 1 << 4,
    }

    /// <summary>Exit status is just an int... but we wanted some managed statuses.</summary>
    public enum AuthorizationStatus : int
    {
        Success = 0,
        Denied = -60005,
        Canceled = -60006,
        InvalidRef = -60002,
        InvalidRights = -60003,
        InvalidFlags = -60011,
        ToolExecuteFailure = -60031,
        ExternalizeNotAllowed = -60009,
        InteractionNotAllowed = -60007,
        Internal = -60008,
        /// <summary>
        /// ManagedError, -99999, lies outside the range -60002 to -60031 of the other failure
        /// codes, so it cannot collide with them.
        /// </summary>
        ManagedError = -99999,
    }
}
