// RealEstate (RealEstate.cs): a hidden input holding whether the control is shown ('1' or '0', posted back) and the
// div beside it (the input's id + 'Div') holding its content, placed by the modes that the control's script sets.
var REALESTATE_LOCATION_ABSOLUTE = 0, REALESTATE_LOCATION_RELATIVETOELEMENT = 1,
  REALESTATE_LOCATION_RELATIVETOWINDOW = 2, REALESTATE_LOCATION_RELATIVETOCURSOR = 3;
var REALESTATE_SIZE_AUTOMATIC = 0, REALESTATE_SIZE_ABSOLUTE = 1, REALESTATE_SIZE_RELATIVE = 2;
var REALESTATE_RELATIVEX_LEFT = 0, REALESTATE_RELATIVEX_CENTER = 1, REALESTATE_RELATIVEX_RIGHT = 2;
var REALESTATE_RELATIVEY_TOP = 0, REALESTATE_RELATIVEY_MIDDLE = 1, REALESTATE_RELATIVEY_BOTTOM = 2;
var REALESTATE_SCROLL_NORMAL = 0, REALESTATE_SCROLL_ABSOLUTE = 1, REALESTATE_SCROLL_STAY = 2;
var REALESTATE_CORRECTION_DEFAULT = 0, REALESTATE_CORRECTION_NOCORRECTION = 1, REALESTATE_CORRECTION_ONSCREEN = 2;
var REALESTATE_TRANSITION_NONE = 0, REALESTATE_TRANSITION_FADE = 1, REALESTATE_TRANSITION_WIPEUP = 2,
  REALESTATE_TRANSITION_WIPEDOWN = 3, REALESTATE_TRANSITION_WIPELEFT = 4, REALESTATE_TRANSITION_WIPERIGHT = 5,
  REALESTATE_TRANSITION_BOX = 6, REALESTATE_TRANSITION_CIRCLE = 7, REALESTATE_TRANSITION_SPLITVERTICAL = 8,
  REALESTATE_TRANSITION_SPLITHORIZONTAL = 9;

// Where the pointer was last, for the cursor relative location.
var RealEstate_MouseX = 0, RealEstate_MouseY = 0;
document.addEventListener('mousemove', function (e) { RealEstate_MouseX = e.pageX; RealEstate_MouseY = e.pageY; });

// Show and Hide on the input (RealEstate.JavascriptShow, JavascriptHide); SetRelativeElementId on the div.
function RealEstate_InitializeMembers(input) {
  var div = document.getElementById(input.id + 'Div');
  div.SetRelativeElementId = function (id) { div.relativeElementId = id; };
  input.Show = function () { RealEstate_ShowWithTransition(div, div.transitionShow, div.transitionShowDuration); };
  input.Hide = function () {
    div.style.visibility = 'hidden';
    input.value = '0';
  };
}

// Shows the div beside the pointer (cursor relative location) or at its offsets; its transitions are shown as none.
function RealEstate_ShowWithTransition(div, transition, duration) {
  var cursor = REALESTATE_LOCATION_RELATIVETOCURSOR;
  div.style.left = div.offsetX + (div.locationModeX == cursor ? RealEstate_MouseX : 0) + 'px';
  div.style.top = div.offsetY + (div.locationModeY == cursor ? RealEstate_MouseY : 0) + 'px';
  div.style.visibility = 'visible';
  document.getElementById(div.id.slice(0, -3)).value = '1';
}
