/*
 * Seeds a resource-planning database with starting records through a set of static entry points.
 * These cover a minimal set, a developer set, a sample set with projects and bookings, randomly
 * generated bulk sets, and one that registers the current operating-system account. Most entry
 * points first call DefaultData, which ensures the instance identity, creates the Admin permission
 * type, stores calendar and listing preferences, and returns that Admin type for user creation.
 * Users are created through addUser and later found again by user name, so a user must exist
 * before any skill, time-off or project step names them. The class keeps no fields, and all
 * persistence goes through the static repository classes.
 */
#region

using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

#endregion

namespace Belveren.Helper.RMDataGenerator
{
    /// <summary>
    /// Static-only helper; every public method is an independent seeding routine meant to run
    /// against the database it populates, and none of them clears existing data first.
    /// </summary>
    public class GenerateDefaultData
    {
        /// <summary>
        /// Common base for most seeding routines; the Admin permission type it returns is the one
        /// handed to addUser for administrator accounts.
        /// </summary>
        private static PermissionType DefaultData()
        {
            // The instance identity doubles as a marker that the database has been initialised;
            // CurrentUserAsAdmin reads it to decide whether to call this method at all.
            SystemInformation sysinfo = SystemRepository.SystemInformation;
            if (sysinfo.InstanceIdentity == null)
            {
                sysinfo.InstanceIdentity = DomainIdentity.CreateIdentity();
                BaseRepository.Save(sysinfo);
            }
            
			// Admin is granted the full action list from AllActions, so it gains any action that
			// list returns without this file changing.
			PermissionType tAdmin = new PermissionType("Admin");
            tAdmin.AddActions(Belveren.Resourcing.Security.Action.AllActions());
            BaseRepository.Save(tAdmin);

            // Preference values are stored as strings, so numbers and booleans are written in text
            // form such as "10" and "false".
            SystemPreference sp1 = SystemPreference.ListingRows;
            sp1.Value = "10";
            BaseRepository.Save(sp1);

            SystemPreference sp2 = SystemPreference.CalendarGranularity;
            sp2.Value = "Weekly";
            BaseRepository.Save(sp2);

            SystemPreference sp3 = SystemPreference.CalendarNumSections;
            sp3.Value = "4";
            BaseRepository.Save(sp3);

            SystemPreference sp4 = SystemPreference.CalendarShowWeekends;
            sp4.Value = "false";
            BaseRepository.Save(sp4);

            return tAdmin;
        }

        /// <summary>
        /// Development seed: base data, a guest account holding the Admin type, the fixed developer
        /// accounts, and Windows authentication selected as the login method.
        /// </summary>
        public static void DevelopmentData()
        {
            PermissionType tAdmin = DefaultData();
            // The guest account is created with bookable set to false, so it is a login holder
            // rather than a plannable resource.
            addUser("guest", "guest", tAdmin, "Guest", "Guest", "guest@company.example", false);
            AddDevelopers(tAdmin);

            // Saved after the users exist, so the authentication method is switched only once the
            // domain-qualified accounts are in place.
            SystemPreference authPreference = SystemPreference.AuthenticationMethod;
            authPreference.Value = "Windows";
            BaseRepository.Save(authPreference);
        }

        /// <summary>
        /// Adds a fixed list of domain-qualified accounts, all non-bookable, all given the supplied
        /// permission type. The doubled backslash in each literal yields one backslash, the same
        /// DOMAIN\name shape that CurrentUserAsAdmin builds.
        /// </summary>
        private static void AddDevelopers(PermissionType permissionType)
        {
            addUser("BELVEREN\\alex", "password", permissionType, "Alex", "Morgan", "alex@company.example", false);
            addUser("CRUISE\\build", "password", permissionType, "Build", "Machine", "build@buildserver.example", false);
            addUser("BELVEREN\\blake", "password", permissionType, "Blake", "Foster", "blake@company.example", false);
            addUser("BELVEREN\\casey.lund", "password", permissionType, "Casey", "Lund", "casey.lund@company.example", false);
            addUser("BELVEREN\\dana", "password", permissionType, "Dana", "Novak", "dana@company.example", false);
            addUser("BELVEREN\\eli", "password", permissionType, "Eli", "Marsh", "eli@company.example", false);
            addUser("BELVEREN\\finn", "password", permissionType, "Finn", "Oakley", "finn@company.example", false);
            addUser("BELVEREN\\gale.parr", "password", permissionType, "Gale", "Parr", "gale.parr@company.example", false);
        }

