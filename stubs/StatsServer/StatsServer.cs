// Stand-in for the game's stats server (not the real one): a loopback HTTP service that answers
// "successes|attempts" for ?level=N from a data file of "N=successes|attempts" lines, and "|" for a
// level it does not know. The game's request reaches it through the http_proxy setting, so the
// request line may carry the whole URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public static class StatsServer
{
    /// <summary>Serves the data file on a loopback port until the process ends; port 0 takes a free one.</summary>
    public static int Start(string dataFile, int port)
    {
        Dictionary<string, string> rates = new Dictionary<string, string>();
        foreach (string line in File.ReadAllLines(dataFile))
            if (line.Contains("=")) rates[line.Split('=')[0].Trim()] = line.Split('=')[1].Trim();
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                using (TcpClient client = await listener.AcceptTcpClientAsync())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    string request = reader.ReadLine() ?? string.Empty;
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    Match level = Regex.Match(request, @"[?&]level=([^&\s]+)");
                    string body = level.Success && rates.TryGetValue(level.Groups[1].Value, out string rate) ? rate : "|";
                    byte[] answer = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: "
                        + Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body);
                    await stream.WriteAsync(answer, 0, answer.Length);
                }
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public static void Main(string[] args)
    {
        int port = Start(args[0], int.Parse(args[1]));
        Console.WriteLine("stats server stand-in on 127.0.0.1:" + port);
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }
}
