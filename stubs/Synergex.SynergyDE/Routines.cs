// Stands in for the Synergy .NET runtime (Synergex.SynergyDE.SysRoutines): string routines, memory and
// handles, logicals (process environment variables) and system routines, written from the project's callers only.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Synergex.SynergyDE
{
	/// <summary>The memory handles one caller allocated through memproc; disposeHandles frees them.</summary>
	public class MemHandles
	{
		internal readonly List<int> Handles = new List<int>();
	}

	public static partial class SysRoutines
	{
		#region strings

		/// <summary>1-based position of find in text from start, 0 when absent.</summary>
		public static int f_instr(int start, AlphaDesc text, AlphaDesc find)
		{
			if (start < 1 || start > text.Len)
				return 0;
			return text.Text.IndexOf(find.Text, start - 1, StringComparison.Ordinal) + 1;
		}

		/// <summary>The text without trailing blanks (a NUL counts as blank).</summary>
		public static AlphaDesc f_atrim(AlphaDesc text) => new AlphaDesc(text.Text.TrimEnd(' ', '\0'));

		/// <summary>Length without trailing blanks.</summary>
		public static int f_trim(AlphaDesc text) => text.Text.TrimEnd(' ', '\0').Length;

		public static AlphaDesc f_string(long value) => new AlphaDesc(VariantDesc.NumText(value, 0));

		public static AlphaDesc f_string(NumericParam value) => new AlphaDesc(value.Number);

		/// <summary>Fills target with repeats of fill.</summary>
		public static void s_fill(AlphaDesc fill, AlphaDesc target)
		{
			byte[] f = fill.Bytes(), b = new byte[target.Len];
			for (int i = 0; i < b.Length; i++)
				b[i] = f[i % f.Length];
			target.Put(b);
		}

		/// <summary>
		/// Splits text into items from start (0 counts as 1): a run of letters, digits, '_', '$' or '.' is one item
		/// (type 1, or 2 when it starts with a digit), text between two quote characters (opt, when passed) is one
		/// item (type 4), every other non-blank character is an item of its own (type 3); blanks separate. Stores at
		/// most max items (no limit when max is not a positive number) as 1-based positions, lengths and types into the arrays
		/// that start at pos1, len1 and type1; the item count into count; into end 0 when all is parsed, else where to go on.
		/// </summary>
		public static void s_s_parse(AlphaDesc text, NumericParam start, NumericParam max, NumericParam pos1, NumericParam len1,
			NumericParam type1, NumericParam count, NumericParam end, NumericParam opt)
		{
			string s = text.Text;
			decimal limit = max.Kind != 'A' ? max.Value : decimal.TryParse(max.Text.Trim(), out decimal parsed) ? parsed : 0;
			if (limit < 1)
				limit = int.MaxValue;
			char quote = VariantDesc.Passed(opt) && opt.Kind == 'A' ? opt.Text[0] : '\0';
			int i = Math.Max(start.ToInt(), 1) - 1, items = 0;
			while (true)
			{
				while (i < s.Length && (s[i] == ' ' || s[i] == '\0'))
					i++;
				if (i >= s.Length || items == limit)
					break;
				int from = i, type = 3;
				if (s[i] == quote)
				{
					int close = s.IndexOf(quote, i + 1);
					i = close < 0 ? s.Length : close + 1;
					type = 4;
				}
				else if (char.IsLetterOrDigit(s[i]) || "_$.".IndexOf(s[i]) >= 0)
				{
					type = char.IsDigit(s[i]) ? 2 : 1;
					while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_$.".IndexOf(s[i]) >= 0))
						i++;
				}
				else
					i++;
				Element(pos1, items).Store(from + 1);
				Element(len1, items).Store(i - from);
				Element(type1, items).Store(type);
				items++;
			}
			count.Store(items);
			end.Store(i >= s.Length ? 0 : i + 1);
		}

		static VariantDesc Element(VariantDesc first, int index) => first.At(first.Addr + index * first.Len, first.Len);

		/// <summary>A decimal view of the alpha's bytes.</summary>
		public static DecimalDesc H_DCAST(AlphaDesc a) => a.Shares(new DecimalDesc(a.Addr, 0, a.Len));

		/// <summary>An integer view of the alpha's bytes.</summary>
		public static IntegerDesc H_ICSTU(AlphaDesc a) => a.Shares(new IntegerDesc(a.Addr, 0, a.Len));

		#endregion

		#region memory

		static readonly Dictionary<int, IntPtr> sHandles = new Dictionary<int, IntPtr>();
		static int sLastHandle;

		/// <summary>Copies len bytes of the initial image, from image + pos, to dest.</summary>
		public static unsafe void init(IntPtr dest, IntPtr image, int pos, int len)
		{
			Buffer.MemoryCopy((byte*)image + pos, (byte*)dest, len, len);
		}

		public static IntPtr malloc2(int size) => Mem.Alloc(size);

		public static void free2(IntPtr pointer, int size) => Marshal.FreeHGlobal(pointer);

		/// <summary>Function 1 allocates size zeroed bytes and returns the handle (added to handles); the stand-in knows no other function.</summary>
		public static int memproc(MemHandles handles, DecimalDesc function, IntegerDesc size, DecimalDesc handle)
		{
			if ((int)function != 1)
				throw new NotSupportedException("memproc function " + (int)function);
			lock (sHandles)
			{
				sHandles[++sLastHandle] = Mem.Alloc(size);
				handles?.Handles.Add(sLastHandle);
				return sLastHandle;
			}
		}

		/// <summary>The template bound to the memory of handle, at the template's offset.</summary>
		public static VariantDesc hatm1(VariantDesc template, int handle)
		{
			lock (sHandles)
				return template.At(sHandles[handle] + (int)template.Addr, template.Len);
		}

		public static void disposeHandles(MemHandles handles)
		{
			lock (sHandles)
			{
				foreach (int h in handles.Handles)
				{
					Marshal.FreeHGlobal(sHandles[h]);
					sHandles.Remove(h);
				}
				handles.Handles.Clear();
			}
		}

		#endregion

		#region environment and system

		/// <summary>Reads the logical (environment variable) name into value, its length into length (0 when undefined).</summary>
		public static void s_getlog(AlphaDesc name, VariantDesc value, NumericParam length)
		{
			string v = Environment.GetEnvironmentVariable(name.Text.Trim(' ', '\0')) ?? "";
			value.Store(v);
			length.Store(v.Length);
		}

		public static void s_setlog(AlphaDesc name, VariantDesc value, NumericParam status)
		{
			Environment.SetEnvironmentVariable(name.Text.Trim(' ', '\0'), value.ToString().TrimEnd(' ', '\0'));
			status.Store(0);
		}

		/// <summary>The local date and time as YYYYMMDDhhmmssuuuuuu.</summary>
		public static AlphaDesc f_datetime(NumericParam unused)
		{
			DateTime now = DateTime.Now;
			return new AlphaDesc(now.ToString("yyyyMMddHHmmss") + (now.Ticks % TimeSpan.TicksPerSecond / 10).ToString("D6"));
		}

		public static void Sleep(ImpliedNumericParam seconds) => Thread.Sleep((int)(seconds.Value * 1000));

		public static long f_syserr() => sSysErr;

		public static void s_server_thread_init() { }

		public static void s_server_thread_shutdown() { }

		/// <summary>Routine addresses do not exist in .NET; only an unused parser method asks.</summary>
		public static long f_xaddr(AlphaDesc routine, AlphaDesc library, NumericParam options) =>
			throw new NotSupportedException("f_xaddr " + routine.ToString().Trim());

		/// <summary>The stand-in has no encryption; only a branch that never runs (no SSL) calls these.</summary>
		public static void f_data_encrypt(NumericParam method, AlphaDesc key, AlphaDesc data, AlphaDesc output, NumericParam length,
			AlphaDesc a1, AlphaDesc a2, NumericParam n1) => throw new NotSupportedException("f_data_encrypt");

		public static void f_data_decrypt(NumericParam method, AlphaDesc key, AlphaDesc data, AlphaDesc output, NumericParam length,
			AlphaDesc a1, AlphaDesc a2, NumericParam n1) => throw new NotSupportedException("f_data_decrypt");

		#endregion
	}
}
