// Stand-in for SQL Server (see README.md): a TDS listener on 127.0.0.1 that answers
// Mono's System.Data.SqlClient and runs the SQL it is sent in SQLite (Database.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			if(args.Length<2)
			{
				Console.Error.WriteLine("usage: SqlServer PORT DATABASE.db [FILE.sql ...]");
				Environment.Exit(2);
			}
			var db=new Database(args[1]);
			for(int i=2;i<args.Length;i++) db.RunFile(args[i]);
			var listener=new TcpListener(IPAddress.Loopback,int.Parse(args[0]));
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:"+args[0]);
			while(true)
			{
				TcpClient client=listener.AcceptTcpClient();
				new Thread(()=>new Session(client,db).Run()){IsBackground=true}.Start();
			}
		}
	}

	// One client connection: reads TDS messages and answers each with a tabular result.
	class Session
	{
		static readonly byte[] Collation={0x09,0x04,0xD0,0x00,0x34};
		readonly TcpClient client;
		readonly Stream stream;
		readonly Database db;

		public Session(TcpClient client,Database db)
		{
			this.client=client;
			this.db=db;
			stream=client.GetStream();
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] message;
				while((message=ReadMessage(out type))!=null)
				{
					var w=new BinaryWriter(new MemoryStream(),Encoding.Unicode);
					switch(type)
					{
						case 0x12: PreLogin(w); break;
						case 0x10: Login(w); break;
						case 0x01: Answer(w,false,() => db.Execute(SqlText(message),new Dictionary<string,object>())); break;
						case 0x03: Answer(w,true,() => Rpc(message)); break;
						case 0x06: Done(w,0xFD,0x20,0,0); break;
						default: Error(w,"Unsupported TDS message type "+type); Done(w,0xFD,0x02,0,0); break;
					}
					Send(((MemoryStream)w.BaseStream).ToArray());
				}
			}
			catch(IOException) {}
			catch(SocketException) {}
			catch(ObjectDisposedException) {}
			finally { client.Close(); }
		}

		byte[] ReadMessage(out byte type)
		{
			var body=new MemoryStream();
			type=0;
			while(true)
			{
				byte[] header=ReadExactly(8);
				if(header==null) return null;
				type=header[0];
				int length=(header[2]<<8)|header[3];
				byte[] data=ReadExactly(length-8);
				if(data==null) return null;
				body.Write(data,0,data.Length);
				if((header[1]&0x01)!=0) return body.ToArray();
			}
		}

		byte[] ReadExactly(int count)
		{
			var buffer=new byte[count];
			int done=0;
			while(done<count)
			{
				int n=stream.Read(buffer,done,count-done);
				if(n<=0) return null;
				done+=n;
			}
			return buffer;
		}

		void Send(byte[] data)
		{
			const int size=4096-8;
			int offset=0;
			byte id=1;
			do
			{
				int n=Math.Min(size,data.Length-offset);
				bool last=offset+n>=data.Length;
				var packet=new byte[n+8];
				packet[0]=0x04;
				packet[1]=(byte)(last?0x01:0x00);
				packet[2]=(byte)((n+8)>>8);
				packet[3]=(byte)(n+8);
				packet[6]=id++;
				Array.Copy(data,offset,packet,8,n);
				stream.Write(packet,0,packet.Length);
				offset+=n;
			} while(offset<data.Length);
			stream.Flush();
		}

		static void PreLogin(BinaryWriter w)
		{
			// Options: version, encryption (not supported), instance, thread id, MARS; then the data.
			byte[][] data={new byte[]{0x0F,0x00,0x07,0xD0,0x00,0x00},new byte[]{0x02},new byte[]{0x00},new byte[4],new byte[]{0x00}};
			int offset=data.Length*5+1;
			for(int i=0;i<data.Length;i++)
			{
				w.Write((byte)i);
				w.Write((byte)(offset>>8)); w.Write((byte)offset);
				w.Write((byte)0); w.Write((byte)data[i].Length);
				offset+=data[i].Length;
			}
			w.Write((byte)0xFF);
			foreach(byte[] d in data) w.Write(d);
		}

		/// <summary>
		/// Every login gets a success reply and the login message is never read, so any user name
		/// and password are accepted; SQL Server checks them and refuses a bad login with an error.
		/// </summary>
		static void Login(BinaryWriter w)
		{
			// SQL Server also reports the current database and the packet size in its login reply,
			// while this one carries only the collation, and Send cuts every reply at 4096 bytes
			// whatever size the client asked for.
			w.Write((byte)0xE3);	// ENVCHANGE: SQL collation
			w.Write((ushort)8);
			w.Write((byte)7);
			w.Write((byte)5); w.Write(Collation);
			w.Write((byte)0);
			string name="SQL Server stand-in";
			w.Write((byte)0xAD);	// LOGINACK, TDS 7.4
			w.Write((ushort)(1+4+1+name.Length*2+4));
			w.Write((byte)1);
			w.Write(new byte[]{0x74,0x00,0x00,0x04});
			w.Write((byte)name.Length); w.Write(Encoding.Unicode.GetBytes(name));
			w.Write(new byte[]{0x0F,0x00,0x07,0xD0});
			Done(w,0xFD,0,0,0);
		}

		static void Done(BinaryWriter w,byte token,ushort status,ushort command,long count)
		{
			w.Write(token); w.Write(status); w.Write(command); w.Write(count);
		}

		static void Error(BinaryWriter w,string message)
		{
			string server="127.0.0.1";
			w.Write((byte)0xAA);
			w.Write((ushort)(4+1+1+2+message.Length*2+1+server.Length*2+1+4));
			// Every error is sent as number 50000, state 1 and class 16 with the exception's text,
			// where SQL Server sends each error's own number and severity.
			w.Write(50000); w.Write((byte)1); w.Write((byte)16);
			w.Write((ushort)message.Length); w.Write(Encoding.Unicode.GetBytes(message));
			w.Write((byte)server.Length); w.Write(Encoding.Unicode.GetBytes(server));
			w.Write((byte)0);
			w.Write(1);
		}

		static string SqlText(byte[] message)
		{
			int headers=BitConverter.ToInt32(message,0);
			return Encoding.Unicode.GetString(message,headers,message.Length-headers);
		}

		// An RPC: only sp_executesql (proc id 10): the statement, its declarations, then named values.
		List<Result> Rpc(byte[] message)
		{
			var r=new BinaryReader(new MemoryStream(message));
			r.BaseStream.Position=BitConverter.ToInt32(message,0);
			ushort nameLength=r.ReadUInt16();
			string proc=nameLength==0xFFFF?"#"+r.ReadUInt16():Encoding.Unicode.GetString(r.ReadBytes(nameLength*2));
			if(proc!="#10"&&proc.ToLowerInvariant()!="sp_executesql") throw new NotSupportedException("Unsupported procedure "+proc);
			r.ReadUInt16();
			var values=new List<KeyValuePair<string,object>>();
			while(r.BaseStream.Position<r.BaseStream.Length)
			{
				string name=Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte()*2));
				r.ReadByte();
				values.Add(new KeyValuePair<string,object>(name,ReadValue(r)));
			}
			var pars=new Dictionary<string,object>();
			for(int i=2;i<values.Count;i++) pars[values[i].Key]=values[i].Value;
			return db.Execute((string)values[0].Value,pars);
		}

		// Each statement's rows or count; in an RPC each ends with DONEINPROC, then the return status
		// and DONEPROC. An error is sent as an ERROR token and a DONE with the error flag.
		static void Answer(BinaryWriter w,bool rpc,Func<List<Result>> run)
		{
			List<Result> results;
			try { results=run(); }
			catch(Exception e)
			{
				Error(w,e.Message);
				// When one statement of a batch fails, the rows and counts of the statements
				// before it are dropped and only the error goes back, while SQL Server would
				// already have sent them.
				Done(w,rpc?(byte)0xFE:(byte)0xFD,0x02,0,0);
				return;
			}
			for(int i=0;i<results.Count;i++)
			{
				Result result=results[i];
				if(result.Names!=null) Rows(w,result);
				ushort status=(ushort)((result.Count>=0?0x10:0)|(rpc||i<results.Count-1?0x01:0));
				ushort command=(ushort)(result.Names!=null?0xC1:result.Verb=="insert"?0xC3:result.Verb=="delete"?0xC4:result.Verb=="update"?0xC5:0);
				Done(w,rpc?(byte)0xFF:(byte)0xFD,status,command,Math.Max(result.Count,0));
			}
			if(rpc)
			{
				w.Write((byte)0x79); w.Write(0);
				Done(w,0xFE,0,0,0);
			}
			else if(results.Count==0) Done(w,0xFD,0,0,0);
		}

		static void Rows(BinaryWriter w,Result result)
		{
			int n=result.Names.Length;
			var plp=new bool[n];
			foreach(object[] row in result.Rows)
				for(int i=0;i<n;i++)
					if(row[i] is string s&&s.Length>4000) plp[i]=true;
			w.Write((byte)0x81);	// COLMETADATA
			w.Write((ushort)n);
			for(int i=0;i<n;i++)
			{
				w.Write(0);
				w.Write((ushort)0x0001);
				switch(result.Kinds[i])
				{
					case 'i': w.Write((byte)0x26); w.Write((byte)4); break;
					case 'b': w.Write((byte)0x68); w.Write((byte)1); break;
					case 'd': w.Write((byte)0x6F); w.Write((byte)8); break;
					case 'f': w.Write((byte)0x6D); w.Write((byte)8); break;
					default: w.Write((byte)0xE7); w.Write(plp[i]?(ushort)0xFFFF:(ushort)8000); w.Write(Collation); break;
				}
				string name=result.Names[i].Length>255?result.Names[i].Substring(0,255):result.Names[i];
				w.Write((byte)name.Length); w.Write(Encoding.Unicode.GetBytes(name));
			}
			foreach(object[] row in result.Rows)
			{
				w.Write((byte)0xD1);	// ROW
				for(int i=0;i<n;i++)
				{
					object v=row[i];
					switch(result.Kinds[i])
					{
						case 'i': if(v==null) w.Write((byte)0); else { w.Write((byte)4); w.Write((int)v); } break;
						case 'b': if(v==null) w.Write((byte)0); else { w.Write((byte)1); w.Write((bool)v?(byte)1:(byte)0); } break;
						case 'f': if(v==null) w.Write((byte)0); else { w.Write((byte)8); w.Write((double)v); } break;
						case 'd':
							if(v==null) { w.Write((byte)0); break; }
							DateTime t=(DateTime)v;
							long ticks=(long)Math.Round(t.TimeOfDay.TotalMilliseconds*0.3);
							int days=(t.Date-new DateTime(1900,1,1)).Days;
							if(ticks>=300L*86400) { ticks=0; days++; }
							w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
							break;
						default:
							byte[] bytes=v==null?null:Encoding.Unicode.GetBytes((string)v);
							if(plp[i])
							{
								if(bytes==null) { w.Write(ulong.MaxValue); break; }
								w.Write((ulong)bytes.Length);
								if(bytes.Length>0) { w.Write(bytes.Length); w.Write(bytes); }
								w.Write(0);
							}
							else if(bytes==null) w.Write((ushort)0xFFFF);
							else { w.Write((ushort)bytes.Length); w.Write(bytes); }
							break;
					}
				}
			}
		}

		static object ReadValue(BinaryReader r)
		{
			byte type=r.ReadByte();
			int length;
			switch(type)
			{
				case 0x26:	// INTN
				case 0x68:	// BITN
				case 0x6D:	// FLTN
				case 0x6F:	// DATETIMN
					r.ReadByte();
					length=r.ReadByte();
					if(length==0) return null;
					if(type==0x68) return r.ReadByte()!=0;
					if(type==0x6D) return length==4?(double)r.ReadSingle():r.ReadDouble();
					if(type==0x6F)
					{
						if(length==4) return new DateTime(1900,1,1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16());
						return new DateTime(1900,1,1).AddDays(r.ReadInt32()).AddMilliseconds(Math.Round(r.ReadUInt32()/0.3));
					}
					return length==1?r.ReadByte():length==2?r.ReadInt16():length==4?r.ReadInt32():(object)r.ReadInt64();
				case 0xE7:	// NVARCHAR
				case 0xEF:	// NCHAR
				case 0xA7:	// BIGVARCHAR
				case 0xAF:	// BIGCHAR
					Encoding encoding=type>=0xE7?Encoding.Unicode:Encoding.Latin1;
					ushort max=r.ReadUInt16();
					r.ReadBytes(5);
					string text;
					if(max==0xFFFF) text=ReadPlp(r,encoding);
					else
					{
						length=r.ReadUInt16();
						text=length==0xFFFF?null:encoding.GetString(r.ReadBytes(length));
					}
					return type==0xAF&&text!=null?text.TrimEnd(' '):text;
				case 0x63:	// NTEXT
				case 0x23:	// TEXT
					r.ReadInt32();
					r.ReadBytes(5);
					length=r.ReadInt32();
					if(length<0) return null;
					return (type==0x63?Encoding.Unicode:Encoding.Latin1).GetString(r.ReadBytes(length));
				default:
					// Parameter types outside this list fail the whole call here, though SQL
					// Server accepts them.
					throw new NotSupportedException("Unsupported parameter type 0x"+type.ToString("X2"));
			}
		}

		static string ReadPlp(BinaryReader r,Encoding encoding)
		{
			if(r.ReadUInt64()==ulong.MaxValue) return null;
			var data=new MemoryStream();
			int chunk;
			while((chunk=r.ReadInt32())>0) data.Write(r.ReadBytes(chunk),0,chunk);
			return encoding.GetString(data.ToArray());
		}
	}
}
