/*
 * Starts an external program, passed its arguments, without showing a console window, and returns
 * the new process id. On Unix it goes through System.Diagnostics.Process with setsid and mono.
 * Elsewhere it calls Win32 CreateProcess through P/Invoke with CREATE_NO_WINDOW. It closes the
 * returned handles at once, so the caller gets only the id.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.TaskServer.Core.Tasks
{
	/// <summary>
	/// Класс, который запускает процесс без окна
	/// </summary>
	public static class ProcessStarter
	{
		/// <summary>
		/// Filled by CreateProcess. Sequential layout keeps the native field order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public uint dwProcessId;
			public uint dwThreadId;
		}

		/// <summary>
		/// Bit flags that can be OR-ed together. StartProcess passes only CREATE_NO_WINDOW.
		/// </summary>
		[Flags]
		public enum ProcessCreationFlags : uint
		{
			DEBUG_PROCESS = 0x00000001,
			DEBUG_ONLY_THIS_PROCESS = 0x00000002,
			CREATE_SUSPENDED = 0x00000004,
			DETACHED_PROCESS = 0x00000008,
			CREATE_NEW_CONSOLE = 0x00000010,
			NORMAL_PRIORITY_CLASS = 0x00000020,
			IDLE_PRIORITY_CLASS = 0x00000040,
			HIGH_PRIORITY_CLASS = 0x00000080,
			REALTIME_PRIORITY_CLASS = 0x00000100,
			BELOW_NORMAL_PRIORITY_CLASS = 0x00004000,
			ABOVE_NORMAL_PRIORITY_CLASS = 0x00008000,
			CREATE_NEW_PROCESS_GROUP = 0x00000200,
			CREATE_UNICODE_ENVIRONMENT = 0x00000400,
			CREATE_SEPARATE_WOW_VDM = 0x00000800,
			CREATE_SHARED_WOW_VDM = 0x00001000,
			STACK_SIZE_PARAM_IS_A_RESERVATION = 0x00010000,
			CREATE_BREAKAWAY_FROM_JOB = 0x01000000,
			CREATE_DEFAULT_ERROR_MODE = 0x04000000,
			CREATE_NO_WINDOW = 0x08000000,
			PROFILE_USER = 0x10000000,
			PROFILE_KERNEL = 0x20000000,
			PROFILE_SERVER = 0x40000000,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SECURITY_ATTRIBUTES
		{
			public Int32 length;
			public IntPtr lpSecurityDescriptor;
			public bool bInheritHandle;
		}

		/// <summary>
		/// Passed zero-initialized by StartProcess. The string fields are marshalled as native
		/// string pointers.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct STARTUPINFO
		{
			public uint cb;
			public string lpReserved;
			public string lpDesktop;
			public string lpTitle;
			public uint dwX;
			public uint dwY;
			public uint dwXSize;
			public uint dwYSize;
			public uint dwXCountChars;
			public uint dwYCountChars;
			public uint dwFillAttribute;
			public uint dwFlags;
			public short wShowWindow;
			public short cbReserved2;
			public IntPtr lpReserved2;
			public IntPtr hStdInput;
			public IntPtr hStdOutput;
			public IntPtr hStdError;
		} 

		/// <summary>
		/// lpApplicationName is passed null, so Windows takes the executable from the first token
		/// of lpCommandLine.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool CreateProcess(
			string lpApplicationName,
			string lpCommandLine,
			IntPtr lpProcessAttributes,
			IntPtr lpThreadAttributes,
			bool bInheritHandles,
			uint dwCreationFlags,
			IntPtr lpEnvironment,
			string lpCurrentDirectory,
			ref STARTUPINFO lpStartupInfo,
			out PROCESS_INFORMATION lpProcessInformation);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr hObject);

		public static int StartProcess(string path, string args)
		{
			// Off Windows there is no kernel32: mono runs the program through setsid (util-linux), which execs it
			// in a session of its own (same process id), so that, as with CREATE_NO_WINDOW below, the Ctrl+C of
			// this process's terminal doesn't reach it.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("setsid", "mono \"" + path + "\" " + args) { UseShellExecute = false, CreateNoWindow = true }).Id;

			STARTUPINFO si = new STARTUPINFO();
			PROCESS_INFORMATION pi;

			// Quoting keeps a path with spaces as one token, while args are appended unchanged.
			// For example, path C:\a b\x.exe and args -q give "C:\a b\x.exe" -q.
			var cmd = "\"" + path + "\" " + args;
			// Null environment and directory make the child inherit this process's. False keeps it
			// from inheriting handles.
			var res = CreateProcess(null, cmd, IntPtr.Zero, IntPtr.Zero, false, (uint)ProcessCreationFlags.CREATE_NO_WINDOW, IntPtr.Zero, null, ref si, out pi);
			if (res)
			{
				// Closing the handles does not end the child. It only releases this process's
				// references, so they are not leaked.
				CloseHandle(pi.hThread);
				CloseHandle(pi.hProcess);
				return (int)pi.dwProcessId;
			}
			// The Win32 error code is not read here; only the resource message is thrown.
			throw new Exception(Resource.ProcessStarter_ProcessDidNotStart);
		}
	}
}
