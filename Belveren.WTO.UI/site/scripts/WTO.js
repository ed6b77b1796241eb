// The client script functions that the pages and user controls of Web Time Off call (onclick and onchange
// attributes, javascript: links, startup scripts).

// Windows: a time off request (AddTimeOff.aspx) and the windows opened from a page; a window opened from the request
// window has a name of its own.
function openWindow(url, width, height, resizable, scrollbars, name) {
  window.open(url, name || 'TimeOffRequest', 'width=' + width + ',height=' + height + ',resizable=' + resizable
    + ',scrollbars=' + scrollbars).focus();
  return false;
}

// A javascript: link: returns nothing, so that the page stays.
function openWindowForTORS(url, width, height, resizable, scrollbars) {
  openWindow(url, width, height, resizable, scrollbars);
}

// A calendar's day header: the new request starts on that day.
function openTORWindow(url, width, height, resizable, scrollbars, year, month, day) {
  return openWindow(url + '?year=' + year + '&month=' + month + '&day=' + day, width, height, resizable, scrollbars);
}

// An employee's time off type (User.aspx): the window gets the employee's name and hours per day as the page holds
// them now.
function openTOTWindow(url, firstNameId, lastNameId, hoursPerDayId, defaultHoursPerDayId) {
  var name = document.getElementById(firstNameId).value + ' ' + document.getElementById(lastNameId).value;
  var hours = document.getElementById(hoursPerDayId).value || document.getElementById(defaultHoursPerDayId).value;
  return openWindow(url.replace(/employeeName=[^&]*/, 'employeeName=' + encodeURIComponent(name))
    + '&hoursPerDay=' + encodeURIComponent(hours), 800, 525, 'yes', 'yes');
}

// The menu's Calendar > Holidays.
function OpenWindow() {
  return openWindow('Holidays.aspx', 600, 500, 'yes', 'yes', 'Holidays');
}

// The menu's logo: the product's site.
function OpenWebTimeOffWindow() {
  window.open('http://www.vendor.example');
}

// Closes this window; the page that opened it is loaded again when refresh is 'true'.
function RefreshAndClose(refresh) {
  if (refresh == 'true' && window.opener && !window.opener.closed)
    window.opener.location.href = window.opener.location.href;
  window.close();
}

// SelectEmployee.aspx: the page that opened it shows the employee selected.
function SetResetParentRefreshFlag(flag) {
  document.getElementById('hdParentRefresh').value = flag;
}

function CloseAndRefreshParent() {
  RefreshAndClose('true');
}

// Closes this window without a choice (SelectEmployee.aspx) or without saving (Holidays.aspx).
function CloseWindow() {
  window.close();
}

function CloseCurrentWindow() {
  window.close();
  return false;
}

// AddTimeOff.aspx: the employee list's "More..." opens SelectEmployee.aspx, whose choice reloads this page.
function OpenSelectEmployee() {
  return openWindow('SelectEmployee.aspx', 500, 400, 'yes', 'yes', 'SelectEmployee');
}

// AddTimeOff.aspx: the page that opened this window is to be loaded again when the window closes.
function SetParentFlagToRefresh() {
  document.getElementById('hdRefreshParent').value = 'true';
}

// As a window so marked goes, its opener checks a moment later whether it was closed (and not only showing another
// page), and is then loaded again.
window.addEventListener('pagehide', function () {
  var flag = document.getElementById('hdRefreshParent'), opener = window.opener;
  if (!flag || flag.value != 'true' || !opener || opener.closed) return;
  opener.ClosingWindow = window;
  opener.setTimeout('if (ClosingWindow.closed) location.href = location.href;', 500);
});

// AddTimeOff.aspx's Unsubmit: the button is disabled against a second click once the form is posted with it.
function DisableAndSubmit(id) {
  setTimeout(function () { document.getElementById(id).disabled = true; }, 0);
}

// The page's Print button: PrintPage.aspx shows what the page holds in its DivPrint.
function OpenPrintWindow() {
  var content = document.getElementById('DivPrint').innerHTML;
  var printWindow = window.open('PrintPage.aspx', '_blank', 'width=800,height=600,resizable=yes,scrollbars=yes');
  printWindow.addEventListener('load', function () {
    printWindow.document.getElementById('DivPrint').innerHTML = content;
    printWindow.print();
  });
  return false;
}

// Signs out when the session has ended (BasePage).
function AutoLogout(milliseconds) {
  setTimeout(function () { window.location.href = 'Login.aspx?logout=0'; }, milliseconds);
}

// A filter panel's cookie, dropped when the user is signed out (Login, BasePage).
function RemoveCookie(name) {
  document.cookie = name + '=; expires=Thu, 01 Jan 1970 00:00:00 GMT';
}

// The import pages' Save asks first.
function ShowAlert(button, message) {
  return confirm(message);
}

// AddTimeOff.aspx: the hours of a partial day, shown when its resolution is hours.
function SetVisibility(hoursValue, resolutionList, hoursDiv, statusField) {
  var hours = resolutionList.value == hoursValue;
  hoursDiv.style.visibility = hours ? 'visible' : 'hidden';
  statusField.value = hours ? 'True' : 'False';
}