        /// <summary>
        /// Overload for a database already seeded: it takes the first permission type named "Admin"
        /// and relies on at least one such entry existing, so DefaultData must have run before.
        /// </summary>
        public static void AddDevelopers()
        {
            PermissionType tAdmin = PermissionTypeRepository.FindByName("Admin")[0];
            AddDevelopers(tAdmin);
        }

        /// <summary>
        /// Demo seed. The order matters: permission types come before users, skill levels before
        /// skills, and users before any skill, time-off or project step that looks them up by name.
        /// All dates are offsets from the coming Monday, so the data always lies in the near
        /// future.
        /// </summary>
        public static void SampleData()
        {
            PermissionType tAdmin = DefaultData();
            CreateHrAdministrator();
            PermissionType tPM = CreateProjectManager();
            PermissionType tSupervisor = CreateSupervisor();
            PermissionType tUser = CreateLoginUser("Resource");

            // Five ordered levels shared by every skill, so any skill can be paired with any of
            // these levels later.
            SkillLevel novice = SkillLevel.NewInstance("Level 1");
            SkillLevel beginner = SkillLevel.NewInstance("Level 2");
            SkillLevel intermediate = SkillLevel.NewInstance("Level 3");
            SkillLevel professional = SkillLevel.NewInstance("Level 4");
            SkillLevel guru = SkillLevel.NewInstance("Level 5");

            BaseRepository.Save(novice);
            BaseRepository.Save(beginner);
            BaseRepository.Save(intermediate);
            BaseRepository.Save(professional);
            BaseRepository.Save(guru);

            // One array is passed to every CreateSkill call, so all sixteen skills get the same
            // five levels in the same order.
            SkillLevel[] assignedLevels = {novice, beginner, intermediate, professional, guru};

            CreateSkill("Graphics: Multimedia", assignedLevels);
            CreateSkill("Graphics: Presentation", assignedLevels);
            Skill grWebDesign = CreateSkill("Graphics: Web Design", assignedLevels);
            Skill pmProjectMgmt = CreateSkill("Project Management", assignedLevels);
            CreateSkill("QA: Business Applications", assignedLevels);
            CreateSkill("QA: Desktop Applications", assignedLevels);
            Skill qaWebApps = CreateSkill("QA: Web Applications", assignedLevels);
            CreateSkill("SW Dev: .NET", assignedLevels);
            Skill swAspNet = CreateSkill("SW Dev: ASP.NET", assignedLevels);
            Skill swCsharp = CreateSkill("SW Dev: C#", assignedLevels);
            CreateSkill("SW Dev: C++", assignedLevels);
            Skill swOracle = CreateSkill("SW Dev: Oracle", assignedLevels);
            CreateSkill("SW Dev: SAP", assignedLevels);
            CreateSkill("SW Dev: Security", assignedLevels);
            CreateSkill("SW Dev: SQL", assignedLevels);
            CreateSkill("SW Dev: TCP/IP", assignedLevels);

            TimeOff tVacation = new TimeOff();
            tVacation.Name = "Vacation";
            BaseRepository.Save(tVacation);

            TimeOff tTraining = new TimeOff();
            tTraining.Name = "Training";
            BaseRepository.Save(tTraining);

            TimeOff tUnavailable = new TimeOff();
            tUnavailable.Name = "Unavailable";
            BaseRepository.Save(tUnavailable);

            // Anchor date for all bookings and projects below; if today is a Monday it is today,
            // keeping its current time of day.
            DateTime dtNextMonday = GetNextMonday();

            addUser("admin", "password", tAdmin, "Doug", "Brown", "doug@yourcompany.com", true);
            AssignSkillLevel("admin", pmProjectMgmt, professional);

            addUser("mark", "password", tPM, "Mark", "Robbins", "mark@yourcompany.com", true);
            AssignSkillLevel("mark", pmProjectMgmt, intermediate);
            AssignSkillLevel("mark", swCsharp, professional);
            // The end date is 11 days after the start, which for a Monday start is the Friday of
            // the following week.
            AssignTimeOff("mark", tTraining, dtNextMonday, dtNextMonday.AddDays(11));

            addUser("sam", "password", tUser, "Sam", "Pole", "sam@yourcompany.com", true);
            AssignSkillLevel("sam", swOracle, intermediate);
            AssignTimeOff("sam", tVacation, dtNextMonday.AddDays(14), dtNextMonday.AddDays(32));

            addUser("rob", "password", tSupervisor, "Rob", "Jones", "rob@yourcompany.com", true);
            AssignSkillLevel("rob", swAspNet, beginner);
            // 84 days is twelve weeks, so this training runs Monday to Friday of the thirteenth
            // week after the anchor.
            AssignTimeOff("rob", tTraining, dtNextMonday.AddDays(84), dtNextMonday.AddDays(88));
            AssignTimeOff("rob", tVacation, dtNextMonday.AddDays(112), dtNextMonday.AddDays(123));

            addUser("tom", "password", tUser, "Tom", "Hill", "tom@yourcompany.com", true);
            AssignSkillLevel("tom", grWebDesign, guru);

            addUser("frank", "password", tUser, "Frank", "Young", "frank@yourcompany.com", true);
            AssignSkillLevel("frank", qaWebApps, professional);

            addUser("sally", "password", tUser, "Sally", "Green", "sally@yourcompany.com", true);
            AssignSkillLevel("sally", swCsharp, beginner);
            AssignTimeOff("sally", tTraining, dtNextMonday.AddDays(84), dtNextMonday.AddDays(88));

            // Project spans anchor to anchor+39. The two week numbers passed to AssignToProject
            // trim the assignment at each end; for example startWeek 2 and endWeek 0 give
            // anchor+14 to anchor+39.
            Project project = AddProject("Website Review", dtNextMonday, dtNextMonday.AddDays(39));
            AssignToProject("admin", project, 0, 0, 100);
            AssignToProject("mark", project, 0, 0, 30);
            AssignToProject("frank", project, 2, 0, 50);
            AssignToProject("sally", project, 0, 0, 100);

            // endWeek 3 pulls the end back 21 days, so these three assignments cover anchor to
            // anchor+18 rather than the whole project.
            AssignToProject("sam", project, 0, 3, 100);
            AssignToProject("tom", project, 0, 3, 100);
            AssignToProject("rob", project, 0, 3, 100);

            Project project2 = AddProject("ERP Upgrade", dtNextMonday.AddDays(42), dtNextMonday.AddDays(95));
            AssignToProject("sally", project2, 0, 1, 100);
            AssignToProject("sam", project2, 0, 0, 100);
            // This project runs anchor+42 to anchor+95; startWeek 2 and endWeek 2 give an
            // assignment from anchor+56 to anchor+81.
            AssignToProject("rob", project2, 2, 2, 100);
            AssignToProject("tom", project2, 4, 0, 100);
            AssignToProject("admin", project2, 0, 0, 100);

            Project project3 = AddProject("Dealer Support Project", dtNextMonday.AddDays(21), dtNextMonday.AddDays(74));
            AssignToProject("rob", project3, 0, 3, 100);
            AssignToProject("tom", project3, 0, 0, 100);
            AssignToProject("mark", project3, 0, 0, 100);
            AssignToProject("frank", project3, 0, 0, 50);

            // Assign Placeholders
            AssignPlaceholderToProject("Business Analyst", project3, 0, 0);
            // Project three runs anchor+21 to anchor+74, so this placeholder covers anchor+35 to
            // anchor+67 after trimming two weeks at the start and one at the end.
            AssignPlaceholderToProject("Dealer Representative", project3, 2, 1);
        }

