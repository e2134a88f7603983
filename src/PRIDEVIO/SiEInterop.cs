/*
 * Declares the entry points the application reaches through platform invoke: user32 window
 * messaging, identity queries on the service library, and a named-pipe client library. That
 * library runs a pipe server, sends requests whose replies arrive in chunks through a callback,
 * and starts a process and waits for its exit code. The registry base key name is the only member
 * written in managed code.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIDEVIO
{
	public class SiEInterop
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint RegisterWindowMessage([MarshalAs(UnmanagedType.LPTStr)] string lpString);

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool PostMessage(int hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Passed as hWnd to PostMessage, this posts the message to all top-level windows instead
		/// of one.
		/// </summary>
		public const int HWND_BROADCAST = 0xFFFF;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
		
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SetForegroundWindow(IntPtr hWnd);
	};

	public class SiENativeImports
	{
		[DllImport("EPPService.dll", CharSet = CharSet.Unicode)]
		public static extern String SiEGetApplicationName();

		[DllImport("EPPService.dll", CharSet = CharSet.Unicode)]
		public static extern String SiEGetVersion();

		[DllImport("EPPService.dll", CharSet = CharSet.Unicode)]
		public static extern String SiEGetServiceName();

		[DllImport("EPPNamedPipesClient.dll", CharSet = CharSet.Auto)]
		public static extern int SieStartPipeServer(String pipeName, ProcessMessageDelegate callback, IntPtr param);

		[DllImport("EPPNamedPipesClient.dll", CharSet = CharSet.Auto)]
		public static extern int SieStopPipeServer();

		[DllImport("EPPNamedPipesClient.dll", CharSet = CharSet.Auto)]
		public static extern int SieSendPipeRequest(String serverType, String request, ProcessRelpyDelegate callback, IntPtr param);
		/// <summary>
		/// The callback hands back its reply by setting replyHGlobal and replySizeBytes. Keep the
		/// delegate passed to SieStartPipeServer referenced while the server runs, or the garbage
		/// collector may free it.
		/// </summary>
		public delegate int ProcessMessageDelegate([MarshalAs(UnmanagedType.LPTStr)] String szMessage, ref IntPtr replyHGlobal, ref int replySizeBytes, IntPtr param);
		public delegate void ProcessRelpyDelegate([MarshalAs(UnmanagedType.LPTStr)] String replyChunk, int charCount, IntPtr param);

		[DllImport("EPPNamedPipesClient.dll", CharSet = CharSet.Auto)]
		public static extern uint RunTrustedProcessAndWaitForExitCode(String commandLine, uint timeOutMilliseconds);

		public static String SiEGetRegistryBaseKeyName()
		{
			return "SOFTWARE\\DorteNo\\EPP";
		}
	}
}
