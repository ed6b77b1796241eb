/*
 * Works directly with the repositories and the Transaction type on the shared database, using two
 * preferences that the constructor deletes. Saved counts those rows through a separate query to
 * show whether work reached the database. The tests save, find, update and delete one preference.
 * They also check that work is rolled back when a transaction ends without commit, that an inner
 * transaction only joins the outer one, and that an object failing validation is refused.
 */
using System;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // Saving, finding and deleting through the repositories, and the transactions they run in.
    [Collection("WTO database")]
    public class PersistenceTests
    {
        private readonly WtoDatabase database;

        public PersistenceTests(WtoDatabase database)
        {
            this.database = database;
            // xUnit builds a new instance for each test, so both preferences are deleted before
            // every test.
            database.Execute("DELETE FROM application_information WHERE preference_name IN ('IISWebSite', 'InstallationRegistered')");
        }

        private long Saved()
        {
            return database.Count("SELECT count(*) FROM application_information WHERE preference_name IN ('IISWebSite', 'InstallationRegistered')");
        }

        [Fact]
        public void APreferenceIsSavedFoundUpdatedAndDeleted()
        {
            // Gives the stored preference or, when none is stored, a new unsaved one.
            ApplicationInformation registered = ApplicationInformation.InstallationRegistered;
            Assert.True(registered.IsNew);
            registered.Value = "true";
            BaseRepository.Save(registered);

            ApplicationInformation found = ApplicationInformation.InstallationRegistered;
            Assert.False(found.IsNew);
            Assert.Equal(registered.Identity, found.Identity);
            Assert.Equal("true", found.Value);

            found.Value = "false";
            BaseRepository.Save(found);
            // Saving a found object updates its row rather than adding another.
            Assert.Equal(1, Saved());
            Assert.Equal("false", ApplicationInformationRepository.FindById(registered.IdString).Value);

            BaseRepository.Delete(found);
            Assert.Null(ApplicationInformationRepository.FindByPreferenceName("InstallationRegistered"));
        }

        [Fact]
        public void WorkIsUndoneWhenTheTransactionIsNotCommitted()
        {
            using (new Transaction())
            {
                BaseRepository.Save(ApplicationInformation.IISWebSite);
                Assert.NotNull(ApplicationInformationRepository.FindByPreferenceName("IISWebSite"));
            }
            // Disposing without Commit rolls back, even though the row was visible inside the
            // transaction.
            Assert.Equal(0, Saved());
        }

        [Fact]
        public void AnInnerTransactionJoinsTheOuterOne()
        {
            using (Transaction outer = new Transaction())
            {
                using (Transaction inner = new Transaction())
                {
                    BaseRepository.Save(ApplicationInformation.IISWebSite);
                    inner.Commit();
                }
                // The inner commit alone writes nothing visible outside; the outer rollback then
                // discards the row.
                Assert.Equal(0, Saved());
                outer.Rollback();
            }
            Assert.Equal(0, Saved());

            using (Transaction outer = new Transaction())
            {
                using (new Transaction())
                    BaseRepository.Save(ApplicationInformation.IISWebSite);
                // The inner transaction ended without Commit, so the outer one can no longer
                // commit and throws instead.
                Assert.Throws<InvalidOperationException>(() => outer.Commit());
            }
            Assert.Equal(0, Saved());
        }

        [Fact]
        public void AnObjectThatIsNotValidIsNotSaved()
        {
            // Save runs Validate and throws on an error result, so nothing is written.
            Assert.Throws<ValidationException>(() => BaseRepository.Save(new Invalid()));
        }

        /// <summary>
        /// A preference whose Validate always reports a required-field error.
        /// </summary>
        private class Invalid : ApplicationInformation
        {
            public override ValidationResult Validate()
            {
                return new ValidationResult("Name is required.", ValidationResult.ErrorCode.Required);
            }
        }
    }
}
