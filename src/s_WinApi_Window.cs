/*
 * Positions the desktop window through user32: FindWindow looks the window up by title, chosen by
 * s_Common.CE, and SetWindowPos moves it and, if sizes are given, resizes it. CenteringWindow
 * computes the top-left offset that centres the game area on the current screen resolution.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class s_WinApi_Window : MonoBehaviour
{
   [DllImport("user32.dll")]
  public static extern System.IntPtr FindWindow(System.String className, System.String windowName);
  [DllImport("user32.dll")] static extern bool SetWindowPos(System.IntPtr hwnd,int hWndInsertAfter,int x, int Y, int cx,int cy,int wFlags);

   public static void SetPosition(int x,int y,int resX = 0,int resY = 0)
   {

     if(s_Common.CE)
     {
      System.IntPtr wndPr = FindWindow(null,s_Const.appWindowName_ce);
      // Insert-after 0 is HWND_TOP. When either size is 0 the flag passed is SWP_NOSIZE (1), which
      // keeps the current size and only moves the window.
      SetWindowPos(wndPr,0,x,y,resX,resY,resX*resY == 0 ? 1 : 0);
     }else
     {
      System.IntPtr wndPr = FindWindow(null,s_Const.appWindowName_se);
      SetWindowPos(wndPr,0,x,y,resX,resY,resX*resY == 0 ? 1 : 0);
     }

   }

   public static void CenteringWindow()
   {

    int screenWidth = Screen.currentResolution.width;
    int screenHeight = Screen.currentResolution.height;

    int gameWidth = Screen.width;
    int gameHeight = Screen.height;

    // Integer halves of the spare space. Example: 1920x1080 screen and 1280x720 game give 320,180.
    // Abs turns a negative difference into a positive offset.
    int offsetX = Mathf.Abs((screenWidth-gameWidth) / 2);
    int offsetY = Mathf.Abs((screenHeight-gameHeight) / 2);

    SetPosition(offsetX,offsetY);

   }






}