function CheckNumeric() {
  var key = window.event.charCode || window.event.keyCode;
  return (key >= 48 && key <= 57) || key == 46;
}

// A text area holds at most maxLength characters.
function RestrictEntry(id, maxLength) {
  var box = document.getElementById(id);
  if (window.event && window.event.type == 'keypress' && box.value.length >= maxLength)
    window.event.preventDefault();
  box.value = box.value.substring(0, maxLength);
}

// Filter panel (FilterPanel.ascx): Apply, Generate and CSV save the panel's state; the panel opens and closes,
// which its cookie keeps.
function SetSaveState(id, value) {
  document.getElementById(id).value = value;
}

function CollapseExpandPanel(image, divId, stateId, cookieName) {
  var state = ShowOrHide(document.getElementById(divId), image) ? 'O' : 'C';
  document.getElementById(stateId).value = state;
  document.cookie = cookieName + '=' + state;
}

// Filter panel and DataExport.aspx: the Select all and Deselect all links of a check box list.
function SelectDeselectcheckBox(mode, listId) {
  var list = document.getElementById(listId);
  if (list == null) return false;
  var boxes = CheckBoxesIn(list);
  for (var i = 0; i < boxes.length; i++)
    boxes[i].checked = (mode == 'S');
  return false;
}

// The select-all box of a list (SelectAllControl, mode 'S'): every box of the list named boxName follows it.
function SelectDeselectAll(mode, boxName, selectAllId) {
  var checked = document.getElementById(selectAllId).checked, boxes = document.getElementsByTagName('input');
  for (var i = 0; i < boxes.length; i++)
    if (boxes[i].type == 'checkbox' && boxes[i].name.slice(-boxName.length - 1) == '$' + boxName)
      boxes[i].checked = checked;
  return true;
}

// Check boxes of PermissionType.aspx and User.aspx. In a row of several boxes the first one (View) goes with the
// others: checking another checks it, unchecking it unchecks them.
function ProcessGroupCheck(box) {
  var boxes = CheckBoxesIn(Enclosing(box, 'TR')), first = boxes[0];
  if (box == first && !box.checked) {
    for (var i = 1; i < boxes.length; i++)
      if (!boxes[i].disabled) boxes[i].checked = false;
  }
  else if (box.checked && !first.disabled) first.checked = true;
}

// A box alone in its row is one choice of its table (a group of a category): checking it unchecks the others.
function ProcessCheck(box) {
  if (CheckBoxesIn(Enclosing(box, 'TR')).length > 1) return ProcessGroupCheck(box);
  var boxes = CheckBoxesIn(Enclosing(box, 'TABLE'));
  for (var i = 0; i < boxes.length; i++)
    if (box.checked && boxes[i] != box) boxes[i].checked = false;
}

// The plus image of an action type shows or hides its actions.
function ShowHidePermissionTypeObject(image) {
  var actions = image.parentNode.getElementsByTagName('div')[0].children, show = actions[0].style.display == 'none';
  for (var i = 0; i < actions.length; i++)
    actions[i].style.display = show ? 'block' : 'none';
  image.src = show ? 'images/minus_icon.gif' : 'images/plus_icon.gif';
}

// PermissionType.aspx: the "Select/Deselect All Actions" image of an action type checks all its actions, or clears
// them when all are checked; its tooltip tells which it will do.
function CheckAll(image) {
  var boxes = ActionBoxesOf(image), check = !AllChecked(boxes);
  for (var i = 0; i < boxes.length; i++)
    boxes[i].checked = check;
  SetCheckAllTitle(image);
}

function PopulateValueForCheckAll() {
  var images = document.getElementsByTagName('img');
  for (var i = 0; i < images.length; i++)
    if (images[i].id == 'ChkCheckAllActions') SetCheckAllTitle(images[i]);
}

function SetCheckAllTitle(image) {
  image.title = AllChecked(ActionBoxesOf(image)) ? 'Deselect All Actions' : 'Select All Actions';
}

function ActionBoxesOf(image) {
  return CheckBoxesIn(image.parentNode).filter(function (box) { return !box.disabled; });
}

function AllChecked(boxes) {
  return boxes.every(function (box) { return box.checked; });
}

// A part of the page that its plus/minus image shows or hides: a category's groups (GroupSetList.aspx), a request's
// approval history (AddTimeOff.aspx).
function ShowHideDetails(divId, imageId) {
  ShowOrHide(document.getElementById(divId), document.getElementById(imageId));
}

function ShowHideHistory(divId, imageId) {
  ShowHideDetails(divId, imageId);
}

// User.aspx: the e-mail address is required, and so marked, while a notification is checked.
function InitializeUserPage() {
  DisplayEmailManadatoryField('lblEmailMandatory', 'rptEmailNotifications');
}

function DisplayEmailManadatoryField(labelId, notificationsId) {
  var any = CheckBoxesIn(document.getElementById(notificationsId)).some(function (box) { return box.checked; });
  document.getElementById(labelId).style.visibility = any ? 'visible' : 'hidden';
}

