// Stand-in for the CAD host's session: options the host program starts with, its input line source, the open drawings.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;

namespace HostStandIn
{
    public static partial class HostSession
    {
        /// <summary>False when the host program was started signed out (--signed-out).</summary>
        public static bool SignedIn = true;

        /// <summary>False when the host program was started without the stormwater services (--no-stormwater).</summary>
        public static bool StormwaterServices = true;

        /// <summary>The services the host registers with the stormwater objects.</summary>
        public static readonly string[] StormwaterServiceNames = { "BelretecStormWaterControl130", "BelretecUiStormWaterControl130" };

        /// <summary>Where commands, prompt answers, picks and file names are read from.</summary>
        public static TextReader Input = Console.In;

        /// <summary>Where the command line (Editor.WriteMessage) writes.</summary>
        public static TextWriter Output = Console.Out;

        private static readonly Queue<string> s_pending = new Queue<string>();
        private static readonly System.Text.StringBuilder s_partial = new System.Text.StringBuilder();

        /// <summary>Next input line: text queued by SendStringToExecute first, then the input. Null at end of input.</summary>
        public static string ReadLine()
        {
            lock (s_pending)
            {
                if (s_pending.Count > 0) return s_pending.Dequeue();
                if (s_partial.Length > 0)
                {
                    var line = s_partial.ToString();
                    s_partial.Clear();
                    return line;
                }
            }
            return Input.ReadLine();
        }

        /// <summary>True when text queued by SendStringToExecute waits to be read.</summary>
        public static bool HasPendingInput
        {
            get { lock (s_pending) return s_pending.Count > 0 || s_partial.Length > 0; }
        }

        /// <summary>Queues text as command-line input; a line end (\r or \n) ends the line, text after it waits for the next call's line end.</summary>
        public static void QueueInput(string text)
        {
            lock (s_pending)
            {
                foreach (char c in text)
                {
                    if (c == '\r' || c == '\n')
                    {
                        s_pending.Enqueue(s_partial.ToString());
                        s_partial.Clear();
                    }
                    else s_partial.Append(c);
                }
            }
        }

        public static void ClearPendingInput()
        {
            lock (s_pending)
            {
                s_pending.Clear();
                s_partial.Clear();
            }
        }

        /// <summary>Opens a drawing file and makes it the active document.</summary>
        public static Document OpenDrawing(string path)
        {
            var database = DrawingFile.Load(path);
            var document = new Document(database, Path.GetFullPath(path), true);
            Application.DocumentManager.Add(document);
            return document;
        }

        /// <summary>Starts a new, empty, unnamed drawing and makes it the active document.</summary>
        public static Document NewDrawing()
        {
            var database = new Autodesk.AutoCAD.DatabaseServices.Database();
            var document = new Document(database, "Drawing1.dwg", false);
            Application.DocumentManager.Add(document);
            return document;
        }

        /// <summary>Closes every open document.</summary>
        public static void CloseAll()
        {
            Application.DocumentManager.CloseAll();
            ClearPendingInput();
        }

        /// <summary>Writes the prompt and reads the answer line (null at end of input).</summary>
        public static string Prompt(string message)
        {
            Output.Write(message);
            Output.Flush();
            return ReadLine();
        }
    }
}
