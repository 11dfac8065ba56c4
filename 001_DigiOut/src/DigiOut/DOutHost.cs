using System;
using System.Runtime.InteropServices;

namespace DigiOut
{
	/// <summary>
	/// The calls the dialogs make on their host (the acquisition program and its eight line
	/// output device), reached through the ConfigurationCallback slot.
	/// </summary>
	internal unsafe interface IDOutHost
	{
		int GetConfigurationCount();
		void GetConfiguration(int index, out string name, out int bits, out bool onToolbar);
		int GetOutputs();
		void SetOutputs(int mask, int levels);
		void SaveConfigurations(string[] names, int[] bits, bool[] onToolbar);
		void ShowHelp();
		void SetToolWindowRect(PosRect* rect);
		void ToolWindowClosed();
	}

	internal static class DOutHost
	{
		/// <summary>
		/// The slot holds a GCHandle stored as a 64-bit integer, allocated by the host.
		/// </summary>
		internal static unsafe IDOutHost GetHost(ConfigurationCallback* e)
		{
			GCHandle handle = (GCHandle)new IntPtr(*(long*)e);
			return (IDOutHost)handle.Target;
		}

		/// <summary>
		/// A configuration's bits hold the lines it sets in the high byte and their levels in the
		/// low byte; it matches the outputs when it sets a line and every line it sets is at its level.
		/// </summary>
		internal static bool Matches(int bits, int outputs)
		{
			int mask = (bits >> 8) & 0xFF;
			return mask != 0 && ((outputs ^ bits) & mask) == 0;
		}
	}
}
