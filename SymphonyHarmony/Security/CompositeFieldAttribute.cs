using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony.Security
{
	/// <summary>
	/// Composite field attribute specified which fields should be used to generate a unique value for
	/// the content hash.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public sealed partial class CompositeFieldAttribute : Attribute
	{
		/// <summary>
		/// Field names are held upper-cased, in the order they were parsed.
		/// </summary>
		private List<string> mCompositeFieldList;

		/// <summary>
		/// Constructor - Parses provided COMMA-separated list of field names to set
		/// for the field group
		/// </summary>
		public CompositeFieldAttribute([In] string fieldList)
		{
			string outTok;
			// The parse state lives in this local. The descriptors hold raw addresses into it, so
			// they are valid only while the constructor runs.
			var stateHolder = default(ParseStateHolder);
			var context = new ParseContext(ref stateHolder);

			mCompositeFieldList = new List<string>();

			// Start the parse at the beginning of fieldList and clear the first item position.
			stateHolder.State.endPos = 0;
			Element(context.Descriptors.itmPos, 1).Clear();

			// Fills up to 100 positions, lengths and types (the array size) and sets numItm.
			// Positions are 1-based, as RelRange expects below.
			SysRoutines.s_s_parse(AlphaDesc.Cnvrt(fieldList), context.Descriptors.endPos, Literals.IntegerLiteral133,
					Element(context.Descriptors.itmPos, 1).ToNumericParam(),
					Element(context.Descriptors.itmLen, 1).ToNumericParam(),
					Element(context.Descriptors.itemTypes, 1).ToNumericParam(),
					context.Descriptors.numItm, context.Descriptors.endPos, VariantDesc.notPassedDecimal);

			// Copied so the loop bound stays fixed while ItemIndex, which lives in the same
			// buffer, advances.
			int numItm = stateHolder.State.numItm;
			for (stateHolder.State.ItemIndex = 1; stateHolder.State.ItemIndex <= numItm; stateHolder.State.ItemIndex++)
			{
				outTok = SysUtil.RelRange(fieldList, (int)Element(context.Descriptors.itmPos, stateHolder.State.ItemIndex),
						(int)Element(context.Descriptors.itmLen, stateHolder.State.ItemIndex));

				// Skip any commas or spaces that may be in the parsed string we did get, i.e. it's just
				// fieldList split out into pieces
				if (outTok == "," || outTok == " ")
					continue;

				// Upper-cased, so "name" and "NAME" give the same entry. Duplicates are kept.
				mCompositeFieldList.Add(outTok.ToUpper());
			}
		}

		/// <summary>
		/// Gets or sets the list of fields that make up a field group
		/// </summary>
		public List<string> CompositeFieldList
		{
			get { return mCompositeFieldList; }
			[param: In]
			set { mCompositeFieldList = value; }
		}

		private static IntegerDesc Element(IArrayIntegerDesc array, int index)
		{
			return (IntegerDesc)(object)((IArrayDesc)(object)array).GetElement(index);
		}

		private sealed class ParseContext
		{
			public ParseDescriptors Descriptors;

			public ParseContext(ref ParseStateHolder holder) => Descriptors = new ParseDescriptors(ref holder.State);
		}

		private sealed partial class ParseDescriptors
		{
			public IArrayIntegerDesc itmPos;
			public IArrayIntegerDesc itemTypes;
			public IArrayIntegerDesc itmLen;
			public IntegerDesc endPos;
			public IntegerDesc numItm;
			private nint basePointer;

			[SpecialName]
			public static void InitializeParseStatics()
			{
			}

			public ParseDescriptors(ref ParseState ptr)
			{
				nint statePointer = SysUtil2.MakePtr<ParseState>(ref ptr);
				// Layout of the 912 bytes: 100 four-byte positions at 0, 100 four-byte lengths at
				// 400, 100 one-byte types at 800, then numItm at 900, endPos at 904 and ItemIndex
				// at 908.
				itmPos = new ArrayDesc(IntegerDesc.CreateRelative(0, 4), statePointer, 0, 100);
				itemTypes = new ArrayDesc(IntegerDesc.CreateRelative(800, 1), statePointer, 800, 100);
				itmLen = new ArrayDesc(IntegerDesc.CreateRelative(400, 4), statePointer, 400, 100);
				endPos = new IntegerDesc(statePointer, 904, 4);
				numItm = new IntegerDesc(statePointer, 900, 4);
				basePointer = statePointer;
				// Copies the zeroed template over the whole state before the parse.
				InitializeParseBuffer(0, 912, 3);
			}

			public unsafe void InitializeParseBuffer(int pos, int len, int flg) =>
				SysRoutines.init((nint)((byte*)basePointer + pos), SysUtil2.MakePtr<ParseStateTemplate>(ref ParseStateDefaults), pos, len);
		}

		/// <summary>
		/// These offsets must match the descriptors built in ParseDescriptors.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 912)]
		private struct ParseState
		{
			[FieldOffset(904)]
			public int endPos;
			[FieldOffset(908)]
			public int ItemIndex;
			[FieldOffset(900)]
			public int numItm;
		}

		[StructLayout(LayoutKind.Explicit, Size = 912)]
		private struct ParseStateHolder
		{
			[FieldOffset(0)]
			public ParseState State;
		}
	}
}
