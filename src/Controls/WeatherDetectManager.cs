using System;
using System.Net;
using System.Threading;
using System.Windows;
using System.Xml;

using ValteLio.Utility;

namespace ValteLio.Controls
{
    /// <summary>
    /// The current weather at the location the feed is asked for.
    /// </summary>
    public class Conditions
    {
        public string City = string.Empty;
        public string Condition = "No Data";

        //  Each kind of weather: its text key in the language dictionary and image, then the words
        //  of the feed's condition text that name it
        private static readonly string[][] WeatherKinds =
        {
            new string[] { "Thunderstorm", "thunder", "storm", "tornado", "hurricane" },
            new string[] { "Snow", "snow", "sleet", "flurr", "hail", "freezing" },
            new string[] { "Rain", "rain", "shower", "drizzle" },
            new string[] { "Fog", "fog", "haze", "smok", "dust" },
            new string[] { "Windy", "wind", "blustery" },
            new string[] { "Cloudy", "cloud", "overcast" },
            new string[] { "Sunny", "sunny", "clear", "fair", "hot", "cold" }
        };

        //  The localized text and the image name under Images/weatherdate/ for a condition text
        public static void TranslateYahooCondition(string condition, out string text, out string imageFile)
        {
            string strCondition = condition.ToLowerInvariant();
            foreach (string[] kind in WeatherKinds)
            {
                for (int i = 1; i < kind.Length; i++)
                {
                    if (strCondition.Contains(kind[i]))
                    {
                        text = Application.Current.TryFindResource("Weather" + kind[0]) as string ?? condition;
                        imageFile = "briveria_weather_" + kind[0].ToLowerInvariant() + ".png";
                        return;
                    }
                }
            }
            text = condition;
            imageFile = "briveria_weather_cloudy.png";
        }
    }

    /// <summary>
    /// Reads the weather from the service named in the settings (section Weather, ServiceUrl): first
    /// after nFirstDelay ms, then every nPeriod ms, on a background thread that also keeps this
    /// object alive.
    /// </summary>
    public class WeatherDetectManager
    {
        public delegate void WeatherDetectCallBackHandler(Conditions condition);
        public event WeatherDetectCallBackHandler WeatherDetectCallBackEvent;

        private int _nFirstDelay;
        private int _nPeriod;

        public WeatherDetectManager(int nFirstDelay, int nPeriod)
        {
            _nFirstDelay = nFirstDelay;
            _nPeriod = nPeriod;
            Thread detectThread = new Thread(new ThreadStart(DetectThread));
            detectThread.IsBackground = true;
            detectThread.Start();
        }

        private void DetectThread()
        {
            Thread.Sleep(_nFirstDelay);
            while (true)
            {
                Conditions condition = ReadConditions();
                if (WeatherDetectCallBackEvent != null)
                {
                    WeatherDetectCallBackEvent(condition);
                }
                Thread.Sleep(_nPeriod);
            }
        }

        //  Condition stays "No Data" when the service does not answer or its feed lacks a field
        private Conditions ReadConditions()
        {
            Conditions result = new Conditions();
            try
            {
                string strUrl = new INIClass("Weather", StaticTools.bAdministratorProcess).getKeyValue("ServiceUrl", string.Empty);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                request.Timeout = 10 * 1000;
                using (WebResponse response = request.GetResponse())
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(response.GetResponseStream());
                    string strCity = doc.SelectSingleNode("//*[local-name()='location']/@city").Value;
                    result.Condition = doc.SelectSingleNode("//*[local-name()='condition']/@text").Value;
                    result.City = strCity;
                }
            }
            catch (Exception)
            {
                result.Condition = "No Data";
            }
            return result;
        }
    }
}