// AddGroup.aspx: the focus goes to the control that the page names.
function SetFocusToPageControl(name) {
  document.getElementById(name).focus();
}

// Shows the div when hidden, else hides it, and switches its plus/minus image; true when it is now shown.
function ShowOrHide(div, image) {
  var show = div.style.display == 'none';
  div.style.display = show ? 'block' : 'none';
  image.src = show ? 'images/minus_icon.gif' : 'images/plus_icon.gif';
  return show;
}

function Enclosing(element, tagName) {
  while (element.tagName != tagName) element = element.parentNode;
  return element;
}

function CheckBoxesIn(element) {
  var boxes = [], inputs = element.getElementsByTagName('input');
  for (var i = 0; i < inputs.length; i++)
    if (inputs[i].type == 'checkbox') boxes.push(inputs[i]);
  return boxes;
}

// Date picker (DatePicker.ascx): the date typed in the user's format and the calendar's date (M/d/yyyy) follow
// each other; a date that can't be read gives the error message, or the last date when there is none.
var MonthNames = ['Jan', 'Feb', 'Mar', 'Apr', 'May', 'Jun', 'Jul', 'Aug', 'Sep', 'Oct', 'Nov', 'Dec'];

function FormatDate(date, format) {
  return format.replace(/yyyy|yy|MMM|MM|M|dd|d/g, function (token) {
    switch (token) {
      case 'yyyy': return ('000' + date.getFullYear()).slice(-4);
      case 'yy': return ('0' + date.getFullYear() % 100).slice(-2);
      case 'MMM': return MonthNames[date.getMonth()];
      case 'MM': return ('0' + (date.getMonth() + 1)).slice(-2);
      case 'M': return date.getMonth() + 1;
      case 'dd': return ('0' + date.getDate()).slice(-2);
      default: return date.getDate();
    }
  });
}

function ParseDate(text, format) {
  var tokens = [], year, month, day;
  var pattern = format.replace(/yyyy|yy|MMM|MM|M|dd|d|\W/g, function (token) {
    if (/\W/.test(token)) return '\\' + token;
    tokens.push(token);
    return token == 'yyyy' ? '(\\d{4})' : token == 'MMM' ? '([A-Za-z]{3})' : '(\\d{1,2})';
  });
  var match = new RegExp('^' + pattern + '$').exec(text.trim());
  if (!match) return null;
  for (var i = 0; i < tokens.length; i++) {
    var value = match[i + 1];
    if (tokens[i] == 'yyyy') year = +value;
    else if (tokens[i] == 'yy') year = 2000 + +value;
    else if (tokens[i] == 'MMM') month = MonthNames.indexOf(value.charAt(0).toUpperCase() + value.slice(1).toLowerCase());
    else if (tokens[i].charAt(0) == 'M') month = value - 1;
    else day = +value;
  }
  var date = new Date(2000, 0, 1);
  date.setFullYear(year, month, day);
  return date.getFullYear() == year && date.getMonth() == month && date.getDate() == day ? date : null;
}

function setDateWhileTyping(boxId, selectedId, formatId, calendarId, allowEmptyId, maxDateId, errorMessageId, errorLabelId) {
  var box = document.getElementById(boxId), format = document.getElementById(formatId).value;
  var maxDate = document.getElementById(maxDateId).value, errorMessage = document.getElementById(errorMessageId).value;
  var date = ParseDate(box.value, format);
  if (date && maxDate != 'NA' && FormatDate(date, 'yyyyMMdd') >= maxDate) date = null;
  document.getElementById(errorLabelId).innerHTML = '';
  if (date) {
    box.value = FormatDate(date, format);
    document.getElementById(selectedId).value = FormatDate(date, 'M/d/yyyy');
    document.getElementById(calendarId).value = FormatDate(date, 'M/d/yyyy');
    return true;
  }
  if (box.value == '' && document.getElementById(allowEmptyId).value == 'True') return true;
  var lastDate = ParseDate(document.getElementById(selectedId).value, 'M/d/yyyy');
  if (errorMessage != '') document.getElementById(errorLabelId).innerHTML = errorMessage;
  else if (lastDate) box.value = FormatDate(lastDate, format);
  return false;
}

function setDate(boxId, selectedId, formatId, calendarId, allowEmptyId, functionId, maxDateId, errorMessageId, errorLabelId) {
  var changeFunction = document.getElementById(functionId).value;
  if (setDateWhileTyping(boxId, selectedId, formatId, calendarId, allowEmptyId, maxDateId, errorMessageId, errorLabelId)
      && changeFunction != '')
    window[changeFunction]();
}

// The calendar's change: its array (DatePicker's Page_Load) names the text box and the date format field. The text box
// takes the date as a typed one (the selected date and the change function follow); a date that can't be read gives
// the calendar the last date back.
function setDateinTextBox(calendarId) {
  var ids = window[calendarId + 'Array'], date = ParseDate(document.getElementById(calendarId).value, 'M/d/yyyy');
  var box = document.getElementById(ids[0]);
  if (!date) return box.onblur();
  box.value = FormatDate(date, document.getElementById(ids[1]).value);
  box.onchange();
}
