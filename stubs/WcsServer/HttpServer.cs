// Stands in for the WCS server's HTTP front: every URL of CalraNor's HttpUrl is a POST of a JSON
// object answered with a JSON object (successful, message and the fields its callers read).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace WcsServer
{
    /// <summary>
    /// 接口路径到处理方法
    /// </summary>
    internal sealed class Routes : Dictionary<string, Func<JsonObject, JsonObject>>
    {
        public Routes() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    /// <summary>
    /// HTTP 服务：解析请求 JSON，串行访问数据，回复 JSON
    /// </summary>
    internal sealed class HttpServer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly Database db;
        private readonly Routes routes;
        private readonly HttpListener listener = new HttpListener();

        public HttpServer(Database db, Routes routes)
        {
            this.db = db;
            this.routes = routes;
        }

        public void Start(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Loop);
        }

        private async Task Loop()
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                _ = Task.Run(() => Handle(context));
            }
        }

        /// <summary>
        /// 业务错误回复 successful=false；未知接口和处理异常回复 errorHttpService
        /// </summary>
        private void Handle(HttpListenerContext context)
        {
            JsonObject reply;
            int status = 200;
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (!routes.TryGetValue(path, out Func<JsonObject, JsonObject> handler))
            {
                status = 404;
                reply = ServiceError("接口不存在：" + path);
            }
            else
            {
                try
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    JsonObject request = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
                    lock (db)
                    {
                        reply = handler(request);
                    }
                }
                catch (WcsException e)
                {
                    reply = Reply.Fail(e.Message);
                }
                catch (Exception e)
                {
                    reply = ServiceError(e.GetType().Name + ": " + e.Message);
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(Options));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static JsonObject ServiceError(string message)
        {
            JsonObject reply = Reply.Fail(message);
            reply["errorHttpService"] = true;
            return reply;
        }
    }

    /// <summary>
    /// 回复与请求字段的读取
    /// </summary>
    internal static class Reply
    {
        public static JsonObject Ok(string message, JsonNode data = null)
        {
            JsonObject reply = new JsonObject { ["successful"] = true, ["message"] = message };
            if (data != null)
            {
                reply["data"] = data;
            }
            return reply;
        }

        public static JsonObject Fail(string message)
        {
            return new JsonObject { ["successful"] = false, ["message"] = message };
        }

        /// <summary>
        /// 文本字段，缺失时为 null
        /// </summary>
        public static string Str(JsonObject request, string key)
        {
            return Database.Text(request[key]);
        }

        /// <summary>
        /// 必填文本字段，缺失或为空时为业务错误
        /// </summary>
        public static string Need(JsonObject request, string key)
        {
            string value = Str(request, key);
            if (string.IsNullOrEmpty(value))
            {
                throw new WcsException("缺少参数：" + key);
            }
            return value;
        }

        /// <summary>
        /// 整数字段，缺失时取默认值，不是整数时抛出（回复 errorHttpService）
        /// </summary>
        public static int Int(JsonObject request, string key, int defaultValue)
        {
            string value = Str(request, key);
            return value == null ? defaultValue : int.Parse(value);
        }

        public static bool Bool(JsonObject request, string key)
        {
            string value = Str(request, key);
            return value != null && bool.Parse(value);
        }

        /// <summary>
        /// 文本数组字段，缺失时为空
        /// </summary>
        public static List<string> List(JsonObject request, string key)
        {
            List<string> list = new List<string>();
            foreach (JsonNode one in request[key]?.AsArray() ?? new JsonArray())
            {
                list.Add(Database.Text(one));
            }
            return list;
        }
    }
}
