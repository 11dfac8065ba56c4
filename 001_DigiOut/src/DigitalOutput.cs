/*
 * Fixed-size value types for native interop; ReportRect fills PosRect's sixteen bytes with four
 * ints through a pointer.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct ConfigurationCallback
{
	private long mNative;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct PosRect
{
	private int mNative;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct SelectHolder
{
	private long mNative;
}
