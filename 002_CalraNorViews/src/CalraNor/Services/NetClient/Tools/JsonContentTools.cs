/*
 * A singleton of JSON helpers that reads named members of a Newtonsoft JObject and sends text
 * through the clients held by JsonSocketFactory. The getters never throw: GetElement falls back to
 * the string "none", and the array and object getters log and return null. Sending goes through
 * JsonContentClient.SendJsonContent, so a disconnected client logs the failure and skips the
 * message.
 */
using CalraNor.Common.Log;
using Newtonsoft.Json.Linq;
using System;

namespace CalraNor.Services.NetClient.Tools
{
    public class JsonContentTools
    {

        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        private static JsonContentTools instance = null;
        public static JsonContentTools Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JsonContentTools();
                }
                return instance;
            }
        }

        private JsonContentTools()
        {

        }
        
        //===========解析Json元素 [开始]=============
        public string GetElement( string elementName,JObject jsonObj)
        {
            // "none" is returned both for a missing member and for a failed lookup. A member whose
            // text is literally "none" therefore looks the same as an absent one.
            string ret = "none";
            try
            {
                JToken token = jsonObj[elementName];
                if (token != null)
                {
                    // A string member yields its raw text without quotes, while an object or array
                    // member yields its JSON text.
                    ret = token.ToString();
                }
            }
            catch (Exception e)
            {
                Logger.LogError("JsonHandleTools.GetElement", "Catch an exception:" + e.Message);
            }
            return ret;
        }

        public JArray GetArrayElement( string elementName, JObject jsonObj)
        {
            JArray jArray = null;
            try
            {
                // Re-parses the member's text, so the result is a new array detached from jsonObj.
                // A missing member makes ToString throw on null, and a member that is not an array
                // makes Parse throw; both cases return null.
                jArray = JArray.Parse(jsonObj[elementName].ToString());
            }
            catch (Exception ex)
            {
                Logger.LogError("JsonHandleTools.GetArrayElement", "Catch an exception:" + ex.Message);
                jArray = null;
            }
            return jArray;
        }

        public JObject GetObjectElement( string elementName, JObject jsonObj)
        {
            JObject jobject = null;
            try
            {
                // Same round trip as GetArrayElement, so a missing or non-object member returns
                // null.
                jobject = JObject.Parse(jsonObj[elementName].ToString());
            }
            catch (Exception ex)
            {
                Logger.LogError("JsonHandleTools.GetObjectElement", "Catch an exception:" + ex.Message);
                jobject = null;
            }
            return jobject;
        }

        //===========解析Json元素[结束 ]==============
        
        /// <summary>
        /// Send Message to All Clients.
        /// </summary>
        public void SendMessage(string message)
        {
            // Every registered client receives the message, and each client's own connection check
            // decides whether it is actually sent.
            var list = JsonSocketFactory.Instance.GetClients();
            foreach (var one in list.Values)
            {
                one.SendJsonContent(message);
            }
        }

        /// <summary>
        /// Send Message to Specified Client.
        /// </summary>
        public void SendMessage( string key,string message)
        {
            // An unknown key is ignored silently.
            JsonContentClient jsonContentClient = JsonSocketFactory.Instance.GetClient(key);
            if (jsonContentClient == null)
            {
                return;
            }
            jsonContentClient.SendJsonContent(message);
        }

    }
}
