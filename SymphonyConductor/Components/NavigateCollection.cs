using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Symphony.Conductor.Commands;
using Symphony.Conductor.Model;
using static Symphony.Conductor.Static.ThreadSafe;

namespace Symphony.Conductor.Components
{
	/// <summary>
	/// A current index into a collection, plus First/Prev/Next/Last commands; -1 means no current
	/// item.
	/// </summary>
	public class NavigateCollection : INotifyPropertyChanged
	{
		#region Events
		public delegate void BeforeNavigateEventHander(NavigateCollectionChangeMessage sender);
		/// <summary>
		/// Occurs before cell values are about to change
		/// </summary>
		public event BeforeNavigateEventHander BeforeNavigate;

		public delegate void AfterNavigateEventHander(NavigateCollectionChangeMessage sender);
		/// <summary>
		/// Occurs after cell values have been updated
		/// </summary>
		public event AfterNavigateEventHander AfterNavigate;

		#endregion Events

		#region Class Fields

		private GenericCommand mFirst;
		private GenericCommand mPrev;
		private GenericCommand mNext;
		private GenericCommand mLast;

		private int mCurrent;
		private ObservableCollection<DataObjectBase> mCollection;

		#endregion Class Fields

		#region Class Properties

		public GenericCommand FirstItem
		{
			get { return mFirst; }
		}

		public GenericCommand PreviousItem
		{
			get { return mPrev; }
		}

		public GenericCommand NextItem
		{
			get { return mNext; }
		}

		public GenericCommand LastItem
		{
			get { return mLast; }
		}

		public int CurrentItem
		{
			get { return mCurrent; }
			set
			{
				this.mCurrent = value;
				this.raisePropertyChanged("CurrentItem");
			}
		}
		#endregion Class Properties

		#region Constructors

		public NavigateCollection()
		{
			setCommandsUp();
			// With no collection all four commands stay disabled.
			this.CurrentItem = -1;
			mCollection = null;
		}

		public NavigateCollection(ObservableCollection<DataObjectBase> inCollection)
		{
			setCommandsUp();
			// load info
			mCollection = inCollection;

			// inCollection must not be null; an empty one starts at -1.
			if (mCollection.Count > 0)
			{
				this.CurrentItem = 0;
			}
			else
			{
				this.CurrentItem = -1;
			}
			
			// configureCommandStates reads mCollection.Count, so it runs only once a collection is
			// set.
			configureCommandStates();
		}
		#endregion Constructors

		#region Methods

		private void setCommandsUp()
		{
			mFirst = new GenericCommand("First");
			mFirst.CommandExecuted += this.first_eventExecuted;

			mPrev = new GenericCommand("Prev");
			mPrev.CommandExecuted += this.prev_eventExecuted;

			mNext = new GenericCommand("Next");
			mNext.CommandExecuted += this.next_eventExecuted;

			mLast = new GenericCommand("Last");
			mLast.CommandExecuted += this.last_eventExecuted;

			// start out with disabled controls
			mFirst.ExecuteState = false;
			mPrev.ExecuteState = false;
			mNext.ExecuteState = false;
			mLast.ExecuteState = false;
		}
		#endregion Methods

		public void SetCollection(ObservableCollection<DataObjectBase> inArray, int index)
		{
			// load info
			this.mCollection = inArray;
			// The index is stored as given, with no range check; command states follow from it.
			this.CurrentItem = index;

			// update navcontrol
			if (this.mCollection != null)
			{
				// an empty collection, or index -1, has no current item to announce
				if (this.CurrentItem >= 0 && this.CurrentItem < this.mCollection.Count)
				{
					NavigateCollectionChangeMessage _args = null;
					_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);

					// fire off after event
					AfterNavigateEventHander _handler = this.AfterNavigate;
					if (null != _handler)
						_handler(_args);
				}

				this.configureCommandStates();
			}
		}

