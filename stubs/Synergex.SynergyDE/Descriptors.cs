// Stands in for the Synergy .NET runtime (Synergex.SynergyDE): descriptors, the metadata attributes and the
// pointer helpers, written from the project's callers only. A descriptor is a fixed-length view over memory:
// alpha (bytes as Latin-1 text), zoned decimal (ASCII digits, a negative value overpunches its last digit with
// 'p'..'y', implied places in Prec) or little-endian signed integer. A relative template (CreateRelative)
// holds its offset in Addr until hatm1 binds it to memory.
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Synergex.SynergyDE
{
	/// <summary>Metadata of the Synergy compiler; the stand-in reads none of it.</summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class SynLoadAttribute : Attribute
	{
		public int tp, sz, of, rt, md, df, ac, pr;
		public string nm, tn;
	}
	public class SynRecordAttribute : SynLoadAttribute { }
	public class SynStructAttribute : SynLoadAttribute { }
	public class SynGroupAttribute : SynLoadAttribute { }
	public class SynRoutineAttribute : SynLoadAttribute { }

	public interface IStructWrapper<T> { }

	public class Gen_Couple<TStruct, TWrapper>
	{
		public TWrapper wrapper;
	}

	/// <summary>Memory owned by a descriptor created without a pointer; freed when no view holds it.</summary>
	internal sealed unsafe class Mem
	{
		internal readonly IntPtr P;

		internal Mem(int size) => P = Alloc(size);

		/// <summary>size zeroed bytes of unmanaged memory.</summary>
		internal static IntPtr Alloc(int size)
		{
			IntPtr p = Marshal.AllocHGlobal(Math.Max(size, 1));
			for (int i = 0; i < size; i++)
				((byte*)p)[i] = 0;
			return p;
		}

		~Mem() => Marshal.FreeHGlobal(P);
	}

	public unsafe class VariantDesc
	{
		internal IntPtr Addr;
		internal int Len;
		internal char Kind;		// 'A' alpha, 'D' zoned decimal, 'I' integer
		internal int Prec;		// implied decimal places of a 'D'
		internal object Keep;	// the Mem this view looks at, kept alive with it

		public static readonly DecimalDesc notPassedDecimal = new DecimalDesc(1);
		public static readonly AlphaDesc notPassedAlpha = new AlphaDesc(1);
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		protected VariantDesc() { }

		public VariantDesc(int value) : this('I', 8, 0) => Store(value);

		public VariantDesc(double value) : this('D', 28, 10) => Store((decimal)value);

		public VariantDesc(VariantDesc value) : this(value.Kind, value.Len, value.Prec) => Store(value);

		internal VariantDesc(char kind, int len, int prec)
		{
			var mem = new Mem(len);
			Kind = kind; Len = len; Prec = prec; Keep = mem; Addr = mem.P;
			Clear();
		}

		internal VariantDesc(char kind, IntPtr addr, int len, int prec)
		{
			Kind = kind; Addr = addr; Len = len; Prec = prec;
		}

		internal byte* P => (byte*)Addr;

		/// <summary>The same kind of view over other memory.</summary>
		internal VariantDesc At(IntPtr addr, int len)
		{
			var d = (VariantDesc)MemberwiseClone();
			d.Addr = addr;
			d.Len = len;
			return d;
		}

		internal T Shares<T>(T view) where T : VariantDesc
		{
			view.Keep = Keep;
			return view;
		}

		public static int CheckPassedObj(object arg) =>
			arg == null || ReferenceEquals(arg, notPassedDecimal) || ReferenceEquals(arg, notPassedAlpha) ? 0 : 1;

		internal static bool Passed(object arg) => CheckPassedObj(arg) != 0;

		/// <summary>An argument that was not passed reads as zero: nothing to check here.</summary>
		public void CheckReadorZero() { }

		public void CheckWrite()
		{
			if (!Passed(this))
				throw new InvalidOperationException("Argument not passed");
		}

		#region bytes, text and value

		internal byte[] Bytes()
		{
			var b = new byte[Len];
			Marshal.Copy(Addr, b, 0, Len);
			return b;
		}

		internal string Text => Latin1(Bytes());

		/// <summary>Puts bytes left-justified (or right-justified), blank padded, truncated on the other side.</summary>
		internal void Put(byte[] b, bool right = false)
		{
			int n = Math.Min(b.Length, Len);
			for (int i = 0; i < Len; i++)
				P[i] = (byte)' ';
			Marshal.Copy(b, right ? b.Length - n : 0, Addr + (right ? Len - n : 0), n);
		}

		internal static byte[] Latin1(string s)
		{
			var b = new byte[s.Length];
			for (int i = 0; i < s.Length; i++)
				b[i] = (byte)s[i];
			return b;
		}

		internal static string Latin1(byte[] b)
		{
			var c = new char[b.Length];
			for (int i = 0; i < b.Length; i++)
				c[i] = (char)b[i];
			return new string(c);
		}

		internal static decimal Pow10(int n)
		{
			decimal p = 1;
			while (n-- > 0)
				p *= 10;
			return p;
		}

		internal static decimal Parse(string text)
		{
			text = text.Trim(' ', '\0');
			return text.Length == 0 ? 0 : decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, Inv);
		}

		internal static string NumText(decimal value, int prec) =>
			prec > 0 ? value.ToString("F" + prec, Inv) : decimal.Truncate(value).ToString(Inv);

		internal decimal Value
		{
			get
			{
				if (Kind == 'A')
					return Parse(Text);
				if (Kind == 'I')
				{
					long v = (sbyte)P[Len - 1];
					for (int i = Len - 2; i >= 0; i--)
						v = (v << 8) | P[i];
					return v;
				}
				decimal d = 0;
				bool negative = false;
				for (int i = 0; i < Len; i++)
				{
					int c = P[i];
					if (c >= 'p' && c <= 'y')
					{
						negative = true;
						c -= 'p' - '0';
					}
					else if (c == ' ' || c == 0)
						c = '0';
					else if (c < '0' || c > '9')
						throw new FormatException("Bad digit encountered");
					d = d * 10 + (c - '0');
				}
				return (negative ? -d : d) / Pow10(Prec);
			}
			set
			{
				if (Kind == 'A')
				{
					Put(Latin1(NumText(value, 0)), true);
				}
				else if (Kind == 'I')
				{
					long v = (long)decimal.Truncate(value);
					for (int i = 0; i < Len; i++, v >>= 8)
						P[i] = (byte)v;
				}
				else
				{
					// Storing into a smaller number drops the high-order digits
					decimal digits = decimal.Truncate(Math.Abs(value) * Pow10(Prec)) % Pow10(Len);
					string text = digits.ToString(Inv).PadLeft(Len, '0');
					for (int i = 0; i < Len; i++)
						P[i] = (byte)text[i];
					if (value < 0 && digits != 0)
						P[Len - 1] += 'p' - '0';
				}
			}
		}

		/// <summary>The text a number gives when stored in an alpha (f_string, ToString).</summary>
		internal string Number => NumText(Value, Kind == 'D' ? Prec : 0);

		#endregion

		#region DBL store rules

		public void Clear()
		{
			byte fill = Kind == 'A' ? (byte)' ' : Kind == 'D' ? (byte)'0' : (byte)0;
			for (int i = 0; i < Len; i++)
				P[i] = fill;
		}

		/// <summary>alpha←alpha left-justified, alpha←number right-justified text, number←alpha parsed, number←number by value.</summary>
		public void Store(VariantDesc source)
		{
			if (Kind == 'A')
				Put(source.Kind == 'A' ? source.Bytes() : Latin1(source.Number), source.Kind != 'A');
			else
				Value = source.Value;
		}

		public void Store(AlphaDesc source) => Store((VariantDesc)source);

		public void Store(IntegerDesc source) => Store((VariantDesc)source);

		public void Store(long value) => Value = value;

		public void Store(decimal value) => Value = value;

		public void Store(string value)
		{
			if (Kind == 'A')
				Put(Latin1(value ?? ""));
			else
				Value = Parse(value ?? "");
		}

		/// <summary>Stores a number through a format: X is a digit, Z a digit blanked while leading zero, anything else is literal.</summary>
		public void Store(VariantDesc source, string format)
		{
			string digits = decimal.Truncate(Math.Abs(source.Value) * Pow10(source.Kind == 'D' ? source.Prec : 0)).ToString(Inv);
			var text = format.ToCharArray();
			int next = digits.Length - 1;
			for (int i = text.Length - 1; i >= 0; i--)
				if (text[i] == 'X' || text[i] == 'Z')
					text[i] = next >= 0 ? digits[next--] : text[i] == 'X' ? '0' : ' ';
			Store(new string(text));
		}

		#endregion

		#region ranges, copies and conversions

		public VariantDesc AbsRange(int from, int to) => RelRange(from, to - from + 1);

		public VariantDesc RelRange(int position, int length)
		{
			if (position < 1 || length < 0 || position + length - 1 > Len)
				throw new IndexOutOfRangeException("Subscript out of range");
			return RelRangeNC(position, length);
		}

		public VariantDesc RelRangeNC(int position, int length) => At(Addr + position - 1, length);

		public VariantDesc CopyDesc() => (VariantDesc)MemberwiseClone();

		/// <summary>A detached copy of the same kind and length.</summary>
		public object ValueCopy()
		{
			var mem = new Mem(Len);
			var copy = At(mem.P, Len);
			copy.Keep = mem;
			Marshal.Copy(Bytes(), 0, mem.P, Len);
			return copy;
		}

		public int ToInt() => (int)Value;

		public sbyte ToSByte() => (sbyte)Value;

		/// <summary>This as a numeric argument, over the same bytes (an alpha reads as the number its text holds).</summary>
		public NumericParam ToNumericParam() => this as NumericParam ?? Shares(new NumericParam(Kind, Addr, Len, Prec));

		public DecimalDesc CnvrtToDecimalDesc()
		{
			long value = (long)Value;
			return new DecimalDesc(value, Math.Max(1, Math.Abs(value).ToString(Inv).Length));
		}

		public static explicit operator VariantDesc(int value) => IntegerDesc.Cnvrt(value);

		public override string ToString() => Kind == 'A' ? Text : Number;

		#endregion

		#region comparisons

		/// <summary>Alpha with alpha compares over the shorter length (DBL .EQ., .GT.); anything else by value.</summary>
		internal static int Compare(VariantDesc a, VariantDesc b)
		{
			if (a.Kind != 'A' || b.Kind != 'A')
				return a.Value.CompareTo(b.Value);
			int n = Math.Min(a.Len, b.Len);
			for (int i = 0; i < n; i++)
				if (a.P[i] != b.P[i])
					return a.P[i] < b.P[i] ? -1 : 1;
			return 0;
		}

		internal static bool Equal(VariantDesc a, VariantDesc b) => a is null || b is null ? ReferenceEquals(a, b) : Compare(a, b) == 0;

		public static bool operator ==(VariantDesc a, VariantDesc b) => Equal(a, b);

		public static bool operator !=(VariantDesc a, VariantDesc b) => !Equal(a, b);

		#endregion
	}

	public class AlphaDesc : VariantDesc
	{
		public AlphaDesc(int length) : base('A', length, 0) { }

		public AlphaDesc(string value) : this((value ?? "").Length) => Store(value);

		public AlphaDesc(IntPtr address, int length) : base('A', address, length, 0) { }

		public AlphaDesc(IntPtr address, int offset, int length) : base('A', address + offset, length, 0) { }

		public static AlphaDesc CreateRelative(int offset, int length) => new AlphaDesc((IntPtr)offset, length);

		public static AlphaDesc Cnvrt(string value) => new AlphaDesc(value);

		public static AlphaDesc Cnvrt(byte[] value)
		{
			var a = new AlphaDesc(value.Length);
			a.Put(value);
			return a;
		}

		/// <summary>DBL .NES.: not equal with the shorter one blank padded.</summary>
		public static bool op_NES(AlphaDesc a, AlphaDesc b) => a.Text.PadRight(b.Len) != b.Text.PadRight(a.Len);

		public static void ToUpper(AlphaDesc a) => a.Put(Latin1(a.Text.ToUpperInvariant()));

		public static void ToLower(AlphaDesc a) => a.Put(Latin1(a.Text.ToLowerInvariant()));

		public static implicit operator AlphaDesc(string value) => Cnvrt(value);

		public static implicit operator string(AlphaDesc a) => a?.Text;

		public static explicit operator byte[](AlphaDesc a) => a.Bytes();

		public static AlphaDesc operator +(AlphaDesc a, AlphaDesc b) => new AlphaDesc(a.Text + b.Text);

		public static bool operator ==(AlphaDesc a, AlphaDesc b) => Equal(a, b);

		public static bool operator !=(AlphaDesc a, AlphaDesc b) => !Equal(a, b);

		public static bool operator <(AlphaDesc a, AlphaDesc b) => Compare(a, b) < 0;

		public static bool operator >(AlphaDesc a, AlphaDesc b) => Compare(a, b) > 0;
	}

	/// <summary>Any numeric argument; numeric descriptors convert like numbers (SynergyIntConverter calls System.Convert).</summary>
	public class NumericParam : VariantDesc, IConvertible
	{
		protected NumericParam() { }

		internal NumericParam(char kind, int len, int prec) : base(kind, len, prec) { }

		internal NumericParam(char kind, IntPtr addr, int len, int prec) : base(kind, addr, len, prec) { }

		/// <summary>A temporary holding the value: a called routine's write to it goes nowhere.</summary>
		public static explicit operator NumericParam(int value) => IntegerDesc.Cnvrt(value);

		public static explicit operator NumericParam(AlphaDesc a) => a.ToNumericParam();

		TypeCode IConvertible.GetTypeCode() => TypeCode.Object;
		bool IConvertible.ToBoolean(IFormatProvider p) => Value != 0;
		byte IConvertible.ToByte(IFormatProvider p) => (byte)Value;
		char IConvertible.ToChar(IFormatProvider p) => (char)Value;
		DateTime IConvertible.ToDateTime(IFormatProvider p) => throw new InvalidCastException();
		decimal IConvertible.ToDecimal(IFormatProvider p) => Value;
		double IConvertible.ToDouble(IFormatProvider p) => (double)Value;
		short IConvertible.ToInt16(IFormatProvider p) => (short)Value;
		int IConvertible.ToInt32(IFormatProvider p) => (int)Value;
		long IConvertible.ToInt64(IFormatProvider p) => (long)Value;
		sbyte IConvertible.ToSByte(IFormatProvider p) => (sbyte)Value;
		float IConvertible.ToSingle(IFormatProvider p) => (float)Value;
		string IConvertible.ToString(IFormatProvider p) => ToString();
		object IConvertible.ToType(Type t, IFormatProvider p) => Convert.ChangeType(Value, t, p);
		ushort IConvertible.ToUInt16(IFormatProvider p) => (ushort)Value;
		uint IConvertible.ToUInt32(IFormatProvider p) => (uint)Value;
		ulong IConvertible.ToUInt64(IFormatProvider p) => (ulong)Value;
	}

	public class DecimalDesc : NumericParam
	{
		public DecimalDesc(int length) : base('D', length, 0) { }

		public DecimalDesc(long value, int length) : this(length) => Store(value);

		public DecimalDesc(IntPtr address, int offset, int length) : base('D', address + offset, length, 0) { }

		public static DecimalDesc CreateRelative(int offset, int length) => new DecimalDesc((IntPtr)offset, 0, length);

		public static DecimalDesc op_MultiplicationAssignment(DecimalDesc target, DecimalDesc factor)
		{
			target.Value *= factor.Value;
			return target;
		}

		static DecimalDesc Result(decimal value)
		{
			var d = new DecimalDesc(28);
			d.Value = value;
			return d;
		}

		public static implicit operator DecimalDesc(long value) => Result(value);

		public static explicit operator int(DecimalDesc d) => (int)d.Value;

		public static bool operator true(DecimalDesc d) => d.Value != 0;

		public static bool operator false(DecimalDesc d) => d.Value == 0;

		public static bool operator !(DecimalDesc d) => d.Value == 0;

		/// <summary>Increments in place: the caller's view (a range of a record) is updated.</summary>
		public static DecimalDesc operator ++(DecimalDesc d)
		{
			d.Value += 1;
			return d;
		}

		public static DecimalDesc operator +(DecimalDesc a, DecimalDesc b) => Result(a.Value + b.Value);

		public static DecimalDesc operator *(DecimalDesc a, DecimalDesc b) => Result(a.Value * b.Value);

		public static bool operator ==(DecimalDesc a, DecimalDesc b) => Equal(a, b);

		public static bool operator !=(DecimalDesc a, DecimalDesc b) => !Equal(a, b);

		public static bool operator <(DecimalDesc a, DecimalDesc b) => a.Value < b.Value;

		public static bool operator >(DecimalDesc a, DecimalDesc b) => a.Value > b.Value;

		public static bool operator <=(DecimalDesc a, DecimalDesc b) => a.Value <= b.Value;

		public static bool operator >=(DecimalDesc a, DecimalDesc b) => a.Value >= b.Value;
	}

	public class ImpliedNumericParam : NumericParam
	{
		internal ImpliedNumericParam(int len, int prec) : base('D', len, prec) { }

		internal ImpliedNumericParam(IntPtr addr, int len, int prec) : base('D', addr, len, prec) { }
	}

	public class ImpliedDecimalDesc : ImpliedNumericParam
	{
		public ImpliedDecimalDesc(int length, int precision) : base(length, precision) { }

		public ImpliedDecimalDesc(IntPtr address, int offset, int length, short precision) : base(address + offset, length, precision) { }

		public static ImpliedDecimalDesc CreateRelative(int offset, int length, int precision) => new ImpliedDecimalDesc((IntPtr)offset, 0, length, (short)precision);

		public static ImpliedDecimalDesc operator *(ImpliedDecimalDesc a, long b)
		{
			var d = new ImpliedDecimalDesc(28, a.Prec);
			d.Value = a.Value * b;
			return d;
		}

		public static bool operator ==(ImpliedDecimalDesc a, ImpliedDecimalDesc b) => Equal(a, b);

		public static bool operator !=(ImpliedDecimalDesc a, ImpliedDecimalDesc b) => !Equal(a, b);

		public static bool operator <(ImpliedDecimalDesc a, ImpliedDecimalDesc b) => a.Value < b.Value;

		public static bool operator >(ImpliedDecimalDesc a, ImpliedDecimalDesc b) => a.Value > b.Value;
	}

	public unsafe class IntegerDesc : NumericParam
	{
		public IntegerDesc(IntPtr address, int offset, int length) : base('I', address + offset, length, 0) { }

		IntegerDesc(int length) : base('I', length, 0) { }

		/// <summary>A view on the caller's int: what a called routine stores lands in it. The int must stay put while
		/// the view is used (a local; a field of an object may be moved by the garbage collector).</summary>
		public static IntegerDesc WrapDesc(ref int value)
		{
			fixed (int* p = &value)
				return new IntegerDesc((IntPtr)p, 0, 4);
		}

		public static IntegerDesc Cnvrt(long value)
		{
			var d = new IntegerDesc(8);
			d.Value = value;
			return d;
		}

		public static IntegerDesc CreateRelative(int offset, int length) => new IntegerDesc((IntPtr)offset, 0, length);

		public static implicit operator int(IntegerDesc d) => (int)d.Value;

		public static bool operator true(IntegerDesc d) => d.Value != 0;

		public static bool operator false(IntegerDesc d) => d.Value == 0;

		/// <summary>Increments in place.</summary>
		public static IntegerDesc operator ++(IntegerDesc d)
		{
			d.Value += 1;
			return d;
		}
	}

	public interface IArrayDesc
	{
		VariantDesc GetElement(int index);
	}

	public interface IArrayIntegerDesc { }

	/// <summary>count elements of the template's kind and length from base + offset; GetElement is 1-based.</summary>
	public class ArrayDesc : IArrayDesc, IArrayIntegerDesc
	{
		readonly VariantDesc mTemplate;
		readonly IntPtr mStart;
		readonly int mCount;

		public ArrayDesc(VariantDesc elementTemplate, IntPtr baseAddress, int offset, int count)
		{
			mTemplate = elementTemplate;
			mStart = baseAddress + offset;
			mCount = count;
		}

		public VariantDesc GetElement(int index)
		{
			if (index < 1 || index > mCount)
				throw new IndexOutOfRangeException("Subscript out of range");
			return mTemplate.At(mStart + (index - 1) * mTemplate.Len, mTemplate.Len);
		}
	}

	public static class SysUtil
	{
		public static string AbsRange(string text, int from, int to) => to < from ? "" : text.Substring(from - 1, to - from + 1);

		public static string RelRange(string text, int position, int length) => text.Substring(position - 1, length);
	}

	public static unsafe class SysUtil2
	{
#pragma warning disable CS8500 // the project's structs are not all unmanaged; their memory is never moved while in use
		public static IntPtr MakePtr<T>(ref T value) where T : struct
		{
			fixed (T* p = &value)
				return (IntPtr)p;
		}

		public static ref T MakeRef<T>(IntPtr address) where T : struct => ref *(T*)address;
#pragma warning restore CS8500
	}
}