        /// <summary>
        /// Saves the project straight away so it already exists when later assignment calls save it
        /// again.
        /// </summary>
        private static Project AddProject(string projectName, DateTime start, DateTime end)
        {
            Project project = new Project();
            project.Name = projectName;
            project.StartTime = start;
            project.EndTime = end;
            BaseRepository.Save(project);
            return project;
        }

        /// <summary>
        /// Placeholder dates come from the project's own dates: the start moves forward seven days
        /// per startWeek and the end moves back seven days per endWeek. Nothing checks that the
        /// trimmed start stays before the trimmed end.
        /// </summary>
        private static void AssignPlaceholderToProject(string placeHolderName, Project project, int startWeek, int endWeek)
        {
            project.AssignPlaceholder
                (new ResourcePlaceholder
                (project, placeHolderName, project.StartTime.AddDays(7*startWeek), project.EndTime.AddDays((7*endWeek)*-1)));
            BaseRepository.Save(project);
        }

        /// <summary>
        /// The resource is found by user name, so addUser must already have created it. The week
        /// numbers trim the project span the same way as placeholders, and the allocation value is
        /// passed through unchanged; the sample data uses values of 30, 50 and 100.
        /// </summary>
        private static void AssignToProject(string resourceUserName, Project project, int startWeek, int endWeek, int allocation)
        {
            Resource resource = ResourceRepository.FindByUserName(resourceUserName);
            project.AssignResource(resource, project.StartTime.AddDays(7*startWeek), project.EndTime.AddDays((7*endWeek)*-1), allocation);
            BaseRepository.Save(project);
        }

