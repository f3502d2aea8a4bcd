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
            return true;
        }

#pragma warning disable 67
        public event EventHandler CanExecuteChanged;
#pragma warning restore 67

        public void Execute(object parameter)
        {
            if (parameter is RibbonCommandItem item)
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                if (doc != null)
                {
                    string cmdname = ((string)item.CommandParameter).TrimEnd();
                    doc.SendStringToExecute((enableClearCMD ? "\x03\x03" : "") + cmdname + "\n", true, false, true);
                }
            }
        }
    }
}
