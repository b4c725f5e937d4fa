// Stands in for the Synergy .NET runtime's Select classes (Synergex.SynergyDE.Select), written from the project's
// callers only. A Select reads every record of the From channel into the From record area, keeps those its
// Where matches (its field descriptors point into that area), orders them and enumerates them; on an update
// channel each enumerated record is locked, and a registered Event decides what to do when another channel holds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Synergex.SynergyDE.Select
{
	/// <summary>The channel to select from and the record area its records are read into.</summary>
	public class From : IDisposable
	{
		internal readonly int Channel;
		internal readonly AlphaDesc Record;

		public From(NumericParam channel, AlphaDesc record)
		{
			Channel = channel.ToInt();
			Record = record;
		}

		public void Dispose() { }
	}

	/// <summary>
	/// A condition on fields of the From record area. new Where() matches every record; | and & combine.
	/// Alpha with alpha compares blank padded; anything else by value (an alpha value is read as a number).
	/// </summary>
	public class Where
	{
		readonly Func<bool> mTest;
		internal readonly string Text;

		public Where() : this(() => true, "") { }

		Where(Func<bool> test, string text)
		{
			mTest = test;
			Text = text;
		}

		internal bool Matches => mTest();

		public static Where operator |(Where a, Where b) => new Where(() => a.mTest() || b.mTest(), "(" + a.Text + ") OR (" + b.Text + ")");

		public static Where operator &(Where a, Where b) => new Where(() => a.mTest() && b.mTest(), "(" + a.Text + ") AND (" + b.Text + ")");

		static int Order(VariantDesc a, VariantDesc b) =>
			a.Kind == 'A' && b.Kind == 'A' ? string.CompareOrdinal(a.Text.PadRight(b.Len), b.Text.PadRight(a.Len)) : a.Value.CompareTo(b.Value);

		static Where Compare(VariantDesc field, string op, VariantDesc value, Func<int, bool> test) =>
			new Where(() => test(Order(field, value)), op + " " + value.ToString().Trim());

		public static Where EQ(VariantDesc field, VariantDesc value) => Compare(field, "EQ", value, o => o == 0);

		public static Where NE(VariantDesc field, VariantDesc value) => Compare(field, "NE", value, o => o != 0);

		public static Where LT(VariantDesc field, VariantDesc value) => Compare(field, "LT", value, o => o < 0);

		public static Where LE(VariantDesc field, VariantDesc value) => Compare(field, "LE", value, o => o <= 0);

		public static Where GT(VariantDesc field, VariantDesc value) => Compare(field, "GT", value, o => o > 0);

		public static Where GE(VariantDesc field, VariantDesc value) => Compare(field, "GE", value, o => o >= 0);

		/// <summary>SQL wildcards: % any run of characters, _ one character; trailing blanks are ignored.</summary>
		public static Where Like(AlphaDesc field, AlphaDesc pattern)
		{
			string p = pattern.Text.TrimEnd(' ', '\0');
			var regex = new Regex("^" + Regex.Escape(p).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.Singleline);
			return new Where(() => regex.IsMatch(field.Text.TrimEnd(' ', '\0')), "LIKE " + p);
		}

		public static Where Between(VariantDesc field, VariantDesc low, VariantDesc high) =>
			new Where(() => Order(field, low) >= 0 && Order(field, high) <= 0, "BETWEEN " + low.ToString().Trim() + " AND " + high.ToString().Trim());

		public static Where In(VariantDesc field, params VariantDesc[] values) =>
			new Where(() => values.Any(v => Order(field, v) == 0), "IN (" + string.Join(",", values.Select(v => v.ToString().Trim())) + ")");
	}

	/// <summary>Order of the selected records: by field values (descriptors into the From record area) or by a key.</summary>
	public class OrderBy
	{
		internal VariantDesc[] Fields;
		internal bool Down;
		internal int Key = -1;

		public static OrderBy Ascending(params VariantDesc[] fields) => new OrderBy { Fields = fields };

		public static OrderBy Descending(params VariantDesc[] fields) => new OrderBy { Fields = fields, Down = true };

		public static OrderBy DescendingKey(int key) => new OrderBy { Key = key, Down = true };
	}

	/// <summary>Told when a selected record is locked by another channel; true tries again (with lockQualifier 0: without locking).</summary>
	public abstract class Event
	{
		public virtual bool onLock(NumericParam lockQualifier, NumericParam wait, AlphaDesc record, AlphaDesc rfa) => false;
	}

	public class Select : IDisposable
	{
		internal readonly From From;
		readonly Where mWhere;
		readonly OrderBy mOrder;
		internal readonly List<Event> Events = new List<Event>();

		public Select(From from) : this(from, null, null) { }

		public Select(From from, Where where) : this(from, where, null) { }

		public Select(From from, OrderBy order) : this(from, null, order) { }

		public Select(From from, Where where, OrderBy order)
		{
			From = from;
			mWhere = where;
			mOrder = order;
		}

		/// <summary>0: no key narrows the read, every record is read.</summary>
		public int isOptimized => 0;

		public int isOrderedBy => mOrder != null ? 1 : 0;

		public string QueryString => "WHERE " + (mWhere?.Text ?? "") + (mOrder == null ? "" : " ORDER BY " + (mOrder.Key >= 0 ? "KEY " + mOrder.Key : "FIELDS") + (mOrder.Down ? " DESCENDING" : " ASCENDING"));

		/// <summary>A hint only: whole records are read.</summary>
		public void SparseRecord(params VariantDesc[] fields) { }

		public void RegisterEvent(Event handler) => Events.Add(handler);

		public AlphaEnumerator GetEnumerator() => new AlphaEnumerator(this);

		public static AlphaEnumerator GetEnum(IEnumerator enumerator) => (AlphaEnumerator)enumerator;

		/// <summary>Deletes every selected record; returns how many.</summary>
		public int Delete()
		{
			int count = 0;
			using (var records = GetEnumerator())
				for (; records.MoveNext(); count++)
					records.DeleteCurrent();
			return count;
		}

		public void Dispose() { }

		/// <summary>The matching records (RFA, bytes) in order.</summary>
		internal List<KeyValuePair<int, byte[]>> Run()
		{
			SysRoutines.Channel channel;
			List<KeyValuePair<int, byte[]>> records;
			lock (SysRoutines.sChannels)
			{
				channel = SysRoutines.Chan(From.Channel);
				records = channel.Records();
			}
			var hits = new List<KeyValuePair<int, byte[]>>();
			var sortKeys = new Dictionary<int, object[]>();
			foreach (var record in records)
			{
				From.Record.Put(record.Value);
				if (mWhere != null && !mWhere.Matches)
					continue;
				hits.Add(record);
				if (mOrder != null)
					sortKeys[record.Key] = mOrder.Key >= 0 ? new object[] { channel.Type == 'I' ? channel.Key(record.Value, mOrder.Key) : (object)(decimal)record.Key }
						: mOrder.Fields.Select(f => f.Kind == 'A' ? (object)f.Text : f.Value).ToArray();
			}
			if (mOrder == null)
				return hits;
			var comparer = Comparer<object[]>.Create((a, b) =>
			{
				for (int i = 0; i < a.Length; i++)
				{
					int o = a[i] is string s ? string.CompareOrdinal(s, (string)b[i]) : ((decimal)a[i]).CompareTo((decimal)b[i]);
					if (o != 0)
						return o;
				}
				return 0;
			});
			return (mOrder.Down ? hits.OrderByDescending(h => sortKeys[h.Key], comparer) : hits.OrderBy(h => sortKeys[h.Key], comparer)).ToList();
		}
	}

	public abstract class RestrictedAlphaEnumerator : IEnumerator, IDisposable
	{
		/// <summary>The From record area holding the current record.</summary>
		public abstract AlphaDesc Current { get; }

		object IEnumerator.Current => Current;

		public abstract bool MoveNext();

		public abstract void Reset();

		public abstract void Dispose();
	}

	public class AlphaEnumerator : RestrictedAlphaEnumerator
	{
		readonly Select mSelect;
		List<KeyValuePair<int, byte[]>> mHits;
		int mIndex = -1;

		internal AlphaEnumerator(Select select) => mSelect = select;

		public override AlphaDesc Current => mSelect.From.Record;

		SysRoutines.Channel Channel => SysRoutines.Chan(mSelect.From.Channel);

		public override bool MoveNext()
		{
			mHits = mHits ?? mSelect.Run();
			if (++mIndex >= mHits.Count)
			{
				Dispose();
				return false;
			}
			int rfa = mHits[mIndex].Key;
			Current.Put(mHits[mIndex].Value);
			NumericParam lockQualifier = IntegerDesc.Cnvrt(1), wait = IntegerDesc.Cnvrt(0);
			while (true)
			{
				lock (SysRoutines.sChannels)
					if (Channel.Lock(rfa, lockQualifier.ToInt()))
						break;
				var rfaText = new AlphaDesc(10);
				rfaText.Store(rfa);
				if (mSelect.Events.Count == 0 || !mSelect.Events.All(e => e.onLock(lockQualifier, wait, Current, rfaText)))
					throw new FileIOException(SysRoutines.LOCKED);
			}
			lock (SysRoutines.sChannels)
				Channel.Current = rfa;
			return true;
		}

		public override void Reset()
		{
			mHits = null;
			mIndex = -1;
		}

		/// <summary>Stores the current record's RFA (its record number, as text).</summary>
		public void CurrentRFA(AlphaDesc rfa) => rfa.Store(mHits[mIndex].Key);

		public void DeleteCurrent()
		{
			lock (SysRoutines.sChannels)
				Channel.Delete(mHits[mIndex].Key);
		}

		public override void Dispose()
		{
			lock (SysRoutines.sChannels)
				if (SysRoutines.f_chopen(IntegerDesc.Cnvrt(mSelect.From.Channel)) != 0)
					Channel.Unlock();
		}
	}
}
