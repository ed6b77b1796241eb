/*
 * Persists time-off requests and drives their status workflow. Submit, resubmit, unsubmit,
 * approve, reject and withdraw all funnel into ProcessTimeOff, which retires the old lifecycle
 * entries, appends a new one, updates unread flags, saves the request and adjusts taken-time
 * balances through TimeoffTakenRepository. The next handler of a request is the requesting
 * employee's ReportingTo, and an employee who reports to themselves has submissions approved at
 * once. Lookups mix Gentle key and criteria queries with hand-built SQL over the timeoff table,
 * several of them filtering by date overlap and then by a caller-supplied list of user ids. The
 * working-day length of a request is found by walking each calendar day, discounting days off,
 * holidays and partial first and last days.
 */
using System;
using System.Collections;

using Gentle.Framework;

using StatementType = Gentle.Framework.StatementType;
using Gentle.Common;

using Belveren.Platform.Model;
using Belveren.Platform.Util;

using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Util;

using System.Data;
using System.Text;
using System.Web;

namespace Belveren.WTO.Persistence
{
  /// <summary>
  /// Every member is static. Persistence goes through BaseRepository's Save, SaveWithoutValidation,
  /// Delete, FindById and its Provider for list queries.
  /// </summary>
  public class TimeoffRequestRepository : BaseRepository
  {
    #region "Functions"

    public static void DeleteAll()
    {
      // Type-wide delete of stored TimeoffRequest objects through the base repository.
      DeleteAll(typeof(TimeoffRequest));
    }

    /// <summary>
    /// Save the Timeoff Request
    /// </summary>
    public static ValidationResult SaveTimeoff(TimeoffRequest timeoffToBeSaved, DateTime timeOfSave)
    {
      ValidationResult result;

      // The timestamp is set before validation, so a request that fails validation still carries
      // the new LastActionDate in memory. On success a new ValidationResult is returned in place
      // of the one from Validate.
      timeoffToBeSaved.LastActionDate = timeOfSave;

      result = timeoffToBeSaved.Validate();
      if (result.IsValid)
        BaseRepository.Save(timeoffToBeSaved);
      else
        return result;

      return new ValidationResult();
    }

    public static ValidationResult SaveTimeoff(TimeoffRequest timeoffToBeSaved)
    {
      // Keeps the LastActionDate already on the request. ProcessTimeOff relies on this overload
      // after setting LastActionDate itself, so the save does not move the timestamp again.
      return SaveTimeoff(timeoffToBeSaved, timeoffToBeSaved.LastActionDate);
    }

    public static ValidationResult WithDrawTimeoffRequest(TimeoffRequest timeoffToBeWithDrawn, string currentEmployeeId)
    {
      // Uses the local clock; the four-argument overload lets callers supply the action time.
      return WithDrawTimeoffRequest(timeoffToBeWithDrawn, currentEmployeeId, System.DateTime.Now);
    }

    public static ValidationResult WithDrawTimeoffRequest(TimeoffRequest timeoffToBeWithDrawn, string currentEmployeeId, DateTime timeOfWithdraw)
    {
               // Withdrawal has no pre-checks and no comment. ProcessTimeOff saves it without
               // validation, and its taken time is reversed unless the request had been rejected.
               return ProcessTimeOff(timeoffToBeWithDrawn, Constants.TimeoffStatus.Withdrawn, currentEmployeeId, string.Empty, timeOfWithdraw);
    }

    public static ValidationResult DeleteTimeoffRequest(ArrayList timeoffToBeDeletedList)
    {
      // Deletes each request in list order and, for every single delete whose result is not valid,
      // adds a TORDeleteError message keyed by that request's identity. An entry that is not a
      // TimeoffRequest makes the foreach cast throw.
      ValidationResult result = new ValidationResult();
      foreach (TimeoffRequest _timeoffToBeDeleted in timeoffToBeDeletedList)
      {
        ValidationResult _singleResult = DeleteTimeoffRequest(_timeoffToBeDeleted);
        if (_singleResult.IsNotValid)
          result.AddMessage(_timeoffToBeDeleted.Identity.ToString(), ValidationResult.ErrorCode.TORDeleteError);
      }
      return result;
    }

    public static ValidationResult DeleteTimeoffRequest(TimeoffRequest timeoffToBeDeleted)
    {
      return DeleteTimeoffRequest(timeoffToBeDeleted, System.DateTime.Now);
    }

    public static ValidationResult DeleteTimeoffRequest(TimeoffRequest timeoffToBeDeleted, DateTime timeOfDeletion)
    {
      // Physical removal: PhysicalDelete first reverses taken time for active statuses. No
      // lifecycle entry is written for the deletion.
      PhysicalDelete(timeoffToBeDeleted);
      return new ValidationResult();
    }

    public static ValidationResult RejectTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string approverComments, string currentApproverId)
    {
      return RejectTimeoffRequest(timeoffToBeSubmitted, approverComments, currentApproverId, System.DateTime.Now);
    }