        /// <summary>
        /// Looks the user up by name and books the given time-off type over the exact dates passed,
        /// with no week arithmetic.
        /// </summary>
        private static void AssignTimeOff(string resourceUserName, TimeOff timeOffType, DateTime startDate, DateTime endDate)
        {
            Resource resource = ResourceRepository.FindByUserName(resourceUserName);
            resource.BookTimeOff(timeOffType, startDate, endDate);
            ResourceRepository.Save(resource);
        }

        /// <summary>
        /// The capability is looked up by the pair of skill and level identities, which needs both
        /// to be saved already. CreateSkill adds every level to each skill before any call here.
        /// </summary>
        private static void AssignSkillLevel(string resourceUserName, Skill skill, SkillLevel skillLevel)
        {
            Resource resource = ResourceRepository.FindByUserName(resourceUserName);
            Capability capability = CapabilityRepository.FindBySkill(skill.Identity, skillLevel.Identity);
            resource.AddCapability(capability);
            ResourceRepository.Save(resource);
        }

        /// <summary>
        /// HR role: resource add, edit, delete and view, the resource calendars and reports, and
        /// the user's own time-off bookings, but no project actions.
        /// </summary>
        private static PermissionType CreateHrAdministrator()
        {
            PermissionType pt = new PermissionType("HR Admin");
            Belveren.Resourcing.Security.Action[] actions =
                {
                    Belveren.Resourcing.Security.Action.AddMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.AddResource,
                    Belveren.Resourcing.Security.Action.AllResourceCalendar,
                    Belveren.Resourcing.Security.Action.DeleteMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.DeleteResource,
                    Belveren.Resourcing.Security.Action.EditMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.EditResource,
                    Belveren.Resourcing.Security.Action.Login,
                    Belveren.Resourcing.Security.Action.MyCalendar,
                    Belveren.Resourcing.Security.Action.ViewConflictReport,
                    Belveren.Resourcing.Security.Action.ViewMyResourcesReport,
                    Belveren.Resourcing.Security.Action.ViewMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.ViewResource,
                    Belveren.Resourcing.Security.Action.ViewResourceAllocationReport
                };
            pt.AddActions(actions);

            BaseRepository.Save(pt);
            return pt;
        }

