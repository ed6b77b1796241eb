using System;
using System.Collections;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Calculates and tracks current database migration progress
	/// </summary>
	internal class ProgressTracker
	{
		private DatabaseMigrator migrator;
		private long totalWorkToBeDone = 0L;
		private long currentWorkDone = 0L;
		/// <summary>
		/// Starts at -1 so the constructor's first update always fires, even at 0%.
		/// </summary>
		private int lastReportedWorkPercentage = -1;
		private bool prepWorkDone = false;

		/// <summary>
		/// Constructs a progress tracker with a migrator, and a total work to be done
		/// </summary>
		/// <param name="migrator">The migrator being used</param>
		/// <param name="taskList">The migration task list</param>
		public ProgressTracker(DatabaseMigrator migrator, ArrayList taskList)
		{
			this.migrator = migrator;
			this.totalWorkToBeDone = this.CalculateWorkToBeDone(taskList);

			this.UpdateProgress();
		}

		/// <summary>
		/// Gets the current percentage value of work completed
		/// </summary>
		public int CurrentWorkPercentage
		{
			get
			{
				// Arbitrarily report as 100% if don't have not inserts to perform
				if (0 == this.totalWorkToBeDone)
					return 100;

				// Integer division rounds down, e.g. 3 of 205 units reports 1%.
				return (int)(this.currentWorkDone * 100 / this.totalWorkToBeDone);
			}
		}

		/// <summary>
		/// Report that a unit of database work has been completed
		/// </summary>
		public void UnitOfWorkCompleted()
		{
			// Clamped so reporting more units than were counted never pushes past 100%.
			this.currentWorkDone = Math.Min(this.currentWorkDone + 1, this.totalWorkToBeDone);
			this.UpdateProgress();
		}

		/// <summary>
		/// Updates the progress in the parent migrator (always update continuously if
		/// the progress has changed so that the caller is notified of all changes)
		/// </summary>
		public void UpdateProgress()
		{
			int progress = this.CurrentWorkPercentage;
			// Once prep has started, at least 1% is reported so callers can tell work has begun.
			if (this.prepWorkDone)
				progress = Math.Max(progress, 1);

			if (progress != this.lastReportedWorkPercentage)
			{
				this.lastReportedWorkPercentage = progress;
				migrator.FireProgressEvent(this.lastReportedWorkPercentage);
			}
		}

		/// <summary>
		/// Let's the tracker know that the database is doing work that isn't measured
		/// and therefore has no ability to calculate the progress of
		/// </summary>
		public void DoingPrepWork()
		{
			this.prepWorkDone = true;
			this.UpdateProgress();
		}

		// Calculates the total amount of work to be done in beginning the migration
		private long CalculateWorkToBeDone(ArrayList migrationTaskList)
		{
			// Example: tables of 100 rows and of 50 rows with nulled fields, plus 3 foreign keys,
			// give 100 + 50×2 + 3 + 2 tables = 205 units.
			long totalWorkToBeDone = 0;
			foreach (MigrationTask task in migrationTaskList)
			{
				// Counts come from the source and are taken once, before the destination is
				// cleared.
				long workForThisTask = migrator.DatabaseRequest.GetRecordCount(WhichDatabase.Source, task.TableName);

				// Multiply by two is the table has any nullable foreign keys needing to be applied
				if (null != task.NullFields)
					workForThisTask *= 2;

				totalWorkToBeDone += workForThisTask;
			}

			// Add the amount of foreign keys (will do only one operation per key)
			totalWorkToBeDone += migrator.DatabaseSchema.GetForeignKeys(WhichDatabase.Destination).Length;

			// Add the amount of erasing that will need to be done (number of tables)
			totalWorkToBeDone += migrationTaskList.Count;

			return totalWorkToBeDone;
		}
	}
}
