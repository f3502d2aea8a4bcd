// Stand-in for the CAD host's command line: loads plug-ins as NETLOAD does, registers their commands, runs typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using HostStandIn;

namespace HostProgram
{
    /// <summary>The command loop of the host program, separate from Main so that tests can drive it.</summary>
    public sealed class CommandHost
    {
        /// <summary>The plug-in assemblies the host loads when they are present beside the program.</summary>
        public static readonly string[] PluginFiles = { "IDDA.dll", "BelretecDrainageDesignUI.dll" };

        private sealed class Command
        {
            public string GlobalName;
            public MethodInfo Method;
        }

        private readonly Dictionary<string, Command> _commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        private readonly List<IExtensionApplication> _applications = new List<IExtensionApplication>();

        /// <summary>Loads each plug-in of PluginFiles found in the folder.</summary>
        public void LoadPlugins(string folder)
        {
            foreach (var file in PluginFiles)
            {
                var path = Path.Combine(folder, file);
                if (File.Exists(path)) Load(Assembly.LoadFrom(path));
            }
        }

        /// <summary>What NETLOAD does: start each extension application, then register the commands.</summary>
        public void Load(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

            foreach (var type in types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                try
                {
                    var application = (IExtensionApplication)Activator.CreateInstance(type);
                    _applications.Add(application);
                    application.Initialize();
                }
                catch (System.Exception e)
                {
                    var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    HostSession.Output.WriteLine("\nException in " + type.FullName + ".Initialize(): " + inner.GetType().FullName + ": " + inner.Message);
                }
            }

            // Every loaded type is searched for command methods, and CommandClass attributes are
            // ignored. AutoCAD searches only the types named by CommandClass when the assembly
            // declares any.
            foreach (var type in types)
            {
                MethodInfo[] methods;
                try { methods = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly); }
                catch (TypeLoadException) { continue; }
                foreach (var method in methods)
                {
                    foreach (var attribute in method.GetCustomAttributes<CommandMethodAttribute>())
                    {
                        var command = new Command { GlobalName = attribute.GlobalName, Method = method };
                        _commands[attribute.GlobalName] = command;
                        var localized = LocalizedName(assembly, attribute.LocalizedNameId);
                        if (!string.IsNullOrEmpty(localized) && !_commands.ContainsKey(localized)) _commands[localized] = command;
                    }
                }
            }
        }

        /// <summary>The string with that id in the plug-in's resources, or null.</summary>
        private static string LocalizedName(Assembly assembly, string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".resources", StringComparison.Ordinal)))
            {
                try
                {
                    var value = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly).GetString(id);
                    if (!string.IsNullOrEmpty(value)) return value;
                }
                catch (MissingManifestResourceException) { }
                catch (InvalidCastException) { }
            }
            return null;
        }

        /// <summary>The host's own About entry in its help menu, beside which plug-ins add theirs.</summary>
        public void BuildHelpMenu()
        {
            Autodesk.Windows.ComponentManager.HelpButton.Items.Add(new Autodesk.Windows.ApplicationMenuItem { Id = "AcHelpAbout", Text = "About" });
        }

        /// <summary>Reads command lines until the input ends; prompts inside a command read the following lines.</summary>
        public void Run(TextReader input)
        {
            HostSession.Input = input;
            while (true)
            {
                if (!HostSession.HasPendingInput) Autodesk.AutoCAD.ApplicationServices.Core.Application.OnIdle();
                var line = HostSession.Prompt("\nCommand: ");
                if (line == null) break;
                Execute(line);
            }
            HostSession.Output.WriteLine();
            HostSession.Output.Flush();
        }

        /// <summary>Runs one command line: a command name, case-insensitive, with or without a leading '_'.</summary>
        public void Execute(string line)
        {
            var name = line.Trim();
            if (name.Length == 0) return;
            // The '_' and '.' prefixes are stripped, and the rest is looked up among global and
            // localized names alike. In AutoCAD, a '_' prefix selects the global command name
            // only.
            var lookup = name.TrimStart('_', '.');
            if (BuiltIn(lookup)) return;
            if (!_commands.TryGetValue(lookup, out var command))
            {
                HostSession.Output.WriteLine("Unknown command \"" + name.ToUpperInvariant() + "\".  Press F1 for help.");
                return;
            }
            var document = Application.DocumentManager.MdiActiveDocument;
            try
            {
                object target = null;
                // One instance per declaring type is kept and serves every document. AutoCAD
                // creates a separate instance of the command class for each document in which an
                // instance command runs.
                if (!command.Method.IsStatic && !_instances.TryGetValue(command.Method.DeclaringType, out target))
                {
                    target = Activator.CreateInstance(command.Method.DeclaringType, true);
                    _instances[command.Method.DeclaringType] = target;
                }
                var result = command.Method.Invoke(target, null);
                if (result is Task task) task.GetAwaiter().GetResult();
            }
            catch (System.Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                HostSession.Output.WriteLine("\nUnhandled exception in command " + command.GlobalName + ": " + inner.GetType().FullName + ": " + inner.Message);
                return;
            }
            document?.OnCommandEnded();
        }

        /// <summary>The host's own SELECT: the objects whose handles are typed on the next line become the pickfirst set.</summary>
        private static bool BuiltIn(string name)
        {
            if (!name.Equals("SELECT", StringComparison.OrdinalIgnoreCase)) return false;
            var document = Application.DocumentManager.MdiActiveDocument;
            if (document == null) return false;
            var handles = HostSession.Prompt("\nSelect objects (handles): ") ?? string.Empty;
            var ids = handles.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => long.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out var v)
                    ? document.Database.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(v), 0)
                    : Autodesk.AutoCAD.DatabaseServices.ObjectId.Null)
                .Where(id => !id.IsNull && !id.IsErased)
                .ToArray();
            HostSession.Output.WriteLine(ids.Length + " found");
            document.Editor.SetImpliedSelection(ids);
            document.OnCommandEnded();
            return true;
        }

        /// <summary>Ends the extension applications, as the host does on exit.</summary>
        public void Terminate()
        {
            foreach (var application in _applications)
            {
                try { application.Terminate(); }
                catch (System.Exception e) { HostSession.Output.WriteLine("\nException in Terminate(): " + e.Message); }
            }
        }
    }
}
