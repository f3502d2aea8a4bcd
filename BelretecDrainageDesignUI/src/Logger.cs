using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    public static class Logger
	{
        
		private enum Level
		{
			Info,
			Warn,
			Error
		}

		private static void Log(Level level, string message)
		{
			string currentTime = DateTime.Now.ToLongTimeString();
			
            // Writes to the active document's command line; a message logged while no document
            // is open has nowhere to go and is skipped.
            Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage($"[{level.ToString().ToUpperInvariant()}] {currentTime}: {message}\n");
        }

		/// <summary>
		/// Level names are printed upper-cased, e.g. "[INFO] &lt;time&gt;: message".
		/// </summary>
		public static void LogInfo(string message)
		{
			Log(Level.Info, message);
		}

		public static void LogWarn(string message)
		{
			Log(Level.Warn, message);
		}

		public static void LogError(string message)
		{
			Log(Level.Error, message);
		}
	}
}
