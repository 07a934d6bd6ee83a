/*
 * Declares a delegate type that native code can call through a function pointer, taking four
 * pointers and one native-sized unsigned integer, plus an int-backed enum of numeric result codes.
 */
using System.Runtime.InteropServices;
using System;

namespace Interop {
    /// <summary>
    /// Cdecl must match how the native caller invokes the pointer; a mismatch corrupts the stack on
    /// 32-bit x86.
    /// </summary>
    [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
    public delegate void NativeCallback(global::System.IntPtr p0, nuint p1, global::System.IntPtr p2, global::System.IntPtr p3, global::System.IntPtr p4);

    /// <summary>
    /// Values are not contiguous, so casting an unlisted integer yields an unnamed value instead of
    /// failing.
    /// </summary>
    public enum ResultCode : int {
        Code4 = 4,
        Code9 = 9,
        Code14 = 14,
        Code22 = 22,
        Code29 = 29,
        Code32 = 32,
        Code35 = 35,
        Code36 = 36,
        Code37 = 37,
        Code38 = 38,
        Code39 = 39,
        Code40 = 40,
        Code41 = 41,
        Code42 = 42,
        Code43 = 43,
        Code44 = 44,
        Code45 = 45,
        Code46 = 46,
        Code47 = 47,
        Code48 = 48,
        Code49 = 49,
        Code50 = 50,
        Code51 = 51,
        Code52 = 52,
        Code53 = 53,
        Code54 = 54,
        Code55 = 55,
        Code56 = 56,
        Code57 = 57,
        Code58 = 58,
        Code60 = 60,
        Code61 = 61,
        Code64 = 64,
        Code65 = 65,
        Code92 = 92,
    }
}
