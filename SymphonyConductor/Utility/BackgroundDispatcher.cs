using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Synergex.SynergyDE;
using Symphony.Conductor.Static;
using Symphony.Core;


namespace Symphony.Conductor.Utility
{

	/// <summary>
	/// Simple background thread dispatcher class.
	/// </summary>
	public class BackgroundDispatcher
		: IDisposable
	{
		/// <summary>
		/// tracks dispatchers in use
		/// </summary>
		private class DispatcherItem
		{
			/// <summary>
			/// This counts the callers holding BDitem. DeallocateDispatcher disposes the dispatcher
			/// and drops the item when the count reaches zero.
			/// </summary>
			public int referenceCount;
			public BackgroundDispatcher BDitem;
			/// <summary>
			/// Unique items are skipped when AllocateDispatcher() looks for a dispatcher to share.
			/// </summary>
			public bool BDUnique = false;
		}

		#region private data

		/// <summary>
		/// whether dispatcher should be unique each time
		/// </summary>
		private static bool mAreDispatchersUnique = false;

		/// <summary>
		/// background thread object
		/// </summary>
		Thread mThread;

		/// <summary>
		/// WPF dispatcher
		/// </summary>
		Task<Dispatcher> mDispatcher;

		/// <summary>
		/// allocated background dispatcher
		/// </summary>
		private static List<DispatcherItem> mActiveDispatcherList = new List<DispatcherItem>();

		#endregion

		#region constructor

		/// <summary>
		/// start the background thread that runs the dispatcher
		/// </summary>
		private BackgroundDispatcher()
		{
			// The Dispatcher only exists once the new thread runs, so the thread gets the
			// completion source and this object keeps its Task. Every user waits on that Task
			// first.
			TaskCompletionSource<Dispatcher> dispatcherTaskSource = new TaskCompletionSource<Dispatcher>();
			this.mDispatcher = dispatcherTaskSource.Task;
			this.mThread = new Thread(new ParameterizedThreadStart(runDispatcher));
			// A background thread does not keep the process alive at exit.
			this.mThread.IsBackground = true;
			this.mThread.Start(dispatcherTaskSource);
		}

		#endregion

		#region dispatcher

		/// <summary>
		/// utility UI factory dispatcher
		/// </summary>
		public static BackgroundDispatcher UtilityBackgroundDispatcher
		{
			get
			{
				BackgroundDispatcher result = null;
				try
				{
					// The list itself is the lock object for all the static allocation methods.
					Monitor.Enter(mActiveDispatcherList);
					// The utility dispatcher is always list entry zero. It is created only when
					// the list is empty; otherwise the first entry's count goes up, whatever kind
					// of entry it is.
					if (mActiveDispatcherList.Count == 0)
					{
						DispatcherItem item = new DispatcherItem();
						item.BDitem = new BackgroundDispatcher();
						item.BDUnique = mAreDispatchersUnique;
						item.referenceCount = 1;
						mActiveDispatcherList.Add(item);
					}
					else
					{
						mActiveDispatcherList[0].referenceCount++;
					}
					result = mActiveDispatcherList[0].BDitem;
				}
				catch (Exception ex)
				{
					DebugView.WriteException(ex);
				}
				finally
				{
					Monitor.Exit(mActiveDispatcherList);
				}

				return (result);
			}
		}

		/// <summary>
		/// allocate dispatcher object
		/// </summary>
		/// <returns>resulting dispatcher object</returns>
		public static BackgroundDispatcher AllocateDispatcher()
		{
			/* first try to locate one already started */
			DispatcherItem item = null;
			try
			{
				Monitor.Enter(mActiveDispatcherList);

				foreach (DispatcherItem item2 in mActiveDispatcherList)
				{
					// A non-unique dispatcher is shared until it has 10 holders. For example, 25
					// calls on an empty list give three dispatchers holding 10, 10 and 5.
					if ((item2.referenceCount < 10)
						&& (item2.BDUnique == false))
					{
						item2.referenceCount++;
						// Returning inside the try still runs the finally, so the monitor is
						// released.
						return (item2.BDitem);
					}
				}

				item = new DispatcherItem();
				item.BDitem = new BackgroundDispatcher();
				item.BDUnique = mAreDispatchersUnique;
				item.referenceCount = 1;
				mActiveDispatcherList.Add(item);
			}
			catch (Exception ex)
			{
				DebugView.WriteException(ex);
			}
			finally
			{
				Monitor.Exit(mActiveDispatcherList);
			}

			return (item.BDitem);
		}

		/// <summary>
		/// allocate new (unique) dispatcher object
		/// </summary>
		/// <param name="uniqueDispatcher">not part of the normal counting scheme - not used otherwise</param>
		/// <returns>resulting dispatcher object</returns>
		public static BackgroundDispatcher AllocateDispatcher(
			[In()]
			bool uniqueDispatcher
		)
		{
			// The dispatcher and its thread are built before the lock is taken; the lock guards
			// only the list insert. The argument's value is never read.
			DispatcherItem item = null;
			item = new DispatcherItem();
			item.BDitem = new BackgroundDispatcher();
			item.referenceCount = 1;
			item.BDUnique = true;
			try
			{
				Monitor.Enter(mActiveDispatcherList);
				mActiveDispatcherList.Add(item);
			}
			catch (Exception ex)
			{
				DebugView.WriteException(ex);
			}
			finally
			{
				Monitor.Exit(mActiveDispatcherList);
			}

			return (item.BDitem);
		}

		/// <summary>
		/// deallocate a dispatcher object
		/// </summary>
		/// <param name="dispatchObject">dispatcher to deallocate</param>
		public static void DeallocateDispatcher(
			[In()]
			BackgroundDispatcher dispatchObject)
		{
			try
			{
				Monitor.Enter(mActiveDispatcherList);
				foreach (DispatcherItem item in mActiveDispatcherList)
				{
					if (item.BDitem == dispatchObject)
					{
						item.referenceCount--;
						// The dispatcher is disposed only when its last holder releases it. The
						// return right after Remove stops the foreach from moving on over the
						// changed list, which would throw.
						if ((item.referenceCount == 0)
							&& (item.BDitem != null))
						{
							item.BDitem.Dispose();
							item.BDitem = null;
							mActiveDispatcherList.Remove(item);
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				DebugView.WriteException(ex);
			}
			finally
			{
				Monitor.Exit(mActiveDispatcherList);
			}
		}

		/// <summary>
		/// deallocate all dispatcher objects
		/// </summary>
		public static void DeallocateAllDispatchers()
		{
			try
			{
				Monitor.Enter(mActiveDispatcherList);
				foreach (DispatcherItem item in mActiveDispatcherList)
				{
					// Counts are forced to zero so every dispatcher is disposed, however many
					// holders it has. The list is cleared in the finally because removing inside
					// the foreach would throw.
					item.referenceCount = 0;
					if ((item.referenceCount == 0)
						&& (item.BDitem != null))
					{
						item.BDitem.Dispose();
						item.BDitem = null;
					}
				}
			}
			catch (Exception ex)
			{
				DebugView.WriteException(ex);
			}
			finally
			{
				// The list is cleared before the lock is released, so no allocator can pick up a
				// disposed item.
				mActiveDispatcherList.Clear();
				Monitor.Exit(mActiveDispatcherList);
				// ThreadHasRunOnce pairs s_server_thread_init with s_server_thread_shutdown.
				// Clearing it lets the next dispatcher thread run init again.
				if (ThreadSafe.ThreadHasRunOnce == true)
				{
					SysRoutines.s_server_thread_shutdown();
					ThreadSafe.ThreadHasRunOnce = false;
				}
			}
		}

		#endregion

		#region properties

		/// <summary>
		/// reference to the background thread object
		/// </summary>
		public Thread BackgroundThread
		{
			get
			{
				return (this.mThread);
			}
		}

		#endregion

		#region private member functions

		/// <summary>
		/// kick off dispatcher operation (for background thread)
		/// </summary>
		/// <param name="sender">expecting a task completion source</param>
		private void runDispatcher(
			[In()]
			object sender)
		{
			try
			{
				TaskCompletionSource<Dispatcher> dispatcherTaskSource = sender as TaskCompletionSource<Dispatcher>;
				// The Dispatcher is published before init and Run so that waiting callers unblock
				// at once. Work queued by BeginInvoke is only processed once Run starts.
				dispatcherTaskSource.SetResult(Dispatcher.CurrentDispatcher);
				// Only a thread that finds the flag false calls s_server_thread_init.
				if (ThreadSafe.ThreadHasRunOnce == false)
				{
					SysRoutines.s_server_thread_init();
					ThreadSafe.ThreadHasRunOnce = true;
				}
				// This blocks, processing queued work, until the dispatcher is shut down.
				Dispatcher.Run();
				// After the loop ends, the init is undone unless the flag was already cleared
				// elsewhere.
				if (ThreadSafe.ThreadHasRunOnce == true)
				{
					SysRoutines.s_server_thread_shutdown();
					ThreadSafe.ThreadHasRunOnce = false;
				}
			}
			catch (Exception ex)
			{
				DebugView.Write("runDispatcher::Exception - " + ex.Message, true);
				DebugView.Write(ex.Message, true);
				DebugView.WriteException(ex);
			}
			finally
			{

			}
		}
		#endregion

		#region public functions


		/// <summary>
		/// Shuts down the WPF dispatcher. Can be called manually as well.
		/// </summary>
		public void Dispose()
		{
			if (mDispatcher != null)
			{
				// This waits for the thread to publish its Dispatcher, so a Dispose right after
				// construction still has a dispatcher to shut down.
				mDispatcher.Wait();
				mDispatcher.Result.BeginInvokeShutdown(DispatcherPriority.Normal);
				mDispatcher.Result.InvokeShutdown();
			}
		}

		/// <summary>
		/// Dispatch an <see cref="Action"/> to the dedicated thread with which this dispatcher is associated.
		/// </summary>
		/// <param name="operation">operation to perform</param>
		/// <returns>Task which can be used to detect completion or failure of the operation</returns>
		public Task Dispatch(
			[In()]
			Action operation)
		{
			TaskCompletionSource<bool> completionSource = new TaskCompletionSource<bool>();

			// This blocks until the thread has published its Dispatcher.
			mDispatcher.Wait();
			// On the dispatcher's own thread the operation runs inline rather than queueing behind
			// the caller, so the task is already complete on return.
			if (mDispatcher.Result.CheckAccess() == true)
			{
				this.invokeHelper(operation, completionSource);
			}
			else
			{
				// From any other thread the work is queued, and the returned task completes only
				// after it has run there.
				mDispatcher.Result.BeginInvoke(
					new Action<Action, TaskCompletionSource<bool>>(invokeHelper),
					operation,
					completionSource);
			}

			return completionSource.Task;
		}

		/// <summary>
		/// Dispatch an <see cref="Func{T}"/> to the dedicated thread with which this dispatcher is associated.
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="operation">operation to perform</param>
		/// <returns>Task which can be used to detect compeletion of the operation as well as to retrieve the result</returns>
		public Task<T> Dispatch<T>(
			[In()]
			Func<T> operation)
		{
			TaskCompletionSource<T> completionSource = new TaskCompletionSource<T>();

			// This blocks until the thread has published its Dispatcher.
			mDispatcher.Wait();
			if (mDispatcher.Result.CheckAccess() == true)
			{
				this.invokeHelper<T>(operation, completionSource);
			}
			else
			{
				mDispatcher.Result.BeginInvoke(
					new Action<Func<T>, TaskCompletionSource<T>>(invokeHelper<T>),
					operation,
					completionSource);
			}

			return completionSource.Task;
		}
		#endregion

		#region private helpers
		/// <summary>
		/// kicker for an action
		/// </summary>
		/// <param name="operation">action to perform</param>
		/// <param name="completionSource">source of the completion</param>
		private void invokeHelper(
			[In()]
			Action operation,
			[In()]
			TaskCompletionSource<bool> completionSource)
		{
			try
			{
				// Exceptions go onto the task instead of escaping on the dispatcher thread, so the
				// dispatcher keeps running.
				operation();
				completionSource.SetResult(true);
			}
			catch (AggregateException aggregateException)
			{
				// Every inner exception is logged and marked handled, so Handle rethrows nothing,
				// and the whole aggregate is stored on the task.
				aggregateException.Handle(doAggregateExceptionReporting);
				completionSource.SetException(aggregateException);
			}
			catch (Exception ex)
			{
				completionSource.SetException(ex);
				DebugView.WriteException(ex);
			}
		}

		/// <summary>
		/// helper handler
		/// </summary>
		/// <typeparam name="T">return type</typeparam>
		/// <param name="operation">operation to process</param>
		/// <param name="completionSource">where to store results</param>
		private void invokeHelper<T>(
			[In()]
			Func<T> operation,
			[In()]
			TaskCompletionSource<T> completionSource)
		{
			try
			{
				completionSource.SetResult(operation());
			}
			catch (AggregateException aggregateException)
			{
				aggregateException.Handle(doAggregateExceptionReporting);
				completionSource.SetException(aggregateException);
			}
			catch (Exception ex)
			{
				completionSource.SetException(ex);
				DebugView.WriteException(ex);
			}
		}

		/// <summary>
		/// handle exceptions
		/// </summary>
		/// <param name="subException">exception to deal with</param>
		/// <returns>true if its been handled</returns>
		private bool doAggregateExceptionReporting(
			[In()]
			Exception subException)
		{
			// Returning true marks this inner exception as handled.
			DebugView.WriteException(subException);
			return (true);
		}
		#endregion
	}
}
