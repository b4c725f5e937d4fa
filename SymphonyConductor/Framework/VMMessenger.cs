using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Symphony.Conductor.Static;


namespace Symphony.Conductor.Framework
{
	/// <summary>
	/// singleton messanger 
	/// </summary>
	public class VMMessenger
	{
		/// <summary>
		/// keeps track of view model
		/// </summary>
		private class viewModelInfo
		{
			/// <summary>
			/// There is one entry per registered sender or post box. Senders fill the check and
			/// close handlers; post boxes fill only the message handler.
			/// </summary>
			public string VisualStateName;
			public ViewModelMessages CurrentRequest;
			public object RequestData;
			public CheckProcessingEventHandler CheckProcessingHandler;
			public CloseProcessingEventHandler CloseProcessingHandler;
			public MessageListnerEventHandler MessageListnerHandler;
		}

		#region data
		/// <summary>
		/// controling listner event handler
		/// </summary>
		private static ControlProcessingEventHandler mControllingHanlder = null;

		/// <summary>
		/// list of sending view models
		/// </summary>
		private static Dictionary<object, viewModelInfo> mViewModelList = new Dictionary<object, viewModelInfo>();

		#endregion

		#region public functions

		/// <summary>
		/// defines a controling routine with a object view state delegate
		/// </summary>
		/// <param name="theEventHandler">main delegate call</param>
		public static void DefineListner(
			[In()]
			ControlProcessingEventHandler theEventHandler
			)
		{
			// Only one controller can be registered. A second call throws instead of replacing it.
			if (mControllingHanlder != null)
			{
				throw (new Exception("DefineListner Can only be called once."));
			}
			mControllingHanlder = theEventHandler;
		}

		/// <summary>
		/// Defins a active view model state sending object
		/// </summary>
		/// <param name="viewModel">view model</param>
		/// <param name="vsName">assoiated visual state</param>
		/// <param name="checkProcessing">check processing delegate</param>
		/// <param name="closeProcessing">close procesign delegate</param>
		public static void DefineSender(
			[In()]
			object viewModel,
			[In()]
			string vsName,
			[In()]
			CheckProcessingEventHandler checkProcessing,
			[In()]
			CloseProcessingEventHandler closeProcessing
		)
		{
			// Senders are refused until the controller exists, because CloseApp calls the
			// controller for any sender that refuses to close.
			if (mControllingHanlder == null)
			{
				throw (new Exception("DefineListner must be called first to define the controller."));
			}

			// Dictionary.Add throws ArgumentException if the same view model is registered twice.
			mViewModelList.Add(viewModel, new viewModelInfo()
			{
				VisualStateName = vsName,
				CheckProcessingHandler = checkProcessing,
				CloseProcessingHandler = closeProcessing
			});
		}

		/// <summary>
		/// defines a post box configuration
		/// </summary>
		/// <param name="theEventHandler">handler routine</param>
		public static void DefinePostBox(
			[In()]
			MessageListnerEventHandler theEventHandler
		)
		{
			// A new GUID string is the key, so every call adds a separate post box.
			string key = Guid.NewGuid().ToString();

			mViewModelList.Add(key, new viewModelInfo()
			{
				VisualStateName = key,
				MessageListnerHandler = theEventHandler,
			});
		}

		/// <summary>
		/// posts a message to the messaging system
		/// </summary>
		/// <param name="component">component creating event</param>
		/// <param name="requestType">request type</param>
		/// <param name="requestCode">request code</param>
		/// <param name="requestData">requst data</param>
		public static void PostMessage(
			[In()]
			object component,
			[In()]
			ViewModelMessages requestType,
			[In()]
			string requestCode,
			[In()]
			object requestData
		)
		{
			// PerformAction is broadcast to post boxes. The two close requests differ only in
			// whether senders are asked first.
			if (requestType == ViewModelMessages.PerformAction)
			{
				signalGeneralMessage(component, requestCode, requestData);
			}
			else if (requestType == ViewModelMessages.CloseAppRegardless)
			{
				signalCloseViewModels();
			}
			else if (requestType == ViewModelMessages.CloseApp)
			{
				// Every sender is asked even after one refuses, so the controller hears about each
				// refusing visual state. Closing happens only if none refuse.
				bool allCloseInProgress = true;
				foreach (ValueType vObj in mViewModelList)
				{
					bool canClose = true;

					KeyValuePair<object, viewModelInfo> entry = (KeyValuePair<object, viewModelInfo>)vObj;
					// Entries without a check handler, post boxes included, count as able to
					// close.
					if (entry.Value.CheckProcessingHandler != null)
					{
						entry = (KeyValuePair<object, viewModelInfo>)vObj;
						canClose = entry.Value.CheckProcessingHandler();
					}
					if (canClose == false)
					{
						allCloseInProgress = false;
						entry = (KeyValuePair<object, viewModelInfo>)vObj;
						// false together with the visual state name reports which view blocked the
						// close.
						mControllingHanlder(false, entry.Value.VisualStateName);
					}
				}
				if (allCloseInProgress == true)
				{
					signalCloseViewModels();
				}
			}
		}

		/// <summary>
		/// thread-safe general message
		/// </summary>
		/// <param name="component">component</param>
		/// <param name="requestCode">request code</param>
		/// <param name="requestData">request data</param>
		private static void signalGeneralMessage(
			[In()]
			object component,
			[In()]
			string requestCode,
			[In()]
			object requestData
		)
		{	
			// The broadcast is handed to ThreadSafe.BaseUIDispatcher rather than run on the
			// posting thread.
			ThreadSafe.BaseUIDispatcher.Dispatch(
				()=>
				{
					dosignalGeneralMessage(component, requestCode, requestData);
				}
			);
		}

		/// <summary>
		/// signals the general message
		/// </summary>
		/// <param name="component">the component</param>
		/// <param name="requestCode">request code</param>
		/// <param name="requestData">request data</param>
		private static void dosignalGeneralMessage(
			[In()]
			object component,
			[In()]
			string requestCode,
			[In()]
			object requestData
		)
		{
			// Every post box receives every message; nothing filters on component or request code.
			foreach (ValueType vObj in mViewModelList)
			{
				KeyValuePair<object, viewModelInfo> entry = (KeyValuePair<object, viewModelInfo>)vObj;
				if (entry.Value.MessageListnerHandler != null)
				{
					entry = (KeyValuePair<object, viewModelInfo>)vObj;
					entry.Value.MessageListnerHandler(component, requestCode, requestData);
				}
			}
		}

		/// <summary>
		/// signals the close
		/// </summary>
		private static void signalCloseViewModels()
		{		
			// Close handlers are likewise run through the UI dispatcher.
			ThreadSafe.BaseUIDispatcher.Dispatch(
				() =>
				{
					dosignalCloseViewModels();
				}
			);
		}


		/// <summary>
		/// does the actual signaling
		/// </summary>
		private static void dosignalCloseViewModels()
		{
			foreach (ValueType vObj in mViewModelList)
			{
				KeyValuePair<object, viewModelInfo> entry = (KeyValuePair<object, viewModelInfo>)vObj;
				if (entry.Value.CloseProcessingHandler != null)
				{
					entry = (KeyValuePair<object, viewModelInfo>)vObj;
					entry.Value.CloseProcessingHandler();
				}
			}
			// The controller is called after all close handlers have run. true with an empty name
			// tells it apart from the per-view false calls made for refusals.
			mControllingHanlder(true, string.Empty);
		}
		#endregion
	}
}
