/*
 * Runs HttpClientHelper.PostResponse against a one-shot HttpListener on a free loopback port, so a
 * test sees both what the helper sends and how it turns the reply into a dictionary. Post answers
 * the single request on a background task and waits for that task after the call returns. The
 * first test checks the echoed request; the others expect null for an error status, a non-JSON
 * body or no server at all.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CalraNor.Common.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class HttpClientHelperTests
    {
        /// <summary>
        /// Binding to port 0 makes the system pick an unused port. Stopping the probe frees it,
        /// either for HttpListener or, in UnreachableServerGivesNull, so that nothing listens
        /// there.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers one request with the given status and body; "{echo}" in the body is replaced by
        /// the request as seen by the server.
        /// </summary>
        private static Dictionary<string, object> Post(int status, string body, Dictionary<string, object> maps)
        {
            // HttpListener prefixes must end in "/". The request path appended below falls under
            // this prefix.
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // GetContext blocks until the helper's request arrives, so the server side runs on
                // a task while this thread makes the call.
                Task server = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string received;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        received = reader.ReadToEnd();
                    }
                    JObject echo = new JObject
                    {
                        ["method"] = context.Request.HttpMethod,
                        ["contentType"] = context.Request.ContentType,
                        ["body"] = JObject.Parse(received)
                    };
                    // The success test's body becomes, for example,
                    // {"successful":true,"echo":{"method":"POST","contentType":...,"body":{...}}},
                    // with the echo written as compact JSON.
                    byte[] reply = Encoding.UTF8.GetBytes(body.Replace("{echo}", echo.ToString(Formatting.None)));
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                Dictionary<string, object> result = HttpClientHelper.PostResponse<Dictionary<string, object>>(prefix + "role_sys/sys_menu_role_info", maps);
                // The task is awaited before the listener is disposed, for at most five seconds;
                // the result is returned either way.
                server.Wait(5000);
                return result;
            }
        }

        [Fact]
        public void PostsJsonAndReadsTheJsonReply()
        {
            Dictionary<string, object> maps = new Dictionary<string, object>
            {
                { "roleId", "R1" },
                { "menuNameArray", new[] { "M1", "菜单" } }
            };

            Dictionary<string, object> reply = Post(200, "{\"successful\":true,\"echo\":{echo}}", maps);

            // Newtonsoft reads a nested object under an object-typed value as JObject, hence the
            // cast; the boolean arrives boxed.
            Assert.Equal(true, reply["successful"]);
            JObject echo = (JObject)reply["echo"];
            Assert.Equal("POST", (string)echo["method"]);
            // StartsWith leaves room for a charset parameter after the media type.
            Assert.StartsWith("application/json", (string)echo["contentType"]);
            Assert.Equal("R1", (string)echo["body"]["roleId"]);
            Assert.Equal("菜单", (string)echo["body"]["menuNameArray"][1]);
        }

        [Theory]
        [InlineData(500, "{\"successful\":false}")]
        [InlineData(200, "<html>not json</html>")]
        public void FailedRequestsGiveNull(int status, string body)
        {
            // A 500 status with a JSON body and a 200 status with HTML must both give null rather
            // than an exception.
            Assert.Null(Post(status, body, new Dictionary<string, object> { { "id", "1" } }));
        }

        [Fact]
        public void UnreachableServerGivesNull()
        {
            // The port was just released and nothing listens there, so the connection is refused.
            Assert.Null(HttpClientHelper.PostResponse<Dictionary<string, object>>("http://127.0.0.1:" + FreePort() + "/login/login_in", new Dictionary<string, object>()));
        }
    }
}
