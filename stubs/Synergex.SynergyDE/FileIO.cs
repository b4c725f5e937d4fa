// Stands in for the Synergy .NET runtime's channel I/O (Synergex.SynergyDE.SysRoutines io* routines,
// FileIOException, IOExtensions.IOHooks), written from the project's callers only. Channels 1..1024 over files
// on disk; a name "LOGICAL:rest" resolves through the environment and '\' becomes '/'. Sequential files are text
// lines; relative files are records of RECSIZ bytes, each followed by a newline. The indexed format is the
// stand-in's own (real Synergy ISAM files cannot be read): a header line "SDEISAM <record size> <key offset>:<key
// length> ..." (offsets 0-based, key 0 first and unique), then slots of a state byte (' ' live, 'D' deleted), the
// record and a newline; a record's RFA is its slot number. A read on an update channel locks the record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Synergex.SynergyDE
{
	/// <summary>An I/O error that the I/O qualifier's error list does not ask to be returned.</summary>
	public class FileIOException : Exception
	{
		public int ErrorNumber { get; }

		public FileIOException(int errorNumber) : base(SysRoutines.ErrorText(errorNumber)) => ErrorNumber = errorNumber;
	}

	public static partial class SysRoutines
	{
		public static class SynIo
		{
			public const int NORMAL = 0, EOF = 1;
		}

		/// <summary>I/O qualifiers; errors in the list (-1: all) are returned as the status instead of thrown.</summary>
		public class SynIoQual
		{
			internal short[] Errors = new short[0];
			internal int Match = -1, Lock = -1, Recsiz, Keynum = -1, Reverse;
			internal AlphaDesc Rfa, GetRfa;

			public SynIoQual SetIoErrorList(short[] errors) { Errors = errors; return this; }

			/// <summary>1: the key must match exactly; otherwise the first record with a key not below it.</summary>
			public SynIoQual SetMatch(int match) { Match = match; return this; }

			/// <summary>0: read without locking.</summary>
			public SynIoQual SetLock(int lockMode) { Lock = lockMode; return this; }

			public SynIoQual SetRecsiz(int size) { Recsiz = size; return this; }

			/// <summary>Key of reference of ioread/iofind, and so the order of the ioreads after them.</summary>
			public SynIoQual SetKeynum(int keyNumber) { Keynum = keyNumber; return this; }

			/// <summary>1: ioreads goes backwards; ioread/iofind take the last record whose key is not above the one given.</summary>
			public SynIoQual SetReverse(int reverse) { Reverse = reverse; return this; }

			/// <summary>ioread reads the record at this RFA, whatever the key.</summary>
			public SynIoQual SetRfa(AlphaDesc rfa) { Rfa = rfa; return this; }

			/// <summary>Receives the RFA of the record read or stored.</summary>
			public SynIoQual SetGetRfa(AlphaDesc rfa) { GetRfa = rfa; return this; }
		}

		internal const int EOF = 1, BADCHANNEL = 7, FNF = 18, BADMODE = 22, IOERR = 30, LOCKED = 40, RNF = 53, DUPKEY = 54, NOCURR = 64;

		static readonly Dictionary<int, string> sErrorTexts = new Dictionary<int, string>
		{
			{ EOF, "End of file" }, { BADCHANNEL, "Bad channel number" }, { FNF, "File not found" },
			{ BADMODE, "Invalid operation for the file type or open mode" }, { IOERR, "I/O error" },
			{ LOCKED, "Record is locked" }, { RNF, "Record not found" }, { DUPKEY, "Duplicate key" }, { NOCURR, "No current record" },
		};

		internal static string ErrorText(int error) => sErrorTexts.TryGetValue(error, out string text) ? text : "Error " + error;

		[ThreadStatic]
		static int tLastError;
		static long sSysErr;
		internal static readonly Channel[] sChannels = new Channel[1025];
		static readonly Dictionary<string, Channel> sLocks = new Dictionary<string, Channel>();

		internal sealed class Channel
		{
			internal string Name;
			internal FileStream Fs;
			internal char Access, Type;		// I O U A; S(equential) R(elative) I(ndexed)
			internal int RecSize, Header, Lead;
			internal int[] Keys;			// offset, length pairs
			internal int Current;			// RFA of the last record read or stored
			internal int Found;				// RFA iofind positioned on: the next ioreads returns it
			internal int Deleted;			// RFA deleted while nothing is current: the next ioreads goes on from its place
			internal int KeyNum;			// key of reference
			internal string LockedKey;

			int SlotSize => Lead + RecSize + 1;

			internal int Count => (int)((Fs.Length - Header) / SlotSize);

			internal byte[] ReadSlot(int rfa, out bool live)
			{
				var b = new byte[SlotSize];
				Fs.Position = Header + (long)(rfa - 1) * SlotSize;
				Fs.Read(b, 0, b.Length);
				live = Lead == 0 || b[0] == (byte)' ';
				return b.Skip(Lead).Take(RecSize).ToArray();
			}

			internal void Write(int rfa, byte state, byte[] record)
			{
				var b = Enumerable.Repeat((byte)' ', SlotSize).ToArray();
				b[0] = state;
				Array.Copy(record, 0, b, Lead, Math.Min(record.Length, RecSize));
				b[SlotSize - 1] = (byte)'\n';
				Fs.Position = Header + (long)(rfa - 1) * SlotSize;
				Fs.Write(b, 0, b.Length);
				Fs.Flush();
			}

			internal string Key(byte[] record, int key) => VariantDesc.Latin1(record).PadRight(RecSize).Substring(Keys[2 * key], Keys[2 * key + 1]);

			/// <summary>Live records (and the one at keep) with their RFAs: relative in record order, indexed in the order of key.</summary>
			internal List<KeyValuePair<int, byte[]>> Records(int key = 0, int keep = 0)
			{
				if (Type == 'S')
					throw new FileIOException(BADMODE);
				var list = new List<KeyValuePair<int, byte[]>>();
				for (int rfa = 1; rfa <= Count; rfa++)
				{
					byte[] record = ReadSlot(rfa, out bool live);
					if (live || rfa == keep)
						list.Add(new KeyValuePair<int, byte[]>(rfa, record));
				}
				return Type == 'R' ? list : list.OrderBy(r => Key(r.Value, key), StringComparer.Ordinal).ToList();
			}

			/// <summary>Locks rfa for this channel when it is open for update (lock mode 0: release only).</summary>
			internal bool Lock(int rfa, int lockMode)
			{
				Unlock();
				if (Access != 'U' || lockMode == 0)
					return true;
				string key = Name + "|" + rfa;
				if (sLocks.TryGetValue(key, out Channel owner) && owner != this)
					return false;
				sLocks[key] = this;
				LockedKey = key;
				return true;
			}

			internal void Unlock()
			{
				if (LockedKey != null)
					sLocks.Remove(LockedKey);
				LockedKey = null;
			}

			/// <summary>Reads (and on an update channel locks) the live record at rfa into record.</summary>
			internal void Read(int rfa, AlphaDesc record, SynIoQual qual)
			{
				if (Type == 'S')
					throw new FileIOException(BADMODE);
				bool live = false;
				byte[] b = rfa >= 1 && rfa <= Count ? ReadSlot(rfa, out live) : null;
				if (!live)
					throw new FileIOException(RNF);
				if (!Lock(rfa, qual.Lock))
					throw new FileIOException(LOCKED);
				Current = rfa;
				Found = 0;
				record.Put(b);
				qual.GetRfa?.Store(rfa);
			}

			/// <summary>
			/// The first record (in the order of the key of reference) whose key, over the length of the key given,
			/// equals it (match 1) or is not below it; reverse: the last one that equals it or is not above it.
			/// </summary>
			internal int Find(AlphaDesc key, SynIoQual qual)
			{
				if (Type != 'I')
					throw new FileIOException(BADMODE);
				KeyNum = Math.Max(qual.Keynum, 0);
				int n = Math.Min(key.Len, Keys[2 * KeyNum + 1]);
				string wanted = key.Text.Substring(0, n);
				var records = Records(KeyNum);
				if (qual.Reverse == 1)
					records.Reverse();
				var hit = records.FirstOrDefault(r =>
				{
					int order = string.CompareOrdinal(Key(r.Value, KeyNum).Substring(0, n), wanted) * (qual.Reverse == 1 ? -1 : 1);
					return order == 0 || order > 0 && qual.Match != 1;
				});
				return hit.Value == null ? throw new FileIOException(RNF) : hit.Key;
			}

			internal void Delete(int rfa)
			{
				if (Type != 'I' || Access != 'U')
					throw new FileIOException(BADMODE);
				Write(rfa, (byte)'D', ReadSlot(rfa, out bool live));
				Unlock();
				Current = 0;
				Deleted = rfa;
			}
		}

		/// <summary>Runs an I/O routine: 0 on success, a listed error as the status, any other error thrown.</summary>
		static int Io(SynIoQual qual, Action body)
		{
			int error;
			try
			{
				lock (sChannels)
					body();
				return 0;
			}
			catch (FileIOException e)
			{
				error = e.ErrorNumber;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				sSysErr = e.HResult & 0xFFFF;
				error = e is FileNotFoundException || e is DirectoryNotFoundException ? FNF : IOERR;
			}
			tLastError = error;
			if (qual != null && (qual.Errors.Contains((short)error) || qual.Errors.Contains((short)-1)))
				return error;
			throw new FileIOException(error);
		}

		internal static Channel Chan(int channel)
		{
			Channel c = channel > 0 && channel <= 1024 ? sChannels[channel] : null;
			return c ?? throw new FileIOException(BADCHANNEL);
		}

		static string Resolve(AlphaDesc file)
		{
			string name = file.Text.Trim(' ', '\0').Replace('\\', '/');
			int colon = name.IndexOf(':');
			string logical = colon > 0 ? Environment.GetEnvironmentVariable(name.Substring(0, colon)) : null;
			if (logical != null)
				name = logical.Replace('\\', '/').TrimEnd('/') + "/" + name.Substring(colon + 1);
			return Path.GetFullPath(name);
		}

		/// <summary>
		/// Opens file on channel (0: the lowest free one, written back). Modes, any case: I, O, A (sequential),
		/// I:R / U:R (relative, RECSIZ from the qualifier), I:I / U:I (indexed).
		/// </summary>
		public static int ioopen(NumericParam channel, AlphaDesc mode, AlphaDesc file, SynIoQual qual = null)
		{
			return Io(qual, () =>
			{
				string m = mode.Text.Trim(' ', '\0').ToUpperInvariant();
				int number = channel.ToInt();
				if (number == 0)
					number = Array.FindIndex(sChannels, 1, c => c == null);
				if (number < 1 || number > 1024 || sChannels[number] != null)
					throw new FileIOException(BADCHANNEL);
				var c = new Channel { Name = Resolve(file), Access = m[0], Type = m.Length > 2 && m[1] == ':' ? m[2] : 'S' };
				if ((c.Type == 'S' ? "IOA" : c.Type == 'R' || c.Type == 'I' ? "IU" : "").IndexOf(c.Access) < 0)
					throw new FileIOException(BADMODE);
				c.Fs = c.Access == 'O' ? new FileStream(c.Name, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)
					: c.Access == 'A' ? new FileStream(c.Name, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)
					: new FileStream(c.Name, FileMode.Open, c.Access == 'U' ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite, c.Type == 'S' ? 4096 : 1);
				if (c.Type == 'R')
					c.RecSize = qual?.Recsiz ?? 0;
				if (c.Type == 'I')
				{
					string[] header = ReadLine(c.Fs)?.Split(' ');
					if (header == null || header[0] != "SDEISAM")
					{
						c.Fs.Dispose();
						throw new FileIOException(BADMODE);
					}
					c.RecSize = int.Parse(header[1]);
					c.Keys = header.Skip(2).SelectMany(k => k.Split(':')).Select(int.Parse).ToArray();
					c.Header = (int)c.Fs.Position;
					c.Lead = 1;
				}
				if (c.Type != 'S' && c.RecSize < 1)
				{
					c.Fs.Dispose();
					throw new FileIOException(BADMODE);
				}
				sChannels[number] = c;
				channel.Store(number);
			});
		}

		static string ReadLine(FileStream fs)
		{
			var line = new StringBuilder();
			int b;
			while ((b = fs.ReadByte()) >= 0 && b != '\n')
				line.Append((char)b);
			return b < 0 && line.Length == 0 ? null : line.ToString().TrimEnd('\r');
		}

		public static void ioclose(int channel)
		{
			lock (sChannels)
			{
				Channel c = channel > 0 && channel <= 1024 ? sChannels[channel] : null;
				c?.Unlock();
				c?.Fs.Dispose();
				if (c != null)
					sChannels[channel] = null;
			}
		}

		public static void iounlock(int channel) => Io(null, () => Chan(channel).Unlock());

		/// <summary>Keyed read (see SynIoQual: key of reference, match, reverse, RFA).</summary>
		public static int ioread(int channel, AlphaDesc record, AlphaDesc key, SynIoQual qual = null)
		{
			qual = qual ?? new SynIoQual();
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				c.Read(qual.Rfa != null ? (int)qual.Rfa.Value : c.Find(key, qual), record, qual);
			});
		}

		/// <summary>Reads record number recordNumber of a relative file.</summary>
		public static int ioread(int channel, AlphaDesc record, NumericParam recordNumber, SynIoQual qual = null)
		{
			qual = qual ?? new SynIoQual();
			return Io(qual, () => Chan(channel).Read(recordNumber.ToInt(), record, qual));
		}

		/// <summary>Like ioread, but reads and locks nothing: the next ioreads returns the record found.</summary>
		public static int iofind(int channel, AlphaDesc key, SynIoQual qual = null)
		{
			qual = qual ?? new SynIoQual();
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				c.Found = c.Find(key, qual);
				c.Unlock();
			});
		}

		/// <summary>The next line (sequential), or record in the order of the key of reference (reverse: the previous one).</summary>
		public static int ioreads(int channel, AlphaDesc buffer, SynIoQual qual = null)
		{
			qual = qual ?? new SynIoQual();
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				if (c.Type == 'S')
				{
					string line = ReadLine(c.Fs) ?? throw new FileIOException(EOF);
					buffer.Put(VariantDesc.Latin1(line));
					return;
				}
				int from = c.Found != 0 ? c.Found : c.Current != 0 ? c.Current : c.Deleted;
				var records = c.Records(c.KeyNum, from);
				int at = records.FindIndex(r => r.Key == from);
				int next = c.Found != 0 ? at : qual.Reverse == 1 ? (at < 0 ? records.Count : at) - 1 : at + 1;
				if (next < 0 || next >= records.Count)
					throw new FileIOException(EOF);
				c.Read(records[next].Key, buffer, qual);
			});
		}

		/// <summary>Writes the record as a line of a sequential file open for output or append.</summary>
		public static int iowrites(int channel, AlphaDesc record, SynIoQual qual = null)
		{
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				if (c.Type != 'S' || c.Access == 'I')
					throw new FileIOException(BADMODE);
				byte[] b = record.Bytes().Concat(new[] { (byte)'\n' }).ToArray();
				c.Fs.Write(b, 0, b.Length);
				c.Fs.Flush();
			});
		}

		/// <summary>Adds a record to an indexed file open for update; key 0 must be new.</summary>
		public static int iostore(int channel, AlphaDesc record, SynIoQual qual = null)
		{
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				byte[] b = Writable(c, record, 0);
				c.Current = c.Count + 1;
				c.Write(c.Current, (byte)' ', b);
				qual?.GetRfa?.Store(c.Current);
			});
		}

		/// <summary>Rewrites the channel's current record (the last read, or the one a Select is on) and releases its lock.</summary>
		public static int iowrite(int channel, AlphaDesc record, SynIoQual qual = null)
		{
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				if (c.Current == 0)
					throw new FileIOException(NOCURR);
				byte[] b = Writable(c, record, c.Current);
				c.Write(c.Current, (byte)' ', b);
				c.Unlock();
			});
		}

		/// <summary>Deletes the record locked on the channel.</summary>
		public static int iodelete(int channel, SynIoQual qual = null)
		{
			return Io(qual, () =>
			{
				Channel c = Chan(channel);
				if (c.LockedKey == null)
					throw new FileIOException(NOCURR);
				c.Delete(c.Current);
			});
		}

		/// <summary>The record's bytes, checked for an update channel and (indexed) for key 0 of another record than rfa.</summary>
		static byte[] Writable(Channel c, AlphaDesc record, int rfa)
		{
			if (c.Type == 'S' || c.Access != 'U')
				throw new FileIOException(BADMODE);
			byte[] b = record.Bytes();
			if (c.Type == 'I' && c.Records().Any(r => r.Key != rfa && c.Key(r.Value, 0) == c.Key(b, 0)))
				throw new FileIOException(DUPKEY);
			return b;
		}

		/// <summary>Numeric information about the file open on channel: NUMRECS, SIZE, NUMKEYS, KPOSITION and KEYLENGTH (of keyNumber).</summary>
		public static int f_isinfo(NumericParam channel, AlphaDesc item, NumericParam keyNumber, NumericParam segment)
		{
			lock (sChannels)
			{
				Channel c = Chan(channel.ToInt());
				int key = VariantDesc.Passed(keyNumber) ? keyNumber.ToInt() : 0;
				switch (item.Text.Trim(' ', '\0').ToUpperInvariant())
				{
					case "NUMRECS": return c.Records().Count;
					case "SIZE": return c.RecSize;
					case "NUMKEYS": return (c.Keys?.Length ?? 0) / 2;
					case "KPOSITION": return c.Keys[2 * key] + 1;
					case "KEYLENGTH": return c.Keys[2 * key + 1];
					default: throw new NotSupportedException("f_isinfo " + item.Text.Trim());
				}
			}
		}

		public static int f_chopen(NumericParam channel)
		{
			int n = channel.ToInt();
			lock (sChannels)
				return n > 0 && n <= 1024 && sChannels[n] != null ? 1 : 0;
		}

		/// <summary>Information about the file open on channel; the stand-in knows "FILENAME".</summary>
		public static AlphaDesc f_isinfoa(NumericParam channel, AlphaDesc item, NumericParam n1, NumericParam n2)
		{
			if (item.Text.Trim(' ', '\0').ToUpperInvariant() != "FILENAME")
				throw new NotSupportedException("f_isinfoa " + item.Text.Trim());
			lock (sChannels)
				return new AlphaDesc(Chan(channel.ToInt()).Name);
		}

		public static void s_filnm(NumericParam channel, AlphaDesc name, NumericParam n1)
		{
			lock (sChannels)
				name.Store(Chan(channel.ToInt()).Name);
		}

		/// <summary>The value of key keyNumber in record, by the key table of the indexed file open on channel.</summary>
		public static AlphaDesc f_keyval(NumericParam channel, AlphaDesc record, NumericParam keyNumber, AlphaDesc a1)
		{
			lock (sChannels)
			{
				Channel c = Chan(channel.ToInt());
				if (c.Type != 'I')
					throw new FileIOException(BADMODE);
				return new AlphaDesc(c.Key(record.Bytes(), keyNumber.ToInt()));
			}
		}

		public static void s_delet(AlphaDesc file) => File.Delete(Resolve(file));

		/// <summary>Last I/O error of this thread.</summary>
		public static int f_error(NumericParam n1, NumericParam n2, NumericParam n3, NumericParam n4) => tLastError;

		public static void s_ertxt(int error, AlphaDesc text) => text.Store(ErrorText(error));

		/// <summary>The stand-in's own: creates an empty indexed file (for test data); keys are 0-based offset, length pairs.</summary>
		public static void CreateIndexedFile(string file, int recordSize, params int[] keys) =>
			File.WriteAllText(Resolve(file), "SDEISAM " + recordSize + " " + string.Join(" ", Enumerable.Range(0, keys.Length / 2).Select(k => keys[2 * k] + ":" + keys[2 * k + 1])) + "\n");
	}
}

namespace Synergex.SynergyDE.IOExtensions
{
	/// <summary>Base of a user's I/O hook class, built for a channel (FileHookManagment creates it by reflection).</summary>
	public abstract class IOHooks : IDisposable
	{
		protected IOHooks(int channel) { }

		public virtual void Dispose() { }
	}
}
