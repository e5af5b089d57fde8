/*
 * Starts the WPF application as a single instance and holds the shared UI sizing resources. The
 * static constructor runs first. It takes a named mutex that other processes can see. If another
 * copy is already running, it brings that copy forward and exits. It also exits on a portrait
 * primary screen. Otherwise it continues only when the command line carries /RunWithShow or
 * /RunWithHide, and records which one in g_ServiceFlagShow. OnStartup then builds the model object
 * for curModelName and runs its language, modification and UI-resource steps in a fixed order.
 * DoUpdateResoureResolution swaps the resolution-specific merged dictionary, and the double
 * properties read and write named application resources so code can resize the UI at run time.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ValteLio.Models;
using ValteLio.Utility;

namespace ValteLio
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        /*******************************************/
        /********* Current Model Info. *************/
        /*******************************************/
        //  Deliver to SubMoudle
        public IModels curModel = null;
        //  Model Name
        public static ModelName curModelName = ModelName.MODEL_GamingCenter;
        // Flag show service window or not, parent process sends the flag to child process on the command line
        public static bool g_ServiceFlagShow = false;

        /*******************************************/
        //local properties
        private static readonly bool createdNew_;
        /// <summary>
        /// Named mutex shared between processes; createdNew_ is set by its constructor and tells
        /// whether this process created it first.
        /// </summary>
        static Mutex _mutex;

        ////////  Specific function define in different product /////////////
        static App()
        {
            //  Get current model instance
            IModelFactory factory = new ModelGenerator();
            // This local is separate from the curModel field: it is built with a null owner only
            // for the launch checks below, while OnStartup creates the instance the rest of the
            // app uses.
            IModels curModel = factory.CreateInstance(null, curModelName);
            // Environment.CommandLine holds the whole command line including the executable path,
            // so the flag tests below are substring tests on all of it.
            string cmdLine = Environment.CommandLine;

            // Created without initial ownership; createdNew_ comes back false when a mutex of this
            // name already exists, which is how a running copy is detected.
            _mutex = new Mutex(false, "{9DDBF2A4-62AB-42F5-933E-1A3BD9CC45EC}", out createdNew_);
            // Waits until the mutex is free, so two copies starting at the same moment run these
            // checks one after the other.
            _mutex.WaitOne();

            // A second launch starts no UI. It releases the mutex so later launches are not
            // blocked, hands off to the running copy, whose window is found by the model's
            // main-window name, and ends this process.
            if (!createdNew_)
            {  //  ValteLio is already running in background, give focus to it
                _mutex.ReleaseMutex();

                StaticTools.LaunchExistedValteLio(curModel.windowNameOfMainWindow);

                //  close itself
                Environment.Exit(26505);
            }
            else
            {
                //Reject if screen is Portrait
                if (SystemParameters.PrimaryScreenWidth < SystemParameters.PrimaryScreenHeight)
                {
                    // A primary screen taller than it is wide ends the process before any window
                    // is created.
                    Environment.Exit(26505);
                    return;
                }

                //  Allow access user handle object
                _mutex.ReleaseMutex();

                //  Check this application is started by service or not.
                //  If start-up by service, it means  have been event handle in Service 
                if (cmdLine.Contains("/RunWithShow"))
                {
                    // Only /RunWithShow and /RunWithHide fall through to the priority change and
                    // normal startup.
                    g_ServiceFlagShow = true;
                } 
                else if (cmdLine.Contains("/RunWithHide"))
                {
                    // With /RunWithHide the flag keeps false and startup goes on. Any other
                    // command line ends the process. One that ends in a double quote, such as a
                    // quoted executable path with no arguments, first runs the model's
                    // direct-launch handler; anything else exits at once.
                    g_ServiceFlagShow = false;
                }
                else if (cmdLine.Trim().EndsWith("\""))
                {
                    /*****   With above Flag, means Parent process (Service) had process format transform.   *****/
                    /***** Without flag, the process comes from push task bar or user double click icon directly *****/

                    curModel.DoSpecificWhenPushTaskBarOrDirectlyExecute();

                    //  close itself
                    Environment.Exit(30865);
                }
                else
                {
                    //  close itself
                    Environment.Exit(30865);
                }
            }

            /*******************************************************************/
            /*** To assure go into process area, set High Priority (exe only ***/
            /*******************************************************************/
            System.Diagnostics.Process curProcess = System.Diagnostics.Process.GetCurrentProcess();
            // Reached only when startup continues; the High priority class applies to the whole
            // process, not one thread.
            curProcess.PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
        }

        /************************ Sub-Module started ***************************/
        /*
         *  For modify in different product, we use this function to reach
         *  start each sub-module( this project's sub-module is Windows from, user control)
         *  
         */
        protected override void OnStartup(StartupEventArgs e)
        {
            // The base call raises the Startup event before the model setup below runs.
            base.OnStartup(e);

            // Any exception from creating or preparing the model ends the process with an exit
            // code instead of showing an error.
            try
            {
                //  Get Suitable Model 
                IModelFactory factory = new ModelGenerator();
                // Passing this as owner lets the model reach the running Application; this
                // instance is kept in the curModel field for other code to use.
                curModel = factory.CreateInstance(this, curModelName);

                //  Load language
                curModel.LoadLanguage(null);

                //  Specific functionality, deliver all need functionality to sub module, 
                //  Note, this function must be called before XAML file loaded() !!!
                curModel.DoSpecificModification();

                //  Solve resource layout modify issue
                curModel.DoSpecificLoadUIResource();

                //  Specific functionality, deliver all need functionality to sub module, 
                //  Note, this function must be called after XAML file loaded(resource layout modify) !!!
                curModel.DoSpecificModification();
            }
            //Solve UAC compatible faild, close directly 
            catch
            {
                // Environment.Exit ends the process here, so none of the remaining setup runs.
                Environment.Exit(34952);
            }
        }

        /// <summary>
        /// Only forwards to the base class, which raises the Exit event.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }

        /********** Check UAC Run As Administrator or not *********/
        //  SID_IDENTIFIER_AUTHORITY define in OS
        public struct SidIdentifierAuthority
        {
            /// <summary>
            /// Marshalled as an inline array of exactly six bytes to match the native
            /// identifier-authority layout, so Value must hold six elements.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I1)]
            public byte[] Value;
        };

        /// <summary>
        /// Builds a SID from an identifier authority and up to eight sub-authorities; only the
        /// first nSubAuthorityCount values are used.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AllocateAndInitializeSid(
            ref SidIdentifierAuthority pIdentifierAuthority,
            byte nSubAuthorityCount,
            int dwSubAuthority0,
            int dwSubAuthority1,
            int dwSubAuthority2,
            int dwSubAuthority3,
            int dwSubAuthority4,
            int dwSubAuthority5,
            int dwSubAuthority6,
            int dwSubAuthority7,
            out IntPtr pSid);

        /// <summary>
        /// With a zero token handle the check uses the calling thread's token, which is its
        /// impersonation token if any and otherwise the process token. Under UAC a filtered,
        /// non-elevated token reports false for the administrators group.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CheckTokenMembership(
            IntPtr TokenHandle,
            IntPtr SidToCheck,
            out bool IsMember);

        /// <summary>
        /// Releases a SID allocated by AllocateAndInitializeSid.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern IntPtr FreeSid(
            IntPtr pSid);

        //  Check UAC elevated right first.
        public static bool IsUserAdmin()
        {
            // Relative ID of the built-in administrators alias, passed as the second
            // sub-authority.
            int DOMAIN_ALIAS_RID_ADMINS = 544;//系统内键的管理帐号组SID。
            // Relative ID of the built-in domain, passed as the first sub-authority; with the
            // authority below, the two form the administrators group SID.
            int SECURITY_BUILTIN_DOMAIN_RID = 32;

            SidIdentifierAuthority ntAuthority = new SidIdentifierAuthority()
            {
                Value = new byte[] { 0, 0, 0, 0, 0, 5 }//组识别码只有最后一位是5，其它都是0。
            };

            IntPtr pSid;
            // Stays false when the SID cannot be built, so that failure reads as not an
            // administrator.
            bool isAdmin = false;

            // Two sub-authorities are requested; the six trailing zeros fill the unused
            // parameters.
            if (AllocateAndInitializeSid(ref ntAuthority, 2,
                SECURITY_BUILTIN_DOMAIN_RID, DOMAIN_ALIAS_RID_ADMINS, 0, 0, 0, 0, 0, 0, out pSid))
            {
                // If the membership call itself fails, the result is forced to false and the out
                // value is ignored.
                if (!CheckTokenMembership(IntPtr.Zero, pSid, out isAdmin))
                {
                    isAdmin = false;
                }
            }
            FreeSid(pSid);
            return isAdmin;
        }

        // Passing under language to exe
        public static string strCurLanguage = "en-US";

        //存储内存信息
        public static string g_strMemory;

        /// <summary>
        /// These static strings are not assigned here, so they stay null until other code sets
        /// them.
        /// </summary>
        public static string g_strStorage;
        public static string g_strUsed;
        public static string g_strGB;
        public static string g_strMB;
        public static string g_strKB;
        public static string g_strAvailable;

        //  Switch the resolution resource dictionary
        public void DoUpdateResoureResolution(string newResUri)
        {
            // A URI equal to the current one returns without touching the dictionaries. currResUri
            // starts empty, so the first non-empty URI always loads.
            if (newResUri == currResUri)
            {
                return;
            }

            // Built as a relative URI, so newResUri must be a relative path; an absolute URI
            // string makes this constructor throw.
            Uri resUri = new Uri(newResUri, UriKind.Relative);
            ResourceDictionary newDictionary = new ResourceDictionary();
            // Setting Source loads the dictionary at once, so a bad path throws here, before any
            // old dictionary has been removed.
            newDictionary.Source = resUri;
            // Added last, so for any key it shares with other merged dictionaries its value wins
            // lookups. It is added through Application.Current while the removal below goes
            // through this, and the two are the same collection when this is the current
            // application.
            Application.Current.Resources.MergedDictionaries.Add(newDictionary);

            //  Remove the other resolution resource dictionaries
            int index = 0;
            // Count is read again on each pass because entries are removed during the scan.
            while (index < this.Resources.MergedDictionaries.Count)
            {
                Uri source = this.Resources.MergedDictionaries[index].Source;
                // Removes each dictionary whose Source contains UIResource but not the new URI,
                // and keeps those with no Source or an unrelated name. Example: with sources
                // UIResource_A, Theme and UIResource_B, and newResUri UIResource_B, index 0 is
                // removed and Theme and UIResource_B stay.
                if (source != null && source.ToString().Contains("UIResource") && !source.ToString().Contains(newResUri))
                {
                    // The index is not advanced after RemoveAt because the next entry has shifted
                    // into this slot.
                    this.Resources.MergedDictionaries.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
            // Recorded only after the swap succeeds, so an exception above leaves the previous URI
            // as current.
            currResUri = newResUri;
        }

        /// <summary>
        /// Empty until the first successful swap; CurrentResourceUri exposes it read-only.
        /// </summary>
        private string currResUri = string.Empty;
        public string CurrentResourceUri
        {
            get { return currResUri; }
        }

        /// <summary>
        /// Each size property reads and writes one key of this application's Resources. The lookup
        /// also searches merged dictionaries, so until a setter runs it returns the value from the
        /// loaded resolution dictionary. The getter unboxes with a cast, so it throws if the key is
        /// missing or holds anything other than a double, such as an int.
        /// </summary>
        public double Width1
        {
            get
            {
                return (double)this.Resources["Width1"];
            }
            set
            {
                // The setter writes to the top-level dictionary, whose entries take precedence
                // over merged ones. A value set here therefore keeps overriding that key even
                // after DoUpdateResoureResolution loads another resolution.
                this.Resources["Width1"] = value;
            }
        }
        public double Height1
        {
            get
            {
                return (double)this.Resources["Height1"];
            }
            set
            {
                this.Resources["Height1"] = value;
            }
        }
        /// <summary>
        /// Same pattern as above: the key string must match the dictionary entry exactly, since
        /// lookups compare keys case-sensitively.
        /// </summary>
        public double Height2
        {
            get
            {
                return (double)this.Resources["Height2"];
            }
            set
            {
                this.Resources["Height2"] = value;
            }
        }
        public double HGap
        {
            get
            {
                return (double)this.Resources["HGap"];
            }
            set
            {
                this.Resources["HGap"] = value;
            }
        }
        /// <summary>
        /// HGap and VGap are single doubles; a Thickness stored under these keys would make the
        /// cast fail.
        /// </summary>
        public double VGap
        {
            get
            {
                return (double)this.Resources["VGap"];
            }
            set
            {
                this.Resources["VGap"] = value;
            }
        }
        public double ControlHeight1
        {
            get
            {
                return (double)this.Resources["ControlHeight1"];
            }
            set
            {
                this.Resources["ControlHeight1"] = value;
            }
        }
        public double ControlHeight2
        {
            get
            {
                return (double)this.Resources["ControlHeight2"];
            }
            set
            {
                this.Resources["ControlHeight2"] = value;
            }
        }
        /// <summary>
        /// Writing a new value replaces the resource entry itself, so elements that reference it
        /// with DynamicResource pick up the change and StaticResource references keep the old
        /// value.
        /// </summary>
        public double ScrollViewerWidth
        {
            get
            {
                return (double)this.Resources["ScrollViewerWidth"];
            }
            set
            {
                this.Resources["ScrollViewerWidth"] = value;
            }
        }
        public double ButtonSwitchWidth
        {
            get
            {
                return (double)this.Resources["ButtonSwitchWidth"];
            }
            set
            {
                this.Resources["ButtonSwitchWidth"] = value;
            }
        }
        public double ButtonSwitchHeight
        {
            get
            {
                return (double)this.Resources["ButtonSwitchHeight"];
            }
            set
            {
                this.Resources["ButtonSwitchHeight"] = value;
            }
        }
        public double SliderThumbWidth
        {
            get
            {
                return (double)this.Resources["SliderThumbWidth"];
            }
            set
            {
                this.Resources["SliderThumbWidth"] = value;
            }
        }
        public double SliderThumbHeight
        {
            get
            {
                return (double)this.Resources["SliderThumbHeight"];
            }
            set
            {
                this.Resources["SliderThumbHeight"] = value;
            }
        }

        //实现Switch的背景大小
        public double SwitchBackgroundhWidth
        {
            get
            {
                return (double)this.Resources["SwitchBackgroundhWidth"];
            }
            set
            {
                this.Resources["SwitchBackgroundhWidth"] = value;
            }
        }
        public double SwitchBackgroundhHeight
        {
            get
            {
                return (double)this.Resources["SwitchBackgroundhHeight"];
            }
            set
            {
                this.Resources["SwitchBackgroundhHeight"] = value;
            }
        }

        //实现Switch的按钮大小
        public double SwitchButtonWidth
        {
            get
            {
                return (double)this.Resources["SwitchButtonWidth"];
            }
            set
            {
                this.Resources["SwitchButtonWidth"] = value;
            }
        }
        public double SwitchButtonHeight
        {
            get
            {
                return (double)this.Resources["SwitchButtonHeight"];
            }
            set
            {
                this.Resources["SwitchButtonHeight"] = value;
            }
        }

        //实现标题栏左侧的电脑图标的尺寸
        public double DisplayTypeWidthHeight
        {
            // One value serves as both width and height of the icon.
            get
            {
                return (double)this.Resources["DisplayTypeWidthHeight"];
            }
            set
            {
                this.Resources["DisplayTypeWidthHeight"] = value;
            }
        }

        //实现标题栏的宽高尺寸
        public double TitleWidth
        {
            get
            {
                return (double)this.Resources["TitleWidth"];
            }
            set
            {
                this.Resources["TitleWidth"] = value;
            }
        }
        public double TitleHeight
        {
            get
            {
                return (double)this.Resources["TitleHeight"];
            }
            set
            {
                this.Resources["TitleHeight"] = value;
            }
        }

        //实现标题栏彩虹色的尺寸
        public double TitleColorBarWidth
        {
            get
            {
                return (double)this.Resources["TitleColorBarWidth"];
            }
            set
            {
                this.Resources["TitleColorBarWidth"] = value;
            }
        }
        public double TitleColorBarHeight
        {
            get
            {
                return (double)this.Resources["TitleColorBarHeight"];
            }
            set
            {
                this.Resources["TitleColorBarHeight"] = value;
            }
        }

        //对goto desktop中的图标尺寸
        public double GotoDesktopIconWidth
        {
            get
            {
                return (double)this.Resources["GotoDesktopIconWidth"];
            }
            set
            {
                this.Resources["GotoDesktopIconWidth"] = value;
            }
        }
        public double GotoDesktopIconHeight
        {
            get
            {
                return (double)this.Resources["GotoDesktopIconHeight"];
            }
            set
            {
                this.Resources["GotoDesktopIconHeight"] = value;
            }
        }

        //对关机选项的图标尺寸
        public double PowerOptionIconWidth
        {
            get
            {
                return (double)this.Resources["PowerOptionIconWidth"];
            }
            set
            {
                this.Resources["PowerOptionIconWidth"] = value;
            }
        }
        public double PowerOptionIconHeight
        {
            get
            {
                return (double)this.Resources["PowerOptionIconHeight"];
            }
            set
            {
                this.Resources["PowerOptionIconHeight"] = value;
            }
        }


        //对Cloud的单个图标尺寸
        public double CloudItemWidth
        {
            get
            {
                return (double)this.Resources["CloudItemWidth"];
            }
            set
            {
                this.Resources["CloudItemWidth"] = value;
            }
        }
        public double CloudItemHeight
        {
            get
            {
                return (double)this.Resources["CloudItemHeight"];
            }
            set
            {
                this.Resources["CloudItemHeight"] = value;
            }
        }


        //对返回页面的尺寸
        public double BackHomeButtonWidth
        {
            get
            {
                return (double)this.Resources["BackHomeButtonWidth"];
            }
            set
            {
                this.Resources["BackHomeButtonWidth"] = value;
            }
        }
        public double BackHomeButtonHeight
        {
            get
            {
                return (double)this.Resources["BackHomeButtonHeight"];
            }
            set
            {
                this.Resources["BackHomeButtonHeight"] = value;
            }
        }

        //对Service页面的尺寸
        public double ServiceButtonWidth
        {
            get
            {
                return (double)this.Resources["ServiceButtonWidth"];
            }
            set
            {
                this.Resources["ServiceButtonWidth"] = value;
            }
        }
        public double ServiceButtonHeight
        {
            get
            {
                return (double)this.Resources["ServiceButtonHeight"];
            }
            set
            {
                this.Resources["ServiceButtonHeight"] = value;
            }
        }

        //对SystemSetting页面的尺寸
        public double SystemSettingButtonWidth
        {
            get
            {
                return (double)this.Resources["SystemSettingButtonWidth"];
            }
            set
            {
                this.Resources["SystemSettingButtonWidth"] = value;
            }
        }
        public double SystemSettingButtonHeight
        {
            get
            {
                return (double)this.Resources["SystemSettingButtonHeight"];
            }
            set
            {
                this.Resources["SystemSettingButtonHeight"] = value;
            }
        }
        /// <summary>
        /// Font sizes live in the same resources as lengths and go through the same double cast.
        /// </summary>
        public double SystemSettingButtonFontSize
        {
            get
            {
                return (double)this.Resources["SystemSettingButtonFontSize"];
            }
            set
            {
                this.Resources["SystemSettingButtonFontSize"] = value;
            }
        }

        //实现button控件上的title文字字体大小
        public double TileTitleFontSize
        {
            get
            {
                return (double)this.Resources["TileTitleFontSize"];
            }
            set
            {
                this.Resources["TileTitleFontSize"] = value;
            }
        }

        //对APP名称的字体尺寸
        public double APPNameFontSize
        {
            get
            {
                return (double)this.Resources["APPNameFontSize"];
            }
            set
            {
                this.Resources["APPNameFontSize"] = value;
            }
        }

        //对子功能弹出选框的图标尺寸
        public double SubPowerOptionIconWidth
        {
            get
            {
                return (double)this.Resources["SubPowerOptionIconWidth"];
            }
            set
            {
                this.Resources["SubPowerOptionIconWidth"] = value;
            }
        }
        public double SubPowerOptionIconHeight
        {
            get
            {
                return (double)this.Resources["SubPowerOptionIconHeight"];
            }
            set
            {
                this.Resources["SubPowerOptionIconHeight"] = value;
            }
        }


        //实现关机弹出的Dlg尺寸和底部文字大小
        public double PowerPopDlgWidth
        {
            get
            {
                return (double)this.Resources["PowerPopDlgWidth"];
            }
            set
            {
                this.Resources["PowerPopDlgWidth"] = value;
            }
        }
        public double PowerPopDlgHeight
        {
            get
            {
                return (double)this.Resources["PowerPopDlgHeight"];
            }
            set
            {
                this.Resources["PowerPopDlgHeight"] = value;
            }
        }
        /// <summary>
        /// The key is spelled PowerPopDlgFrontSize, matching the property name, so dictionaries
        /// must use that spelling.
        /// </summary>
        public double PowerPopDlgFrontSize
        {
            get
            {
                return (double)this.Resources["PowerPopDlgFrontSize"];
            }
            set
            {
                this.Resources["PowerPopDlgFrontSize"] = value;
            }
        }

        //对关机和返回两行文字尺寸修改
        public double PowerAndGotoDesktopFrontSize
        {
            get
            {
                return (double)this.Resources["PowerAndGotoDesktopFrontSize"];
            }
            set
            {
                this.Resources["PowerAndGotoDesktopFrontSize"] = value;
            }
        }
        /// <summary>
        /// Stored as one double; a dictionary that defines this key as a Thickness would make the
        /// getter throw.
        /// </summary>
        public double PowerAndGotoDesktopMargin
        {
            get
            {
                return (double)this.Resources["PowerAndGotoDesktopMargin"];
            }
            set
            {
                this.Resources["PowerAndGotoDesktopMargin"] = value;
            }
        }

        //对快速开关按钮的字体大小
        public double QuickToggleButtonFontSize
        {
            get
            {
                return (double)this.Resources["QuickToggleButtonFontSize"];
            }
            set
            {
                this.Resources["QuickToggleButtonFontSize"] = value;
            }
        }

        //对快速开关按钮的透明状态
        public static double DisabledOpacity
        {
            // A fixed value, not backed by resources, so resolution swaps and resource edits never
            // change it; it pairs with EnabledOpacity at 1.0.
            get
            {
                return 0.6;
            }
        }

        public static double EnabledOpacity
        {
            get
            {
                return 1.0;
            }
        }

        //对电池图像的尺寸
        public double batteryStatusImageWidth
        {
            // This key starts with a lowercase letter, unlike its neighbours, and must be matched
            // exactly in the dictionaries.
            get
            {
                return (double)this.Resources["batteryStatusImageWidth"];
            }
            set
            {
                this.Resources["batteryStatusImageWidth"] = value;
            }
        }
        public double batteryStatusImageHeight
        {
            get
            {
                return (double)this.Resources["batteryStatusImageHeight"];
            }
            set
            {
                this.Resources["batteryStatusImageHeight"] = value;
            }
        }

        //对AC接上是显示图标的尺寸
        public double ACImageWidth
        {
            get
            {
                return (double)this.Resources["ACImageWidth"];
            }
            set
            {
                this.Resources["ACImageWidth"] = value;
            }
        }
        public double ACImageHeight
        {
            get
            {
                return (double)this.Resources["ACImageHeight"];
            }
            set
            {
                this.Resources["ACImageHeight"] = value;
            }
        }

        //对电池剩余电量文字大小
        public double BatteryRemainTBXFontSize
        {
            get
            {
                return (double)this.Resources["BatteryRemainTBXFontSize"];
            }
            set
            {
                this.Resources["BatteryRemainTBXFontSize"] = value;
            }
        }

        //对Goto Desktop控件距离右侧边缘的空白区大小
        public double GotoDesktopMargin
        {
            // Like PowerAndGotoDesktopMargin, this is a single double and not a Thickness.
            get
            {
                return (double)this.Resources["GotoDesktopMargin"];
            }
            set
            {
                this.Resources["GotoDesktopMargin"] = value;
            }
        }

        // Close Button
        public double CloseButtonWidth
        {
            // As with every resource-backed property here, a missing key makes this getter throw
            // rather than return a default.
            get
            {
                return (double)this.Resources["CloseButtonWidth"];
            }
            set
            {
                this.Resources["CloseButtonWidth"] = value;
            }
        }
        public double CloseButtonHeight
        {
            get
            {
                return (double)this.Resources["CloseButtonHeight"];
            }
            set
            {
                this.Resources["CloseButtonHeight"] = value;
            }
        }
    }
}