		/// <summary>
		/// Handle the details and events for choosing "First" on a Navigation command group
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="parameter"></param>
		private void first_eventExecuted(object sender, string parameter)
		{
			if (this.mCollection != null)
			{
				// raise before event
				NavigateCollectionChangeMessage _args = null;
				_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);
				BeforeNavigateEventHander _handler = this.BeforeNavigate;
				if (null != _handler)
					_handler(_args);

				// A BeforeNavigate handler setting CancelRequest keeps the position; AfterNavigate
				// is then not raised and the command states stay as they were.
				if (_args.CancelRequest != true)
				{
					// code update
					this.CurrentItem = 0;
					_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);

					// fire off after event
					AfterNavigateEventHander _handler2 = this.AfterNavigate;
					if (null != _handler2)
						_handler2(_args);

					this.configureCommandStates();
				}
			}
		}

		/// <summary>
		/// Handle the details and events for choosing "Previous" on a Navigation command group
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="parameter"></param>
		private void prev_eventExecuted(object sender, string parameter)
		{
			// Does nothing at index 0 or below.
			if ((this.mCollection != null) && (this.CurrentItem > 0))
			{
				// raise before event
				NavigateCollectionChangeMessage _args = null;
				_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);
				BeforeNavigateEventHander _handler = this.BeforeNavigate;
				if (null != _handler)
					_handler(_args);

				if (_args.CancelRequest != true)
				{
					// code update
					this.CurrentItem--;
					_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);

					// fire off after event
					AfterNavigateEventHander _handler2 = this.AfterNavigate;
					if (null != _handler2)
						_handler2(_args);

					this.configureCommandStates();
				}
			}
		}

		/// <summary>
		/// Handle the details and events for choosing "Next" on a Navigation command group
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="parameter"></param>
		private void next_eventExecuted(object sender, string parameter)
		{
			// Does nothing on the last item; from -1 in a non-empty collection it moves to 0.
			if ((this.mCollection != null) && (this.CurrentItem < this.mCollection.Count - 1))
			{
				// raise before event
				NavigateCollectionChangeMessage _args = null;
				// With no current item the BeforeNavigate message carries null.
				_args = new NavigateCollectionChangeMessage(this.CurrentItem >= 0 ? this.mCollection[this.CurrentItem] : null);
				BeforeNavigateEventHander _handler = this.BeforeNavigate;
				if (null != _handler)
					_handler(_args);

				if (_args.CancelRequest != true)
				{
					// code update
					this.CurrentItem++;
					// A fresh message is built for AfterNavigate, so CancelRequest set there has
					// no effect.
					_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);

					// fire off after event
					AfterNavigateEventHander _handler2 = this.AfterNavigate;
					if (null != _handler2)
						_handler2(_args);

					this.configureCommandStates();
				}
			}
		}

		/// <summary>
		/// Handle the details and events for choosing "Last" on a Navigation command group
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="parameter"></param>
		private void last_eventExecuted(object sender, string parameter)
		{
			if (this.mCollection != null)
			{
				// raise before event
				NavigateCollectionChangeMessage _args = null;
				_args = new NavigateCollectionChangeMessage(this.CurrentItem >= 0 ? this.mCollection[this.CurrentItem] : null);
				BeforeNavigateEventHander _handler = this.BeforeNavigate;
				if (null != _handler)
					_handler(_args);

				if (_args.CancelRequest != true)
				{
					// code update
					this.CurrentItem = this.mCollection.Count-1;
					_args = new NavigateCollectionChangeMessage(this.mCollection[this.CurrentItem]);

					// fire off after event
					AfterNavigateEventHander _handler2 = this.AfterNavigate;
					if (null != _handler2)
						_handler2(_args);

					this.configureCommandStates();

				}
			}
		}

		/// <summary>
		/// Method to handle enabling and disabling of Navigate commands based 
		/// on the assigned collection's contents.
		/// </summary>
		private void configureCommandStates()
		{
			//------------------------------------------
			// configure buttons
			int _tableCount = this.mCollection.Count;
			bool none = false;
			bool _last = none;
			bool _next = none;
			bool _previous = none;
			bool _first = none;

			// With 5 items, index 0 enables only Next/Last, index 4 only First/Prev, and index 2
			// all four; a single item at 0 disables all.
			if (this.CurrentItem > 0)
			{
				_first = true;
				_previous = true;
			}

			if (this.CurrentItem < _tableCount - 1)
			{
				_next = true;
				_last = true;
			}

			// Enable buttons
			mFirst.ExecuteState = _first;
			mPrev.ExecuteState = _previous;
			mNext.ExecuteState = _next;
			mLast.ExecuteState = _last;

		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		void raisePropertyChanged(string name)
		{
			// write out a private event that does the actual work
			// call it through Dispatch
			BaseUIDispatcher.Dispatch(new System.Action(() =>
			{
				this.doRaisePropertyChanged(name);
			}));
		}

		void doRaisePropertyChanged(string name)
		{
			// A local copy, so an unsubscribe between the check and the call cannot null it.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (null != handler)
				handler(this, new PropertyChangedEventArgs(name));
		}
		#endregion
	}
}
