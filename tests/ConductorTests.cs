/*
 * Tests Conductor parts that need no WPF window: julian date conversion, the static VMMessenger
 * callbacks, GenericCommand execution state, and NavigateCollection moving over records. The
 * julian and date helpers wrap the conversion call in DecimalDesc buffers and read the result back
 * as decimal. VMMessenger is set up through static Define calls, so each messenger test registers
 * its own callbacks before it posts. The navigation tests share a three-item collection of a
 * minimal DataObjectBase subclass and watch BeforeNavigate and AfterNavigate to see where each
 * command lands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using _NS_SymphonyConductor;
using Symphony.Conductor.Commands;
using Symphony.Conductor.Components;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using Synergex.SynergyDE;
using Xunit;

namespace Symphony.Tests
{
	/// <summary>
	/// Symphony Conductor jobs that run without WPF: julian dates, view model messages, commands and record
	/// navigation.
	/// </summary>
	public class ConductorTests
	{
		// ConvertJulianDateValue type codes: date (DDMMYYYY) to julian, julian to date
		static readonly DecimalDesc toJulian = 1, toDate = 2;

		/// <summary>
		/// Turns a date of the given digit count into a julian day number held in a six-digit
		/// buffer; the last argument is left unpassed.
		/// </summary>
		static decimal julian(long date, int size)
		{
			var jd = new DecimalDesc(6);
			_CL.ConvertJulianDateValue(new DecimalDesc(date, size), jd, toJulian, VariantDesc.notPassedDecimal);
			return Convert.ToDecimal(jd);
		}

		static decimal date(long jd, int size)
		{
			// The buffer is as wide as the absolute size, because the sign only picks the digit
			// order: day 36526 gives 20000101 for -8 and 01012000 for 8.
			var d8 = new DecimalDesc(Math.Abs(size));
			_CL.ConvertJulianDateValue(d8, new DecimalDesc(jd, 6), toDate, size);
			return Convert.ToDecimal(d8);
		}

		[Fact]
		public void ConvertJulianDateValue_ConvertsBothWays()
		{
			Assert.Equal(36526m, julian(01012000, 8));
			Assert.Equal(20000101m, date(36526, -8));
			Assert.Equal(01012000m, date(36526, 8));
		}

		[Fact]
		public void ConvertJulianDateValue_SixDigitDateTakesCenturyFromYear()
		{
			// Six-digit dates carry a two-digit year: 010100 maps to 36526, the same day as
			// 01012000, and 311299 maps to 36525, the day before, so 00 is read as 2000 and 99 as
			// 1999.
			Assert.Equal(36526m, julian(010100, 6));
			Assert.Equal(36525m, julian(311299, 6));
			Assert.Equal(010100m, date(36526, 6));
		}

		[Fact]
		public void VMMessenger_PostBoxReceivesPostedMessage()
		{
			var received = new List<object>();
			// The post box is handed the sender, the string and the value in that order; the
			// message kind itself is not among them.
			VMMessenger.DefinePostBox((component, code, data) => received.AddRange(new[] { component, code, data }));

			VMMessenger.PostMessage(this, ViewModelMessages.PerformAction, "REFRESH", 42);

			Assert.Equal(new object[] { this, "REFRESH", 42 }, received);
		}

		[Fact]
		public void VMMessenger_CloseAppAsksSendersThenClosesThem()
		{
			var listener = new List<string>();
			bool canClose = false, closed = false;
			VMMessenger.DefineListner((closeTheProgram, state) => listener.Add(closeTheProgram + ":" + state));
			// The first callback answers whether this sender may close; the second runs when
			// closing goes ahead.
			VMMessenger.DefineSender(new object(), "DataEntryState", () => canClose, () => closed = true);

			// While the sender refuses, the listener is told False together with the refusing
			// sender's name.
			VMMessenger.PostMessage(this, ViewModelMessages.CloseApp, null, null);
			canClose = true;
			// Once the sender agrees, the listener is told True with an empty name, and the close
			// callback sets closed.
			VMMessenger.PostMessage(this, ViewModelMessages.CloseApp, null, null);

			Assert.Equal(new[] { "False:DataEntryState", "True:" }, listener);
			Assert.True(closed);
		}

		[Fact]
		public void GenericCommand_RaisesCommandExecutedAndKeepsExecuteState()
		{
			object sender = null;
			string parameter = null;
			var command = new GenericCommand("OK", (s, p) => { sender = s; parameter = p; });

			command.Execute("YES");
			// The handler receives the command itself as sender; clearing ExecuteState makes both
			// CanExecute and IsExecutable false.
			command.ExecuteState = false;

			Assert.Same(command, sender);
			Assert.Equal("YES", parameter);
			Assert.False(command.CanExecute(null));
			Assert.False(command.IsExecutable);
		}

		/// <summary>
		/// Minimal DataObjectBase with empty overrides, so records can be created for navigation
		/// without any data.
		/// </summary>
		class Record : DataObjectBase
		{
			public override string SynergyRecord { get; set; }
			public override void SetFieldFocusFlag(string fieldName) { }
			public override void InitialValidateData() { }
		}

		static ObservableCollection<DataObjectBase> records() =>
			new ObservableCollection<DataObjectBase> { new Record(), new Record(), new Record() };

		[Fact]
		public void NavigateCollection_MovesThroughTheCollection()
		{
			var items = records();
			var navigate = new NavigateCollection(items);
			var arrived = new List<DataObjectBase>();
			navigate.AfterNavigate += message => arrived.Add(message.DataObject);

			// Navigation starts at item 0, so NextItem lands on item 1 and LastItem on item 2,
			// where NextItem can no longer execute.
			navigate.NextItem.Execute(null);
			navigate.LastItem.Execute(null);
			bool nextAtLast = navigate.NextItem.IsExecutable;
			navigate.PreviousItem.Execute(null);
			navigate.FirstItem.Execute(null);

			Assert.False(nextAtLast);
			Assert.Equal(new[] { items[1], items[2], items[1], items[0] }, arrived);
			Assert.Equal(0, navigate.CurrentItem);
			Assert.False(navigate.PreviousItem.IsExecutable);
		}

		[Fact]
		public void NavigateCollection_BeforeNavigateCancels()
		{
			var navigate = new NavigateCollection(records());
			// Setting CancelRequest in BeforeNavigate stops the move, so CurrentItem stays at 0.
			navigate.BeforeNavigate += message => message.CancelRequest = true;

			navigate.NextItem.Execute(null);

			Assert.Equal(0, navigate.CurrentItem);
		}

		[Fact]
		public void NavigateCollection_SetCollectionWithoutCurrentItem()
		{
			var navigate = new NavigateCollection(records());
			var arrived = new List<DataObjectBase>();
			navigate.AfterNavigate += message => arrived.Add(message.DataObject);

			// A current item of -1 means no item is selected; on an empty collection NextItem
			// cannot execute.
			navigate.SetCollection(new ObservableCollection<DataObjectBase>(), -1);
			bool nextWhenEmpty = navigate.NextItem.IsExecutable;
			var items = records();
			navigate.SetCollection(items, -1);
			// With no current item, NextItem moves to the first record, item 0, rather than to
			// item 1.
			navigate.NextItem.Execute(null);

			Assert.False(nextWhenEmpty);
			Assert.Equal(new[] { items[0] }, arrived);
			Assert.Equal(0, navigate.CurrentItem);
		}
	}
}