        /// <summary>
        /// Minimal role with only login, the own calendar and the own time-off bookings. The name
        /// is a parameter because SampleData calls it "Resource" and AdminAndGuestOnlyData calls it
        /// "Login".
        /// </summary>
        private static PermissionType CreateLoginUser(string loginPermissionTypeName)
        {
            PermissionType pLogin = new PermissionType(loginPermissionTypeName);
			
            Belveren.Resourcing.Security.Action[] loginOnlyActions = {
                                                                         Belveren.Resourcing.Security.Action.ViewMyTimeOffBookings,
                                                                         Belveren.Resourcing.Security.Action.DeleteMyTimeOffBookings,
                                                                         Belveren.Resourcing.Security.Action.AddMyTimeOffBookings,
                                                                         Belveren.Resourcing.Security.Action.EditMyTimeOffBookings,
                                                                         Belveren.Resourcing.Security.Action.Login,
                                                                         Belveren.Resourcing.Security.Action.MyCalendar
                                                                     };
            pLogin.AddActions(loginOnlyActions);
            BaseRepository.Save(pLogin);
            return pLogin;
        }

        /// <summary>
        /// Project Manager is the only role created here, apart from Admin, that can add, edit and
        /// delete projects. It can also change system preferences and view all time-off bookings.
        /// </summary>
        private static PermissionType CreateProjectManager()
        {
            PermissionType pPM = new PermissionType("Project Manager");
            Belveren.Resourcing.Security.Action[] PMActions =
                {
                    Belveren.Resourcing.Security.Action.Login,
                    Belveren.Resourcing.Security.Action.MyCalendar,
                    Belveren.Resourcing.Security.Action.ProjectCalendar,
                    Belveren.Resourcing.Security.Action.ChangeSystemPreference,
                    Belveren.Resourcing.Security.Action.ViewConflictReport,
                    Belveren.Resourcing.Security.Action.ViewMyResourcesReport,
                    Belveren.Resourcing.Security.Action.ViewResourceAllocationReport,
                    Belveren.Resourcing.Security.Action.AddMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.AllResourceCalendar,
                    Belveren.Resourcing.Security.Action.ViewResource,
                    Belveren.Resourcing.Security.Action.AddProject,
                    Belveren.Resourcing.Security.Action.EditProject,
                    Belveren.Resourcing.Security.Action.ViewProject,
                    Belveren.Resourcing.Security.Action.DeleteProject,
                    Belveren.Resourcing.Security.Action.ViewSkill,
                    Belveren.Resourcing.Security.Action.ViewAllTimeOffBookings,
                    Belveren.Resourcing.Security.Action.DeleteMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.EditMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.ViewMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.ViewProjectBreakdownReport
                };
            pPM.AddActions(PMActions);
            BaseRepository.Save(pPM);
            return pPM;
        }

        /// <summary>
        /// Supervisor can view projects but not change them. Unlike the Project Manager it can edit
        /// resources and add, edit or delete anyone's time-off bookings.
        /// </summary>
        private static PermissionType CreateSupervisor()
        {
            PermissionType pSupervisor = new PermissionType("Supervisor");
            Belveren.Resourcing.Security.Action[] SupervisorActions =
                {
                    Belveren.Resourcing.Security.Action.Login,
                    Belveren.Resourcing.Security.Action.MyCalendar,
                    Belveren.Resourcing.Security.Action.ProjectCalendar,
                    Belveren.Resourcing.Security.Action.ChangeSystemPreference,
                    Belveren.Resourcing.Security.Action.ViewConflictReport,
                    Belveren.Resourcing.Security.Action.ViewMyResourcesReport,
                    Belveren.Resourcing.Security.Action.ViewResourceAllocationReport,
                    Belveren.Resourcing.Security.Action.AddMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.AddAllTimeOffBookings,
                    Belveren.Resourcing.Security.Action.AllResourceCalendar,
                    Belveren.Resourcing.Security.Action.ViewResource,
                    Belveren.Resourcing.Security.Action.EditResource,
                    Belveren.Resourcing.Security.Action.ViewProject,
                    Belveren.Resourcing.Security.Action.ViewSkill,
                    Belveren.Resourcing.Security.Action.ViewAllTimeOffBookings,
                    Belveren.Resourcing.Security.Action.EditAllTimeOffBookings,
                    Belveren.Resourcing.Security.Action.DeleteAllTimeOffBookings,
                    Belveren.Resourcing.Security.Action.DeleteMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.EditMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.ViewMyTimeOffBookings,
                    Belveren.Resourcing.Security.Action.ViewProjectBreakdownReport
                };
            pSupervisor.AddActions(SupervisorActions);
            BaseRepository.Save(pSupervisor);
            return pSupervisor;
        }

