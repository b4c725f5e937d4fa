using System;
using Npgsql;
using Symphony.Core;
using System.Collections.Generic;

namespace Symphony.Core.Diagnostics
{
	/// <summary>
	/// Specifies the valid values for the level of an event in the event log.
	/// </summary>
	public enum EventLevel
	{
		/// <summary>
		/// The event is an information event and represents the successful completion of an operation.
		/// </summary>
		Information = 0,

		/// <summary>
		/// The event is a warning event and represents a noncritical problem.
		/// </summary>
		Warning = 1,

		/// <summary>
		/// The event is an error event and represents a significant problem the user should know about; usually a loss of functionality or data.
		/// </summary>
		Error = 2,
	}

	/// <summary>
	/// The Event class defines a single event instance.
	/// </summary>
	public class Event
	{
		/// <summary>
		/// Gets or sets the time stamp for the event.
		/// </summary>
		public string TimeStamp { get; set; }

		/// <summary>
		/// Gets or sets the event type for the event.
		/// </summary>
		public String Type { get; set; }

		/// <summary>
		/// Gets or sets the event level for the event.
		/// </summary>
		public EventLevel Level { get; set; }

		/// <summary>
		/// Gets or sets the event date for the event.
		/// </summary>
		public DateTime EventDate { get; set; }

		/// <summary>
		/// Gets or sets the source of the event.
		/// </summary>
		public string Source { get; set; }

		/// <summary>
		/// Gets or sets the description of the event.
		/// </summary>
		public string Description { get; set; }
	}

	/// <summary>
	/// Class representing additional information for an event
	/// </summary>
	public class EventInfo
	{
		/// <summary>
		/// Gets or sets the id of the record in the EVENT table that this record applies to
		/// </summary>
		public long NextId { get; set; }

		/// <summary>
		/// Gets or sets the lookup type
		/// </summary>
		public String Type { get; set; }

		/// <summary>
		/// Gets or sets the level.
		/// </summary>
		public EventLevel Level { get; set; }

		/// <summary>
		/// Gets or sets the sequence number
		/// </summary>
		public Int32 Sequence { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }
	}

	/// <summary>
	/// Event Log
	/// </summary>
	public class EventLog
	{
		#region Members
		/// <summary>
		/// One connection is opened and closed around each database operation. The instance also
		/// remembers the last written event so WriteEventInformation can attach rows to it.
		/// </summary>
		private NpgsqlConnection mDBConnection;

		private Dictionary<string, EventType> mStoreKnownTypes;
		/// <summary>
		/// Zero means no event is available to attach information to. WriteEvent resets it before
		/// inserting and sets it only from the returned id.
		/// </summary>
		private long mLastId;

		private string mLastType;
		private EventLevel mLastLevel;
		private Int32 mSequence;
		#endregion

		#region Constructors
		/// <summary>
		/// default constructor - reads the connection string from the environment
		/// </summary>
		public EventLog()
		{
		    const string connectionStringVariable = "SYMPHONY_EVENT_LOG_DATABASE";
		    string connectionString = Environment.GetEnvironmentVariable(connectionStringVariable);
            
			// Throws when the variable is unset or empty.
			if (string.IsNullOrEmpty(connectionString))
				throw new Exception("No SYMPHONY_EVENT_LOG_DATABASE defined");

            doConnection(connectionString);
		}

