/*
 * Creates one temporary folder for every test class in the "app" collection and makes it the
 * current folder. It then writes the setting files, starts a Python translation server on a free
 * port and waits until that port accepts connections. Write and Dir let tests drop input files
 * there, and Dispose kills the server and deletes the folder when the collection ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// The game folder the tests run in: the current folder holds GameDict.txt and the address setting
// before the program's classes first read them, and the translation stand-in listens on a free port.
public class AppFolder : IDisposable
{
    public static string Dir;
    private Process server;

    public AppFolder()
    {
        Dir = Path.Combine(Path.GetTempPath(), "translatepro-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        Environment.CurrentDirectory = Dir;
        // The last entry has no separator, and CommonTranslatorTests expects it to be left out of
        // the common words.
        File.WriteAllText("GameDict.txt", "Persona|Nhân cách\nContinue|Chơi tiếp\nITEM_BOX|Rương đồ\nno separator\n");
        int port = FreePort();
        string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", "translate_server.py");
        server = Process.Start(new ProcessStartInfo("python3", "\"" + stub + "\" " + port) { UseShellExecute = false });
        File.WriteAllText("GARVILINTranslateUrl.ini", "http://127.0.0.1:" + port);
        // Polls every 100 ms; the filter stops catching at i = 100, so a server that never listens
        // fails the fixture after 101 tries instead of hanging.
        for (int i = 0; ; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) break; }
            catch (SocketException) when (i < 100) { Thread.Sleep(100); }
        }
    }

    public static int FreePort()
    {
        // Port 0 lets the system choose an unused loopback port, read back from LocalEndpoint; the
        // listener is stopped so the caller can bind that number itself.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public static string Write(string name, string text)
    {
        string path = Path.Combine(Dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    public void Dispose()
    {
        server.Kill();
        Directory.Delete(Dir, true);
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFolder> { }
