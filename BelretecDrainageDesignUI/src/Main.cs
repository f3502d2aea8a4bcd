/*
 * Entry point loaded through IExtensionApplication. Initialize builds the ribbon and starts the
 * contextual-tab handler only when BelretecUiStormWaterControl130 is in the service dictionary;
 * otherwise nothing is set up.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    public class Main : IExtensionApplication
    {
        public void Initialize()
        {
            if (CheckRequiredModules())
            {
                Ribbon.Initialize();
                DrainageDesignContextualTabHandler.Initialize();
                Logger.LogInfo("BelretecDrainageDesignUI Loaded.");
            }
        }

        public void Terminate()
        {
        }

        private bool CheckRequiredModules()
        {
            return SystemObjects.ServiceDictionary.Contains("BelretecUiStormWaterControl130");
        }
    }
}
