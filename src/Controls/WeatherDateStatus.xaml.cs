/*
 * A WPF user control that shows a 12-hour clock built from digit images, a date line with names
 * from application resources, and the current weather. Nothing runs until InitialWeatherDate is
 * called. That call sizes the layout, draws the time once, and hooks a WeatherDetectManager whose
 * callbacks are queued onto the UI thread and handled by ShowResult. It also starts a background
 * thread that redraws the time every two seconds through the Dispatcher. The month-name cache
 * fields are only touched from UpdateDateTime, so they are only used on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace ValteLio.Controls
{
  /// <summary>
  /// WeatherDateStatus.xaml 的互動邏輯
  /// </summary>
  public partial class WeatherDateStatus : UserControl
  {
    /// <summary>
    /// Month number and name from the last MonthStr lookup that did not throw; MonthStr reuses the
    /// name while the month is unchanged and the name is not empty.
    /// </summary>
    private int lastGetMonth = 0;
    /// <summary>
    /// Compared against the incoming day name in WeekStr to decide whether to look the name up
    /// again.
    /// </summary>
    private string lastGetWeekStr = string.Empty;
    private string lastGetMontStr = string.Empty;

    public WeatherDateStatus()
    {
      InitializeComponent();
    }

    #region Public Function
    public void InitialWeatherDate()
    {
      // Sizes are set before the first draw so the digits appear at their scaled size right away.
      SetUIScale();
      UpdateDateTime();
      // The two intervals are given in milliseconds, as 10 and 60 seconds.
      WeatherDetectManager WeatherDetect = new WeatherDetectManager(10 * 1000, 60 * 1000);
      WeatherDetect.WeatherDetectCallBackEvent += WeatherDetect_WeatherDetectCallBackEvent;
      System.Threading.Thread UpdateDateTimeThreadWorks = new System.Threading.Thread(new System.Threading.ThreadStart(UpdateDateTimeThread));
      // A background thread does not keep the process alive after the main window closes, even
      // though its loop never ends.
      UpdateDateTimeThreadWorks.IsBackground = true;
      UpdateDateTimeThreadWorks.Start();
      // Rescales the layout whenever the root window reports a resolution change.
      StaticTools.RootWindow.ResolutionChangeEvent += new MainWindow.ResolutionChangeHandler(RootWindow_ResolutionChangeEvent);
      StaticTools.RootWindow.IsVisibleChanged += new DependencyPropertyChangedEventHandler(RootWindow_IsVisibleChanged);
    }

    private void RootWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    private void RootWindow_ResolutionChangeEvent()
    {
      SetUIScale();
    }
    #endregion

    #region Private Function
    /// <summary>
    /// Sizes are design values for a 500 by 300 panel multiplied by the StaticTools scale factors,
    /// so WeatherDatePanel becomes 500 * PercentWidth wide.
    /// </summary>
    private void SetUIScale()
    {
      WeatherDatePanel.Width = 500 * StaticTools.PercentWidth;
      WeatherDatePanel.Height = 300 * StaticTools.PercentHeight;
      colon.Width = 27 * StaticTools.PercentWidth;
      hour1.Width = hour2.Width = min1.Width = min2.Width = 83 * StaticTools.PercentWidth;
      // Digit heights also use the width factor, so each digit keeps the shape given by its 83 by
      // 97 design size.
      hour1.Height = hour2.Height = colon.Height = min1.Height = min2.Height = 97 * StaticTools.PercentWidth;
      TextBlock_AMPM.Margin = new Thickness(0, 70 * StaticTools.PercentHeight, 0, 0);
      WeatherImage.Width = 54 * StaticTools.PercentWidth;
      WeatherImage.Height = 54 * StaticTools.PercentHeight;
      TimePanel.Margin = new Thickness(80 * StaticTools.PercentWidth, 36 * StaticTools.PercentHeight, 0, 0);
      WeatherPanel.Margin = new Thickness(168 * StaticTools.PercentWidth, 10 * StaticTools.PercentHeight, 0, 0);
      DateTBX.FontSize = 26 * StaticTools.PercentFont;
      TextBlock_AMPM.FontSize = CityTBX.FontSize = 18 * StaticTools.PercentFont;
    }

    private void AdjustFontSize()
    {
      // These languages, or any text of at most 20 characters, get the larger 26 size. For
      // example, a 25-character English description falls through to 17.
      if (App.strCurLanguage == "ar-SA" ||
        App.strCurLanguage == "ko-KR" ||
        App.strCurLanguage == "ja-JP" ||
        App.strCurLanguage == "zh-CN" ||
        App.strCurLanguage == "zh-TW" ||
        WeatherStrTBX.Text.Length <= 20)
      {
        WeatherStrTBX.FontSize = 26 * StaticTools.PercentFont;
        return;
      }

      WeatherStrTBX.FontSize = 17 * StaticTools.PercentFont;
    }


    private void UpdateDateTimeThread()
    {
      while(true)
      {
        Action UpdateDateTimeAction = new Action(UpdateDateTime);
        // Invoke blocks this thread until the UI thread has finished UpdateDateTime, so redraws
        // never pile up. The time can lag a minute change by up to two seconds.
        this.Dispatcher.Invoke(UpdateDateTimeAction, null);
        System.Threading.Thread.Sleep(2 * 1000);
      }
    }

    private void DigitalConvetImage(int convertDigital, out string digitalImage1, out string digitalImage2)
    {
      // Splits a two-digit value into its tens and units images, e.g. 37 gives "no3" and "no7",
      // and 5 gives "no0" and "no5". Hours (1-12) and minutes (0-59) always fit in two digits.
      int Digital = convertDigital / 10;
      digitalImage1 = SelectDigitalImage(Digital);
      Digital = convertDigital % 10;
      digitalImage2 = SelectDigitalImage(Digital);
    }

    private string SelectDigitalImage(int digital)
    {
      // Pack URI into the resource assembly named by StaticTools.UsedUIResource.
      string ImageName = "pack://application:,,,/" + StaticTools.UsedUIResource + ";Component/Images/weatherdate/";
      switch (digital)
      {
        case 1: ImageName += "briveria_game_no1.png"; break;
        case 2: ImageName += "briveria_game_no2.png"; break;
        case 3: ImageName += "briveria_game_no3.png"; break;
        case 4: ImageName += "briveria_game_no4.png"; break;
        case 5: ImageName += "briveria_game_no5.png"; break;
        case 6: ImageName += "briveria_game_no6.png"; break;
        case 7: ImageName += "briveria_game_no7.png"; break;
        case 8: ImageName += "briveria_game_no8.png"; break;
        case 9: ImageName += "briveria_game_no9.png"; break;
        // Zero and any value outside 1 to 9 both get the zero image.
        default: ImageName += "briveria_game_no0.png"; break;
      }

      return ImageName;
    }

    private void UpdateDateTime()
    {
      string hour1ImgStr = string.Empty;
      string hour2ImgStr = string.Empty;
      DateTime now = DateTime.Now;

      try
      {
        // The weekday and month names come from resources keyed by their English names.
        DateTBX.Text = WeekStr(now.DayOfWeek.ToString()) + ", " + MonthStr(now.Month) + " " + now.Day + ", "+now.Year;

        if (now.Hour >= 12)
        {
          TextBlock_AMPM.Text = "PM";
        }
        else
        {
            TextBlock_AMPM.Text = "AM";
        }

        // The clock shows 12-hour digits beside the AM/PM label: 0 and 12 show as 12.
        DigitalConvetImage((now.Hour + 11) % 12 + 1, out hour1ImgStr, out hour2ImgStr);
        // The clock formula gives 1 for hour 13 and 12 for hour 12, shown beside PM.
        hour1.Source = new BitmapImage(new Uri(hour1ImgStr));
        hour2.Source = new BitmapImage(new Uri(hour2ImgStr));
        colon.Source = new BitmapImage(new Uri("pack://application:,,,/" + StaticTools.UsedUIResource + ";Component/Images/weatherdate/briveria_game_colon.png"));
        // The hour variables are reused for the minute digits, so minute 5 gives "no0" and "no5".
        DigitalConvetImage(now.Minute, out hour1ImgStr, out hour2ImgStr);
        min1.Source = new BitmapImage(new Uri(hour1ImgStr));
        min2.Source = new BitmapImage(new Uri(hour2ImgStr));
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// The day's English name from DayOfWeek is the resource key, for example "Monday".
    /// </summary>
    private string WeekStr(string week)
    {
      string WeekStr = string.Empty;
      try
      {
        if ((lastGetWeekStr != week) ||
            (lastGetMontStr == string.Empty))
        {
          WeekStr = Application.Current.FindResource(week).ToString();
        }
        else
        {
          week = lastGetWeekStr;
        }
      }
      catch (Exception)
      {
        // If the resource lookup throws, the English day name is shown instead.
        WeekStr = week;
      }

      return WeekStr;
    }

    private string MonthStr(int month)
    {
      string MonthStr = string.Empty;
      // The cache is used only when its name is non-empty, so a failed or empty result is looked
      // up again on the next call.
      if ((month == lastGetMonth) && (lastGetMontStr != string.Empty))
      {
        return lastGetMontStr;
      }

      try
      {
        // The resource keys are used exactly as written in each case.
        switch (month)
        {
          case 1: MonthStr = Application.Current.FindResource("January").ToString(); break;
          case 2: MonthStr = Application.Current.FindResource("February").ToString(); break;
          case 3: MonthStr = Application.Current.FindResource("March").ToString(); break;
          case 4: MonthStr = Application.Current.FindResource("April").ToString(); break;
          case 5: MonthStr = Application.Current.FindResource("May").ToString(); break;
          case 6: MonthStr = Application.Current.FindResource("June").ToString(); break;
          case 7: MonthStr = Application.Current.FindResource("July").ToString(); break;
          case 8: MonthStr = Application.Current.FindResource("August").ToString(); break;
          case 9: MonthStr = Application.Current.FindResource("September").ToString(); break;
          case 10: MonthStr = Application.Current.FindResource("October").ToString(); break;
          case 11: MonthStr = Application.Current.FindResource("Novenmber").ToString(); break;
          case 12: MonthStr = Application.Current.FindResource("December").ToString(); break;
          default: MonthStr = string.Empty; break;
        }

        lastGetMonth = month;
        lastGetMontStr = MonthStr;
      }
      catch (Exception)
      {
        // A lookup that throws returns an empty name and leaves the cache as it was.
        MonthStr = string.Empty;
      }

      return MonthStr;
    }
    #endregion

    #region
    /// <summary>
    /// The callback may arrive on another thread. BeginInvoke at Send priority queues ShowResult on
    /// the UI thread without blocking the caller.
    /// </summary>
    private void WeatherDetect_WeatherDetectCallBackEvent(Conditions condition)
    {
      this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action<Conditions>(ShowResult), condition);
    }

    private void ShowResult(Conditions content)
    {
      try
      {
          // The comparison ignores case. A "no data" result leaves the city, text and image from
          // the last good result on screen.
          if (content.Condition.ToUpperInvariant() != "NO DATA")
          {
              CityTBX.Text = content.City;
              string WeatherStrTBXText;
              string WeatherImageSouce;
              Conditions.TranslateYahooCondition(content.Condition, out WeatherStrTBXText, out WeatherImageSouce);
              WeatherStrTBX.Text = WeatherStrTBXText;
              // AdjustFontSize must run after the text is set because it measures the length of
              // WeatherStrTBX.Text.
              AdjustFontSize();
              // TranslateYahooCondition supplies only the image file name, which is appended to
              // the weatherdate image folder in the resource assembly.
              WeatherImage.Source = new BitmapImage(new Uri("pack://application:,,,/" + StaticTools.UsedUIResource + ";Component/Images/weatherdate/" + WeatherImageSouce));
          }
      }
      catch (Exception)
      {
      }
    }
    #endregion
  }
}
