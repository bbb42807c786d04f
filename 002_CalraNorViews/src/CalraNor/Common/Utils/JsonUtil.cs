using Newtonsoft.Json.Linq;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// Json转换
    /// </summary>
    public class JsonUtil
    {
        /// <summary>
        /// 把应答中的值（JToken、Json文本或普通对象）转换为指定类型；
        /// 转换为字典时，嵌套的数组和对象保持为 JArray、JObject
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T CovertDataByObejct<T>(object data)
        {
            JToken token = data as JToken;
            if (token == null)
            {
                token = data is string text ? JToken.Parse(text) : JToken.FromObject(data);
            }
            return token.ToObject<T>();
        }
    }
}
