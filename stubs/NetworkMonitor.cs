// Stand-in for the outside Echevil network monitor library, which no package registry serves.
// It reads this machine's interface byte counters (System.Net.NetworkInformation) once a second
// and turns their growth into each adapter's download and upload speed.
namespace Echevil
{
	using System;
	using System.Net.NetworkInformation;

	public class NetworkAdapter
	{
		public string Name;
		public double DownloadSpeedKbps;
		public double UploadSpeedKbps;

		internal NetworkInterface nic;
		internal long bytesReceived;
		internal long bytesSent;

		internal NetworkAdapter(NetworkInterface nic)
		{
			this.nic = nic;
			this.Name = nic.Name;
			IPv4InterfaceStatistics stats = nic.GetIPv4Statistics();
			bytesReceived = stats.BytesReceived;
			bytesSent = stats.BytesSent;
		}

		internal void refresh(double seconds)
		{
			IPv4InterfaceStatistics stats = nic.GetIPv4Statistics();
			DownloadSpeedKbps = (stats.BytesReceived - bytesReceived) / 1024.0 / seconds;
			UploadSpeedKbps = (stats.BytesSent - bytesSent) / 1024.0 / seconds;
			bytesReceived = stats.BytesReceived;
			bytesSent = stats.BytesSent;
		}
	}

	public class NetworkMonitor
	{
		public NetworkAdapter[] Adapters;

		private System.Threading.Timer timer;
		private DateTime last = DateTime.Now;

		public NetworkMonitor()
		{
			NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
			Adapters = new NetworkAdapter[nics.Length];
			for (int i = 0; i < nics.Length; i++)
				Adapters[i] = new NetworkAdapter(nics[i]);

			timer = new System.Threading.Timer(new System.Threading.TimerCallback(tick), null, 1000, 1000);
		}

		private void tick(object state)
		{
			DateTime now = DateTime.Now;
			double seconds = (now - last).TotalSeconds;
			last = now;
			foreach (NetworkAdapter a in Adapters)
				a.refresh(seconds);
		}
	}
}
