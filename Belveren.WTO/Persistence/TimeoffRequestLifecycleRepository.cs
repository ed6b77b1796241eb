using System;
using System.Collections;
using System.Data;
using Gentle.Common;
using Gentle.Framework;
using StatementType = Gentle.Framework.StatementType;
using Belveren.Platform.Model;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// This is a repository. It handles retrieving
	/// timeoff request lifecycle records through Gentle.NET.
	/// 
	/// See the base class BaseRepository.cs for the base concepts
	/// behind all repository objects.
	/// </summary>
	public class TimeoffRequestLifecycleRepository : BaseRepository
	{
		//this method calls the FindById()
		//method with a nested DomainIdentity object
		public static TimeoffRequestLifecycle FindById(string id)
		{
			return FindById(new DomainIdentity(id));
		}
		
				
		
		//returns the timeoff request lifecycle for the given DomainIdentity
		public static TimeoffRequestLifecycle FindById(DomainIdentity id)
		{
			return (TimeoffRequestLifecycle) BaseRepository.FindById(id, typeof(TimeoffRequestLifecycle));	
		}
		
		
		
		//returns an Array of
		//TimeoffRequestLifecycle objects
		public static TimeoffRequestLifecycle[] FindAll()
		{
			
			
			IList collection =
				Provider.RetrieveList(typeof(TimeoffRequestLifecycle));
			

			// Convert the IList to an array
			ArrayList arrayList = new ArrayList(collection);
			return (TimeoffRequestLifecycle[]) arrayList.ToArray(typeof(TimeoffRequestLifecycle));
		}
		
		/// <summary>
		/// Returns the first matching lifecycle row, or null when none match. The query has no
		/// ORDER BY, so with several matches the database decides which row comes back.
		/// </summary>
		public static TimeoffRequestLifecycle FindByRequestIdAndLastRecord(string requestId, int lastRecord)
		{

			Gentle.Framework.IGentleProvider provider = Gentle.Framework.Broker.Provider;
			GentleSqlFactory sqlFactory = provider.GetSqlFactory();
			// The name carries the provider's own parameter prefix and suffix, so the same text is
			// used in the SQL and on the parameter object.
			string paramName = sqlFactory.GetParameterPrefix() + "timeoff_id" + sqlFactory.GetParameterSuffix();

			//get a basic SQL string to find this type under these conditions
			string sql = "SELECT * FROM timeoff_lifecycle WHERE last_record = " + lastRecord + " and timeoff_id like " + paramName;
			
			IDbCommand command = provider.GetCommand();
			
			IDbDataParameter requestIdParam = command.CreateParameter();
			requestIdParam.ParameterName = paramName;
			requestIdParam.DbType = DbType.String;
			// A null requestId is sent as an empty string, not as a database NULL.
			requestIdParam.Value = requestId ?? string.Empty;
			command.Parameters.Add(requestIdParam);
			
			SqlStatement statement = new SqlStatement(StatementType.Select, command, sql);
			IList collection = ObjectFactory.GetCollection(typeof(TimeoffRequestLifecycle),
														 statement.Execute());
			
			ArrayList arrayList = new ArrayList(collection);
			TimeoffRequestLifecycle[] results = (TimeoffRequestLifecycle[]) arrayList.ToArray(typeof(TimeoffRequestLifecycle));
			
			if (results.Length > 0)
				return results[0];
			else
				return null;
			
		}
		
		public static void DeleteAll()
		{
			BaseRepository.DeleteAll(typeof(TimeoffRequestLifecycle));
		}



	}
}
