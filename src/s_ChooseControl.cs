/*
 * Runs a pop-up panel where the player picks one of two control schemes, kept in
 * s_ProfileSystem.altControl and mirrored by two checkboxes. Open activates the panel, turns off
 * input for the map, main menu and pause screen, fills the checkboxes and captions, then starts
 * the fade-in coroutine. Update reacts to Cancel, or to a click that UpdateCursor does not report
 * on this panel, only when the panel is not animating, input is not blocked and no s_Message is
 * shown. Close saves common and profile data, then fades out, restores outside input and
 * deactivates the panel. Play saves and loads the map scene without closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class s_ChooseControl : MonoBehaviour
{
	public s_Alpha sAlpha;									// компонент прозрачности объекта

	public Transform objTr;									// Transform компонент на главном объекте окна
	public SpriteRenderer shadowRend;						// Sprite renderer принимающий тень
	
	/// <summary>
	/// Starts true so Update ignores input until IOpen finishes; Open and Close set it again, and
	/// each coroutine clears it at its end.
	/// </summary>
	[HideInInspector]
	public bool isAnimating = true;							// флаг проигрывания анимации

	/// <summary>
	/// Index 0 is checked when altControl is true, which Classic sets, and index 1 when it is
	/// false, which Modern sets.
	/// </summary>
	public s_CheckBox[] controlObjs;
	
	public TextMeshPro titleCaption;
	public TextMeshPro classicCaption;
	public TextMeshPro modernCaption;
	public TextMeshPro hintCaption;

	public s_Button buttonPlay;
	
	//---------------------------------------------------------------UPDATE METHODS

    // --------------------------------------------------------------------------
    void Update ()
    {
	    // All input is skipped while input is blocked globally, while a fade runs, or while an
	    // s_Message window exists.
	    if (!s_Common.inputIsBlocked && !isAnimating)
        if (s_Message.instance == null)
        {
	        // Нажата клавиша отмены, выходим из меню
	        if (Input.GetButtonDown("Cancel"))
	        {
				Close();
				return;
	        }
	        
	        // Gets the world-space mouse point and this panel, and its result is negated, so the
	        // later Fire1 check closes only when UpdateCursor returns false.
	        bool raycastResult_UI = !s_Button.UpdateCursor(Camera.main.ScreenToWorldPoint(Input.mousePosition), gameObject);
	        
	        if (Input.GetButtonDown("Fire1"))
			if (raycastResult_UI)
	        {
				// щелчок мыши в за пределами панели - выходим из меню
				Close();
				return;
	        }
        }
	}


	//---------------------------------------------------------------OPEN METHODS
	
    // --------------------------------------------------------------------------
    public void Open ()
    {
	    // Activated first because a coroutine can only be started on an active GameObject.
	    gameObject.SetActive(true);
        
		// Stops the map, main menu and pause screen from reading input while this panel is up;
		// IClose turns them back on.
		ExternalInput(false);
        
        // отображение элементов с учётом сохранённой настройки управления
        InitializeControlsCheckboxes();
        
        s_TextData.AssignText(titleCaption.gameObject, s_TextData.control_title);
        s_TextData.AssignText(classicCaption.gameObject, s_TextData.control_classic);
        s_TextData.AssignText(modernCaption.gameObject, s_TextData.control_modern);
        s_TextData.AssignText(hintCaption.gameObject, s_TextData.control_hint);
        
        buttonPlay.AssignTextData(s_TextData.control_buttonPlay);

		// Set before the coroutine starts so Update skips input from the very first frame.
		isAnimating = true;
	    StartCoroutine(IOpen());
    }
    
    // --------------------------------------------------------------------------
    // начало закрытия окна - сохранение результатов и анимация закрытия
    public void Close()
    {
        // The saves run as soon as closing starts, before the fade-out, so a choice made with
        // Classic or Modern is stored even though the panel is still animating.
        s_ProfileSystem.SaveCommonData();
        s_ProfileSystem.SaveCurrentProfile();

		isAnimating = true;
        StartCoroutine(IClose());
    }
    
    // --------------------------------------------------------------------------
    IEnumerator IOpen ()
    {
	    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
	    
		// анимируем изменение размера и показ прозрачности
		AnimationCurve curve = s_Common.instance.curves[1];
		
		// Uses unscaled time, so the fade takes 1 / 1.5 ≈ 0.67 s and still runs when
		// Time.timeScale is 0.
		float animSpeed = 1.5f;
		float t = 0f;
		
		// The starting shadow color is kept so each frame scales its original alpha by c, not the
		// value from the previous frame.
		Color shadowCol = shadowRend.color;

		while (t < 1f)
		{
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1f)
				t = 1f;
			
			float c = curve.Evaluate(t);
			// The scale grows from 0.8 toward 1.0 as the curve value rises; for example, c = 0.5
			// gives 0.8 + 0.1 = 0.9.
			float sca = 0.8f + c*0.2f;
			
			sAlpha.Alpha = c;
			objTr.localScale = new Vector3(sca, sca, 1f);
			
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a*c);
			
			yield return new WaitForEndOfFrame();
		}
		
		isAnimating = false;

		// чтобы рейкасты нашли расположение объектов после изменения положения и скейла
		Physics2D.SyncTransforms();
    }

    // --------------------------------------------------------------------------
    IEnumerator IClose ()
    {
		// анимируем изменение размера и скрытие прозрачности
		AnimationCurve curve = s_Common.instance.curves[1];
		
		float animSpeed = 1.5f;
		float t = 0f;

		Color shadowCol = shadowRend.color;

		while (t < 1f)
		{
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1f)
				t = 1f;
			
			float c = curve.Evaluate(t);
			// The scale shrinks as 1 - c; for example, c = 0.25 leaves the panel at 0.75.
			float sca = 1f - c*(1f);
			
			sAlpha.Alpha = 1f-c;
			objTr.localScale = new Vector3(sca, sca, 1f);

			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a*(1f-c));
			
			yield return new WaitForEndOfFrame();
		}
		
		// The shadow's full alpha is restored because IOpen reads the current color as its base;
		// without this, the next open would start from an alpha near zero.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		ExternalInput(true);

		isAnimating = false;
		gameObject.SetActive(false);
		
		// обнуляем фильтр прозрачности, чтобы при следующем открытии окна он пересчитал диапазон исчезновения формы
		sAlpha.initialized = false;
    }

    //---------------------------------------------------------------INPUT SYSTEM
    
	// --------------------------------------------------------------------------
	// отключения возможности ввода извне окна
    void ExternalInput(bool value)
    {
		// Each singleton is checked for null because a scene may not contain all three.
		s_Map map = s_Map.instance;
	    if (map != null)
		    map.updateInput = value;
	    
	    s_MainMenu mainMenu = s_MainMenu.instance;
	    if (mainMenu != null)
		    mainMenu.sInput.doInput = value;
	    
	    s_Pause pause = s_Pause.instance;
	    if (pause != null)
		    pause.updateInput = value;
    }
    
   	//---------------------------------------------------------------ЛОГИКА ВЫБОРА
   	
	// --------------------------------------------------------------------------
	public void InitializeControlsCheckboxes()
    {
	    // The two boxes are always set opposite each other, so exactly one is checked.
	    controlObjs[0].IsChecked = s_ProfileSystem.altControl;
	    controlObjs[1].IsChecked = !s_ProfileSystem.altControl;
    }
  	//---------------------------------------------------------------ЛОГИКА КНОПОК
  	
	// --------------------------------------------------------------------------
	// кнопка пуск
    public void Play()
    {
	    // Play saves directly instead of calling Close, because the scene change follows at once.
	    s_Common.instance.currentProfile.difficultyWasChosen = true;
        s_ProfileSystem.SaveCommonData();
        s_ProfileSystem.SaveCurrentProfile();

        // в этом месте загружается первая карта выбранного эпизода
        s_Loading.ChangeScene(s_Common.GetMapSceneName(), true);
    }

    // --------------------------------------------------------------------------
    // кнопка классического управления
    public void Classic()
    {
	    // Only the in-memory flag and the checkboxes change here; the value is written by the
	    // saves in Close or Play.
	    s_ProfileSystem.altControl = true;
	    InitializeControlsCheckboxes();
    }
    
    // --------------------------------------------------------------------------
	// кнопка современного управления
    public void Modern()
    {
	    s_ProfileSystem.altControl = false;
	    InitializeControlsCheckboxes();
    }
}
