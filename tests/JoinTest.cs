using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JoinTest
{
    [Fact]
    public void NameDatagramJoinsThePhone()
    {
        Player.scene.Clear();
        GameObject network = new GameObject("Network");
        UDPServer server = network.AddComponent<UDPServer>();
        network.AddComponent<Builder>().network = server;
        Player.Step();
        try
        {
            using (UdpClient phone = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
                phone.Send(Encoding.ASCII.GetBytes("\0Alice"), 6, "127.0.0.1", 4444);
            for (int i = 0; i < 200 && server.getUsername(0) == null; i++)
                Thread.Sleep(10);
            Assert.Equal(1, server.getNumClients());
            Assert.Equal("Alice", server.getUsername(0));
        }
        finally
        {
            Application.Quit();
            Player.Frame(null);
        }
    }
}
