/*
 * Sets the screen resolution and camera size once at startup, shows black side bars for very wide
 * screens and a vertical bar for tall ones, and stores the world positions of the screen edges.
 * Awake fixes the resolution before measuring the corners, so the stored corners match the final
 * camera. The corner positions are static and computed only once per run, while UpdateBlackRects
 * can be called again later, as s_Common.ChangeFullScreenStandalone does through instance.
 */
using UnityEngine;

public class s_Camera : MonoBehaviour 
{
    public static s_Camera instance;
    public GameObject sideRect;//черные боковины(появляются при всех сигналах), для пк
    public GameObject verticalRect;//черные боковины(появляются при вертикальном сигнале), для мобилок

    public static Vector2 topLeft;
    public static Vector2 topRight;
    public static Vector2 bottomLeft;
    public static Vector2 bottomRight;
    public static Vector2 top;
    public static Vector2 bottom;
    public static Vector2 left;
    public static Vector2 right;
    public bool wasChanged;
    static bool cornersAreInitialized;

    public static s_Camera GetInstance()
    {
        if (instance != null) return instance;
        else return FindObjectOfType<s_Camera>();
    }

    void Awake()
    {
        ChangeResolution();
        InitializeCorners();
    }

    public void ChangeResolution()
    { 
        // wasChanged makes this run once per camera object.
        if (!wasChanged)
        {
            if (s_Common.setResolution)
            {
                int w = s_Common.setRes_w;
                int h = s_Common.setRes_h;
                Screen.SetResolution(w, h, true);
            }
            if (s_Common.mobile)
            {
                int w = Screen.width;
                int h = Screen.height;
                // For example, 1080x2340 gives 2340/1080*2.4 = 5.2; wider screens fall to the 4.6
                // minimum. This size can be replaced again by UpdateVerticalCamera in
                // UpdateBlackRects below.
                float k = (float)h / w * 2.4f;
                if (k < 4.6f) k = 4.6f;
                Camera.main.orthographicSize = k;
            }
            else
            {		
			    if(Display.displays.Length > 1){
				    
					// With more than one display, the game is set to the native size of the main
					// display.
					int h = Display.displays[0].systemWidth;
					int v = Display.displays[0].systemHeight;
					Screen.SetResolution( h, v, true );
					Display.displays[0].SetParams(h, v,0,0);
				}
			
				int systemW = Screen.width;
				int systemV = Screen.height;
				
				// Caps the width at 1920 while keeping the aspect ratio: 2560x1440 gives a factor
				// of 0.75 and becomes 1920x1080. Narrower screens keep their size.
				float xFactor = 1920f/systemW;
				
				if(xFactor < 1)
				{
					int w = (int)(systemW * xFactor);
					int h = (int)(systemV * xFactor);
					
					Screen.SetResolution( w, h, true );
				}
				
				// This applies the saved fullscreen choice and then resizes again from
				// Screen.currentResolution.
				s_Common.ChangeFullScreenStandalone(s_ProfileSystem.fullscreen);	
            }
            UpdateBlackRects();
            wasChanged = true;
        }
    }

    private void InitializeCorners()
    {
        // Static flag: corners are measured by the first camera to wake and then reused by later
        // scenes.
        if (!cornersAreInitialized)
        {
            topLeft = F.GetWorldCoordinates(Camera.main, TScreenCorner.TopLeft);
            topRight = F.GetWorldCoordinates(Camera.main, TScreenCorner.TopRight);
            bottomLeft = F.GetWorldCoordinates(Camera.main, TScreenCorner.BottomLeft);
            bottomRight = F.GetWorldCoordinates(Camera.main, TScreenCorner.BottomRight);
            top = F.GetWorldCoordinates(Camera.main, TScreenCorner.Top);
            bottom = F.GetWorldCoordinates(Camera.main, TScreenCorner.Bottom);
            left = F.GetWorldCoordinates(Camera.main, TScreenCorner.Left);
            right = F.GetWorldCoordinates(Camera.main, TScreenCorner.Right);
            cornersAreInitialized = true;
        }
    }

    public void UpdateBlackRects()
    {
        UpdateSideRectValue();
        UpdateVerticalRectValue();
    }

    void UpdateSideRectValue()
    {
        if (sideRect != null)
        {
            int w = Screen.width;
            int h = Screen.height;
            float k = (float)h / w;

            // A height-to-width ratio under 0.56 is wider than 16:9 (0.5625), e.g. 2560x1080 gives
            // 0.42, so the side bars are shown.
            if (k < 0.56f)
            {
                sideRect.SetActive(true);
            }
            else
            {
                sideRect.SetActive(false);
            }
        }
    }

    void UpdateVerticalRectValue()
    {
        if (verticalRect != null)
        {
            int w = Screen.width;
            int h = Screen.height;
            float k = (float)h / w;

            // Above 0.76 the screen is taller than 4:3 (0.75), e.g. 1280x1024 gives 0.8, and the
            // vertical bar plus a larger camera view are used.
            if (k > 0.76f)
            {
                verticalRect.SetActive(true);
                UpdateVerticalCamera(true);
            }
            else
            {
                verticalRect.SetActive(false);
                UpdateVerticalCamera(false);
            }
        }
    }

    void UpdateVerticalCamera(bool portret)
    {
        Camera cam;
        if (portret)
        {
            cam = Camera.main;
            int w = Screen.width;
            int h = Screen.height;
            float k = (float)h / w;
            if (cam.orthographic)
            {
                // Scales the view in step with how far the ratio exceeds 0.75: k = 0.8 gives
                // 5.4*0.8/0.75 = 5.76. At or below the threshold, 5.4 and 60 are restored.
                cam.orthographicSize = 5.4f * k / 0.75f;
            }
            else
            {
                cam.fieldOfView = 60f * k / 0.75f;
            }
        }
        else
        {
            cam = Camera.main;
            if (cam.orthographic)
            {
                cam.orthographicSize = 5.4f;
            }
            else
            {
                cam.fieldOfView = 60f;
            }
        }
    }
}
