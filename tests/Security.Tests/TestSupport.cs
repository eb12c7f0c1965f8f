using System;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Win32;
using Xunit;

// The libraries keep static state (device.db, loaded lists, the registry), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Shared test setup: a registry of the test run's own under MONO_REGISTRY_PATH, and a
    /// temporary folder beside the test output.
    /// </summary>
    public static class TestEnv
    {
        private static readonly string RegistryFolder = Path.Combine(Path.GetTempPath(), "security-tests-registry-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// LocalMachine, 64-bit view, kept in a folder of this test run (set before the first
        /// registry access).
        /// </summary>
        public static RegistryKey LocalMachine()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") != RegistryFolder)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", RegistryFolder);
            }
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        }

        public static string RunFolder => AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>
    /// Serves the files of a folder over HTTP on 127.0.0.1 at the port that App.config's
    /// download addresses name; answers HEAD with the length alone and 404 for a missing file.
    /// </summary>
    public sealed class FolderServer : IDisposable
    {
        public const int Port = 18731;
        public static readonly string BaseUrl = "http://127.0.0.1:" + Port + "/";

        public string Root { get; }
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;

        public FolderServer()
        {
            Root = Path.Combine(Path.GetTempPath(), "security-tests-www-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>Writes a file under the served folder; path uses '/'.</summary>
        public string Put(string relativePath, string text)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    string path = Path.Combine(Root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                    if (!File.Exists(path))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        byte[] data = File.ReadAllBytes(path);
                        context.Response.ContentLength64 = data.Length;
                        if (context.Request.HttpMethod != "HEAD")
                        {
                            context.Response.OutputStream.Write(data, 0, data.Length);
                        }
                    }
                }
                catch (Exception) { }
                finally { context.Response.Close(); }
            }
        }

        public void Dispose()
        {
            _listener.Close();
            try { Directory.Delete(Root, true); } catch (Exception) { }
        }
    }
}
