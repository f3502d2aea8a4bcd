// Stand-in for the CAD host's application services: the application, its documents, locks and command events.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;

        public static Autodesk.AutoCAD.Windows.Data.UIBindings UIBindings { get; } = new Autodesk.AutoCAD.Windows.Data.UIBindings();

        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);

        /// <summary>The host opens the help page in a browser; here the address is written to the command line.</summary>
        public static void InvokeHelp(string url, string helpFile)
        {
            HostStandIn.HostSession.Output.WriteLine("Help: " + url);
        }

        public static event EventHandler Idle
        {
            add => Core.Application.Idle += value;
            remove => Core.Application.Idle -= value;
        }
    }

    public sealed partial class Document
    {
        private readonly List<DocumentLock> _locks = new List<DocumentLock>();

        internal Document(Database database, string name, bool isNamedDrawing)
        {
            Database = database;
            Database.Filename = name;
            Name = name;
            IsNamedDrawing = isNamedDrawing;
            Editor = new Editor(this);
        }

        public Editor Editor { get; }
        public Database Database { get; }
        public string Name { get; }
        public bool IsNamedDrawing { get; }
        /// <summary>The locks taken and not yet released.</summary>
        public int LockCount => _locks.Count;

        public event EventHandler ImpliedSelectionChanged;
        public event CommandEventHandler CommandEnded;

        /// <summary>
        /// The lock only records itself in _locks so that LockCount can report it. Nothing here
        /// blocks other access to the document or its database, unlike AutoCAD's document locking.
        /// </summary>
        public DocumentLock LockDocument()
        {
            var documentLock = new DocumentLock(this);
            lock (_locks) _locks.Add(documentLock);
            return documentLock;
        }

        internal void Unlock(DocumentLock documentLock)
        {
            lock (_locks) _locks.Remove(documentLock);
        }

        /// <summary>Queues the text as command-line input; the host program runs it once the current command is done.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            if (echoCommand) HostStandIn.HostSession.Output.Write(command.TrimEnd('\r', '\n'));
            HostStandIn.HostSession.QueueInput(command);
        }

        internal void OnImpliedSelectionChanged() => ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);
        internal void OnCommandEnded() => CommandEnded?.Invoke(this, new CommandEventArgs());
    }

    public sealed partial class DocumentLock : IDisposable
    {
        private readonly Document _document;
        private bool _disposed;

        internal DocumentLock(Document document) { _document = document; }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _document.Unlock(this);
        }
    }

    public sealed partial class DocumentCollection
    {
        private readonly List<Document> _documents = new List<Document>();
        private Document _active;

        internal DocumentCollection() { }

        public Document MdiActiveDocument => _active;
        /// <summary>
        /// This always returns the same document as MdiActiveDocument. In AutoCAD, the current
        /// document can differ from the active one.
        /// </summary>
        public Document CurrentDocument => _active;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentCollectionEventHandler DocumentBecameCurrent;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;

        internal void Add(Document document)
        {
            _documents.Add(document);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(document));
            Activate(document);
        }

        internal void Activate(Document document)
        {
            if (_active == document) return;
            if (_active != null) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(_active));
            _active = document;
            if (document != null)
            {
                DocumentBecameCurrent?.Invoke(this, new DocumentCollectionEventArgs(document));
            }
        }

        internal void Close(Document document)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(document));
            document.Database.IsClosed = true;
            _documents.Remove(document);
            if (_active == document) Activate(_documents.LastOrDefault());
        }

        internal void CloseAll()
        {
            foreach (var document in _documents.ToList()) Close(document);
        }
    }

    public partial class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class CommandEventArgs : EventArgs
    {
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        /// <summary>
        /// Only these three variables exist, each with a fixed value. AutoCAD answers every system
        /// variable it defines from the live session.
        /// </summary>
        private static readonly Dictionary<string, object> s_systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["QAFLAGS"] = (short)0,
            ["CPROFILE"] = "<<Unnamed Profile>>",
            ["COLORTHEME"] = (short)0,
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static event EventHandler Idle;

        public static object GetSystemVariable(string name)
        {
            lock (s_systemVariables)
            {
                if (s_systemVariables.TryGetValue(name, out var value)) return value;
            }
            // An unknown name raises ArgumentException here, whereas AutoCAD raises its own
            // runtime exception with the status eInvalidInput.
            throw new ArgumentException("eInvalidInput: " + name);
        }

        /// <summary>The host program raises Idle while it waits for input.</summary>
        internal static void OnIdle() => Idle?.Invoke(null, EventArgs.Empty);
    }
}
