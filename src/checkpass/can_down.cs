/*
 * checkadmin reports whether a TCP connection to server on port can be opened. It resolves the
 * name, connects with a blocking IPv4 socket, closes the socket and returns true, and returns
 * false when the connect fails or throws.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
namespace checkpass
{   
	public class can_down
	{		
		 public bool checkadmin(string server,int port)
		{
			ASCIIEncoding AE = new ASCIIEncoding();
			string request="GET / HTTP/1.1\r\n"
				+"Host:"+server+" \r\n"
				+"Connection:Close\r\n\r\n";
			byte[] BufferRequest=AE.GetBytes(request);
			Socket sock=null;
			try
			{
				// Only the first resolved address is tried.
				IPAddress ip = Dns.Resolve(server).AddressList[0];
				IPEndPoint hostep = new IPEndPoint(ip, port);
				sock = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);
				sock.Blocking = true;
				sock.Connect(hostep);
				if (!sock.Connected) 
				{
					sock.Close();
					return false;
				}
				sock.Close();
				return true;
			}
			catch
			{
				if (sock!=null) sock.Close();
				return false;
			}
		}
	}
}
