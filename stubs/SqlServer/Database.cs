// Part of the SQL Server stand-in (see README.md): runs T-SQL statements in one SQLite file,
// carrying over only the T-SQL that the site uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
	// What one statement gave back: columns and rows for a query, else the rows it touched.
	class Result
	{
		public string[] Names;
		public char[] Kinds;	// i int, b bit, d datetime, f float, s nvarchar
		public List<object[]> Rows=new List<object[]>();
		public int Count=-1;
		public string Verb="";
	}

	class Database
	{
		public const string DateFormat="yyyy-MM-dd HH:mm:ss.fff";
		const string Now="(strftime('%Y-%m-%d %H:%M:%f','now','localtime'))";
		readonly SqliteConnection con;
		readonly object gate=new object();

		public Database(string path)
		{
			con=new SqliteConnection("Data Source="+path+";Pooling=False");
			con.Open();
		}

		public void RunFile(string file)
		{
			Execute(File.ReadAllText(file),new Dictionary<string,object>());
		}

		public List<Result> Execute(string sql,Dictionary<string,object> pars)
		{
			var results=new List<Result>();
			lock(gate)
			{
				foreach(string statement in Split(sql))
					results.Add(Run(statement,pars));
			}
			return results;
		}

		Result Run(string sql,Dictionary<string,object> pars)
		{
			var result=new Result{Verb=Regex.Match(sql,@"^\w+").Value.ToLowerInvariant()};
			// A USE statement is skipped and the one SQLite file stays in use, whereas SQL Server
			// switches to the named database.
			if(result.Verb=="use") return result;
			Match m=Regex.Match(sql,@"^(backup|restore)\s+database\s+\S+\s+(to|from)\s+disk\s*=\s*(\S+)$",RegexOptions.IgnoreCase);
			if(m.Success)
			{
				string file=Literal(m.Groups[3].Value,pars).Trim().Replace('\\','/');
				if(m.Groups[1].Value.ToLowerInvariant()=="backup")
				{
					using var dest=new SqliteConnection("Data Source="+file+";Pooling=False");
					dest.Open();
					con.BackupDatabase(dest);
				}
				else
				{
					if(!File.Exists(file)) throw new IOException("Cannot open backup device '"+file+"'.");
					using var source=new SqliteConnection("Data Source="+file+";Mode=ReadOnly;Pooling=False");
					source.Open();
					source.BackupDatabase(con);
				}
				return result;
			}
			using var cmd=con.CreateCommand();
			cmd.CommandText=Translate(sql);
			foreach(var p in pars)
			{
				object value=p.Value;
				if(value is DateTime t) value=t.ToString(DateFormat,CultureInfo.InvariantCulture);
				else if(value is bool b) value=b?1:0;
				cmd.Parameters.AddWithValue(p.Key,value??DBNull.Value);
			}
			using var reader=cmd.ExecuteReader();
			if(reader.FieldCount==0)
			{
				result.Count=reader.RecordsAffected;
				return result;
			}
			int n=reader.FieldCount;
			result.Names=new string[n];
			result.Kinds=new char[n];
			// The declared types are read on the first row, where SQLite also knows the types of expressions.
			bool more=reader.Read();
			for(int i=0;i<n;i++)
			{
				result.Names[i]=reader.GetName(i);
				string decl;
				try { decl=reader.GetDataTypeName(i).ToLowerInvariant(); } catch { decl="text"; }
				result.Kinds[i]=Kind(decl);
			}
			for(;more;more=reader.Read())
			{
				var row=new object[n];
				for(int i=0;i<n;i++) row[i]=Value(reader.IsDBNull(i)?null:reader.GetValue(i),result.Kinds[i]);
				result.Rows.Add(row);
			}
			result.Count=result.Rows.Count;
			return result;
		}

		static char Kind(string decl)
		{
			if(decl.Contains("bit")) return 'b';
			if(decl.Contains("date")||decl.Contains("time")) return 'd';
			if(decl.Contains("int")) return 'i';
			if(decl.Contains("real")||decl.Contains("float")||decl.Contains("double")||decl.Contains("numeric")||decl.Contains("decimal")) return 'f';
			return 's';
		}

		static object Value(object v,char kind)
		{
			if(v==null) return null;
			switch(kind)
			{
				case 'b': return Convert.ToInt64(v,CultureInfo.InvariantCulture)!=0;
				case 'd': return v is string s?DateTime.Parse(s,CultureInfo.InvariantCulture):Convert.ToDateTime(v,CultureInfo.InvariantCulture);
				case 'i': return Convert.ToInt32(v,CultureInfo.InvariantCulture);
				case 'f': return Convert.ToDouble(v,CultureInfo.InvariantCulture);
				default: return v is byte[] bytes?Encoding.UTF8.GetString(bytes):Convert.ToString(v,CultureInfo.InvariantCulture);
			}
		}

		static string Literal(string text,Dictionary<string,object> pars)
		{
			if(text.StartsWith("@")) return Convert.ToString(pars[text],CultureInfo.InvariantCulture);
			return text.Trim('\'');
		}

		// T-SQL to SQLite, for the forms the site's SQL uses.
		public static string Translate(string sql)
		{
			sql=Regex.Replace(sql,@"\bgetdate\(\)",Now,RegexOptions.IgnoreCase);
			sql=Regex.Replace(sql,@"\bint\s+identity\s*(\(\s*\d+\s*,\s*\d+\s*\))?\s+(not\s+null\s+)?primary\s+key","integer primary key autoincrement",RegexOptions.IgnoreCase);
			Match top=Regex.Match(sql,@"^select\s+top\s+(\d+)\s+",RegexOptions.IgnoreCase);
			// Only a TOP at the very start of a SELECT is rewritten to LIMIT; SQL Server also
			// takes TOP in subqueries, which are left untranslated here.
			if(top.Success) sql="select "+sql.Substring(top.Length)+" limit "+top.Groups[1].Value;
			int at;
			while((at=CultureInfo.InvariantCulture.CompareInfo.IndexOf(sql,"datediff(",CompareOptions.IgnoreCase))>=0)
			{
				var args=new List<string>();
				int depth=0,start=at+9,i=start;
				for(;;i++)
				{
					char c=sql[i];
					if(c=='\'') i=sql.IndexOf('\'',i+1);
					else if(c=='(') depth++;
					else if(c==')'&&depth>0) depth--;
					else if((c==','&&depth==0)||c==')')
					{
						args.Add(sql.Substring(start,i-start).Trim());
						start=i+1;
						if(c==')') break;
					}
				}
				// DATEDIFF is handled only for day and minute units, and any other unit throws
				// NotSupportedException, while SQL Server also accepts units such as hour, month
				// and year.
				string unit=args[0].ToLowerInvariant(),a=args[1],b=args[2],expr;
				if(unit=="d"||unit=="dd"||unit=="day")
					expr="cast(julianday(date("+b+"))-julianday(date("+a+")) as integer)";
				else if(unit=="n"||unit=="mi"||unit=="minute")
					expr="((strftime('%s',substr("+b+",1,16))-strftime('%s',substr("+a+",1,16)))/60)";
				else throw new NotSupportedException("datediff unit "+unit);
				sql=sql.Substring(0,at)+expr+sql.Substring(i+1);
			}
			return sql;
		}

		// Statements split at ';' outside quotes, with '--' comments left out.
		static IEnumerable<string> Split(string sql)
		{
			var part=new StringBuilder();
			bool quoted=false;
			for(int i=0;i<sql.Length;i++)
			{
				char c=sql[i];
				if(c=='\'') quoted=!quoted;
				if(!quoted&&c=='-'&&i+1<sql.Length&&sql[i+1]=='-')
				{
					while(i<sql.Length&&sql[i]!='\n') i++;
					continue;
				}
				if(!quoted&&c==';')
				{
					if(part.ToString().Trim().Length>0) yield return part.ToString().Trim();
					part.Clear();
					continue;
				}
				part.Append(c);
			}
			if(part.ToString().Trim().Length>0) yield return part.ToString().Trim();
		}
	}
}
