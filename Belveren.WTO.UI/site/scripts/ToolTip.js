// ToolTip (ToolTip.cs, a RealEstate): shown when the pointer rests on one of its elements (ids separated by commas,
// looked up with the naming container's prefix first), hidden when it leaves.
function ToolTip_RegisterInstance(input, elementIds, prefix, delay) {
  var ids = elementIds.split(','), timer = null;
  for (var i = 0; i < ids.length; i++) {
    var element = document.getElementById(prefix + ids[i]) || document.getElementById(ids[i]);
    if (!element) continue;
    element.addEventListener('mouseover', function () { timer = setTimeout(input.Show, delay); });
    element.addEventListener('mouseout', function () { clearTimeout(timer); input.Hide(); });
  }
}
