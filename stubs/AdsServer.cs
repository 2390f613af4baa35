// Stand-in for the ads server at ads.example: serves the files under ads/ by their URL path to requests sent to it as an HTTP proxy.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public static class AdsServer
{
    public static int Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Any, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                Serve(listener.GetContext());
            }
        });
        return port;
    }

    static void Serve(HttpListenerContext context)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "ads", context.Request.Url.AbsolutePath.TrimStart('/'));
        if (File.Exists(file))
        {
            context.Response.OutputStream.Write(File.ReadAllBytes(file));
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }
}
