/*
 * Binds CoreFoundation's CFRetain and CFRelease through P/Invoke so managed code can adjust
 * reference counts on native CF handles.
 */
using System.Runtime.InteropServices;

namespace ApplePlatformCommon.Mac;

public static class CoreFoundationInterop {
	#region CoreFoundation methods
	// ref count for all |CF| objects
	[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFRetain")]  internal static extern nint Retain(nint handle);
	/// <summary>
	/// Balance each Retain with one Release.
	/// </summary>
	[DllImport("/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation", EntryPoint = "CFRelease")] internal static extern void Release(nint handle);
	#endregion
}