		/// <summary>
		/// Instantiates a new instance of the EventLog class with the given connection string
		/// </summary>
		/// <param name="connectionString">connection string to use</param>
		public EventLog(string connectionString)
		{
			doConnection(connectionString);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Private method to create the connection and the store of known types
		/// </summary>
		/// <param name="connectionString">connection string to use</param>
		private void doConnection(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
				throw new Exception("No SYMPHONY_EVENT_LOG_DATABASE defined");
			
			// The connection is only created here; each operation opens and closes it.
			mDBConnection = new NpgsqlConnection(connectionString);

			// create the storage for known event types
			mStoreKnownTypes = new Dictionary<string, EventType>();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Writes an information event to the event log
		/// </summary>
		/// <param name="type">event type of event being logged</param>
		/// <param name="source">source of the event being logger</param>
		/// <param name="description">description of the event being logged</param>
		public void WriteInfoEvent(string source, string type, string description)
		{
			WriteEvent(source, type, EventLevel.Information, description);
		}

		/// <summary>
		/// Writes a warning event to the event log
		/// </summary>
		/// <param name="type">event type of event being logged</param>
		/// <param name="source">source of the event being logger</param>
		/// <param name="description">description of the event being logged</param>
		public void WriteWarningEvent(string source, string type, string description)
		{
			WriteEvent(source, type, EventLevel.Warning, description);
		}

		/// <summary>
		/// Writes an error event to the event log
		/// </summary>
		/// <param name="type">event type of event being logged</param>
		/// <param name="source">source of the event being logger</param>
		/// <param name="description">description of the event being logged</param>
		public void WriteErrorEvent(string source, string type, string description)
		{
			WriteEvent(source, type, EventLevel.Error, description);
		}

		/// <summary>
		/// Writes an event to the event log
		/// </summary>
		/// <param name="type">event type of event being logged</param>
		/// <param name="source">source of the event being logger</param>
		/// <param name="level">event level of event being logged</param>
		/// <param name="description">description of the event being logged</param>
		public void WriteEvent(string source, string type, EventLevel level, string description)
		{
			Event theEvent = new Event();

			// reset these to 0, just to be safe
			mLastId = 0;
			// Resetting before the insert means a failed WriteEvent leaves mLastId at zero, so
			// WriteEventInformation refuses to attach to the earlier event. The sequence restarts
			// at 1 for each event.
			mSequence = 0;

			try
			{
				// checkEventType opens and closes the same connection itself, so it must finish
				// before the Open below.
				theEvent.Type = checkEventType(type);
				theEvent.Level = level;
				theEvent.EventDate = DateTime.Now;
				theEvent.Source = source;
				theEvent.Description = description;

				mDBConnection.Open();

				// The insert has no column list, so the values must follow the table's column
				// order. DEFAULT lets the database assign the first column, and RETURNING hands
				// back the id.
				NpgsqlCommand command = new NpgsqlCommand("INSERT INTO public.\"Event\" VALUES (DEFAULT, @Type, @Level, @EventDate, @Source, @Description) RETURNING \"Event\".\"NextId\";", mDBConnection);

				command.Parameters.Add(new NpgsqlParameter<String>("Type", theEvent.Type));
				command.Parameters.Add(new NpgsqlParameter<Int32>("Level", ((Int32)theEvent.Level)));
				command.Parameters.Add(new NpgsqlParameter<DateTime>("EventDate", theEvent.EventDate));
				command.Parameters.Add(new NpgsqlParameter<String>("Source", theEvent.Source));
				command.Parameters.Add(new NpgsqlParameter<String>("Description", theEvent.Description));

				NpgsqlDataReader reader = command.ExecuteReader();
				// If no row comes back, mLastId stays zero.
				while (reader.Read())
				{
					// NextId
					mLastId = reader.GetInt64(0);
				}
			}

			catch (Exception exp)
			{
				DebugView.WriteException(exp);
				throw;
			}

			finally
			{
			    mDBConnection.Close();
				// preserve already set event type and level
				mLastType = theEvent.Type;
				mLastLevel = theEvent.Level;
			}
		}

		/// <summary>
		/// Write additional information for the current event (must call WriteEvent() method first)
		/// </summary>
		/// <param name="information">additional informtion to be written to the event log</param>
		public void WriteEventInformation(string information)
		{
			if (mLastId == 0)
			{
				throw new Exception("Must call WriteEvent() before WriteEventInfo()");
			}

			EventInfo theEventInfo = new EventInfo();
			try
			{
				// set up the EventInfo instance
				theEventInfo.NextId = mLastId;
				theEventInfo.Type = mLastType;
				theEventInfo.Level = mLastLevel;
				// The sequence is incremented before the insert, so a failed insert still uses up
				// a number.
				mSequence++;
				theEventInfo.Sequence = mSequence;
				theEventInfo.Description = information;

				mDBConnection.Open();

				NpgsqlCommand command = mDBConnection.CreateCommand();
				// Positional insert; the values must match the table's column order.
				command.CommandText = "INSERT INTO public.\"EventInfo\" VALUES (@NextId, @Type, @Level, @Sequence, @Description);";

				command.Parameters.Add(new NpgsqlParameter<Int64>("NextId", theEventInfo.NextId));
				command.Parameters.Add(new NpgsqlParameter<String>("Type", theEventInfo.Type));
				command.Parameters.Add(new NpgsqlParameter<Int32>("Level", ((Int32)theEventInfo.Level)));
				command.Parameters.Add(new NpgsqlParameter<Int32>("Sequence", theEventInfo.Sequence));
				command.Parameters.Add(new NpgsqlParameter<String>("Description", theEventInfo.Description));

				command.ExecuteNonQuery();
			}

			catch (Exception exp)
			{
				DebugView.WriteException(exp);
				throw;
			}

			finally
			{
				mDBConnection.Close();
			}

		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Check the type to see if it's already known - if not add it to the database
		/// </summary>
		/// <param name="type">event type being checked</param>
		/// <returns>the event type (unchanged)</returns>
		private string checkEventType(string type)
		{
			// check the dictionary first - it's cheaper
			if (checkEventTypeInDictionary(type))
			{
				return type;
			}
			else
			{
				// not found in the dictionary - refresh it from the database
				mDBConnection.Open();

				NpgsqlCommand command = new NpgsqlCommand("SELECT \"Key\", \"Description\" FROM public.\"EventType\";", mDBConnection);
				NpgsqlDataReader reader = command.ExecuteReader();

				// The cache is rebuilt from the whole table on every miss. Add throws if the query
				// returns the same key twice.
				mStoreKnownTypes.Clear();

				EventType myEventType = null;
				while (reader.Read())
				{
					myEventType = new EventType();
					myEventType.Key = (string)reader[0];
					myEventType.Description = (string)reader[1];

					mStoreKnownTypes.Add(myEventType.Key, myEventType);
				}

				mDBConnection.Close();

				// have to check again. . .
				if (checkEventTypeInDictionary(type))
				{
					return type;
				}
				else
				{
					// sulk. . . write a new entry to the EVENTTYPE table
					mDBConnection.Open();

					// A new type is written with its key as its description. It is not put into
					// the cache here; the next lookup misses and reloads it from the table.
					command = mDBConnection.CreateCommand();
					command.CommandText = "INSERT INTO public.\"EventType\" VALUES (@Key, @Description);";

					command.Parameters.Add(new NpgsqlParameter<String>("Key", type));
					command.Parameters.Add(new NpgsqlParameter<String>("Description", type));

					command.ExecuteNonQuery();
					mDBConnection.Close();

					myEventType = new EventType();
					myEventType.Key = type;
					myEventType.Description = type;

					return type;
				}
			}
		}

		/// <summary>
		/// does a check to see if the passed type is in the backup dictionary
		/// </summary>
		/// <param name="type">event type being checked</param>
		/// <returns>true if there, false if not</returns>
		private bool checkEventTypeInDictionary(string type)
		{
			EventType eventType = null;
			// TryGetValue throws ArgumentNullException for a null type.
			if (mStoreKnownTypes.TryGetValue(type, out eventType))
			{
				return true;
			}

			return false;
		}
		#endregion
	}

	/// <summary>
	/// EventType class
	/// </summary>
	public class EventType
	{
		/// <summary>
		/// Gets or sets the key for the event type
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets the description for the event type
		/// </summary>
		public string Description { get; set; }
	}
}
