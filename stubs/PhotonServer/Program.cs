// Stand-in for Photon's servers (no Photon cloud here): `dotnet run --project stubs/PhotonServer` serves the lobby
// and rooms on the address in PHOTON_SERVER (127.0.0.1:5055 when unset) until it is stopped.
using System;
using System.Net;
using System.Threading;

namespace PhotonServer
{
	static class Program
	{
		static int Main()
		{
			IPEndPoint address;
			try { address = LoopbackServer.Start(); }
			catch (Exception e)
			{
				Console.Error.WriteLine("Photon server stand-in could not listen: " + e.Message);
				return 1;
			}
			Console.WriteLine("Photon server stand-in listening on " + address);
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.Wait();
			LoopbackServer.Stop();
			return 0;
		}
	}
}