        /// <summary>
        /// Every level in the array is added to the new skill before the single save, so the skill
        /// is stored with its full level list.
        /// </summary>
        private static Skill CreateSkill(string skillName, SkillLevel[] assignedLevels)
        {
            Skill sNew = Skill.NewInstance(skillName);
            foreach (SkillLevel assignedLevel in assignedLevels)
                sNew.AddLevel(assignedLevel);

            BaseRepository.Save(sNew);
            return sNew;
        }

        /// <summary>
        /// Builds a resource with the given profile and one permission type, plus a matching
        /// Authentication record keyed by the resource's UserIdString. Callers can add more
        /// permission types to the returned resource but must save it again, as CurrentUserAsAdmin
        /// does.
        /// </summary>
        private static Resource addUser(string name, string password, PermissionType permissionType, string firstName,
                                        string lastName, string email, bool bookable)
        {
            Resource user = new Resource(name, firstName, lastName);
            user.Email = email;
            user.Bookable = bookable;
            user.AddPermissionType(permissionType);
            Authentication authenticate = new Authentication(user.UserIdString, password);
            // Both saves sit inside one transaction that is committed only after both calls
            // return, so the resource and its login record are stored together.
            using (Transaction transaction = new Transaction())
            {
                ResourceRepository.Save(user);
                BaseRepository.Save(authenticate);
                transaction.Commit();
            }
            return user;
        }

        /// <summary>
        /// Creates a generic set of Default Data
        /// </summary>
        public static void AdminAndGuestOnlyData()
        {
            // The admin account is non-bookable. The other role types are created without any user
            // so they can be assigned later. The three time-off types match the ones in
            // SampleData.
            PermissionType tAdmin = DefaultData();

            addUser("admin", "password", tAdmin, "Admin", "Admin", "admin@company.example", false);
            CreateHrAdministrator();
            CreateProjectManager();
            CreateSupervisor();
            CreateLoginUser("Login");

            // Create TimeOff Types
            TimeOff tVacation = new TimeOff();
            tVacation.Name = "Vacation";
            BaseRepository.Save(tVacation);

            TimeOff tTraining = new TimeOff();
            tTraining.Name = "Training";
            BaseRepository.Save(tTraining);

            TimeOff tUnavailable = new TimeOff();
            tUnavailable.Name = "Unavailable";
            BaseRepository.Save(tUnavailable);
        }

        /// <summary>
        /// LargeDatabaseExample - Create 10 projects of 3 months, each with 10 resources assigned.
        /// </summary>
        public static void LargeDatabaseExample()
        {
            // Ten name stems that GenerateRandomData combines with the iteration number to form
            // user names.
            String[] numbers = {"One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten"};
            // Default data 
            PermissionType adminPermissions = DefaultData();
            // Create admin and guest users
            addUser("admin", "admin", adminPermissions, "Admin", "Admin", "admin@company.example", false);
            // The guest here gets the Admin type and, unlike in DevelopmentData, is bookable.
            addUser("guest", "guest", adminPermissions, "Guest", "Guest", "guest@company.example", true);

            // generate a random selection of projects and resources, then assign resources to projects
            GenerateRandomData(numbers, adminPermissions, 10);
        }

        /// <summary>
        /// HugeDatabaseExample - Create 100 projects of 3 months, each with 10 resources assigned.
        /// </summary>
        public static void HugeDatabaseExample()
        {
            String[] numbers = {"One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten"};
            // Default data 
            PermissionType adminPermissions = DefaultData();
            // Create admin and guest users
            addUser("admin", "admin", adminPermissions, "Admin", "Admin", "admin@company.example", false);
            addUser("guest", "guest", adminPermissions, "Guest", "Guest", "guest@company.example", true);

            // generate a random selection of projects and resources, then assign resources to projects
            GenerateRandomData(numbers, adminPermissions, 100);
        }

