/*
 * Runs the event log against a PostgreSQL database. The test applies the schema script found
 * beside the test binaries, builds an EventLog from SYMPHONY_EVENT_LOG_DATABASE, writes events of
 * a new type and reads the tables back with Npgsql. Test parallelization is turned off for the
 * whole assembly because these tests set process-wide environment variables.
 */
using System;
using System.IO;
using Npgsql;
using Symphony.Core.Diagnostics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Symphony.Tests
{
	public class EventLogTests
	{
		static string connectionString()
		{
			// Mono's net.tcp client leaves a transaction scope on its thread: the event log must not enlist in it
			return new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("SYMPHONY_TEST_DATABASE") ?? "Host=127.0.0.1;Username=postgres;Password=symphony;Database=postgres") { Enlist = false }.ConnectionString;
		}

		static object scalar(NpgsqlConnection connection, string sql, long id)
		{
			var command = new NpgsqlCommand(sql, connection);
			command.Parameters.AddWithValue("id", id);
			return command.ExecuteScalar();
		}

		[Fact]
		public void EventsAndTheirInformationAreWrittenAndAnUnknownTypeIsAdded()
		{
			using (var connection = new NpgsqlConnection(connectionString()))
			{
				connection.Open();
				new NpgsqlCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EventLogSchema.sql")), connection).ExecuteNonQuery();

				// A fresh GUID-based type keeps rows from earlier runs out of the counts and lets
				// the test check that an unknown type is added to EventType once.
				string type = "TEST-" + Guid.NewGuid().ToString("N");
				Environment.SetEnvironmentVariable("SYMPHONY_EVENT_LOG_DATABASE", connectionString());
				var log = new EventLog();
				log.WriteInfoEvent("tests", type, "info");
				log.WriteWarningEvent("tests", type, "warning");
				// Information lines attach to the latest event, the warning, which is why the
				// later query finds them by the warning's NextId.
				log.WriteEventInformation("first line");
				log.WriteEventInformation("second line");
				log.WriteErrorEvent("tests", type, "error");

				Assert.Equal(1L, scalar(connection, "SELECT count(*) FROM \"EventType\" WHERE \"Key\" = '" + type + "'", 0));
				var reader = new NpgsqlCommand("SELECT \"NextId\", \"Level\", \"Description\" FROM \"Event\" WHERE \"Type\" = '" + type + "' ORDER BY \"NextId\"", connection).ExecuteReader();
				var levels = ""; long warningId = 0;
				while (reader.Read())
				{
					levels += reader.GetInt32(1) + reader.GetString(2) + " ";
					if (reader.GetInt32(1) == (int)EventLevel.Warning)
						warningId = reader.GetInt64(0);
				}
				reader.Close();
				// Levels are 0 for info, 1 for warning and 2 for error, listed in the order
				// written.
				Assert.Equal("0info 1warning 2error ", levels);
				Assert.Equal("first line|second line", scalar(connection, "SELECT string_agg(\"Description\", '|' ORDER BY \"Sequence\") FROM \"EventInfo\" WHERE \"NextId\" = @id AND \"Level\" = 1", warningId));
			}
		}

		[Fact]
		public void NoConnectionStringInTheEnvironmentThrowsTheDocumentedError()
		{
			Environment.SetEnvironmentVariable("SYMPHONY_EVENT_LOG_DATABASE", null);
			// Assert.Throws needs the exact type, so the constructor must throw a plain Exception
			// and not a derived one.
			var error = Assert.Throws<Exception>(() => new EventLog());
			Assert.Equal("No SYMPHONY_EVENT_LOG_DATABASE defined", error.Message);
		}
	}
}
