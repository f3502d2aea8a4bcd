// Stand-in for the CAD host's windows namespaces: system variable bindings and the host's file dialogs (the name is read from input).
using System;
using System.ComponentModel;

namespace Autodesk.AutoCAD.Windows.Data
{
    public sealed partial class UIBindings
    {
        internal UIBindings() { }
        public SystemVariables SystemVariables { get; } = new SystemVariables();
    }

    public sealed partial class SystemVariables
    {
        private readonly System.Collections.Generic.Dictionary<string, SystemVariable> _variables =
            new System.Collections.Generic.Dictionary<string, SystemVariable>(StringComparer.OrdinalIgnoreCase);

        internal SystemVariables() { }

        /// <summary>The bound system variable, or null for a name the host does not know.</summary>
        public SystemVariable this[string name]
        {
            get
            {
                lock (_variables)
                {
                    if (_variables.TryGetValue(name, out var variable)) return variable;
                    try { Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(name); }
                    catch (ArgumentException) { return null; }
                    return _variables[name] = new SystemVariable(name);
                }
            }
        }
    }

    public sealed partial class SystemVariable : INotifyPropertyChanged
    {
        internal SystemVariable(string name) { Name = name; }

        public string Name { get; }
        public object Value => Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable(Name);

#pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67
    }
}

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>The host's open-file dialog: the file name is the next input line (empty or end of input cancels).</summary>
    public partial class OpenFileDialog
    {
        public enum OpenFileDialogFlags
        {
            DefaultIsFolder = 1
        }

        private readonly string _title;

        public OpenFileDialog(string title, string defaultName, string extension, string dialogName, OpenFileDialogFlags flags)
        {
            _title = title;
            Filename = defaultName;
        }

        public string Filename { get; private set; }

        public System.Windows.Forms.DialogResult ShowDialog() => FileNameInput.Result(ShowModal());

        public bool? ShowModal() => FileNameInput.Read(_title, name => Filename = name);
    }

    /// <summary>The host's save-file dialog: the file name is the next input line (empty or end of input cancels).</summary>
    public partial class SaveFileDialog
    {
        [Flags]
        public enum SaveFileDialogFlags
        {
            DefaultIsFolder = 1,
            DoNotWarnIfFileExist = 4
        }

        private readonly string _title;

        public SaveFileDialog(string title, string defaultName, string extension, string dialogName, SaveFileDialogFlags flags)
        {
            _title = title;
            Filename = defaultName;
        }

        public string Filename { get; private set; }

        public System.Windows.Forms.DialogResult ShowDialog() => FileNameInput.Result(ShowModal());

        public bool? ShowModal() => FileNameInput.Read(_title, name => Filename = name);
    }

    /// <summary>What both file dialogs do here: the file name is the next input line (empty or end of input cancels).</summary>
    internal static class FileNameInput
    {
        internal static bool? Read(string title, Action<string> accept)
        {
            var name = HostStandIn.HostSession.Prompt("\n" + title + ": ");
            if (string.IsNullOrEmpty(name)) return false;
            accept(name);
            return true;
        }

        internal static System.Windows.Forms.DialogResult Result(bool? shown) =>
            shown == true ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public enum ColorThemeEnum
    {
        Dark = 0
    }
}

namespace Autodesk.AutoCAD.Internal.Windows
{
    // Imported by the plug-in, nothing of it used: one type so that the namespace exists.
    internal static class NamespaceMarker { }
}
