using System;
using System.Windows.Input;
using Autodesk.Windows;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    /// <summary>
    /// Sends the clicked ribbon item's CommandParameter to the active document as a command line.
    /// With enableClearCMD a running command is cancelled first (two ^C).
    /// </summary>
    class RibbonCommandHandler : ICommand
    {
        private readonly bool enableClearCMD;

        public RibbonCommandHandler(bool enableClearCMD)
        {
            this.enableClearCMD = enableClearCMD;
        }

        public bool CanExecute(object parameter)
        {
            return true; // We are always enabled
        }

#pragma warning disable 67
        public event EventHandler CanExecuteChanged;
#pragma warning restore 67

        public void Execute(object parameter)
        {
            RibbonCommandItem item = parameter as RibbonCommandItem;
            if (item != null)
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (doc != null)
                {
                    // Get the command name from the command item, and trim it incase theres a trailing whitespace
                    string cmdname = ((string)item.CommandParameter).TrimEnd();

                    // Send the command to be executed in AutoCAD
                    doc.SendStringToExecute(string.Format("{0}{1}\n", enableClearCMD ? "\x03\x03" : "", cmdname), true, false, true);
                }
            }
        }
    }
}
