/*
 * Sizes and positions the cloud popup and sets its fonts in two layout variants that implement
 * ICloudOperation, and each variant also supplies the wait between updater launch attempts.
 * SetUIScale compares primary screen width and height to pick a landscape or portrait layout, and
 * a square screen takes the portrait branch. It then checks App.strCurLanguage with Contains to
 * pick font sizes. Every size is a design value multiplied by StaticTools.PercentWidth or
 * PercentHeight, and the window is centered on the primary screen at the end. It sets named
 * elements of the window, so it can only be called after InitializeComponent.
 */
using System;
using System.Linq;
using System.Windows;

namespace ValteLio.Controls
{
    public class CloudOperationOfVivoBook : ICloudOperation
    {

        /// <summary>
        /// Milliseconds the updater launch loop sleeps after each start attempt.
        /// </summary>
        public int nLUDelayTime
        {
            get { return _nLUDelayTime; }
            set { _nLUDelayTime = value; }
        }

        private int _nLUDelayTime = 1500;

        /// <summary>
        /// The portrait branch swaps the landscape window size, so 1160x877 becomes 877x1160. Font
        /// sizes scale by PercentWidth in both branches.
        /// </summary>
        public void SetUIScale(BRIVERIACloudContent o) 
        {
            if (SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight)
            {
                o.Width = 1160 * StaticTools.PercentWidth;
                o.Height = 877 * StaticTools.PercentHeight;
                o.SetThickNess(100 * StaticTools.PercentWidth, 0, 0, 28 * StaticTools.PercentHeight);
                // SetThickNess writes the shared static Thickness, and this line copies that value
                // into the margin.
                o.stackPanelLogoWords.Margin = BRIVERIACloudContent._thickness;

                o.WebStorageButton.Width = 408 * StaticTools.PercentWidth;
                o.WebStorageButton.Height = 385 * StaticTools.PercentHeight;
                o.WebStorageImage.Width = o.WebStorageButton.Width;
                o.WebStorageImage.Height = o.WebStorageButton.Height;

                o.LiveUpdateButton.Width = 408 * StaticTools.PercentWidth;
                o.LiveUpdateButton.Height = 385 * StaticTools.PercentHeight;
                o.LiveUpdateImage.Width = o.LiveUpdateButton.Width;
                o.LiveUpdateImage.Height = o.LiveUpdateButton.Height;
                // Contains matches a tag anywhere in the string, so a value holding several tags
                // takes the first branch that matches.
                if (App.strCurLanguage.Contains("fr-FR"))
                {

                    o.welcomeTBK.FontSize = 33 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 66 * StaticTools.PercentWidth;
                }
                else
                {
                    o.welcomeTBK.FontSize = 35 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 73 * StaticTools.PercentWidth;
                }

            }
            else
            {
                o.Width = 877 * StaticTools.PercentWidth;
                o.Height = 1160 * StaticTools.PercentHeight;
                o.SetThickNess(50 * StaticTools.PercentWidth, 0, 0, 28 * StaticTools.PercentHeight);
                o.stackPanelLogoWords.Margin = BRIVERIACloudContent._thickness;

                o.WebStorageButton.Width = 359 * StaticTools.PercentWidth;
                o.WebStorageButton.Height = 450 * StaticTools.PercentHeight;
                o.WebStorageImage.Width = o.WebStorageButton.Width;
                o.WebStorageImage.Height = o.WebStorageButton.Height;

                o.LiveUpdateButton.Width = 359 * StaticTools.PercentWidth;
                o.LiveUpdateButton.Height = 450 * StaticTools.PercentHeight;
                o.LiveUpdateImage.Width = o.LiveUpdateButton.Width;
                o.LiveUpdateImage.Height = o.LiveUpdateButton.Height;

                if (App.strCurLanguage.Contains("fr-FR"))
                {

                    o.welcomeTBK.FontSize = 26 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 52 * StaticTools.PercentWidth;
                }
                else if (App.strCurLanguage.Contains("es-ES") || App.strCurLanguage.Contains("pt-PT"))
                {
                    o.welcomeTBK.FontSize = 28 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 56 * StaticTools.PercentWidth;
                }
                else if (App.strCurLanguage.Contains("ko-KR")|| App.strCurLanguage.Contains("ru-RU"))
                {
                    o.welcomeTBK.FontSize = 30 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 60 * StaticTools.PercentWidth;
                }
                else
                {
                    o.welcomeTBK.FontSize = 37 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 73 * StaticTools.PercentWidth;
                }


            }
            // A manual startup location is needed for Left and Top to take effect. For example, a
            // 1920-wide screen with PercentWidth 1 and a width of 1160 gives Left = (1920 - 1160)
            // / 2 = 380.
            o.WindowStartupLocation = WindowStartupLocation.Manual;
            o.Left = (SystemParameters.PrimaryScreenWidth - o.Width) / 2;
            o.Top = (SystemParameters.PrimaryScreenHeight - o.Height) / 2;


            o.IconCloudServiceImage.Width = 215.7 * StaticTools.PercentWidth;
            o.IconCloudServiceImage.Height = 134.3 * StaticTools.PercentHeight;
            o.WebStorageTextTitle.FontSize = 35.7 * StaticTools.PercentWidth;
            o.WebStorageTextContent.FontSize = 19 * StaticTools.PercentWidth;

            o.LiveUpdateTitle.FontSize = 35.7 * StaticTools.PercentWidth;
            o.LiveUpdateTextContent.FontSize = 19 * StaticTools.PercentWidth;
            // Forces a layout pass so the new sizes are applied at once rather than at the next
            // render.
            o.UpdateLayout();
        }


    }
    /// <summary>
    /// A larger layout with a 500 ms wait between updater launch attempts; it sizes the buttons but
    /// not their images, and also sets the close button size and the title margin.
    /// </summary>
    public class CloudOperationOfTransformerBook : ICloudOperation
    {

