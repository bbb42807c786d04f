/*
 * Posts a dictionary as a UTF-8 JSON body and deserializes the JSON reply into T with
 * Newtonsoft.Json. The call is synchronous. Any exception is logged and turned into default(T),
 * whether from serialization, connecting, a non-success status (GetResponse throws WebException)
 * or parsing. Callers therefore see null for reference types and zero or false for value types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using CalraNor.Common.Log;
using Newtonsoft.Json;

namespace CalraNor.Common.Http
{
    /// <summary>
    /// Http请求：参数以 Json（UTF-8）POST，应答 Json 转为指定类型
    /// </summary>
    public class HttpClientHelper
    {
        private const string CONTENT_TYPE = "application/json; charset=utf-8";

        /// <summary>
        /// POST 请求。连接失败、非成功状态码或应答不是 Json 时记录日志并返回 null（默认值）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url">地址</param>
        /// <param name="maps">参数</param>
        /// <returns></returns>
        public static T PostResponse<T>(string url, Dictionary<string, object> maps)
        {
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(maps));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = CONTENT_TYPE;
                request.Accept = "application/json";
                // The length is the UTF-8 byte count, not the character count; "é" counts as two
                // bytes.
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    // The whole reply is read into a string before parsing.
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                }
            }
            catch (Exception e)
            {
                Logger.LogError(nameof(HttpClientHelper), "POST " + url + " error: " + e.Message);
                return default(T);
            }
        }
    }
}
