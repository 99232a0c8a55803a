using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ValroVex.OS;
using ValroVex.Remote;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>
    /// RemoteClient against a small server on 127.0.0.1 that answers with the same protocol, built
    /// on its own RemoteManager.
    /// </summary>
    public class RemoteTests
    {
        [ServiceMethod("Echo")]
        private static void Echo(IServiceMethod method) { }

        [ServiceMethod("Fail", RemoteMode.Basic)]
        private static void Fail(IServiceMethod method) { }

        private sealed class TestServer : RemoteManager
        {
            private readonly HttpListener m_listener = new HttpListener();
            private readonly Thread m_thread;

            public readonly List<string> Calls = new List<string>();
            public string SessionInfo;

            public TestServer()
            {
                var socket = new TcpListener(IPAddress.Loopback, 0);
                socket.Start();
                int port = ((IPEndPoint)socket.LocalEndpoint).Port;
                socket.Stop();
                Url = "http://127.0.0.1:" + port + "/app";
                m_listener.Prefixes.Add(Url + "/");
                m_listener.Start();
                m_thread = new Thread(Run) { IsBackground = true };
                m_thread.Start();
            }

            public string Url { get; }

            private void Run()
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = m_listener.GetContext(); }
                    catch { return; }
                    using (Fault.ActionNone())
                    using (var response = context.Response)
                    {
                        try { Answer(context.Request, response); }
                        catch (Exception ex) { response.StatusCode = 500; response.StatusDescription = ex.GetType().Name; }
                    }
                }
            }

            private void Answer(HttpListenerRequest request, HttpListenerResponse response)
            {
                string name = RemoteClient.MethodName(request.Url.AbsolutePath);
                var headers = (WebHeaderCollection)request.Headers;
                lock (Calls)
                    Calls.Add(name);
                // Every call proves it knows the key of its mode.
                RemoteMode mode = (name == "Echo" || name.EndsWith("File")) ? RemoteMode.RSA : RemoteMode.Basic;
                if (DecryptString(mode, headers[_Check_]) != _Check_)
                    throw new InvalidDataException("check");
                switch (name)
                {
                    case "BeginSession":
                        RSAIn.SetKey(DecryptString(RemoteMode.Basic, headers[_Key_]));
                        string own = RSAOut.NewKey(default(PathItem), default(Security.Passcode), PathOverwrite.Allow);
                        SessionInfo = Deserialize<MachineInfo>(RemoteMode.Basic, headers[_Args_])?.Name;
                        var sent = new DataStore();
                        ReadStream(RemoteMode.Basic, request.InputStream, ref sent, headers, PathOverwrite.None);
                        response.AppendHeader("Set-Cookie", RemoteClient.SessionIdCookieKey + "=S123; path=/");
                        response.Headers[_Key_] = EncryptString(RemoteMode.RSA, own);
                        var reply = new DataStore();
                        reply.SetValue("Server", "Test");
                        WriteStream(RemoteMode.Basic, reply, _length => { response.ContentLength64 = _length; return response.OutputStream; }, false, response.Headers);
                        break;
                    case "Echo":
                        string args = Deserialize<string>(RemoteMode.RSA, headers[_Args_]);
                        response.Headers[_Result_] = Serialize(RemoteMode.RSA, "eco: " + args);
                        break;
                    case "PullFile":
                        PathItem source = Deserialize<PathItem>(mode, headers[_Args_]);
                        WriteStream(mode, source, _length => { response.ContentLength64 = _length; return response.OutputStream; }, false, response.Headers);
                        break;
                    case "PushFile":
                        var copy = Deserialize<RemoteCopyFileArgs>(mode, headers[_Args_]);
                        PathItem destination = copy.Destination;
                        response.Headers[_Result_] = Serialize(mode, ReadStream(mode, request.InputStream, ref destination, headers, copy.Overwrite));
                        break;
                    case "Fail":
                        response.Headers[_Exception_] = Serialize(RemoteMode.Basic, new ExceptionData { Message = "Errore del server" });
                        break;
                }
            }

            protected override void Dispose(bool disposing)
            {
                m_listener.Close();
                base.Dispose(disposing);
            }
        }

        [Fact]
        public void RemoteClient_BeginsSession_InvokesMethod_AndEndsSession()
        {
            using (var server = new TestServer())
            using (Fault.ActionNone())
            {
                RemoteClient client = RemoteClient.Register("Prova remota", server.Url);
                Assert.Same(client, RemoteClient.Get("Prova remota"));

                Assert.True(client.BeginSession(false));
                Assert.True(client.IsActive);
                Assert.Equal("S123", (string)client.SessionId);
                Assert.Equal(AppCore.MachineInfo.Name, server.SessionInfo);

                Assert.Equal("eco: ciao", client.Invoke<string, string>(Echo, "ciao"));
                Assert.False(client.Invoke(Fail));

                client.EndSession();
                Assert.False(client.IsActive);
                client.Dispose();
                Assert.Null(RemoteClient.TryGet("Prova remota"));
                Assert.Equal(new[] { "BeginSession", "Echo", "Fail", "EndSession" }, server.Calls);
            }
        }

        [Fact]
        public void RemoteClient_OpensAnAutoSessionForACall_AndRefusesBadUse()
        {
            using (var server = new TestServer())
            using (Fault.ActionNone())
            {
                Assert.Null(RemoteClient.Register("auto", " "));
                using (RemoteClient client = RemoteClient.Register("auto", server.Url))
                {
                    Assert.Null(RemoteClient.Register("auto", server.Url));
                    Assert.Equal("eco: x", RemoteClient.Invoke<string, string>("auto", Echo, "x"));
                    Assert.False(client.IsActive);
                    Assert.Equal(new[] { "BeginSession", "Echo", "EndSession" }, server.Calls);
                }
                Assert.Null(RemoteClient.Get("auto"));

                // Without a server no session begins.
                using (RemoteClient none = RemoteClient.Register("nessuno", "http://127.0.0.1:9/app"))
                {
                    Assert.False(none.BeginSession(false));
                    Assert.False(none.IsActive);
                }
            }
        }

        [Fact]
        public void PathManager_PushesAndPullsAFileOfARemotePath_WithNoSessionOpen()
        {
            using (var server = new TestServer())
            using (var folder = new TempFolder())
            using (RemoteClient client = RemoteClient.Register("file", server.Url))
            using (Fault.ActionThrow())
            {
                PathItem local = folder.File("locale.txt", "contenuto");
                PathItem remote = folder.File("remoto.txt").ToRemote("file");
                Assert.True(PathManager.PushFile(local, remote, PathOverwrite.Allow));
                Assert.Equal("contenuto", File.ReadAllText(folder.File("remoto.txt")));
                Assert.False(client.IsActive);

                PathItem back = folder.File("ritorno.txt");
                Assert.True(PathManager.PullFile(remote, back));
                Assert.Equal("contenuto", File.ReadAllText(back));
                Assert.Equal(new[] { "BeginSession", "PushFile", "EndSession", "BeginSession", "PullFile", "EndSession" }, server.Calls);
            }
        }

        [Fact]
        public void RemoteManager_ModesAndStreams()
        {
            using (var a = new TestServer())
            using (var b = new TestServer())
            using (Fault.ActionNone())
            {
                // Each side encrypts for the other's public key.
                b.RSAIn.SetKey(a.RSAOut.NewKey(default(PathItem), default(Security.Passcode), PathOverwrite.Allow));
                string basic = a.EncryptString(RemoteMode.Basic, "testo");
                Assert.Equal("testo", b.DecryptString(RemoteMode.Basic, basic));
                Assert.Equal("testo", a.DecryptString(RemoteMode.RSA, b.EncryptString(RemoteMode.RSA, "testo")));
                Assert.Null(b.DecryptString(RemoteMode.RSA, b.EncryptString(RemoteMode.RSA, "testo")));
                Assert.Equal("testo", a.EncryptString(RemoteMode.Plain, "testo"));
                Assert.Equal("{\"Message\":\"m\"}", a.Serialize(RemoteMode.Json, new { Message = "m" }));
                Assert.True(RemoteManager.IsManaged(RemoteMode.RSA));
                Assert.False(RemoteManager.IsManaged(RemoteMode.Json));

                // A file goes through the stream with its name, to a directory on the other side.
                string dir = Path.Combine(Path.GetTempPath(), "vvrem_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(dir, "in"));
                string file = Path.Combine(dir, "documento.bin");
                File.WriteAllBytes(file, new byte[5000]);
                var headers = new WebHeaderCollection();
                var wire = new MemoryStream();
                long announced = -1;
                Assert.True(b.WriteStream(RemoteMode.RSA, (PathItem)file, _length => { announced = _length; return wire; }, false, headers));
                Assert.Equal(wire.Length, announced);
                wire.Position = 0;
                PathItem target = Path.Combine(dir, "in");
                Assert.True(a.ReadStream(RemoteMode.RSA, wire, ref target, headers, PathOverwrite.None));
                Assert.Equal(Path.Combine(dir, "in", "documento.bin"), (string)target);
                Assert.Equal(5000, new FileInfo(target).Length);
            }
        }
    }
}
