// Stands in for Amazon S3: a small HTTP server on 127.0.0.1 and a free port that keeps the
// objects of path-style requests (/<bucket>/<key>) as files in a folder (a bucket is a subfolder
// made beforehand). It answers PUT, GET and HEAD of objects, decodes the aws-chunked upload
// encoding and checks no signature.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace StandIn.S3
{
    public class S3Server : IDisposable
    {
        private HttpListener listener;
        private string root;

        /// <summary>The base URL of the running server, e.g. http://127.0.0.1:41234.</summary>
        public string Endpoint { get; private set; }

        /// <summary>Starts serving the objects kept in folder (one subfolder per bucket) and returns the endpoint.</summary>
        public string Start(string folder)
        {
            root = Path.GetFullPath(folder);
            Directory.CreateDirectory(root);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Endpoint = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(Endpoint + "/");
            listener.Start();
            var started = listener;
            Task.Run(() => Serve(started));
            return Endpoint;
        }

        public void Dispose()
        {
            listener?.Close();
            listener = null;
        }

        private async Task Serve(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try { context = await l.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
                int slash = path.IndexOf('/');
                string bucket = slash < 0 ? path : path.Substring(0, slash);
                string key = slash < 0 ? "" : path.Substring(slash + 1);
                string bucketFolder = Path.Combine(root, bucket);
                string file = Path.Combine(bucketFolder, key);
                response.Headers["x-amz-request-id"] = Guid.NewGuid().ToString("N");

                // A GET of the bucket itself (empty key) ends in NoSuchKey and a DELETE in
                // MethodNotAllowed, where S3 lists the bucket's objects or deletes the object.
                if (!Directory.Exists(bucketFolder))
                    Error(response, request, 404, "NoSuchBucket", "The specified bucket does not exist.", bucket);
                else if (request.HttpMethod == "PUT")
                {
                    // Content-MD5 and the x-amz-content-sha256 digest are not checked against the
                    // body, whereas S3 rejects a mismatch.
                    byte[] body = ReadBody(request);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, body);
                    response.Headers["ETag"] = ETag(body);
                }
                else if ((request.HttpMethod == "GET" || request.HttpMethod == "HEAD") && File.Exists(file))
                {
                    // Range and conditional If-* headers are ignored and the whole object always
                    // comes back, where S3 answers a Range request with 206 and only the asked
                    // bytes.
                    byte[] body = File.ReadAllBytes(file);
                    // The Content-Type and x-amz-meta-* headers sent with the PUT are not kept, so
                    // every object comes back as application/octet-stream without metadata, unlike
                    // S3.
                    response.ContentType = "application/octet-stream";
                    response.Headers["ETag"] = ETag(body);
                    response.Headers["Last-Modified"] = File.GetLastWriteTimeUtc(file).ToString("r");
                    response.ContentLength64 = body.Length;
                    if (request.HttpMethod == "GET")
                        response.OutputStream.Write(body, 0, body.Length);
                }
                else if (request.HttpMethod == "GET" || request.HttpMethod == "HEAD")
                    Error(response, request, 404, "NoSuchKey", "The specified key does not exist.", key);
                else
                    Error(response, request, 405, "MethodNotAllowed", "The specified method is not allowed against this resource.", key);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("S3 stand-in: " + e.Message);
                try { Error(response, request, 500, "InternalError", e.Message, ""); } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>Reads the request body, undoing the aws-chunked encoding (chunk signatures and trailers are dropped).</summary>
        private static byte[] ReadBody(HttpListenerRequest request)
        {
            var raw = new MemoryStream();
            request.InputStream.CopyTo(raw);
            byte[] data = raw.ToArray();
            bool chunked = (request.Headers["Content-Encoding"] ?? "").Contains("aws-chunked")
                || (request.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-");
            if (!chunked)
                return data;
            var body = new MemoryStream();
            int at = 0;
            while (true)
            {
                int end = IndexOfCrlf(data, at);
                string header = Encoding.ASCII.GetString(data, at, end - at);
                int size = Convert.ToInt32(header.Split(';')[0].Trim(), 16);
                at = end + 2;
                if (size == 0)
                    return body.ToArray();
                body.Write(data, at, size);
                at += size + 2;
            }
        }

        private static int IndexOfCrlf(byte[] data, int from)
        {
            for (int i = from; i + 1 < data.Length; i++)
                if (data[i] == '\r' && data[i + 1] == '\n')
                    return i;
            throw new InvalidDataException("Malformed aws-chunked body");
        }

        private static string ETag(byte[] body) => "\"" + Convert.ToHexStringLower(MD5.HashData(body)) + "\"";

        private static void Error(HttpListenerResponse response, HttpListenerRequest request, int status, string code, string message, string resource)
        {
            response.StatusCode = status;
            if (request.HttpMethod == "HEAD")
                return;
            byte[] xml = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>" + code
                + "</Code><Message>" + SecurityElement.Escape(message) + "</Message><Resource>" + SecurityElement.Escape(resource)
                + "</Resource><RequestId>" + response.Headers["x-amz-request-id"] + "</RequestId></Error>");
            response.ContentType = "application/xml";
            response.ContentLength64 = xml.Length;
            response.OutputStream.Write(xml, 0, xml.Length);
        }
    }
}
