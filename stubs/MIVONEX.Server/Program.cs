// Stand-in for the MIVONEX platform's REST services (used by the tests and the example), not the product.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MIVONEX.Server
{
    /// <summary>
    /// Starts the listener on the URL of the command line and hands each request to the router.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono MIVONEX.Server.exe http://127.0.0.1:PORT/ [data.json]");
                return 2;
            }
            var prefix = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            var router = new Router(State.Load(dataFile), new Uri(prefix).AbsolutePath);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("MIVONEX stand-in server listening on " + prefix);
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => router.Handle(context));
            }
            return 0;
        }
    }

    /// <summary>
    /// An error answer: status code and an OwinServiceErrorData body.
    /// </summary>
    internal sealed class Fail : Exception
    {
        public Fail(int status, string message, string exceptionType = null) : base(message)
        {
            Status = status;
            ExceptionType = exceptionType;
        }

        public int Status { get; }

        public string ExceptionType { get; }

        public static Fail NotFound(string what) => new Fail(404, what + " was not found.");

        public static Fail Conflict(string why) => new Fail(409, why);
    }

    /// <summary>
    /// What a handler answers: status, body and extra headers.
    /// </summary>
    internal sealed class Reply
    {
        /// <summary>JSON settings: Newtonsoft defaults, without the generated DtoBase.Metadata.</summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new NoMetadataResolver() };

        public int Status = 200;
        public byte[] Body = new byte[0];
        public string ContentType = "application/json; charset=utf-8";
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static Reply Json(object value, byte[] rowVersion = null)
        {
            var reply = new Reply { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, Settings)) };
            if (rowVersion != null)
            {
                reply.Headers["ETag"] = "\"" + Convert.ToBase64String(rowVersion) + "\"";
            }
            return reply;
        }

        public static Reply Bytes(byte[] body) => new Reply { Body = body, ContentType = "application/octet-stream" };

        public static Reply Text(string text) => new Reply { Body = Encoding.UTF8.GetBytes(text), ContentType = "text/plain; charset=utf-8" };

        /// <summary>Leaves out DtoBase.Metadata, which is computed from attributes and only meant for editors.</summary>
        private sealed class NoMetadataResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyName == "Metadata" && member.DeclaringType.Name.StartsWith("DtoBase"))
                {
                    property.ShouldSerialize = _ => false;
                }
                return property;
            }
        }
    }

    /// <summary>
    /// One request: route arguments, query, body, the caller and the If-Match value.
    /// </summary>
    internal sealed class Ctx
    {
        private byte[] _body;

        public HttpListenerRequest Request;
        public Dictionary<string, string> Args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string User;

        public string this[string name] => Args[name];

        public int Int(string name) => int.Parse(Args[name]);

        public Guid Guid(string name) => System.Guid.Parse(Args[name]);

        public string Query(string name) => Request.QueryString[name];

        public byte[] Body()
        {
            if (_body == null)
            {
                using (var memory = new MemoryStream())
                {
                    Request.InputStream.CopyTo(memory);
                    _body = memory.ToArray();
                }
            }
            return _body;
        }

        /// <summary>The body as text in the charset of its Content-Type (UTF-8 when none is named).</summary>
        public string Text()
        {
            var charset = System.Text.RegularExpressions.Regex.Match(Request.ContentType ?? string.Empty, "charset=\"?([^\";]+)").Groups[1].Value;
            return (charset.Length > 0 ? Encoding.GetEncoding(charset) : Encoding.UTF8).GetString(Body()).TrimStart('\uFEFF');
        }

        public T Json<T>()
        {
            var value = JsonConvert.DeserializeObject<T>(Text());
            if (value == null)
            {
                throw new Fail(400, "The request has no " + typeof(T).Name + " body.");
            }
            return value;
        }

        /// <summary>The row version in If-Match without its quotes, or null when none was sent.</summary>
        public string IfMatch => Request.Headers["If-Match"]?.Trim().Trim('"');
    }

    /// <summary>
    /// The route table: verb and path template (literal segments, {name}, {name:int}, {name:guid}) to handler.
    /// </summary>
    internal sealed class Router
    {
        private readonly List<Tuple<string, string[], Func<Ctx, Reply>, bool>> _routes = new List<Tuple<string, string[], Func<Ctx, Reply>, bool>>();
        private readonly State _state;
        private readonly string _basePath;

        public Router(State state, string basePath)
        {
            _state = state;
            _basePath = basePath.Trim('/');
            ConfigService.Register(this, state);
            ProcessService.Register(this, state);
            DocumentService.Register(this, state);
            Prefix = string.Empty;
            AuthService.Register(this, state);
        }

        /// <summary>The path of the listener URL, with slashes around it.</summary>
        public string BasePath => "/" + (_basePath.Length > 0 ? _basePath + "/" : string.Empty);

        /// <summary>The path the templates of the routes added next are relative to.</summary>
        public string Prefix { get; set; } = string.Empty;

        /// <summary>Adds a route; anonymous routes need no bearer token.</summary>
        public void Add(string verb, string template, Func<Ctx, Reply> handler, bool anonymous = false)
        {
            _routes.Add(Tuple.Create(verb, Split(Prefix + template), handler, anonymous));
        }

        /// <summary>Adds a ping: a text naming the service and the time.</summary>
        public void Ping(string template, string service, bool anonymous = false)
        {
            Add("GET", template, c => Reply.Text("MIVONEX " + service + " (stand-in) at " + DateTime.UtcNow.ToString("o")), anonymous);
        }

        public void Handle(HttpListenerContext http)
        {
            Reply reply;
            var ctx = new Ctx { Request = http.Request };
            try
            {
                var route = Match(http.Request, ctx);
                if (!route.Item4)
                {
                    var auth = http.Request.Headers["Authorization"];
                    ctx.User = auth != null && auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                        ? _state.UserOfToken(auth.Substring(7).Trim()) : null;
                    if (ctx.User == null)
                    {
                        throw new Fail(401, "Authorization has been denied for this request.");
                    }
                }
                ctx.Body();
                lock (_state)
                {
                    reply = route.Item3(ctx);
                }
            }
            catch (Fail fail)
            {
                reply = Reply.Json(new { fail.ExceptionType, fail.Message, ExceptionMessage = fail.ExceptionType == null ? null : fail.Message });
                reply.Status = fail.Status;
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is ArgumentException)
            {
                reply = Reply.Json(new { Message = "The request is invalid: " + e.Message });
                reply.Status = 400;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                reply = Reply.Json(new { Message = "An error has occurred.", ExceptionMessage = e.Message });
                reply.Status = 500;
            }
            Write(http.Response, reply);
        }

        private Tuple<string, string[], Func<Ctx, Reply>, bool> Match(HttpListenerRequest request, Ctx ctx)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            if (path.StartsWith(_basePath, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(_basePath.Length);
            }
            var segments = Split(path).Select(Uri.UnescapeDataString).ToArray();
            var pathMatched = false;
            foreach (var route in _routes)
            {
                ctx.Args.Clear();
                if (route.Item2.Length != segments.Length || !route.Item2.Zip(segments, (t, s) => Bind(t, s, ctx.Args)).All(b => b))
                {
                    continue;
                }
                pathMatched = true;
                if (route.Item1 == request.HttpMethod)
                {
                    return route;
                }
            }
            throw pathMatched ? new Fail(405, "The requested resource does not support http method '" + request.HttpMethod + "'.")
                              : new Fail(404, "No HTTP resource was found that matches the request URI '" + request.Url + "'.");
        }

        private static bool Bind(string template, string segment, Dictionary<string, string> args)
        {
            if (!template.StartsWith("{"))
            {
                return string.Equals(template, segment, StringComparison.OrdinalIgnoreCase);
            }
            var parts = template.Trim('{', '}').Split(':');
            if ((parts.Length > 1 && parts[1] == "int" && !int.TryParse(segment, out _))
                || (parts.Length > 1 && parts[1] == "guid" && !System.Guid.TryParse(segment, out _)))
            {
                return false;
            }
            args[parts[0]] = segment;
            return true;
        }

        /// <summary>Splits a path into segments; empty segments (a doubled or trailing slash) are dropped.</summary>
        private static string[] Split(string path) => path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        private static void Write(HttpListenerResponse response, Reply reply)
        {
            try
            {
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                foreach (var header in reply.Headers)
                {
                    response.Headers[header.Key] = header.Value;
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                Console.Error.WriteLine("Answer not delivered: " + e.Message);
            }
        }
    }
}
