using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

/// <summary>
/// Difficulty panel: index 0 is easy, 1 is normal and 2 is hard. It is followed by the control
/// panel.
/// </summary>
public class s_ChooseDifficulty : MonoBehaviour
{
	public s_Alpha sAlpha;									// компонент прозрачности объекта

	public Transform objTr;									// Transform компонент на главном объекте окна
	public SpriteRenderer shadowRend;						// Sprite renderer принимающий тень
	
	[HideInInspector]
	public bool isAnimating = true;							// флаг проигрывания анимации

	public s_CheckBox[] difficultyObjs;
	
	public TextMeshPro titleCaption;
	public TextMeshPro easyCaption;
	public TextMeshPro normalCaption;
	public TextMeshPro hardCaption;
	public TextMeshPro hintCaption;

	public s_Button buttonNext;
	
	//---------------------------------------------------------------UPDATE METHODS

    // --------------------------------------------------------------------------
    void Update ()
    {
	    if (!s_Common.inputIsBlocked && !isAnimating)
        if (s_Message.instance == null)
        {
	        // Нажата клавиша отмены, выходим из меню
	        if (Input.GetButtonDown("Cancel"))
	        {
				Close();
				return;
	        }
	        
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
	    gameObject.SetActive(true);
        
		ExternalInput(false);
        
        // по умолчанию выбрана средняя сложность
        s_Common.instance.currentProfile.difficulty = 1;
        InitializeDifficultyCheckboxes();
        
        s_TextData.AssignText(titleCaption.gameObject, s_TextData.difficulty_title);
        s_TextData.AssignText(easyCaption.gameObject, s_TextData.difficulty_easy);
        s_TextData.AssignText(normalCaption.gameObject, s_TextData.difficulty_normal);
        s_TextData.AssignText(hardCaption.gameObject, s_TextData.difficulty_hard);
        s_TextData.AssignText(hintCaption.gameObject, s_TextData.difficulty_hint);
        
        buttonNext.AssignTextData(s_TextData.difficulty_buttonNext);

		isAnimating = true;
	    StartCoroutine(IOpen());
    }
    
    // --------------------------------------------------------------------------
    // начало закрытия окна - сохранение результатов и анимация закрытия
    public void Close()
    {
        // Saving happens on any close, so Cancel keeps whatever difficulty was last clicked.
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
		
		float animSpeed = 1.5f;
		float t = 0f;
		
		Color shadowCol = shadowRend.color;

		while (t < 1f)
		{
			// Unscaled time keeps the animation running while the game is paused.
			t += Time.unscaledDeltaTime * animSpeed;
			if (t > 1f)
				t = 1f;
			
			float c = curve.Evaluate(t);
			// Grows from 80 percent to full size; for example c = 0.25 gives a scale of 0.85.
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
			float sca = 1f - c*(1f);
			
			sAlpha.Alpha = 1f-c;
			objTr.localScale = new Vector3(sca, sca, 1f);

			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a*(1f-c));
			
			yield return new WaitForEndOfFrame();
		}
		
		// Restores the base shadow alpha, because the next opening multiplies it again.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		if (!s_MainMenu.instance.sChooseControl.gameObject.activeSelf)
			ExternalInput(true);

		isAnimating = false;
		// The panel is deactivated only after outside input is settled; a coroutine on this
		// object cannot go on once it is inactive.
		gameObject.SetActive(false);
		
		// обнуляем фильтр прозрачности, чтобы при следующем открытии окна он пересчитал диапазон исчезновения формы
		sAlpha.initialized = false;
    }

    //---------------------------------------------------------------INPUT SYSTEM
    
	// --------------------------------------------------------------------------
	// отключения возможности ввода извне окна
    void ExternalInput(bool value)
    {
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
	public void InitializeDifficultyCheckboxes()
    {
        SaveData data = s_Common.instance.currentProfile;

        // Exactly three checkboxes are expected; difficultyObjs must hold at least three entries.
        int len = 3;
        for (int i=0; i<len; i++)
    	{
	    	difficultyObjs[i].IsChecked = i == data.difficulty;
    	}
    }
        
  	//---------------------------------------------------------------ЛОГИКА КНОПОК
  	
	// --------------------------------------------------------------------------
	// кнопка дальше
    public void Next()
    {
	    // Close starts its fade while the control panel opens straight away; both are separate
	    // objects, so their animations overlap.
	    Close();
		// The control panel takes over input blocking; this panel's IClose leaves outside input
		// off while it is open.
		s_MainMenu.instance.sChooseControl.Open();
    }

    // --------------------------------------------------------------------------
    // кнопка лёгкого уровня сложности
    public void Easy()
    {
	    SaveData data = s_Common.instance.currentProfile;
	    data.difficulty = 0;
	    InitializeDifficultyCheckboxes();
    }
    
    // --------------------------------------------------------------------------
	// кнопка среднего уровня сложности
    public void Normal()
    {
	    SaveData data = s_Common.instance.currentProfile;
	    data.difficulty = 1;
	    InitializeDifficultyCheckboxes();
    }
    
    // --------------------------------------------------------------------------
	// кнопка сложного уровня сложности
    public void Hard()
    {
	    SaveData data = s_Common.instance.currentProfile;
	    data.difficulty = 2;
	    InitializeDifficultyCheckboxes();
    }
}
