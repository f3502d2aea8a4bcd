// Stand-in for the CAD host's editor: the command line (standard output), prompts and picks answered from the host program's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using HostStandIn;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        None = 5000,
        OK = 5100,
        Cancel = -5002,
        Error = -5001
    }

    public sealed partial class Editor
    {
        private readonly Document _document;
        private ObjectId[] _implied = Array.Empty<ObjectId>();

        internal Editor(Document document) { _document = document; }

        /// <summary>
        /// Stays null until SetCurrentView stores a record, and then gives back that same instance;
        /// AutoCAD's GetCurrentView instead builds a new record from the active viewport.
        /// </summary>
        public ViewTableRecord CurrentView { get; private set; }

        public void WriteMessage(string message)
        {
            HostSession.Output.Write(message);
            HostSession.Output.Flush();
        }


        /// <summary>The pickfirst set: OK with the objects, or Error with no value when it is empty.</summary>
        public PromptSelectionResult SelectImplied()
        {
            var live = _implied.Where(id => id.IsValid && !id.IsErased).ToArray();
            return live.Length == 0
                ? new PromptSelectionResult(PromptStatus.Error, null)
                : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(live));
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            var ids = selectedObjects ?? Array.Empty<ObjectId>();
            bool changed = !ids.SequenceEqual(_implied);
            _implied = ids.ToArray();
            if (changed) _document.OnImpliedSelectionChanged();
        }

        /// <summary>Reads a handle (hex) from input; re-prompts on a handle that names nothing or an object of a class not allowed.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string line = HostSession.Prompt(options.Message + " ");
                if (line == null) return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null);
                line = line.Trim();
                if (line.Length == 0) return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null);
                ObjectId id = ObjectId.Null;
                if (long.TryParse(line, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long handle))
                    id = _document.Database.GetObjectId(false, new Handle(handle), 0);
                if (id.IsNull || id.IsErased || !(id.Record.Open() is Entity))
                {
                    WriteMessage("\nNothing selected.");
                    continue;
                }
                if (!options.Allows(id.ObjectClass))
                {
                    WriteMessage(options.RejectMessage ?? "\nObject of the wrong type.");
                    continue;
                }
                return new PromptEntityResult(PromptStatus.OK, id);
            }
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            string line = HostSession.Prompt(options.Message + " ");
            if (line == null) return new PromptResult(PromptStatus.Cancel, null);
            // An empty answer takes DefaultValue whenever one is set, while AutoCAD applies the
            // default only when UseDefaultValue is true.
            if (line.Length == 0 && !string.IsNullOrEmpty(options.DefaultValue)) line = options.DefaultValue;
            return new PromptResult(PromptStatus.OK, line);
        }


        /// <summary>
        /// Only stores the record; the view on screen does not change, as it does with AutoCAD's
        /// SetCurrentView.
        /// </summary>
        public void SetCurrentView(ViewTableRecord value) { CurrentView = value; }
    }

    public abstract partial class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
    }

    public partial class PromptEntityOptions : PromptOptions
    {
        private readonly List<(RXClass cls, bool exact)> _allowed = new List<(RXClass, bool)>();

        public PromptEntityOptions(string message) : base(message) { }

        internal string RejectMessage { get; private set; }

        public void SetRejectMessage(string message) { RejectMessage = message; }

        /// <summary>Once a class is added only those classes (and, unless exactMatch, their derived classes) can be picked.</summary>
        public void AddAllowedClass(Type type, bool exactMatch)
        {
            if (RejectMessage == null) throw new InvalidOperationException("eNotApplicable: SetRejectMessage must come first");
            _allowed.Add((RXObject.GetClass(type), exactMatch));
        }

        internal bool Allows(RXClass cls) =>
            _allowed.Count == 0 || _allowed.Any(a => a.exact ? cls == a.cls : cls.IsDerivedFrom(a.cls));
    }

    public partial class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public string DefaultValue { get; set; }
    }

    public partial class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public partial class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id) : base(status, null) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public partial class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public partial class SelectionSet
    {
        private readonly ObjectId[] _ids;

        internal SelectionSet(ObjectId[] ids) { _ids = ids; }

        public int Count => _ids.Length;
        public ObjectId[] GetObjectIds() => _ids.ToArray();
    }
}