        /// <summary>
        /// Each iteration creates one project and one resource per name stem, so for 10 stems and
        /// 100 iterations it creates 100 projects and 1000 resources. Every resource is assigned at
        /// 100% over its project's full span.
        /// </summary>
        private static void GenerateRandomData(string[] numbers, PermissionType adminPermissions, int iterations)
        {
            DateTime dtWhen = DateTime.Now;
            // Seeded with the day of the year, so runs on the same calendar day choose the same
            // sequence of start offsets.
            Random random = new Random(DateTime.Now.DayOfYear);

            for (int i = 1; i <= iterations; i++)
            {
                // Get random number
                int iRandom = random.Next(0, 11);
                // Add new project with random date range
                Project newProject = new Project();
                newProject.Name = "Project" + i;
                newProject.StartTime = dtWhen.AddMonths(iRandom);
                newProject.EndTime = dtWhen.AddMonths(iRandom + 3);

                // Adding resources and assigning projects
                for (int ii = 0; ii < numbers.Length; ii++)
                {
                    // The user name is the stem plus the iteration, for example "Three" and 7 give
                    // "Three7". That value is also the first name, while the last name is the bare
                    // stem.
                    string userName = numbers[ii];
                    Console.Out.WriteLine(userName + i + " has been saved.");
                    Resource user = addUser(userName + i, "password", adminPermissions, userName + i, userName,
                                            userName + "@company.example",
                                            true);
                    // The project is not saved yet; assignments collect on it in memory, and each
                    // user has already been committed by addUser.
                    newProject.AssignResource(user, newProject.StartTime, newProject.EndTime, 100);
                }
                // One save per project, after all ten resources are attached.
                BaseRepository.Save(newProject);
            }
        }

        /// <summary>
        /// Current user as admin - Will create default data, and will grant all permission types
        /// to current user
        /// </summary>
        public static void CurrentUserAsAdmin()
        {
            string userDomain = Environment.UserDomainName;
            string userName = Environment.UserName;
            string userIdString = userName;

            if (!(userDomain == null || userDomain.Equals(string.Empty)))
            {
                userIdString = userDomain + @"\" + userName;
            }

            // Get list of existing permission types if db exists
            ArrayList allPermissionTypes = new ArrayList();
            // An existing instance identity is taken to mean the database is already seeded, so
            // all stored permission types are collected. Otherwise DefaultData runs, which sets
            // the identity and supplies only the Admin type.
            if (SystemRepository.SystemInformation.InstanceIdentity != null)
            {
                PermissionType[] alist = PermissionTypeRepository.FindAll();
                foreach (PermissionType pt in alist)
                {
                    allPermissionTypes.Add(pt);
                }
            }
            else
            {
                PermissionType pt = DefaultData();
                allPermissionTypes.Add(pt);
            }

            // Create current user as admin if user does not exist
            if (ResourceRepository.FindByUserName(userIdString) == null)
            {
                // If the database was seeded but holds no permission types, the list is empty and
                // no account is created.
                if (allPermissionTypes.Count != 0)
                {
                    // The account gets an empty password and email and is bookable. The first
                    // permission type goes through addUser and the rest are added one by one, then
                    // stored by the extra save below.
                    Resource resource = addUser(userIdString, "", (PermissionType) allPermissionTypes[0], userName,
                                                userName, "", true);
                    for (int i = 1; i < allPermissionTypes.Count; i++)
                    {
                        resource.AddPermissionType((PermissionType) allPermissionTypes[i]);
                    }
                    ResourceRepository.Save(resource);
                }
            }
        }

        /// <summary>
        /// Returns the current moment if today is Monday, otherwise the same time of day on the
        /// coming Monday.
        /// </summary>
        private static DateTime GetNextMonday()
        {
            DateTime dtNow = DateTime.Now;
            return FindMonday(dtNow);
        }

        /// <summary>
        /// Steps forward one day per call until a Monday is reached, so it recurses at most six
        /// times. From a Wednesday it passes Thursday through Sunday and returns the Monday five
        /// days later, keeping the time of day.
        /// </summary>
        private static DateTime FindMonday(DateTime day)
        {
            if (day.DayOfWeek.Equals(DayOfWeek.Monday))
            {
                return day;
            }
            day = day.AddDays(1);
            return FindMonday(day);
        }
    }
}
