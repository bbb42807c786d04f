/*
 * Holds application-wide settings: static title, version and licence strings, constants for the
 * timer interval and resource paths, and one lazily created instance carrying the main window, the
 * current user, the layout mode and the home page name.
 */
using System;
using CalraNor;
using CalraNor.Views.Common.Session;
using CalraNor.Views.Common.Types;

namespace CalraNor
{
    public class RenbeviaParams
    {
        public static bool FALSE_DEFINE = false;

        public static string Title = "示 例 WCS 控 制 系 统";
        public static string Version = "V1.0.0";
        public static string License = "";

        private static RenbeviaParams instance = null;
        /// <summary>
        /// Created on first access; the private constructor prevents any other instance.
        /// </summary>
        public static RenbeviaParams Instance
        {
            get
            {
                if (instance == null)
                    instance = new RenbeviaParams();
                return instance;
            }
        }

        //Main Window
        public MainControl AppMainWindow { get; set; }

        //Current User
        public SessionUser User { get; set; }

        public LayoutMode Layout = LayoutMode.LEFT_AND_RIGHT;

        /// <summary>
        /// In milliseconds; ServerTimeTickManager uses it only as the timer's initial interval
        /// before StartTimer sets the configured one.
        /// </summary>
        public const double SYSTEM_TIMER_ELASPED_INTERVAL = 2000;

        public const string imagePath = "./Resources/";

        /// <summary>
        /// Same Resources folder as imagePath, written as a WPF pack URI resolved against the
        /// application's site of origin.
        /// </summary>
        public const string imagePathPack = "pack://SiteOfOrigin:,,,/Resources/";

        private RenbeviaParams()
        {
        }

        public const string USER_KEY = "?P?#\u001DT6?";
        public const string PASSWORD_KEY = "ozCKN?M\u0018";

        public string HomePage = "MainHome";
    }
}