    public static ValidationResult RejectTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string approverComments, string currentApproverId, DateTime timeOfRejection)
    {

        // Checks run in order: CanApplyTimeOff on the request, then the 250-character comment
        // limit. The first failing result is returned and the request is left unchanged. Only when
        // both pass does ProcessTimeOff record Rejected.
        ValidationResult validateAppliedTOResult = timeoffToBeSubmitted.CanApplyTimeOff(string.Empty);
        if (validateAppliedTOResult.IsValid)
            validateAppliedTOResult = CheckApproverCommentsLength(approverComments);

        if (validateAppliedTOResult.IsValid)
            return ProcessTimeOff(timeoffToBeSubmitted, Constants.TimeoffStatus.Rejected, currentApproverId, approverComments, timeOfRejection);
        else
            return validateAppliedTOResult;
    }

    static Belveren.WTO.Globalization.GlobalizationHelper GetGlobalizationHelper()
    {
      // Outside a web request there is no HttpContext, so the default culture helper is used.
      // Inside one, the browser's accepted languages pick the culture for validation messages.
      if (HttpContext.Current == null) return new GlobalizationHelper();
      return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
    }

    public static ValidationResult ApproveTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string approverComments, string currentApproverId)
    {
      return ApproveTimeoffRequest(timeoffToBeSubmitted, approverComments, currentApproverId, System.DateTime.Now);
    }

    public static ValidationResult ApproveTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string approverComments, string currentApproverId, DateTime timeOfApproval)
    {
               // Same two checks as rejection. timeOfApproval becomes both the lifecycle's
               // HandledDate and the request's LastActionDate. Submit and resubmit also land here
               // for self-approval.
               ValidationResult validateAppliedTOResult = timeoffToBeSubmitted.CanApplyTimeOff(string.Empty);
        if (validateAppliedTOResult.IsValid)
            validateAppliedTOResult = CheckApproverCommentsLength(approverComments);

        if (validateAppliedTOResult.IsValid)
            return ProcessTimeOff(timeoffToBeSubmitted, Constants.TimeoffStatus.Approved, currentApproverId, approverComments, timeOfApproval);
        else
            return validateAppliedTOResult;
    }

    public static Boolean ApproverHasModified(TimeoffRequest newTOR, TimeoffRequest oldTOR)
    {
      // True when any booking detail differs after the dates are reduced to their date part: start
      // date, end date, start-day duration, type id (case-insensitive) or end-day duration. The
      // end-day duration counts only if the old request spans more than one day. Example: old and
      // new are both 3 May only and differ just in EndDayDuration, so this returns false.
      Boolean isModified = false;
      if (newTOR.StartDate.Date.Equals(oldTOR.StartDate.Date)
            && newTOR.EndDate.Date.Equals(oldTOR.EndDate.Date)
            && newTOR.StartDayDuration.Equals(oldTOR.StartDayDuration)
            && (!(oldTOR.EndDate.Date > oldTOR.StartDate.Date) || newTOR.EndDayDuration.Equals(oldTOR.EndDayDuration))
            && newTOR.TimeoffTypeId.ToLower().Equals(oldTOR.TimeoffTypeId.ToLower()))
        {

        }
      else
      {
        isModified = true;
      }

      return isModified;
    }

    public static ValidationResult ApproveTimeoffRequestExplicitly(TimeoffRequest timeoffToBeSubmitted, string approverComments, string currentApproverId)
    {
      return ApproveTimeoffRequestExplicitly(timeoffToBeSubmitted, approverComments, currentApproverId, System.DateTime.Now);
    }

    public static ValidationResult ApproveTimeoffRequestExplicitly(TimeoffRequest timeoffToBeSubmitted, string approverComments, string currentApproverId, DateTime timeOfApproval)
    {
      // This path bypasses CanApplyTimeOff, the comment-length check, unread flags and
      // TimeoffTakenRepository. It only appends an Approved lifecycle, whose next handler is empty
      // because the status is not submitted.
      MarkAllRercordsToOld(timeoffToBeSubmitted);

      timeoffToBeSubmitted.AddTimeoffLifecycleDetail(CreateNewLifeCycle(timeoffToBeSubmitted, Constants.TimeoffStatus.Approved, currentApproverId, approverComments, timeOfApproval));

      timeoffToBeSubmitted.Status = (int)Constants.TimeoffStatus.Approved;
      timeoffToBeSubmitted.LastActionDate = timeOfApproval;
      // Flags the accrual as already calculated, since this path does not touch taken-time
      // balances.
      timeoffToBeSubmitted.AccrualCalculationStatus = (int)Constants.AccrualCalculation.Calculated;

      // Saved without Validate, so a request that would fail validation is still stored as
      // approved.
      BaseRepository.SaveWithoutValidation(timeoffToBeSubmitted);
      return new ValidationResult();
    }

    public static ValidationResult CheckApproverCommentsLength(string approverComments)
    {
      GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
      // Length is measured after trimming. Exactly 250 characters passes and 251 fails with
      // CommentsMaxLength, whose localized text comes from the helper.
      if (approverComments.Trim().Length > 250)
        return new ValidationResult(globalizationHelper.GetValidationString("CommentsMaxLength"), ValidationResult.ErrorCode.CommentsMaxLength);

      return new ValidationResult();
    }

    private static bool CanApprove(TimeoffRequest timeoffToBeSubmitted, string currentApproverId)
    {
      TimeoffRequestLifecycle statusDefinition = null;
      // Takes the first lifecycle entry still marked as the last record, scanning in collection
      // order.
      foreach (TimeoffRequestLifecycle definition in timeoffToBeSubmitted.LifecycleDetails)
        if (Constants.LastRecordYn.Yes == (Constants.LastRecordYn)definition.LastRecord)
        {
          statusDefinition = definition;
          break;
        }

      // The approver must match that entry's NextHandlerId, ignoring case. With no current entry
      // the answer is false.
      return (statusDefinition != null) && statusDefinition.NextHandlerId.ToLower().Equals(currentApproverId.ToLower());
    }

    public static ValidationResult SubmitTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string currentEmployeeId)
    {
      return SubmitTimeoffRequest(timeoffToBeSubmitted, currentEmployeeId, DateTime.Now);
    }

    public static ValidationResult SubmitTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string currentEmployeeId, DateTime timeOfSubmit)
    {
      // Validation runs first. An invalid request is returned unchanged without any workflow step.
      ValidationResult result = timeoffToBeSubmitted.Validate();

      GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

      // CanSubmit returns true, so this CannotReSubmit branch is not reached with the shown code.
      if (result.IsValid)
        if (!CanSubmit(timeoffToBeSubmitted))
        {
          result = new ValidationResult(globalizationHelper.GetValidationString("CannotReSubmit"), ValidationResult.ErrorCode.CannotReSubmit);
          return result;
        }
      if (result.IsValid)
      {
        // Records Submitted first. For an employee who reports to themselves, ProcessTimeOff
        // already treats the old status as Saved.
        ValidationResult validationResult = ProcessTimeOff(timeoffToBeSubmitted, Constants.TimeoffStatus.Submitted, currentEmployeeId, string.Empty, timeOfSubmit);
        string firstHandlerId, firstWorkflowPathId;
        // Only the first handler is used; it is the employee's ReportingTo, or empty if the
        // employee is not found.
        GetFirstHandlerIdAndFirstWorkFlowPathId(timeoffToBeSubmitted, out firstHandlerId, out firstWorkflowPathId);
        // Self-approval test, ignoring case. When the employee is their own first handler,
        // approval is recorded one second after the submit so its lifecycle entry orders after the
        // Submitted one. In that case the approval result is returned in place of the submit
        // result.
        if (timeoffToBeSubmitted.EnteredForId.ToLower().Equals(firstHandlerId.ToLower()))
          return ApproveTimeoffRequest(timeoffToBeSubmitted, "Self Approval", timeoffToBeSubmitted.EnteredForId, timeOfSubmit.AddSeconds(1));
        else
          return validationResult;
      }
      return result;
    }

    public static ValidationResult ReSubmitTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string currentEmployeeId)
    {
      return ReSubmitTimeoffRequest(timeoffToBeSubmitted, currentEmployeeId, System.DateTime.Now);
    }

    public static ValidationResult ReSubmitTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string currentEmployeeId, DateTime timeOfResubmit)
    {
      // Mirrors SubmitTimeoffRequest, but the recorded status is Resubmitted.
      // FindAllSubmittedTimeoff and UpdateAccurals treat Resubmitted the same way as Submitted.
      ValidationResult result = timeoffToBeSubmitted.Validate();
      GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
      if (result.IsValid)
        if (!CanSubmit(timeoffToBeSubmitted))
        {
          result = new ValidationResult(globalizationHelper.GetValidationString("CannotReSubmit"), ValidationResult.ErrorCode.CannotReSubmit);
          return result;
        }

      if (result.IsValid)
      {
        ValidationResult validationResult = ProcessTimeOff(timeoffToBeSubmitted, Constants.TimeoffStatus.Resubmitted, currentEmployeeId, string.Empty, timeOfResubmit);
        string firstHandlerId, firstWorkflowPathId;
        GetFirstHandlerIdAndFirstWorkFlowPathId(timeoffToBeSubmitted, out firstHandlerId, out firstWorkflowPathId);
        if (timeoffToBeSubmitted.EnteredForId.ToLower().Equals(firstHandlerId.ToLower()))
          return ApproveTimeoffRequest(timeoffToBeSubmitted, "Self Approval", timeoffToBeSubmitted.EnteredForId, timeOfResubmit.AddSeconds(1));
        else
          return validationResult;
      }

      return result;
    }

    public static ValidationResult UnSubmitTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string currentEmployeeId)
    {
      return UnSubmitTimeoffRequest(timeoffToBeSubmitted, currentEmployeeId, System.DateTime.Now);
    }

    public static ValidationResult UnSubmitTimeoffRequest(TimeoffRequest timeoffToBeSubmitted, string currentEmployeeId, DateTime timeOfUnSubmit)
    {
      // No validation. In ProcessTimeOff an unsubmit clears the handler's unread flag, saves
      // without validation and reverses taken time unless the old status was Rejected.
      return ProcessTimeOff(timeoffToBeSubmitted, Constants.TimeoffStatus.Unsubmitted, currentEmployeeId, string.Empty, timeOfUnSubmit);
    }

    /// <summary>
    /// To mark old record,if any
    /// </summary>
    public static void MarkAllRercordsToOld(TimeoffRequest timeOff)
    {
      // Every existing lifecycle entry is set to No. CreateNewLifeCycle then adds one marked Yes,
      // so callers must run this before adding the new entry, or the new entry would be demoted
      // too.
      foreach (TimeoffRequestLifecycle timeoffLifecycle in timeOff.TimeoffRequestLifecycleDetails)
        timeoffLifecycle.LastRecord = (int)Constants.LastRecordYn.No;
    }

    private static void GetFirstHandlerIdAndFirstWorkFlowPathId(TimeoffRequest timeoffToBeSubmitted, out string firstHandlerId, out string firstWorkFlowPathId)
    {
      // The workflow-path output is left empty in every case; only the handler id is looked up.
      firstHandlerId = string.Empty;
      firstWorkFlowPathId = string.Empty;
      Employee employee = EmployeeRepository.FindById(timeoffToBeSubmitted.EnteredForId);
      // A missing employee yields an empty handler, which the case-insensitive comparison in
      // submit treats as not self.
      firstHandlerId = (employee == null) ? string.Empty : employee.ReportingTo;
      firstWorkFlowPathId = string.Empty;
    }

        static bool CanSubmit(TimeoffRequest timeoffToBeSubmitted) {
            // Always permits submission.
            return true;
        }

    public static void PhysicalDelete(String id)
    {
      // Loads by id string and deletes. The id must exist, since PhysicalDelete reads the loaded
      // request's Status.
      TimeoffRequest timeoff = FindById(id);

      PhysicalDelete(timeoff);

    }

    public static void PhysicalDelete(TimeoffRequest timeoff)
    {
      // Statuses that have booked taken time (submitted, resubmitted, waiting, approved) are
      // reversed through UpdateWithdrawTimeoff before the row goes. Saved and any other status are
      // deleted without that step.
      Constants.TimeoffStatus status = (Constants.TimeoffStatus)timeoff.Status;
      switch (status)
      {
        case Constants.TimeoffStatus.Submitted:
        case Constants.TimeoffStatus.Resubmitted:
        case Constants.TimeoffStatus.Waiting:
        case Constants.TimeoffStatus.Approved:
          TimeoffTakenRepository.UpdateWithdrawTimeoff(timeoff);
          break;
        case Constants.TimeoffStatus.Saved:
          break;
        default:
          break;
      }

      // The delete happens after the reversal, so the reversal still sees the request's data.
      BaseRepository.Delete(timeoff);
    }
    #endregion "Functions"

    #region  "Find Methods"

    private static void AddParameter(IDbCommand cmd, string name, object value)
    {
      IDbDataParameter parameter = cmd.CreateParameter();
      parameter.ParameterName = name;
      // A null value becomes an empty string, so the SQL compares against '' rather than NULL.
      parameter.Value = (value == null) ? string.Empty : value;
      cmd.Parameters.Add(parameter);
    }

    public static int FindByEmployeeAndTimeOffType(String employeeId, String timeOffTypeId)
    {
      // Counts the stored requests of one employee for one time-off type. The rows are
      // materialized as objects and only the count is returned.
      String sql = @"SELECT distinct * FROM timeoff  where 
							entered_for_id = @employeeId and timeoff_type_id = @timeOffTypeId";

      IDbCommand cmd = Broker.Provider.GetCommand();
      AddParameter(cmd, "@employeeId", employeeId);
      AddParameter(cmd, "@timeOffTypeId", timeOffTypeId);
      SqlStatement stmt = new SqlStatement(StatementType.Select, cmd, sql);
      IList timeOffResult = ObjectFactory.GetCollection(typeof(TimeoffRequest), stmt.Execute());
      ArrayList timeOffResultList = new ArrayList(timeOffResult);
      return timeOffResultList.Count;
    }

    public static TimeoffRequest FindById(string id)
    {
      return FindById(new DomainIdentity(id));
    }

    public static TimeoffRequest FindById(DomainIdentity id)
    {
      // Goes through the base typed lookup; callers in this file check the result for null.
      return (TimeoffRequest)BaseRepository.FindById(id, typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByEnterForId(string employeeId)
    {
      // Criteria query on the EnteredForId property; the result is copied into a typed array.
      object criteria = BaseRepository.Provider.CreateSearchCriteria(typeof(TimeoffRequest), "EnteredForId", employeeId);
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), criteria);
      ArrayList arrayList = new ArrayList(list);
      return (TimeoffRequest[])arrayList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByExceptionId(string exceptionId)
    {
      // Despite the parameter name, this filters on TimeoffTypeId, the same property
      // ContainsTimeoff compares with an ExceptionType identity.
      object criteria = BaseRepository.Provider.CreateSearchCriteria(typeof(TimeoffRequest), "TimeoffTypeId", exceptionId);
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), criteria);
      ArrayList arrayList = new ArrayList(list);
      return (TimeoffRequest[])arrayList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindAll()
    {
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest));
      ArrayList arrayList = new ArrayList(list);
      return (TimeoffRequest[])arrayList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByDateEmployeeStatus(DateTime[] dateRange, string employeeId, string timeoffType, string status, ArrayList userIds)
    {
      return FindByDateEmployeeStatus(dateRange, employeeId, timeoffType, status, userIds, false);
    }

    public static TimeoffRequest[] FindByDateEmployeeStatus(DateTime[] dateRange, string employeeId, string timeoffType, string status, ArrayList userIds, bool isFromHistorical)
    {
      IDbCommand cmd = Broker.Provider.GetCommand();

      StringBuilder sql = new StringBuilder();
      sql.Append("SELECT distinct * FROM timeoff ");
      // Three overlap tests against [@date1, @date2]: starts inside, ends inside, or covers the
      // whole range. Example: range 10–20 picks up requests 8–12, 15–25 and 5–30.
      sql.Append(" WHERE ((start_date >= @date1 ");
      sql.Append(" AND start_date <= @date2) OR ");
      sql.Append(" (end_date >= @date1 ");
      sql.Append(" AND end_date <= @date2) OR ");
      sql.Append(" (start_date <= @date1 AND end_date >= @date2)) ");

      // The status filter is skipped for "-1" or an empty string. Otherwise a comma list such as
      // "1, 3" becomes @status0='1', @status1='3'. The column is cast to text so the string
      // parameters compare directly.
      if (!status.Equals("-1") && status.Length > 0)
      {
        string[] statusValues = status.Split(',');
        StringBuilder statusList = new StringBuilder();
        for (int i = 0; i < statusValues.Length; i++)
        {
          if (i > 0)
            statusList.Append(",");
          statusList.Append("@status" + i);
          AddParameter(cmd, "@status" + i, statusValues[i].Trim());
        }
        sql.Append(" AND CAST(status AS varchar(10)) IN (" + statusList.ToString() + ")");
      }

      // "-1" means any type. Other values go through LIKE, so wildcard characters in the value
      // take effect.
      if (!timeoffType.Equals("-1"))
      {
        sql.Append(" AND timeoff_type_id LIKE @timeoffType");
        AddParameter(cmd, "@timeoffType", timeoffType);
      }

      sql.Append(" Order by start_date");

      IDbDataParameter date1Param = cmd.CreateParameter();
      date1Param.ParameterName = "@date1";
      date1Param.DbType = DbType.Date;
      // dateRange must hold at least two entries: index 0 is the range start and index 1 the end,
      // both sent as DbType.Date.
      date1Param.Value = dateRange[0];

      cmd.Parameters.Add(date1Param);

      IDbDataParameter date2Param = cmd.CreateParameter();
      date2Param.ParameterName = "@date2";
      date2Param.DbType = DbType.Date;
      date2Param.Value = dateRange[1];
      cmd.Parameters.Add(date2Param);

      IDbDataParameter empIdParam = cmd.CreateParameter();
      empIdParam.ParameterName = "@employeeId";
      empIdParam.Value = employeeId;
      cmd.Parameters.Add(empIdParam);

      SqlStatement stmt = new SqlStatement(StatementType.Select, cmd, sql.ToString());
      IList timeOffResult = ObjectFactory.GetCollection(typeof(TimeoffRequest), stmt.Execute());
      ArrayList timeOffResultList = new ArrayList(timeOffResult);
      TimeoffRequest[] timeOffResultArray = (TimeoffRequest[])timeOffResultList.ToArray(typeof(TimeoffRequest));

      // Employee scoping comes from FilterTimeoff and userIds rather than from the SQL text. An
      // empty userIds list therefore yields no results.
      return FilterTimeoff(timeOffResultArray, userIds);
    }

    public static TimeoffRequest[] FindByStatus(Constants.TimeoffStatus timeoffStatus)
    {
      Key key = new Key(true);
      key.Add("Status", (int)timeoffStatus);
      // Key query on Status only; the true argument to Key is kept as in the other key lookups.
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), key);
      ArrayList arrayList = new ArrayList(list);
      return (TimeoffRequest[])arrayList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByStatus(Constants.TimeoffStatus timeoffStatus, string reportingToId)
    {
      Key key = new Key(true);
      key.Add("Status", (int)timeoffStatus);
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), key);
      ArrayList arrayList = new ArrayList();
      // In-memory filter by next handler, with one employee lookup per request. The comparison is
      // ordinal and case-sensitive, unlike the approver comparisons elsewhere.
      foreach (TimeoffRequest timeoff in list)
        if (GetNextHandlerId(timeoff) == reportingToId)
          arrayList.Add(timeoff);
      return (TimeoffRequest[])arrayList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindAllPending(string approverId, ArrayList userIds)
    {
      ArrayList alist = new ArrayList();

      // Pending means the current lifecycle is Submitted or Resubmitted, as found by
      // FindAllSubmittedTimeoff; the result is then limited to userIds.
      alist.AddRange(FindAllSubmittedTimeoff(approverId));

      TimeoffRequest[] result = (TimeoffRequest[])alist.ToArray(typeof(TimeoffRequest));
      return FilterTimeoff(result, userIds);
    }

    private static TimeoffRequest[] FilterTimeoff(TimeoffRequest[] allTimeoff, ArrayList userIds)
    {
      ArrayList finalList = new ArrayList();
      // Keeps the order of allTimeoff. The EnteredForId comparison is exact and case-sensitive,
      // and a user id listed twice adds the same request twice.
      foreach (TimeoffRequest timeoff in allTimeoff)
      {
        foreach (string userId in userIds)
          if (timeoff.EnteredForId.Equals(userId))
            finalList.Add(timeoff);
      }
      return (TimeoffRequest[])finalList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByDateEmployee(DateTime[] dateRange)
    {
      // Four overlap tests. The first, inside the range, is also covered by the second. Results
      // are sorted by start date.
      String sql = "SELECT distinct * FROM timeoff  WHERE ( (start_date >= @date1 AND end_date <= @date2)  OR (start_date >= @date1 AND start_date <= @date2)  OR (end_date >= @date1 AND end_date <= @date2)  OR (start_date <= @date1 AND end_date >= @date2) ) Order by start_date";

      IDbCommand cmd = Broker.Provider.GetCommand();

      IDbDataParameter parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date1";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[0];

      cmd.Parameters.Add(parameter);

      parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date2";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[1];
      cmd.Parameters.Add(parameter);

      SqlStatement stmt = new SqlStatement(StatementType.Select, cmd, sql.ToString());
      IList timeOffResult = ObjectFactory.GetCollection(typeof(TimeoffRequest), stmt.Execute());
      ArrayList timeOffResultList = new ArrayList(timeOffResult);

      return (TimeoffRequest[])timeOffResultList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByDateEmployee(DateTime[] dateRange, string employeeId, string timeOffId)
    {
      // Overlap test in two comparisons: a request overlaps [date1, date2] when it ends on or
      // after date1 and starts on or before date2. The given request id is excluded, so an edited
      // request is not matched against itself.
      String sql = @"SELECT distinct * FROM timeoff  WHERE end_date >=
				@date1 AND @date2 >= start_date  AND entered_for_id = @employeeId and id <> @timeOffId  Order by start_date asc, end_date desc";

      IDbCommand cmd = Broker.Provider.GetCommand();

      IDbDataParameter parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date1";
      parameter.DbType = DbType.Date;
      // Time of day is dropped on both bounds before they are sent as dates.
      parameter.Value = dateRange[0].Date;

      cmd.Parameters.Add(parameter);

      parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date2";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[1].Date;
      cmd.Parameters.Add(parameter);

      AddParameter(cmd, "@employeeId", employeeId);
      AddParameter(cmd, "@timeOffId", timeOffId);

      SqlStatement stmt = new SqlStatement(StatementType.Select, cmd, sql);
      IList timeOffResult = ObjectFactory.GetCollection(typeof(TimeoffRequest), stmt.Execute());
      ArrayList timeOffResultList = new ArrayList(timeOffResult);
      return (TimeoffRequest[])timeOffResultList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindByDateEmployeeTable(Hashtable allEmployeeList, DateTime[] dateRange)
    {
      System.Text.StringBuilder adminEmpIds = new System.Text.StringBuilder();
      System.Text.StringBuilder employeeIds = new System.Text.StringBuilder();

      // Both id lists start with '' so the IN clauses are never empty even if no employee falls
      // into a group.
      adminEmpIds.Append("''");
      employeeIds.Append("''");

      // Keys are Employee objects. Those whose value equals the All view range (case-insensitive)
      // see requests in any status; every other employee sees only approved ones. Embedded quotes
      // in identities are doubled before the ids are placed in the SQL text.
      foreach (Employee key in allEmployeeList.Keys)
        if (Convert.ToString(allEmployeeList[key]).ToLower().Equals(Constants.GanttViewEditRange.All.ToLower()))
          adminEmpIds.Append(",'" + key.Identity.ToString().Replace("'", "''") + "'");
        else
          employeeIds.Append(",'" + key.Identity.ToString().Replace("'", "''") + "'");

      // Two overlap branches joined by OR: admin-range employees with no status filter, and the
      // other employees restricted to the Approved status number.
      string sql = @"SELECT distinct * FROM timeoff  WHERE (end_date >=
				@date1 AND @date2 >= start_date  AND entered_for_id  in (" + adminEmpIds.ToString() + ")) or (end_date >= @date1 AND @date2 >= start_date  AND entered_for_id in (" + employeeIds.ToString() + ") and status = " + (int)Belveren.WTO.Util.Constants.TimeoffStatus.Approved + " ) Order by start_date asc, end_date desc";

      IDbCommand cmd = Broker.Provider.GetCommand();

      IDbDataParameter parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date1";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[0].Date;

      cmd.Parameters.Add(parameter);

      parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date2";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[1].Date;
      cmd.Parameters.Add(parameter);

      SqlStatement stmt = new SqlStatement(StatementType.Select, cmd, sql);
      IList timeOffResult = ObjectFactory.GetCollection(typeof(TimeoffRequest), stmt.Execute());
      ArrayList timeOffResultList = new ArrayList(timeOffResult);

      return (TimeoffRequest[])timeOffResultList.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindAllSubmittedTimeoff(string approverId)
    {
      // Searches lifecycle rows, not requests: only current entries (LastRecord Yes) with status
      // Submitted. They are scoped to approverId as next handler when one is given; an empty
      // approverId returns pending items for every approver.
      Key key = new Key(true);
      key.Add("LastRecord", Constants.LastRecordYn.Yes);

      if (approverId.Length > 0)
        key.Add("NextHandlerId", approverId);

      key.Add("Status", (int)Constants.TimeoffStatus.Submitted);
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequestLifecycle), key);
      ArrayList arrayList = new ArrayList(list);
      ArrayList timeoffRequests = new ArrayList();
      foreach (TimeoffRequestLifecycle lifeCycle in arrayList)
      {
        // Each lifecycle is resolved to its request, and ids whose request no longer exists are
        // skipped.
        TimeoffRequest timeoff = FindById(lifeCycle.TimeoffRequestId);
        if (timeoff != null)
          timeoffRequests.Add(timeoff);
      }

      // Second pass for Resubmitted with the same filters. Results are appended after the
      // submitted ones, not merged by date.
      Key key1 = new Key(true);
      key1.Add("LastRecord", Constants.LastRecordYn.Yes);

      if (approverId.Length > 0)
        key1.Add("NextHandlerId", approverId);

      key1.Add("Status", (int)Constants.TimeoffStatus.Resubmitted);
      list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequestLifecycle), key1);
      arrayList = new ArrayList(list);
      foreach (TimeoffRequestLifecycle lifeCycle in arrayList)
      {
        TimeoffRequest timeoff = FindById(lifeCycle.TimeoffRequestId);
        if (timeoff != null)
          timeoffRequests.Add(timeoff);
      }


      return (TimeoffRequest[])timeoffRequests.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindAllSubmittedTimeoffOfEmployee(string employeeId)
    {
      // Three key queries concatenated in the order Submitted, Saved, Resubmitted. Approved,
      // rejected, withdrawn and unsubmitted requests are not included.
      Key key = new Key(true);
      ArrayList alist = new ArrayList();

      key.Add("EnteredForId", employeeId);
      key.Add("Status", (int)Constants.TimeoffStatus.Submitted);
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), key);
      alist.AddRange(list);

      Key key1 = new Key(true);
      key1.Add("EnteredForId", employeeId);
      key1.Add("Status", (int)Constants.TimeoffStatus.Saved);
      list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), key1);
      alist.AddRange(list);

      Key key2 = new Key(true);
      key2.Add("EnteredForId", employeeId);
      key2.Add("Status", (int)Constants.TimeoffStatus.Resubmitted);
      list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequest), key2);
      alist.AddRange(list);

      return (TimeoffRequest[])alist.ToArray(typeof(TimeoffRequest));
    }

    public static TimeoffRequest[] FindAllApprovedTimeoffOfEmployee(DateTime[] dateRange, string employeeId)
    {
      String sql = @"SELECT distinct * FROM timeoff  WHERE end_date >=
				@date1 AND @date2 >= start_date  AND entered_for_id = @employeeId and status = {0}   Order by start_date asc, end_date desc";
      // The Approved status number is written into the SQL text; dates and employee id stay
      // parameters.
      sql = string.Format(sql, (int)Belveren.WTO.Util.Constants.TimeoffStatus.Approved);
      IDbCommand cmd = Broker.Provider.GetCommand();

      IDbDataParameter parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date1";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[0].Date;

      cmd.Parameters.Add(parameter);

      parameter = cmd.CreateParameter();
      parameter.ParameterName = "@date2";
      parameter.DbType = DbType.Date;
      parameter.Value = dateRange[1].Date;
      cmd.Parameters.Add(parameter);

      AddParameter(cmd, "@employeeId", employeeId);

      SqlStatement stmt = new SqlStatement(StatementType.Select, cmd, sql);
      IList timeOffResult = ObjectFactory.GetCollection(typeof(TimeoffRequest), stmt.Execute());
      ArrayList timeOffResultList = new ArrayList(timeOffResult);

      return (TimeoffRequest[])timeOffResultList.ToArray(typeof(TimeoffRequest));
    }

    static void FillTimeOffRequestArrayList(ArrayList timeoffRequests, ArrayList alist)
    {
      // Appends every item of alist to timeoffRequests in order; each item must be a
      // TimeoffRequest or the cast throws.
      foreach (TimeoffRequest request in alist)
        timeoffRequests.Add(request);
    }

    public static DomainCollection GetTimeoffLifecycleDetails(TimeoffRequest timeoff)
    {
      // Lifecycle rows are matched by the request identity as a string and wrapped in a
      // DomainCollection in retrieval order.
      object criteria = BaseRepository.Provider.CreateSearchCriteria(typeof(TimeoffRequestLifecycle), "TimeoffRequestId", timeoff.Identity.ToString());
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffRequestLifecycle), criteria);
      DomainCollection formList = new DomainCollection();
      foreach (TimeoffRequestLifecycle detail in list)
        formList.Add(detail);

      return formList;
    }

    public static DomainCollection GetTimeoffUnreadDetails(TimeoffRequest timeoff)
    {
      // Unread rows are matched on their TimeoffId property, again by the identity string.
      object criteria = BaseRepository.Provider.CreateSearchCriteria(typeof(TimeoffUnread), "TimeoffId", timeoff.Identity.ToString());
      IList list = BaseRepository.Provider.RetrieveList(typeof(TimeoffUnread), criteria);
      DomainCollection formList = new DomainCollection();
      foreach (TimeoffUnread detail in list)
        formList.Add(detail);
      return formList;
    }
    #endregion "Find Methods"

    public static bool ContainsTimeoff(TimeoffRequest timeoffRequest, ExceptionType exceptionType)
    {
      // Compares the request's type id with the exception type's identity, ignoring case.
      if (timeoffRequest.TimeoffTypeId.ToString().ToLower().Equals(exceptionType.Identity.ToString().ToLower()))
        return true;
      return false;
    }

    #region "Process / Proceed / Transition Timeoff "
    public static ValidationResult ProcessTimeOff(TimeoffRequest timeoff, Constants.TimeoffStatus toTimeoffStatus, string currentEmpId)
    {
      // Convenience form: no comment, current time, not historical.
      return ProcessTimeOff(timeoff, toTimeoffStatus, currentEmpId, string.Empty, System.DateTime.Now);
    }

    public static ValidationResult ProcessTimeOff(TimeoffRequest timeoff, Constants.TimeoffStatus toTimeoffStatus, string currentEmpId, string approverComments, DateTime actionDate)
    {
      // Wraps the single request so the array overload does the work.
      TimeoffRequest[] timeAsArray = { timeoff };

      return ProcessTimeOff(timeAsArray, toTimeoffStatus, currentEmpId, approverComments, actionDate, false);
    }

    public static ValidationResult ProcessTimeOff(TimeoffRequest[] timeoffs, Constants.TimeoffStatus toTimeoffStatus, string currentEmpId, bool isFromHistorical)
    {
      return ProcessTimeOff(timeoffs, toTimeoffStatus, currentEmpId, string.Empty, System.DateTime.Now, isFromHistorical);
    }

    public static ValidationResult ProcessTimeOff(TimeoffRequest[] timeoffs, Constants.TimeoffStatus toTimeoffStatus, string currentEmpId, string approvalComments, DateTime actionDate, Boolean isFromHistorical)
    {
      // result stays null when the array is empty, so callers get null rather than a
      // ValidationResult in that case.
      ValidationResult result = null;
      Constants.TimeoffStatus toTimeoffStatusOriginal = toTimeoffStatus;
        foreach (TimeoffRequest timeoff in timeoffs)
      {
        // The acting employee's unread flag is cleared first, before any new unread flag for the
        // next handler is set.
        MarkAsRead(currentEmpId, timeoff);
        // Reset per item because the self-approval branch can change the target status for one
        // request in a historical batch.
        toTimeoffStatus = toTimeoffStatusOriginal;
        // Reloads the request by identity. This copy serves as the previous version for
        // ApproverHasModified and UpdateAccurals.
        TimeoffRequest updatedTimeoff = FindById(timeoff.Identity.ToString());

        // Mark all old lifecycles with lastRecordYN = "No"
        MarkAllRercordsToOld(timeoff);

        // Captured before Status is overwritten, so UpdateAccurals can tell which transition took
        // place.
        Constants.TimeoffStatus oldStatus = (Constants.TimeoffStatus)timeoff.Status;

        // Only for a submit by an employee who reports to themselves: the old status is treated as
        // Saved so the later self-approval books taken time. Historical batches skip the separate
        // approval step and record Approved directly. CheckSelfApprovalAndGetStatus is not
        // evaluated for other target statuses.
        if (toTimeoffStatus == Constants.TimeoffStatus.Submitted && CheckSelfApprovalAndGetStatus(timeoff) == Constants.TimeoffStatus.Approved)
        {
          oldStatus = Constants.TimeoffStatus.Saved;
                if (isFromHistorical)
                    toTimeoffStatus = Constants.TimeoffStatus.Approved;
        }

        TimeoffRequestLifecycle lifecycle = CreateNewLifeCycle(timeoff, toTimeoffStatus, currentEmpId, approvalComments, actionDate);
        timeoff.AddTimeoffLifecycleDetail(lifecycle);
        timeoff.Status = (int)toTimeoffStatus;
        timeoff.LastActionDate = actionDate;
        // Runs after the lifecycle is built, because the unread recipient comes from the new
        // entry's NextHandlerId.
        SetPendingFlag(toTimeoffStatus, timeoff, lifecycle);

        // Unsubmitted, withdrawn and rejected requests are saved without validation. So is an
        // approval whose recomputed duration moved by more than 0.9 day while the approver kept
        // the booking details. Every other transition goes through SaveTimeoff and its validation.
        if (Constants.TimeoffStatus.Unsubmitted.Equals(toTimeoffStatus) || Constants.TimeoffStatus.Withdrawn.Equals(toTimeoffStatus) || Constants.TimeoffStatus.Rejected.Equals(toTimeoffStatus) || (Constants.TimeoffStatus.Approved.Equals(toTimeoffStatus) && IsHolidayCalendarChanged(timeoff) && !ApproverHasModified(timeoff, updatedTimeoff)))
        {
          BaseRepository.SaveWithoutValidation(timeoff);
          result = new ValidationResult();
        }
        else
          result = SaveTimeoff(timeoff);

        // Balances change only after a successful save. On the first failure the loop stops, and
        // later requests in the array are left untouched.
        if (result.IsValid)
          UpdateAccurals(toTimeoffStatus, oldStatus, timeoff, updatedTimeoff);
        else
        {
          break;
        }
      }
      return result;
    }

    public static Constants.TimeoffStatus CheckSelfApprovalAndGetStatus(TimeoffRequest timeOff)
    {
      // Defaults to Submitted and returns Approved only when the employee's ReportingTo equals
      // their own id (case-sensitive). The employee must exist, since its ReportingTo is read
      // without a null check.
      Constants.TimeoffStatus status = Constants.TimeoffStatus.Submitted;
      Employee employee = EmployeeRepository.FindById(timeOff.EnteredForId);
      if (employee.ReportingTo.Equals(timeOff.EnteredForId))
        status = Constants.TimeoffStatus.Approved;
      return status;
    }

    public static Boolean IsHolidayCalendarChanged(TimeoffRequest timeoffRequest)
    {
      Boolean isChanged = false;
      // Recomputes the duration from the stored dates against the current days off and holidays.
      // The ref arguments are local copies, so the request's own start and end durations are not
      // changed.
      double currentDuration = timeoffRequest.Duration;
      double torStartdayDuration = timeoffRequest.StartDayDuration;
      double torEndDayDuration = timeoffRequest.EndDayDuration;
      double updatedDuration;
      NewGetDurationOfTheTimeOff(timeoffRequest.StartDate, timeoffRequest.EndDate, timeoffRequest.EnteredForId, true, timeoffRequest.StartDayResolution, timeoffRequest.EndDayResolution, ref torStartdayDuration, ref torEndDayDuration, false, out updatedDuration);
      // A gap of more than 0.9 day counts as a change. A stored 5 versus a recomputed 4 is
      // flagged; a half-day difference of 0.5 is not.
      if (Math.Abs(currentDuration - updatedDuration) > 0.9)
        isChanged = true;
      return isChanged;
    }

    static void SetPendingFlag(Constants.TimeoffStatus toTimeoffStatus, TimeoffRequest timeoff, TimeoffRequestLifecycle lifecycle)
    {
      string markReadEmployeeId = string.Empty;
      // For workflow moves, the unread flag goes to the new lifecycle's next handler. Only submit
      // and resubmit set one, so approve, reject and withdraw flag the requesting employee
      // instead.
      switch (toTimeoffStatus)
      {
        case Constants.TimeoffStatus.Submitted:
        case Constants.TimeoffStatus.Resubmitted:
        case Constants.TimeoffStatus.Withdrawn:
        case Constants.TimeoffStatus.Approved:
        case Constants.TimeoffStatus.Rejected:
          if (lifecycle.NextHandlerId.Length == 0)
            markReadEmployeeId = timeoff.EnteredForId;
          else
            markReadEmployeeId = lifecycle.NextHandlerId;

          MarkAsUnread(markReadEmployeeId, timeoff);

          break;
        case Constants.TimeoffStatus.Unsubmitted:
          // Unsubmitting clears the flag for the id held in the request's NextHandlerId.
          MarkAsRead(timeoff.NextHandlerId, timeoff);
          break;
        default:
          break;
      }
    }

    private static void UpdateAccurals(Constants.TimeoffStatus toTimeoffStatus, Constants.TimeoffStatus oldStatus, TimeoffRequest timeoff, TimeoffRequest oldTor)
    {
      // Submitting or resubmitting books taken time straight away, before approval.
      if (toTimeoffStatus == Constants.TimeoffStatus.Submitted || toTimeoffStatus == Constants.TimeoffStatus.Resubmitted)
        TimeoffTakenRepository.UpdateTimeoffTaken(timeoff);
      else if (Constants.TimeoffStatus.Approved == toTimeoffStatus)
      {
        // An approval from a state with no booked time (saved, rejected, unsubmitted, withdrawn)
        // books it now. An approval from submitted or resubmitted rebooks only if the approver
        // changed dates, durations or type: old booking out, new booking in.
        if (Constants.TimeoffStatus.Saved == oldStatus || Constants.TimeoffStatus.Rejected == oldStatus || Constants.TimeoffStatus.Unsubmitted == oldStatus || Constants.TimeoffStatus.Withdrawn == oldStatus)
          TimeoffTakenRepository.UpdateTimeoffTaken(timeoff);
        else if((oldTor!=null) && ApproverHasModified(timeoff, oldTor))
        {
          TimeoffTakenRepository.UpdateWithdrawTimeoff(oldTor);
          TimeoffTakenRepository.UpdateTimeoffTaken(timeoff);
        }
      }
      else
      {
        switch (toTimeoffStatus)
        {
          case Constants.TimeoffStatus.Unsubmitted:
          case Constants.TimeoffStatus.Rejected:
          case Constants.TimeoffStatus.Withdrawn:
          case Constants.TimeoffStatus.Saved:
            // Leaving an active state reverses the booking. A request that was rejected already
            // had its booking reversed, so it is skipped to avoid reversing twice.
            if (Constants.TimeoffStatus.Rejected != oldStatus)
              TimeoffTakenRepository.UpdateWithdrawTimeoff(timeoff);
            break;
          default:
            break;
        }
      }
    }

    #endregion


    #region "workflow process methods"

    private static TimeoffRequestLifecycle CreateNewLifeCycle(TimeoffRequest timeoff, Constants.TimeoffStatus status, string currentEmpId, string approvalComments, System.DateTime actionDate)
    {
      string nextHandlerLongId = string.Empty;

      TimeoffRequestLifecycle detail = new TimeoffRequestLifecycle();
      // Each lifecycle entry gets a fresh GUID in WorkflowPathDetailsId.
      detail.WorkflowPathDetailsId = System.Guid.NewGuid().ToString();

      // Only submit and resubmit name a next handler; every other status leaves it empty, which
      // SetPendingFlag relies on.
      if (status == Constants.TimeoffStatus.Submitted ||
          status == Constants.TimeoffStatus.Resubmitted)
        nextHandlerLongId = GetNextHandlerId(timeoff);

      detail.ApproverComments = approvalComments;
      detail.CurrentHandlerId = currentEmpId;
      detail.HandledDate = actionDate;
      // The new entry is the current one; MarkAllRercordsToOld must already have demoted the
      // earlier entries.
      detail.LastRecord = (int)Constants.LastRecordYn.Yes;
      detail.NextHandlerId = nextHandlerLongId;
      detail.Status = (int)status;

      return detail;
    }

    private static string GetNextHandlerId(TimeoffRequest timeoff)
    {
      string nextHandler = string.Empty;

      Employee employee = EmployeeRepository.FindById(timeoff.EnteredForId);
      // The handler is the employee's ReportingTo, or empty when the employee is not found.
      nextHandler = (employee == null) ? string.Empty : employee.ReportingTo;
      return nextHandler;
    }

    #endregion

    public static Boolean NewGetDurationOfTheTimeOff(System.DateTime startDate, System.DateTime endDate, String employeeId, Boolean total, int TORStartDayResolution, int TOREndDayResolution, ref double TORStartDayDuration, ref double TOREndDayDuration, Boolean inHours, out double duration)
    {
      Boolean isInTimeOffPeriod = true;
      // Returns false when the range is reversed or a first or last day has more hours used than
      // the day holds. duration receives the working-day count, and the ref start and end
      // durations are rewritten as the used fraction of those days.
      duration = 0;

      Employee currrentEmployee = EmployeeRepository.FindById(employeeId);
      double workingHours = currrentEmployee.HoursPerDay;

      DateTime[] dateRange = new DateTime[2];
      dateRange[0] = startDate.Date;
      // With total false the last calendar day is excluded, and the end-day checks below use that
      // earlier day.
      if (!total)
        endDate = endDate.AddDays(-1);
      dateRange[1] = endDate.Date;

      TimeSpan ts = endDate.Date.Subtract(startDate.Date);
      // Reversed range: both ref durations are zeroed, duration stays 0 and the result is false.
      if (ts.Days < 0)
      {
        TORStartDayDuration = 0;
        TOREndDayDuration = 0;
        return false;
      }

      // Inclusive day count, e.g. Monday to Wednesday gives 2 days of difference plus 1, so 3,
      // before any deductions.
      double duration_alt = ts.TotalDays + 1;

      // set duration for TOR with decimal means exactly TOR length,
      // cuz with floor it might result in 8.99 and get roundvalue of 8
      duration_alt = Math.Round(duration_alt, 0);

      // Days off are day-of-week numbers, Sunday being 0 in .NET. Holidays are reduced to dates so
      // the ArrayList lookup in IsAHoliDay compares whole dates.
      int[] weekends = GetWeekends(currrentEmployee);
      HolidayCalendar allHolidaysInRange = HolidayCalendarRepository.FindByDateRange(dateRange, employeeId);
      ArrayList allHolidays = new ArrayList();

      if (allHolidaysInRange != null && allHolidaysInRange.Holidays != null)
      {
        foreach (HolidayCalendarDetails holiday in allHolidaysInRange.Holidays)
          allHolidays.Add(holiday.HolidayDate.Date);
      }

      // Starts from startDate with its time of day, but the loop condition and the day checks
      // compare dates only.
      DateTime iterateDate = startDate;

      do
      {
        double overridenDuration = 0;
        DayOfWeek dayOfWeek = iterateDate.DayOfWeek;

        // A day off or holiday removes a whole day. If it is the first or last day, the matching
        // ref duration is still set from its resolution, but only the whole day is deducted.
        if (IsAOffDay(dayOfWeek, weekends) || IsAHoliDay(iterateDate, allHolidays))
        {
          overridenDuration = 1;
          double newOverridenD = 1;
          if (startDate.Date.Equals(iterateDate.Date))
          {

            newOverridenD = GetReminaingTimeInDays(TORStartDayResolution, workingHours, TORStartDayDuration, inHours);
            TORStartDayDuration = 1 - newOverridenD;
          }
          if (endDate.Date.Equals(iterateDate.Date) && startDate.Date.CompareTo(endDate.Date) != 0)
          {
            newOverridenD = GetReminaingTimeInDays(TOREndDayResolution, workingHours, TOREndDayDuration, inHours);
            TOREndDayDuration = 1 - newOverridenD;
          }
        }
        else
        {
          // On a working first day the unused fraction is deducted. Example: a half-day start
          // leaves 0.5 unused, so Monday to Wednesday gives 3 − 0.5 = 2.5, and TORStartDayDuration
          // becomes 0.5.
          if (startDate.Date.Equals(iterateDate.Date))
          {
            overridenDuration = GetReminaingTimeInDays(TORStartDayResolution, workingHours, TORStartDayDuration, inHours);
            // A negative unused fraction can only come from a partial day with more used than
            // available. The loop stops, and duration keeps what had been deducted up to that
            // point.
            if (overridenDuration < 0)
            {
              isInTimeOffPeriod = false;
              break;
            }
            TORStartDayDuration = 1 - overridenDuration;
          }
          // The last day is handled separately only when it differs from the first, so a one-day
          // request is discounted once.
          if (endDate.Date.Equals(iterateDate.Date) && startDate.Date.CompareTo(endDate.Date) != 0)
          {
            overridenDuration = GetReminaingTimeInDays(TOREndDayResolution, workingHours, TOREndDayDuration, inHours);
            if (overridenDuration < 0)
            {
              isInTimeOffPeriod = false;
              break;
            }
            TOREndDayDuration = 1 - overridenDuration;
          }
        }
        duration_alt = duration_alt - overridenDuration;
        iterateDate = iterateDate.AddDays(1);
      } while (endDate.Date >= iterateDate.Date);

      // The result may be fractional, e.g. 2.5 or 2.75.
      duration = duration_alt;

      return isInTimeOffPeriod;
    }

    private static int[] GetWeekends(Employee currrentEmployee)
    {
      int[] weekends = null;
      // Days off are stored as numbers each followed by '|'. The final split piece is dropped, so
      // "0|6|" gives {0, 6}. An empty string gives null, which IsAOffDay treats as no days off.
      if (!currrentEmployee.DaysOff.Equals(string.Empty))
      {
        string[] weekendDay = currrentEmployee.DaysOff.Split('|');
        weekends = new int[weekendDay.Length - 1];

        for (int i = 0; i < weekendDay.Length - 1; i++)
          weekends[i] = Convert.ToInt16(weekendDay[i]);
      }
      return weekends;
    }

    public static double GetReminaingTimeInDays(int TORDayResolution, double workingHours, double respectiveDayHoursUsed, bool inHours)
    {
      // The numeric resolution is parsed back to the enum. A number with no named value parses
      // without error, matches no case and yields 0.
      Constants.TORResolution resolution = (Constants.TORResolution)System.Enum.Parse(typeof(Constants.TORResolution), TORDayResolution.ToString());
      double overridenD = 0;
      // The result is the unused part of the day: full day 0, three-quarter day 0.25, half day
      // 0.5, quarter day 0.75. The fixed cases are fractions of one day whatever the working
      // hours.
      switch (resolution)
      {
        case Constants.TORResolution.FullDay:
          overridenD = 0;
          break;
        case Constants.TORResolution.ThreeFourthDay:
          overridenD = (workingHours * (0.25)) / workingHours;
          break;
        case Constants.TORResolution.HalfDay:
          overridenD = (workingHours * (0.5)) / workingHours;
          break;
        case Constants.TORResolution.QuarterDay:
          overridenD = (workingHours * (0.75)) / workingHours;
          break;
        case Constants.TORResolution.PartialDay:
          // For a partial day the unused part comes from hours used (8-hour day with 6 used gives
          // 0.25) or directly from a day fraction (0.75 used gives 0.25). Use beyond the day makes
          // it negative.
          if (inHours)
            overridenD = (workingHours - respectiveDayHoursUsed) / workingHours;
          else
            overridenD = 1 - respectiveDayHoursUsed;
          break;
      }
      return overridenD;
    }

    public static bool HolidaysPresentInRange(HolidayCalendar allHolidaysInRange)
    {
      // True only when a calendar exists and holds at least one holiday.
      return ((allHolidaysInRange != null) && (allHolidaysInRange.Holidays != null) && (0 < allHolidaysInRange.Holidays.Length));
    }

    public static bool IsAOffDay(DayOfWeek dayOfWeek, int[] offDays)
    {
      bool result = false;
      if (offDays != null)
      {
        object dayId;
        // Each entry is boxed and compared with the day's int value, which matches on numeric
        // equality. A null array means no days off.
        foreach (int d in offDays)
        {
          dayId = (int)d;
          if (dayId.Equals(((int)dayOfWeek)))
          {
            result = true;
            break;
          }
        }
      }
      return result;
    }

    public static bool IsAHoliDay(DateTime date, ArrayList allHolidays)
    {
      // ArrayList.Contains uses DateTime equality on ticks, so this works because the list holds
      // dates without time and the argument is reduced with .Date.
      return allHolidays.Contains(date.Date);
    }

    #region "Calendar Timeoff related methods"

    public static TimeoffRequest[] FindAllPendingToShowIcon(string employeeId)
    {
      // The icon list is built from the employee's unread records, one request per record.
      TimeoffUnread[] unReadDetails = TimeoffUnreadRepository.FindByEmployee(employeeId);
      ArrayList allTimeoffRequests = new ArrayList();
      foreach (TimeoffUnread unReadDetail in unReadDetails)
        allTimeoffRequests.Add(unReadDetail.TimeoffRequest);

      return (TimeoffRequest[])allTimeoffRequests.ToArray(typeof(TimeoffRequest));
    }

    public static void MarkAsUnread(TimeoffRequest timeoff)
    {
      // Flags the request for the id held in its NextHandlerId.
      MarkAsUnread(timeoff.NextHandlerId, timeoff);
    }

    public static void MarkAsUnread(string employeeId, TimeoffRequest timeoff)
    {
      // Reuses an existing unread record for this request and employee, so repeated calls do not
      // create duplicates. Otherwise a new record is attached to the request and saved with it.
      TimeoffUnread unReadDetail = TimeoffUnreadRepository.FindByTimeoffAndEmployee(timeoff.Identity.ToString(), employeeId);
      if (unReadDetail == null)
      {
        unReadDetail = new TimeoffUnread();
        unReadDetail.EmployeeId = employeeId;
        unReadDetail.IsUnread = (int)Constants.UnReadYn.Yes;
        timeoff.AddTimeoffUnreadDetail(unReadDetail);
      }
      else
        unReadDetail.IsUnread = (int)Constants.UnReadYn.Yes;
    }

    public static void MarkAsRead(TimeoffRequest timeoff)
    {
      // Clears the flag for the id held in the request's PreviousHandlerId.
      MarkAsRead(timeoff.PreviousHandlerId, timeoff);
    }

    public static void MarkAsRead(string employeeId, TimeoffRequest timeoff)
    {
      DomainCollection unReadDetails = new DomainCollection();
      // Matching records (exact, case-sensitive id) are deleted from storage at once. The rest are
      // kept and put back on the request, so the in-memory unread list no longer holds the deleted
      // ones.
      foreach (TimeoffUnread timeoffUnread in timeoff.UnreadDetails)
        if (timeoffUnread.EmployeeId.Equals(employeeId))
          BaseRepository.Delete(timeoffUnread);
        else
          unReadDetails.Add(timeoffUnread);
      timeoff.TimeoffUnreadDeatils = unReadDetails;
    }
    #endregion
  }
}
