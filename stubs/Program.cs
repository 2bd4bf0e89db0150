// Starts the stand-ins for a run of the agent:
//   service PORT                      the agent service (AgentService); each typed line goes to the agent
//   api PORT USERS_FILE UPDATES_DIR   the API server, web sign-in pages and update files (ApiServer)
using System;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "service")
            {
                var service = new AgentService(int.Parse(args[1]));
                service.Start();
                Console.WriteLine("agent service stand-in on 127.0.0.1:" + args[1]);
                string line;
                while ((line = Console.ReadLine()) != null)
                    service.Send(line);
                Thread.Sleep(Timeout.Infinite);
                return 0;
            }
            if (args.Length == 4 && args[0] == "api")
            {
                var api = new ApiServer(int.Parse(args[1]), args[2], args[3]);
                api.Start();
                Console.WriteLine("API stand-in on " + api.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
                return 0;
            }
            Console.Error.WriteLine("usage: service PORT | api PORT USERS_FILE UPDATES_DIR");
            return 2;
        }
    }
}
