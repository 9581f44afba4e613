/*
 * Moves a custom cursor object to the mouse every frame and, when the night or mist light is on,
 * moves their glow objects along with it inside a clamped area. The first call to Initialize, from
 * Start or from s_Common.ChangeCursor, registers the instance and applies the saved cursor
 * setting.
 */
using UnityEngine;

public class s_Cursor : MonoBehaviour 
{
    public static s_Cursor instance;
    public GameObject cursorObj;    //объект - курсор
    public Transform nightCursorTr; //золотеющий вокруг курсора глаз
    public Transform mistCursorTr;  //золотеющий вокруг курсора туман
    bool nightCursor;
    bool mistCursor;
    Vector2 mPos;
    bool initialized;
    private bool visible = true;
    public bool Visible
    {
        get { return visible; }
        // The setter needs cursorObj to be assigned.
        set 
        { 
            visible = value;
            cursorObj.SetActive(value);
        }
    }

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Runs once, so a call from s_Common.ChangeCursor before Start is not repeated.
        if (!initialized)
        {
            instance = this;
            Visible = s_ProfileSystem.cursor;
            initialized = true;
        }
    }

    void Update()
    {
        mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        UpdatePosition(mPos);
    }

    public void UpdatePosition(Vector3 v)
    {
        transform.position = v;
        UpdateNightCursor(v);
    }

    public void SetNightLight(bool value)
    {
        nightCursor = value;
        if (nightCursorTr != null) nightCursorTr.gameObject.SetActive(value);
    }
   
    public void SetMistLight(bool value)
    {
        mistCursor = value;
        if (mistCursorTr != null) mistCursorTr.gameObject.SetActive(value);
    }

    void UpdateNightCursor(Vector3 v)
    {
        if (nightCursor || mistCursor)
        {
            //смещение на >0 . position, чтобы эффект золота не был по средине, а с краю
            Vector3 offSet = new Vector3(0.22f, -0.78f, 0f);
            //смещаем, что бы приблизить курсор к верхней стенке
            float x = 6.5f;
            float y = 6.5f;
            // Keeps the glow within ±6.5 on both axes before adding the offset. For example, a
            // mouse at (8, -3) becomes (6.5, -3) and the glow sits at (6.72, -3.78).
            if (v.x > x) v.x = x;
            else if (v.x < -x) v.x = -x;
            if (v.y > y) v.y = y;
            else if (v.y < -y)
                v.y = -y;
            if (nightCursorTr != null) nightCursorTr.position = v + offSet;
            if (mistCursorTr != null) mistCursorTr.position = v + offSet;
        }
    }
}