        public int nLUDelayTime
        {
            get { return _nLUDelayTime; }
            set { _nLUDelayTime = value; }
        }

        private int _nLUDelayTime = 500;

        public void SetUIScale(BRIVERIACloudContent o) 
        {
            // The landscape branch uses 1282x966 and the portrait branch swaps it to 966x1282,
            // with the button sizes swapped in the same way.
            if (SystemParameters.PrimaryScreenWidth > SystemParameters.PrimaryScreenHeight)
            {
                o.Width = 1282 * StaticTools.PercentWidth;
                o.Height = 966 * StaticTools.PercentHeight;
                o.SetThickNess(50 * StaticTools.PercentWidth, 0, 0, 28 * StaticTools.PercentHeight);
                o.stackPanelLogoWords.Margin = BRIVERIACloudContent._thickness;

                o.IconCloudServiceImage.Width = 292 * StaticTools.PercentWidth;
                o.IconCloudServiceImage.Height = 215 * StaticTools.PercentHeight;
                o.WebStorageButton.Width = 484 * StaticTools.PercentWidth;
                o.WebStorageButton.Height = 425 * StaticTools.PercentHeight;
                o.LiveUpdateButton.Width = 484 * StaticTools.PercentWidth;
                o.LiveUpdateButton.Height = 425 * StaticTools.PercentHeight;
                if (App.strCurLanguage.Contains("fr-FR"))
                {

                    o.welcomeTBK.FontSize = 43 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 86 * StaticTools.PercentWidth;
                }
                else
                {
                    o.welcomeTBK.FontSize = 48 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 96 * StaticTools.PercentWidth;
                }

            }
            else
            {
                o.Width = 966 * StaticTools.PercentWidth;
                o.Height = 1282 * StaticTools.PercentHeight;
                o.SetThickNess(25 * StaticTools.PercentWidth, 0, 0, 28 * StaticTools.PercentHeight);
                o.stackPanelLogoWords.Margin = BRIVERIACloudContent._thickness;

                o.IconCloudServiceImage.Width = 292 * StaticTools.PercentWidth;
                o.IconCloudServiceImage.Height = 215 * StaticTools.PercentHeight;

                o.WebStorageButton.Width = 425 * StaticTools.PercentWidth;
                o.WebStorageButton.Height = 484 * StaticTools.PercentHeight;
                o.LiveUpdateButton.Width = 425 * StaticTools.PercentWidth;
                o.LiveUpdateButton.Height = 484 * StaticTools.PercentHeight;
              
                if (App.strCurLanguage.Contains("fr-FR"))
                {

                    o.welcomeTBK.FontSize = 30 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 60 * StaticTools.PercentWidth;
                }
                else if (App.strCurLanguage.Contains("es-ES") || App.strCurLanguage.Contains("pt-PT"))
                {
                    o.welcomeTBK.FontSize = 33 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 66 * StaticTools.PercentWidth;
                }
                else if (App.strCurLanguage.Contains("ko-KR") || App.strCurLanguage.Contains("ru-RU"))
                {
                    o.welcomeTBK.FontSize = 37 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 74 * StaticTools.PercentWidth;
                }
                else
                {
                    o.welcomeTBK.FontSize = 40 * StaticTools.PercentWidth;
                    o.CloudServiceTBK.FontSize = 80 * StaticTools.PercentWidth;
                }
              

            }
            o.WindowStartupLocation = WindowStartupLocation.Manual;
            o.Left = (SystemParameters.PrimaryScreenWidth - o.Width) / 2;
            o.Top = (SystemParameters.PrimaryScreenHeight - o.Height) / 2;



            o.CloudTitleSP.Margin = new Thickness(0, 0, 0, 10 * StaticTools.PercentWidth);//bottom:10, stackpanel(bottomspace:10)
           
            o.WebStorageTextTitle.FontSize = 36 * StaticTools.PercentWidth;
            o.WebStorageTextContent.FontSize = 19 * StaticTools.PercentWidth;
            o.LiveUpdateTitle.FontSize = 36 * StaticTools.PercentWidth;
            o.LiveUpdateTextContent.FontSize = 19 * StaticTools.PercentWidth;

            o.closeBtn.Width = 36 * StaticTools.PercentWidth;
            o.closeBtn.Height = 36 * StaticTools.PercentHeight;
            o.UpdateLayout();
        }


    }
    /// <summary>
    /// Adds nothing of its own and uses the TransformerBook layout and its 500 ms wait unchanged.
    /// </summary>
    public class CloudOperationOfBRIVERIAQuickTool: CloudOperationOfTransformerBook
    {
    }
}
