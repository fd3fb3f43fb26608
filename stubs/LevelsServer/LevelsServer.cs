// Stand-in for the levels server that PlatformManager asks: a small HTTP server on this machine that
// publishes the level files (L{n}.txt) of a folder. The client reaches it through http_proxy.
// The published list holds the files changed since the revision asked; a revision is a file's
// last write time in seconds, and the newest one goes back in the revision header.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class LevelsServer
{
    // The folder of the published level files; null publishes nothing.
    public static string Folder;

    // Listens on a free port of 127.0.0.1 and points http_proxy at it.
    public static void Start(string folder)
    {
        Folder = folder;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Environment.SetEnvironmentVariable("no_proxy", null);
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                try { Serve(client); } catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
    }

    static long Revision(FileInfo file)
    {
        return new DateTimeOffset(file.LastWriteTimeUtc).ToUnixTimeSeconds();
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            var reader = new StreamReader(stream);
            var uri = new Uri(reader.ReadLine().Split(' ')[1]);
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            FileInfo[] files = Folder == null || !Directory.Exists(Folder) ? new FileInfo[0] : new DirectoryInfo(Folder).GetFiles("L*.txt")
                .Where(f => int.TryParse(f.Name.Substring(1, f.Name.Length - 5), out _)).ToArray();
            string body = null;
            long revision = files.Length == 0 ? 0 : files.Max(Revision);
            if (uri.AbsolutePath == "/api/levels/published" && long.TryParse(uri.Query.Replace("?revision=", ""), out long since))
            {
                body = "[" + string.Join(",", files.Where(f => Revision(f) > since)
                    .Select(f => "{\"number\":" + f.Name.Substring(1, f.Name.Length - 5) + ",\"path\":\"http://" + uri.Host + "/files/" + f.Name + "\"}")) + "]";
            }
            else if (uri.AbsolutePath.StartsWith("/files/"))
            {
                FileInfo file = files.FirstOrDefault(f => f.Name == uri.AbsolutePath.Substring(7));
                body = file == null ? null : File.ReadAllText(file.FullName);
            }
            byte[] data = Encoding.UTF8.GetBytes(body ?? "");
            string head = (body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nX-GAME-REVISION-KEY: " + revision
                + "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(data);
        }
    }
}
