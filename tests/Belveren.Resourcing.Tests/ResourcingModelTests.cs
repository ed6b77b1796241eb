/*
 * Tests the Resourcing model directly against the shared test database, without going through any
 * page. Each test builds projects, resources, skills or time off with unique names, saves them
 * through the repositories, reloads them and checks what comes back. Every class in the
 * "Resourcing database" collection shares one installed database. Tests therefore never assume a
 * table is empty, and they pick out their own rows by a random suffix. Rows saved here are not
 * deleted afterwards.
 */
using System;
using System.Linq;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Report;
using Belveren.Resourcing.Util;
using Xunit;

namespace Belveren.Tests
{
    // The Resourcing model through its repositories and services, as the pages use them.
    [Collection("Resourcing database")]
    public class ResourcingModelTests
    {
        /// <summary>
        /// Builds the user name from the prefix plus six hex characters of a new Guid, for example
        /// "ann3f9c2a", so repeated runs on the same database don't collide. The resource is marked
        /// bookable and saved at once, before any project is assigned to it.
        /// </summary>
        private static Resource NewResource(string userName)
        {
            Resource resource = new Resource(userName + Guid.NewGuid().ToString("N").Substring(0, 6), "Test", userName);
            resource.Bookable = true;
            ResourceRepository.Save(resource);
            return resource;
        }

        [Fact]
        public void AProjectWithTwoResourcesAssignedIsFoundWithThem()
        {
            Resource ann = NewResource("ann"), bob = NewResource("bob");
            Project project = new Project();
            project.Name = "Migration " + Guid.NewGuid();
            project.StartTime = new DateTime(2030, 1, 7);
            project.EndTime = new DateTime(2030, 2, 1);
            project.AssignResource(ann, project.StartTime, project.EndTime, 50);
            // The first resource is assigned at 50 from Jan 7 to Feb 1. The second is assigned at
            // 100 until Jan 25, which is Feb 1 minus seven days.
            project.AssignResource(bob, project.StartTime, project.EndTime.AddDays(-7), 100);
            BaseRepository.Save(project);

            Project found = ProjectRepository.FindById(project.IdString);
            // Both sides are sorted because the order of assignments after a reload is not part of
            // the check.
            Assert.Equal(new[] { ann.IdString, bob.IdString }.OrderBy(x => x), found.GetAssignments().Select(a => a.Resource.IdString).OrderBy(x => x));
            // Reloading the second resource checks the link from the other side as well: its
            // single assignment must point back to this project.
            Assert.Equal(project.Name, ResourceRepository.FindById(bob.Identity).GetAssignments().Single().Project.Name);
            // On Jan 20 both assignments are in range, so there are two allocations. Jan 29–30
            // lies after the second resource ends on Jan 25, so only one allocation remains.
            Assert.Equal(2, found.GetEnabledAllocationsInRange(new DateTime(2030, 1, 20), new DateTime(2030, 1, 20)).Length);
            Assert.Single(found.GetEnabledAllocationsInRange(new DateTime(2030, 1, 29), new DateTime(2030, 1, 30)));
        }

        [Fact]
        public void TimeOffDuringAnAssignmentShowsInTheConflictReport()
        {
            Resource busy = NewResource("busy"), free = NewResource("free");
            Project project = new Project();
            project.Name = "Launch " + Guid.NewGuid();
            project.StartTime = new DateTime(2031, 3, 3);
            project.EndTime = new DateTime(2031, 3, 28);
            project.AssignResource(busy, project.StartTime, project.EndTime, 100);
            project.AssignResource(free, project.StartTime, new DateTime(2031, 3, 14), 100);
            BaseRepository.Save(project);
            // The "Vacation" kind comes from the sample data installed with the database.
            TimeOff vacation = TimeOffRepository.FindAll().First(t => t.Name == "Vacation");
            // This vacation, Mar 10–12, falls inside an assignment that runs Mar 3–28, so it
            // conflicts. The other resource's vacation, Mar 17–21, starts after its assignment
            // ends on Mar 14, so that resource must not be reported.
            busy.BookTimeOff(vacation, new DateTime(2031, 3, 10), new DateTime(2031, 3, 12));
            ResourceRepository.Save(busy);
            free.BookTimeOff(vacation, new DateTime(2031, 3, 17), new DateTime(2031, 3, 21));
            ResourceRepository.Save(free);

            ConflictReport report = new ReportRepository().GenerateConflictReport();

            OverBookedResource overBooked = report.OverBookedResources.Single(r => r.ResourceName == busy.FullName);
            // The over-booked resource's conflicts carry both the time-off kind and the project
            // under ProjectName.
            Assert.Equal(new[] { "Vacation", project.Name }.OrderBy(x => x), overBooked.BookingConflicts.Select(c => c.ProjectName).OrderBy(x => x));
            Assert.DoesNotContain(report.OverBookedResources, r => r.ResourceName == free.FullName);
        }

        [Fact]
        public void ASkillIsSavedWithItsLevels_AndRefusedWithoutAName()
        {
            SkillLevel basic = SkillLevel.NewInstance("Basic " + Guid.NewGuid());
            SkillLevel expert = SkillLevel.NewInstance("Expert " + Guid.NewGuid());
            BaseRepository.Save(basic);
            BaseRepository.Save(expert);
            Skill skill = Skill.NewInstance("Welding " + Guid.NewGuid());
            skill.AddLevel(basic);
            skill.AddLevel(expert);
            BaseRepository.Save(skill);

            Skill found = Skill.LoadInstance(skill.Identity);
            Assert.Equal(new[] { basic.Name, expert.Name }.OrderBy(x => x), found.SkillLevels.Select(l => l.Name).OrderBy(x => x));
            // While the saved skill holds the level, CanDelete on the level fails. Once the skill
            // is saved without the level, CanDelete on it passes.
            Assert.True(basic.CanDelete().IsNotValid);
            found.RemoveLevel(basic);
            BaseRepository.Save(found);
            Assert.Single(Skill.LoadInstance(skill.Identity).SkillLevels);
            Assert.True(basic.CanDelete().IsValid);

            // An empty name fails Validate, and Save refuses it by throwing ValidationException.
            Skill unnamed = Skill.NewInstance("");
            Assert.True(unnamed.Validate().IsNotValid);
            Assert.Throws<Belveren.Platform.Util.ValidationException>(() => BaseRepository.Save(unnamed));
        }

        [Fact]
        public void TheLicenceCheckFindsNoLicence()
        {
            // The test installation has no licence file, so validation fails with the "unable to
            // locate a license file" message.
            ValidationResult result = new ResourcingLicense().ValidateLicense();
            Assert.True(result.IsNotValid);
            Assert.Contains("unable to locate a license file", result.AllMessagesAsString(" "));
        }
    }
}
