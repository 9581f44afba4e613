/*
 * Scrolls a Transform vertically by mouse drag. The pointer counts only while its world x lies
 * between leftLimit and rightLimit. A press stores the pointer as an anchor and the current scroll
 * as previousScroll. While the button is held, scrollDelta is the pointer's y offset from that
 * anchor. Every frame, scroll eases toward previousScroll + scrollDelta, is clamped to
 * bottomLimit..topLimit, and is written to the object's local y and to the optional track bar.
 */
using UnityEngine;

public class s_ScrollPanel : MonoBehaviour
{
 public float topLimit = 10f;
 public float bottomLimit;

 public float leftLimit = -4.2f;
 public float rightLimit = 4.2f;


 public Transform scrollObject;
 public s_VerticalTrackBar vertTrackBar;

 private bool mousePressed;
 private Vector3 dragSavedCoords;

 [SerializeField]
 private float scroll;
 private float previousScroll;
 private float scrollSpeed;
 private float scrollDelta;

 float clickScrollSave;

 private bool blockStartScrollAnim;

 private void OnEnable()
 {
  ResetScroll();
  scroll = bottomLimit;
  // previousScroll must match scroll here, because with scrollDelta reset the easing target equals
  // the current value and the panel stays at the bottom.
  previousScroll = scroll;
  SetScrollTr(scroll);

 }

 private void Update()
 {
   // While either s_Common flag is set, no input is read and no easing runs, so the panel freezes
   // where it is.
   if(s_Common.inputIsBlocked || s_Common.isTutorialNow)
    return;
    UpdateDragScroll_Input();
 }

 private void UpdateDragScroll_Input()
 {
  Vector2 disp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  if(disp.x >= leftLimit && disp.x <= rightLimit)
  {
   if(Input.GetButtonDown("Fire1"))
   {
    scrollSpeed = 0.2f;
    previousScroll = scroll;
    dragSavedCoords = disp;
    mousePressed = true;
   }
   if(Input.GetButtonUp("Fire1"))
   {
    mousePressed = false;
   }
   if(Input.GetMouseButton(0))
   {
    scrollDelta = disp.y - dragSavedCoords.y;
   }
  }
  UpdateDragScroll_Idle();
 }

 private void UpdateDragScroll_Idle()
 {
  if(!mousePressed)
  {

    // Each step covers a tenth of the remaining distance. Example: scroll 0 and target 5 give a
    // step of 0.5, then 0.45, so the motion slows as it nears the target and depends on frame
    // rate.
    scrollSpeed = Mathf.Abs(scroll - (previousScroll + scrollDelta)) * 0.1f;
    if(scrollSpeed<0f)
     scrollSpeed = 0f;
    scroll = Mathf.MoveTowards(scroll,previousScroll + scrollDelta,scrollSpeed);

  }
  else
  {
   scrollSpeed = Mathf.Abs(scroll - (previousScroll + scrollDelta)) * 0.1f;
   if(scrollSpeed<0f)
    scrollSpeed = 0f;
   scroll = Mathf.MoveTowards(scroll,previousScroll + scrollDelta,scrollSpeed);
  }

  if(scroll > topLimit)
  {
   // Past a limit, the unclamped value becomes previousScroll and the anchor moves to the current
   // pointer, so the next held-frame delta is measured from here.
   previousScroll = scroll;
   scroll = topLimit;
   dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  }
  else if(scroll < bottomLimit)
  {
   previousScroll = scroll;
   scroll = bottomLimit;
   dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  }
  SetScrollTr(scroll);

 }


 private void SetScrollTr(float iScroll)
 {
  var pos = scrollObject.transform.localPosition;
  scrollObject.transform.localPosition = new Vector3(pos.x,iScroll,pos.z);

  if(vertTrackBar != null)
  {
   // The track bar receives scroll as a fraction of topLimit. Example: topLimit 10 and scroll 5
   // give 0.5.
   float val = iScroll / topLimit;
   vertTrackBar.SetDragTr(val);
  }
 }

 public void SetScrollExternal(float value)
 {
  scroll = value;
  previousScroll = scroll;
  // Clearing the drag state keeps a leftover scrollDelta from pulling the panel away from the
  // value just set.
  ResetScroll();
  SetScrollTr(scroll);
 }

 private void ResetScroll()
 {
  mousePressed = false;
  dragSavedCoords = Camera.main.ScreenToWorldPoint(Input.mousePosition);
  scrollSpeed = 0f;
  scrollDelta = 0f;
 }



}
