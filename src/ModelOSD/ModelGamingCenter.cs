/*
 * The gaming-center model names the windows and the starter, records whether the process is
 * elevated, scales the UI against a 1920x1080 design, and sets up the title row, clock, weather
 * and tiles. The GPU overclocking and macro key tiles get their parts only when their tool is
 * found. From the window's message hook it forwards macro-key profile broadcasts and power-source
 * changes to the tiles.
 */
using System;
using System.IO;
using System.Windows;

using AppInstallHelper;
using ValteLio.Controls;
using ValteLio.Models;

namespace ValteLio.ModelOSD
{
    /// <summary>
    /// The gaming center: title row, clock with weather, and the cloud, GPU overclocking and macro
    /// key tiles.
    /// </summary>
    public class ModelGamingCenter : BasicModel
    {
        const int WM_POWERBROADCAST = 0x0218;
        /// <summary>
        /// The Windows power broadcast message, and its event code for a switch between mains and
        /// battery power.
        /// </summary>
        const int PBT_APMPOWERSTATUSCHANGE = 0x000A;

        //  Design sizes of the tiles on the 1920x1080 layout
        const int TILE_WIDTH = 420;
        const int TILE_HEIGHT = 160;

        public ModelGamingCenter(App app) : base(app)
        {
            this.windowNameOfMainWindow = "ValteLio";
            this.windowNameOfStarter = "ValteLio Starter";
            this.exeNameOfStarter = "ValteLioStarter.exe";
        }

        public override void DoSpecificModification()
        {
            StaticTools.bAdministratorProcess = App.IsUserAdmin();
        }

        public override void DoSpecificLoadUIResource()
        {
            this.RebuildUILayout();
        }

        public override void SetMainWindowUIScale()
        {
            StaticTools.PercentWidth = SystemParameters.PrimaryScreenWidth / 1920;
            StaticTools.PercentHeight = SystemParameters.PrimaryScreenHeight / 1080;
            // For example, a 1366x768 screen gives 0.7115 and 0.7111, so fonts use 0.7111; on
            // 2560x1440 all three are 1.333. The sizes are in device-independent units, so display
            // scaling also changes them.
            StaticTools.PercentFont = Math.Min(StaticTools.PercentWidth, StaticTools.PercentHeight);
        }

        public override void SetUIResourceResolution()
        {
            this.app.DoUpdateResoureResolution("UIResource.xaml");
        }

        public override void InitUserControls()
        {
            this.firstRowControl.RootMainWindows = this.rootWindow;
            this.firstRowControl.InitialTitleControl();

            this.secondRowControl.weatherDateStatus.InitialWeatherDate();
            this.secondRowControl.cloudTile.InitializeControl(new CloudOperationOfBRIVERIAQuickTool(), TILE_WIDTH, TILE_HEIGHT);

            //  These tiles hold no parts when their tool is missing
            string strExePath = null;
            // strExePath receives the tool's program path and is shared by both checks; neither
            // path is used here.
            if (AppIsInstalled.GPUTweakIsInstalled(ref strExePath))
            {
                this.secondRowControl.gpuTweakTile.InitializeControl(TILE_WIDTH, TILE_HEIGHT);
            }
            if (AppIsInstalled.MarcoKeyIsInstalled(ref strExePath))
            {
                this.secondRowControl.marcoKeyTile.InitializeControl(TILE_WIDTH, TILE_HEIGHT, false);
            }

            this.SetRotateScheme();
        }

        public override void DoSpecificSourceInitialized(IntPtr hwnd)
        {
            // Only Offline counts as battery; Online and Unknown both count as mains power.
            StaticTools.ACPowerMode = (SystemParameters.PowerLineStatus != PowerLineStatus.Offline);
        }

        public override void DoSpecificWndProc(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (this.rootWindow == null)
            {
                // Messages that arrive while rootWindow is null are dropped.
                return;
            }

            // The registered message ID is compared as uint; the same string registers the same ID
            // in every process, so the macro-key utility's broadcasts match.
            if ((uint)msg == this.rootWindow.MSG__MARCOKEY_PROFILE_CHANGE_EVENT)
            {
                this.rootWindow.SendMarcoKeyChangeModeEventToTiles(wParam, lParam);
            }
            else if (msg == WM_POWERBROADCAST && (int)wParam == PBT_APMPOWERSTATUSCHANGE)
            {
                StaticTools.ACPowerMode = (SystemParameters.PowerLineStatus != PowerLineStatus.Offline);
                this.rootWindow.SendACDCPowerChangeEventToTiles();
            }
        }

        //  A direct start goes through the starter, which starts this program with /RunWithShow
        public override void DoSpecificWhenPushTaskBarOrDirectlyExecute()
        {
            // The starter is looked for in the program's base directory and started with a hidden
            // window style.
            string strStarterPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, this.exeNameOfStarter);
            StaticTools.RunProcessWithShow(strStarterPath, false);
        }
    }
}
