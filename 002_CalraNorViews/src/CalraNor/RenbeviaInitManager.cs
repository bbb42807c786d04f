/*
 * Keeps one shared list of initialization results, each a message with a status flag, which other
 * code fills and reads through the single instance.
 */
using System.Collections.Generic;
using System.Windows;
using CalraNor;

namespace CalraNor
{
    public class RenbeviaInitManager
    {
        private static RenbeviaInitManager instance = null;
        /// <summary>
        /// Created on first access; the private constructor makes this the only way to get an
        /// instance.
        /// </summary>
        public static RenbeviaInitManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new RenbeviaInitManager();
                return instance;
            }
        }

        //Full initialization information list.
        public List<RenbeviaInitInfo> ListInitInfo = new List<RenbeviaInitInfo>();

        private RenbeviaInitManager()
        {
        }
    }

    /// <summary>
    /// Plain holder for one list entry: InitMsg carries the text and InitStatus a flag for that
    /// step.
    /// </summary>
    public class RenbeviaInitInfo
    {
        private string initMsg;
        private bool initStatus;

        public string InitMsg
        {
            get
            {
                return initMsg;
            }
            set
            {
                initMsg = value;
            }
        }

        public bool InitStatus
        {
            get
            {
                return initStatus;
            }
            set
            {
                initStatus = value;
            }
        }
    }
}
