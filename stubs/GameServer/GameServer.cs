// Stands in for the game's web server. It listens on a loopback port and answers "ping", and
// "servers/1?version=N" with the master-server address it was started with, as JSON with
// "status":"success"; any other path gets 404 and "status":"error".
//   dotnet run --project stubs/GameServer -- PORT MASTER_SERVER_IP
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class GameServer
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        string masterServerIp = args.Length > 1 ? args[1] : "127.0.0.1";
        using (HttpListener listener = Start(port, masterServerIp))
        {
            Console.WriteLine("Game server on http://127.0.0.1:" + port + "/ with master server " + masterServerIp);
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    public static HttpListener Start(int port, string masterServerIp)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() => Serve(listener, masterServerIp)) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(HttpListener listener, string masterServerIp)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string path = context.Request.Url.AbsolutePath.Trim('/');
            string body = path == "ping" ? "{\"status\":\"success\"}"
                : path == "servers/1" ? "{\"status\":\"success\",\"ip\":\"" + masterServerIp + "\"}"
                : null;
            context.Response.StatusCode = body == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "{\"status\":\"error\"}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
