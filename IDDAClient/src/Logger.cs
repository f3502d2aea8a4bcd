/*
 * Writes log lines to the active AutoCAD document's command line, tagged with the level and local
 * time.
 */
using System;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Civil.IDDA.Client
{
    public static class Logger
    {
        private enum Level
        {
            Info,
            Warn,
            Error
        }
        public delegate void LogInfoDelegate(String message);

        private static void Log(Level level, String message)
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active document, the message is dropped silently.
            if (document != null)
            {
                String dateTime = DateTime.Now.ToLongTimeString();
                // The level name is upper-cased, so Level.Warn prints as [WARN].
                document.Editor.WriteMessage($"[{level.ToString().ToUpperInvariant()}] {dateTime}: {message}\n");
            }
        }

        public static void LogInfo(String message)
        {
            Log(Level.Info, message);
        }

        public static void LogWarn(String message)
        {
            Log(Level.Warn, message);
        }

        public static void LogError(String message)
        {
            Log(Level.Error, message);
        }

        public static Boolean IsLogEnabled()
        {
            // Returns true only when QAFLAGS equals 399. The Log methods do not check this, so
            // each caller decides whether to use it.
            return ((short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(@"QAFLAGS")) == 399;
        }
    }
}
