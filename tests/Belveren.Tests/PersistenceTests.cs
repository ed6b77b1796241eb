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
        public PersistenceTests()
        {
            ApplicationInformationRepository.DeleteAll();
        }

        [Fact]
        public void APreferenceIsSavedFoundUpdatedAndDeleted()
        {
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
            Assert.Single(ApplicationInformationRepository.FindAll());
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
                Assert.Single(ApplicationInformationRepository.FindAll());
            }
            Assert.Empty(ApplicationInformationRepository.FindAll());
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
                Assert.Equal(0, WtoDatabase.Count("SELECT count(*) FROM application_information"));
                outer.Rollback();
            }
            Assert.Empty(ApplicationInformationRepository.FindAll());

            using (Transaction outer = new Transaction())
            {
                using (new Transaction())
                    BaseRepository.Save(ApplicationInformation.IISWebSite);
                Assert.Throws<InvalidOperationException>(() => outer.Commit());
            }
            Assert.Empty(ApplicationInformationRepository.FindAll());
        }

        [Fact]
        public void AnObjectThatIsNotValidIsNotSaved()
        {
            Assert.Throws<ValidationException>(() => BaseRepository.Save(new Invalid()));
        }

        private class Invalid : ApplicationInformation
        {
            public override ValidationResult Validate()
            {
                return new ValidationResult("Name is required.", ValidationResult.ErrorCode.Required);
            }
        }
    }
}
