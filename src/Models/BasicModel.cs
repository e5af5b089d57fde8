/*
 * Holds the shared state and default behaviour for the app's UI models: the app, the main window
 * and its row and menu controls, and window and executable names exposed as properties.
 * InitReferences fills the control references that the display and timer handlers use through
 * rootWindow. SetRotateScheme hooks display-setting changes: a portrait virtual screen minimizes
 * the window, and a landscape one rebuilds the layout and notifies the tiles. A 500 ms timer,
 * created stopped, runs the same rebuild once for each start. LoadLanguage swaps the merged
 * language dictionary and copies shared strings into static fields on App; each virtual hook is
 * empty here for a derived model to fill.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Threading;

using ValteLio.Controls;
using ValteLio.Tiles;

using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace ValteLio.Models
{
    /// <summary>
    /// Implements IModels with empty virtual hooks, so a subclass overrides only the steps it
    /// needs.
    /// </summary>
    public class BasicModel : IModels
    {
        protected App       _app;
        protected MainWindow _rootWindow;
        protected SecondRowControl _secondRowControl;
        protected FirstRowControl _firstRowControl;
        protected MenuList _menuList;
        protected DispatcherTimer _ResolutionChangingTimer = null;
        protected bool _needToDoSpecificMarginWhenPortrait = false;

        protected int  _pageNumber = 0;
        protected string _windowNameOfMainWindow;
        protected string _windowNameOfStarter;
        protected string _exeNameOfStarter;

        /// <summary>
        /// Builds the resize timer but leaves it stopped; nothing here starts it or subscribes to
        /// display events.
        /// </summary>
        public BasicModel(App app)
        {
            this.app = app;

            this._ResolutionChangingTimer = new DispatcherTimer();
            // Arguments are days, hours, minutes, seconds and milliseconds, so 0, 0, 0, 0, 500 is
            // half a second.
            this._ResolutionChangingTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            this._ResolutionChangingTimer.Tick += new EventHandler(DoResolutionChanging_Tick);           
            // A newly built DispatcherTimer is not running yet; this Stop keeps that explicit.
            this._ResolutionChangingTimer.Stop();
        }

        public App app
        {
            get
            {
                return this._app;
            }
            set
            {
                this._app = value;
            }
        }
        public MainWindow rootWindow
        {
            get
            {
                return this._rootWindow;
            }
            set
            {
                this._rootWindow = value;
            }
        }

        public SecondRowControl secondRowControl
        {
            get
            {
                return this._secondRowControl;
            }
            set
            {
                this._secondRowControl = value;
            }
        }
        public MenuList menuList
        {
            get
            {
                return this._menuList;
            }
            set
            {
                this._menuList = value;
            }
        }
        public FirstRowControl firstRowControl
        {
            get
            {
                return this._firstRowControl;
            }
            set
            {
                this._firstRowControl = value;
            }
        }
        public bool needToDoSpecificMarginWhenPortrait
        {
            get
            {
                return this._needToDoSpecificMarginWhenPortrait;
            }
            set
            {
                this._needToDoSpecificMarginWhenPortrait = value;
            }
        }
        public int pageNumber
        {
            get
            {
                return this._pageNumber;
            }
            set
            {
                this._pageNumber = value;
            }
        }

        public string windowNameOfMainWindow
        {
            get
            {
                return this._windowNameOfMainWindow;
            }
            set
            {
                this._windowNameOfMainWindow = value;
            }
        }
        public string windowNameOfStarter
        {
            get
            {
                return this._windowNameOfStarter;
            }
            set
            {
                this._windowNameOfStarter = value;
            }
        }
        public string exeNameOfStarter
        {
            get
            {
                return this._exeNameOfStarter;
            }
            set
            {
                this._exeNameOfStarter = value;
            }
        }

        public void SetRotateScheme()
        {
            // Subscribes to the static display-change event; each call adds one more subscription.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged_Close);
        }
        
        private void SystemEvents_DisplaySettingsChanged_Close(object sender, EventArgs e)
        { 
            // The virtual screen spans all monitors; for example 1080 wide by 1920 high counts as
            // portrait, while two side-by-side 1080x1920 screens give 2160 by 1920 and count as
            // landscape.
            if (System.Windows.SystemParameters.VirtualScreenWidth < System.Windows.SystemParameters.VirtualScreenHeight)// portrait
            {
                if (this.rootWindow != null)
                {
                    // In portrait the layout is not rebuilt; the window is only minimized.
                    this.rootWindow.WindowState = WindowState.Minimized;
                }
            }
            else
            { //landscape
                // The rebuild runs before tiles are told; an exception in either is swallowed, and
                // one in the rebuild skips the notification.
                try
                {
                    this.RebuildUILayout();
                    if (this.rootWindow != null)
                    {
                        this.rootWindow.SendResolutionChangedEventToTiles();
                    }
                }
                catch (Exception){}
            }
        }

        private void DoResolutionChanging_Tick(Object sender, EventArgs e)
        {
            // The sender is the constructor's timer; stopping it first makes each start fire this
            // handler once.
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();

            try
            {
                this.RebuildUILayout();
                if (this.rootWindow != null)
                {
                    this.rootWindow.SendResolutionChangedEventToTiles();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Until this runs, rootWindow and the control properties are null, and the display and
        /// timer handlers skip the window calls.
        /// </summary>
        public void InitReferences(MainWindow main)
        {
            this.rootWindow = main;
            this.firstRowControl = this.rootWindow.firstRow;
            this.secondRowControl = this.rootWindow.appListRow;
            this.menuList = this.rootWindow.menuListColumn;
        }
            
        /// <summary>
        /// Scale is set before resolution resources; both are empty here and come from the derived
        /// model.
        /// </summary>
        public void RebuildUILayout()
        {
            this.SetMainWindowUIScale();
            this.SetUIResourceResolution();
        }

        /// <summary>
        /// Pass null to follow the current UI culture; a name such as "fr-FR" overrides it and
        /// loads ../language/fr-FR.xaml.
        /// </summary>
        public void LoadLanguage(String strInputLanguage = null)
        {
            ResourceDictionary dict = null;

            //Get the current Language
            App.strCurLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;

            // The override is stored even if no matching file loads, so App.strCurLanguage can
            // name a language whose dictionary fell back to English.
            if (strInputLanguage != null)
            {
                App.strCurLanguage = strInputLanguage;
            }

            // Load language file for first time.
            try
            {
                // Loaded through Source, so a later call can find and remove it by that path.
                dict = new ResourceDictionary { Source = new Uri("../language/" + App.strCurLanguage + ".xaml", UriKind.Relative) };
            }
            catch(Exception){ }

            //No language is fit for current Locale, use English. 
            if (dict == null)
            {
                // The English fallback is merged below, as a found dictionary is.
                dict = new ResourceDictionary { Source = new Uri("../language/en-US.xaml", UriKind.Relative) };
            }

            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // item into slot i.
            for (int i = 0; i < app.Resources.MergedDictionaries.Count; )
            {
                // Matches any merged dictionary whose source path contains "language"; one
                // without a source is kept.
                Uri source = app.Resources.MergedDictionaries[i].Source;
                if (source != null && source.ToString().Contains("language"))
                {
                    app.Resources.MergedDictionaries.RemoveAt(i);
                } 
                else
                {
                     i++;
                }

            }

            // Added last, so among merged dictionaries it is searched first for any key it shares
            // with others.
            app.Resources.MergedDictionaries.Add(dict);

            //Load Language which is sharing with tile
            try
            {
                // If any key is missing FindResource throws, the remaining fields keep their old
                // values and DoSpecificLoadLanguage is skipped.
                App.g_strUsed = app.FindResource("Used").ToString();
                App.g_strGB = app.FindResource("GB").ToString();
                App.g_strMB = app.FindResource("MB").ToString();
                App.g_strKB = app.FindResource("KB").ToString();
                App.g_strMemory = app.FindResource("Memory").ToString();
                App.g_strStorage = app.FindResource("Storage").ToString();
                App.g_strAvailable = app.FindResource("Available").ToString();
                
                DoSpecificLoadLanguage();

            }
            catch(Exception){ }

        }
        
        //initialization for every model
        public virtual void InitAllUIContent()
        { }
        //initialization for every model
        public virtual void InitUserControls()
        { }

        public virtual void SetMainWindowUIScale()
        { }

        //--------------------------------Rebuld UI layout--------------------------------
        public virtual void SetUIResourceResolution()
        { }

        public virtual void SetFirstRowUIScale()
        { }

        public virtual void SetSecondRowUIScale()
        { }

        public virtual void SetGamingModeControlPanelUIScale()
        { }

        //------------------------------------------Init Function for every Model-------------------------

        public virtual void DoSpecificLoadUIResource()
        { }
            
        public virtual void DoSpecificSourceInitialized(IntPtr hwnd)
        { }

        public virtual void DoSpecificModification()
        { }

        public virtual void DoSpecificLoadLanguage()
        { }

        /// <summary>
        /// Receives raw window-message arguments; the base model ignores them.
        /// </summary>
        public virtual void DoSpecificWndProc(int msg, IntPtr wParam, IntPtr lParam)
        { }

        public virtual void DoSpecificWindowsClose()
        { }

        public virtual void DoSpecificWhenPushTaskBarOrDirectlyExecute()
        { }

    }
}
