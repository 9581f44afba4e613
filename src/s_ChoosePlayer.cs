/*
 * Runs the profile selection list. Open reloads the profiles from s_ProfileSystem, copies their
 * names into names, shows the first page on the fixed namesText rows, clears the selection, sets
 * up the scroll bar and blocks main-menu input before fading in. Each frame, Update clears the row
 * highlights and handles Cancel or an outside click. It then raycasts under the mouse and forwards
 * the hit either to the scroll bar, only when names do not all fit, or to UpdateCursorOverNames.
 * That method maps the mouse height to a row: one click selects a row, and a second click on the
 * same row loads that profile and closes the panel. minLine is the scroll offset, and
 * chosenProfile is an absolute index into names and into s_ProfileSystem.profiles.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class s_ChoosePlayer : MonoBehaviour
{
	/// <summary>
	/// Assigned in Open rather than on load, so it stays null until the panel is first opened.
	/// </summary>
	public static s_ChoosePlayer instance;
	public s_Alpha sAlpha;									// компонент прозрачности объекта

	public Transform objTr;									// Transform компонент на главном объекте окна
	public SpriteRenderer shadowRend;						// Sprite renderer принимающий тень

	/// <summary>
	/// Index in names of the name shown on the top row; chosenProfile - minLine gives the row of
	/// the selection, and -1 in chosenProfile means nothing is selected.
	/// </summary>
	private int minLine = 0;
	public int chosenProfile = -1;
	
	public TextMeshPro titleCaption;
	public s_Button sBtn_choose;
	public s_Button sBtn_create;
	public s_Button sBtn_delete;
	public s_Button sBtn_close;

	public GameObject lightObj;
	public Transform lightTr;

	public s_VerticalTrackBar sVertTb;
	public s_Button scrollButton;

	/// <summary>
	/// Number of visible rows; the loops index namesText[i] for i &lt; count, so namesText needs at
	/// least this many entries.
	/// </summary>
	public int count = 11;
	public TextMeshPro[] namesText;
	/// <summary>
	/// Used as bounds, not as a position and size: rect.x and rect.width are the min and max x, and
	/// rect.y and rect.height are the min and max y of the names area.
	/// </summary>
	public Rect rect;

	public List<string> names = new List<string>();
	
	private Vector3 mPos;
	
	public Color defaultColor;
	public Color lightedColor;
	public Color chosenColor;
	
	/// <summary>
	/// Height of one row, computed in Open; for example, rect.y = -2, rect.height = 3 and count =
	/// 10 give 0.5.
	/// </summary>
	private float dY;

	[HideInInspector]
	public bool updateInput;
	private bool isAnimating = true;
	
	private void Initialize()
	{
		s_TextData.AssignText(titleCaption.gameObject, s_TextData.choosePlayer_title);
		sBtn_choose.AssignTextData(s_TextData.choosePlayer_buttonChoose);
		sBtn_create.AssignTextData(s_TextData.choosePlayer_buttonCreate);
		sBtn_delete.AssignTextData(s_TextData.choosePlayer_buttonDelete);
		sBtn_close.AssignTextData(s_TextData.choosePlayer_buttonClose);
    }

    // --------------------------------------------------------------------------
    void Update ()
    {
		bool raycastResult = false;
		
    	if (!s_Common.inputIsBlocked && !isAnimating && updateInput)
    	if (s_Message.instance == null)
    	{
    		// Highlights are cleared every frame and set again by the hover pass below, so the
    		// light follows the mouse and disappears when it leaves the list.
    		ResetAllHilightedLines();
        
	        // Нажата клавиша отмены, выходим из меню
	        if (Input.GetButtonDown("Cancel"))
	        {
				Close();
				return;
	        }
        
			// курсор должен пройти через панель и выйти в область за ней (raycast через панель должен быть пустым) 
			// только тогда будет зафиксирован щелчек мыши как нажатие на кнопку "Назад"
			mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The result is negated, so the Fire1 check below closes only when UpdateCursor
			// returns false.
			raycastResult = !s_Button.UpdateCursor(mPos, gameObject);
			if (Input.GetButtonDown("Fire1"))
			if (raycastResult)
			{
	            Close();
	            return;
			}
			
			// A raycast with a zero direction returns every 2D collider under the mouse point.
			RaycastHit2D[] hits = Physics2D.RaycastAll(mPos, Vector2.zero);

			for (int i = 0; i < hits.Length; i++)
			if (hits[i].transform != null)
			{
				Transform tr = hits[i].transform;
				if (tr.CompareTag("Trackbar"))
				{
					// проверка ушли ли имена за пределы списка или все помещаются в окно
					if (names.Count > count)
						hits[i].collider.GetComponent<s_VerticalTrackBar>().UpdateMouse(hits[i].point);
				}
				else if (tr.CompareTag("ChoosePlayer"))
				{
					// The names area collider carries the ChoosePlayer tag, and the hit point is
					// passed on to be mapped to a row.
					tr.GetComponent<s_ChoosePlayer>().UpdateCursorOverNames(hits[i].point);
				}
			}
		}
    }


	//---------------------------------------------------------------OPEN METHODS
	
    // --------------------------------------------------------------------------
    public void Open ()
    {
    	instance = this;
	    Initialize();

	    // The list must be reloaded before GenerateProfilesList, which copies names from
	    // s_ProfileSystem.profiles.
	    s_ProfileSystem.LoadProfilesList();
		GenerateProfilesList();
		
		gameObject.SetActive(true);
		chosenProfile = -1;

		lightObj.SetActive(false);
		gameObject.SetActive(true);
		// With chosenProfile at -1, this disables the choose and delete buttons until a row is
		// clicked.
		UpdateButtons();
		
		ResetAllHilightedLines();
		
		// Re-initialized after the list is rebuilt, because the number of names may have changed.
		sVertTb.Init();
		
		dY = (rect.height - rect.y)/count;
		
		ExternalInput(false);
		
		isAnimating = true;
		updateInput = true;
	    StartCoroutine(IOpen());
    }

    // --------------------------------------------------------------------------
    public void Close()
    {
		// With no profiles, or no current profile, the panel stays open and shows a message
		// instead, so the player cannot leave without a profile.
		if (s_ProfileSystem.profiles.Count > 0 && s_Common.instance.currentProfile != null)
		{
		    StartCoroutine(IClose());
		    
		    isAnimating = true;
		    updateInput = false;
	    }
	    else
			s_Message.Show(TMessageName.NoProfiles);
    }

	//---------------------------------------------------------------MOUSE SYSTEM
	
    // --------------------------------------------------------------------------
	public void UpdateCursorOverNames(Vector3 iHitPoint)
	{
    	// The same gate as in Update is checked again because this method is public.
    	if (!s_Common.inputIsBlocked && !isAnimating && updateInput)
		{
			mPos = iHitPoint;
			if (mPos.x >= rect.x)
			if (mPos.x <= rect.width)
			if (mPos.y >= rect.y)
			if (mPos.y <= rect.height)
			{
				// широкая панель, без учёта вертикального положения 
				// складываем суммарную высоту региона и проверяем попадание указателя мыши в отдельные, равные по высоте промежутки
				for (int i = 0; i < count; i++)
				if (mPos.y >= rect.y + dY*i)
				if (mPos.y < rect.y + dY*(i+1))
				{
					int line = count - 1 - i;
					
					// Rows hidden by UpdatePageLines, when there are fewer names than rows, ignore
					// hover and clicks.
					if (namesText[line].gameObject.activeSelf)
					{
						HilightLine(line, rect.y + dY*(i+0.5f));
					
						if (Input.GetButtonDown("Fire1"))
						{
							// A first click only selects the row; a second click on the already
							// selected row loads that profile and closes the panel.
							if (chosenProfile == minLine + line)
							{
								ChooseCurrent();
								Close();
							}
							else
								chosenProfile = minLine + line;
   							
   							UpdateButtons();
							
							// The loop stops after a click so only one strip handles the press.
							break;
						}
					}
				}
			}
		}
	}
	
    // --------------------------------------------------------------------------
	public void HilightLine(int line, float lightY)
	{
		if (namesText[line].gameObject.activeSelf)
		{
			lightTr.position = new Vector3(lightTr.position.x, namesText[line].transform.position.y, namesText[line].transform.position.z);
			
			lightObj.SetActive(true);
			// The selected row keeps chosenColor, set by ResetAllHilightedLines, instead of taking
			// the hover color.
			if (chosenProfile != minLine + line)
				namesText[line].color = lightedColor;
		}
	}
	
    // --------------------------------------------------------------------------
	public void ResetAllHilightedLines()
	{
		// Skipped while the panel is inactive.
		if (gameObject.activeSelf)
		{
			for (int i = 0; i < count; i++)
			{
				if (namesText[i].gameObject.activeSelf)
				{
					namesText[i].color = defaultColor;
					// Every active row returns to size 12 and defaultColor, and the selected row
					// is then raised to 13 and chosenColor.
					namesText[i].fontSize = 12;
					
					// The light is hidden inside the loop, so this happens only when at least one
					// row is active.
					lightObj.SetActive(false);
					if (chosenProfile == minLine + i)
					{
						namesText[i].fontSize = 13;
						namesText[i].color = chosenColor;
					}
				}
			}
		}
	}
	
    // --------------------------------------------------------------------------
    public void UpdatePageLines(int ind)
    {
		minLine = ind;
		
		int len = namesText.Length;
		for (int i=0; i<len; i++)
		{
			// All rows are hidden first, so rows past the end of the list stay hidden.
			namesText[i].gameObject.SetActive(false);
		}
		
		// Shows min(rows, names) entries, with row i showing names[ind + i]; for example, 15
		// names, 11 rows and ind = 4 show names 4 to 14.
		if (names.Count < len)
			len = names.Count;

		for (int i=0; i<len; i++)
		{
			namesText[i].text = names[ind+i];
			namesText[i].gameObject.SetActive(true);
		}
	}
	
    // --------------------------------------------------------------------------
	public int GetMinLine()
	{
		return minLine;
	}

	//---------------------------------------------------------------ЛОГИКА ФАЙЛОВОЙ СИСТЕМЫ

	// --------------------------------------------------------------------------
	public void GenerateProfilesList()
	{
		// Rebuilt in the same order as profiles, because chosenProfile indexes both lists.
		names.Clear();
		
		int len = s_ProfileSystem.profiles.Count;
			
		for (int i = 0; i < len; i++)
			names.Add(s_ProfileSystem.profiles[i].name);
		
		// Every rebuild returns the view to the first page.
		UpdatePageLines(0);
    }

    // --------------------------------------------------------------------------
    private void UpdateButtons()
    {
	    sBtn_choose.Disabled = chosenProfile == -1;
	    sBtn_delete.Disabled = chosenProfile == -1;
	    
	    // The scroll button is disabled when every name fits in the visible rows.
	    scrollButton.Disabled = names.Count <= count;
    }
    
    // --------------------------------------------------------------------------
    //event triggered Button
	public void ChooseButtonClick()
	{
		ChooseCurrent();
        Close();
	}

	// --------------------------------------------------------------------------
	private void ChooseCurrent()
	{
		// Loads the selected profile as the current one, stores its file name as the last profile,
		// saves that name, and updates the welcome name in the main menu.
		if (chosenProfile >= 0)
		{
			s_Common.instance.currentProfile = s_ProfileSystem.LoadProfileData(chosenProfile);
				
			s_ProfileSystem.lastProfile = s_Common.instance.currentProfile.fileName;
			s_ProfileSystem.SaveLastProfileName();
				
			s_MainMenu.instance.SetWelcomeName(s_Common.instance.currentProfile.playerName);
		}
	}

    // --------------------------------------------------------------------------
    // подтвержденное удаление текущего профиля
	public void DoDeleteCurrent()
	{
	    if (chosenProfile >= 0)
	    {
			// After the file is deleted the list is reloaded and rebuilt, so chosenProfile must be
			// reset before the lists are indexed again.
			s_ProfileSystem.DeleteFile(s_ProfileSystem.profiles[chosenProfile].file);
			s_ProfileSystem.LoadProfilesList();			
			GenerateProfilesList();
			
			// The first remaining profile is selected and loaded at once, so a current profile
			// still exists after the deletion.
			if (s_ProfileSystem.profiles.Count > 0)
			{
				chosenProfile = 0;
				ChooseCurrent();
			}
			else
				chosenProfile = -1;
			
			// Re-initialized because the list became shorter.
			sVertTb.Init();

   			UpdateButtons();
        }
	}
	
    // --------------------------------------------------------------------------
    //event triggered Button
	public void CreateNew()
	{
		if (s_ProfileSystem.CanCreateOneMoreProfile())
		{
		    // Opens the name entry panel only while s_ProfileSystem allows another profile;
		    // otherwise a message explains the limit.
		    s_MainMenu.instance.sEnterName.Open();
		}
		else
			s_Message.Show(TMessageName.ProfilesCount);
	}
	
    // --------------------------------------------------------------------------
    //event triggered Button
	public void DeleteCurrent()
	{
		if (chosenProfile >= 0)
        {
			// Only shows the DeleteProfile message; nothing is removed here.
			s_Message.Show(TMessageName.DeleteProfile);
        }
	}
	
	//---------------------------------------------------------------PANEL OPEN/CLOSE IENUMERATORS

	
	// --------------------------------------------------------------------------
    IEnumerator IOpen ()
    {
	    s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_panel_open);
	    
		// анимируем изменение размера и показ прозрачности
		AnimationCurve curve = s_Common.instance.curves[1];
		
		// Uses scaled time, so the fade takes 1 / 1.2 ≈ 0.83 s at normal speed and does not
		// advance while Time.timeScale is 0.
		float animSpeed = 1.2f;
		float t = 0f;
		
		Color shadowCol = shadowRend.color;

		while (t < 1f)
		{
			t += Time.deltaTime * animSpeed;
			if (t > 1f)
				t = 1f;
			
			float c = curve.Evaluate(t);
			float sca = 0.8f + c*0.2f;
			
			sAlpha.Alpha = c;
			objTr.localScale = new Vector3(sca, sca, 1f);
			
			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a*c);
			
			yield return new WaitForEndOfFrame();
		}

		isAnimating = false;
    }

    // --------------------------------------------------------------------------
    IEnumerator IClose ()
    {
		// анимируем изменение размера и скрытие прозрачности
		AnimationCurve curve = s_Common.instance.curves[1];
		
		float animSpeed = 1.2f;
		float t = 0f;

		Color shadowCol = shadowRend.color;

		while (t < 1f)
		{
			t += Time.deltaTime * animSpeed;
			if (t > 1f)
				t = 1f;
			
			float c = curve.Evaluate(t);
			float sca = 1f - c*(1f);
			
			sAlpha.Alpha = 1f-c;
			objTr.localScale = new Vector3(sca, sca, 1f);

			shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a*(1f-c));
			
			yield return new WaitForEndOfFrame();
		}
		
		// The shadow's full alpha is restored because the next IOpen uses the current color as its
		// base.
		shadowRend.color = new Color(shadowCol.r, shadowCol.g, shadowCol.b, shadowCol.a);
		
		// Main-menu input is turned back on only after the fade-out has finished.
		ExternalInput(true);

		isAnimating = false;
		gameObject.SetActive(false);
    }

    //---------------------------------------------------------------INPUT SYSTEM
    
	// --------------------------------------------------------------------------
	// отключения возможности ввода извне окна
    void ExternalInput(bool value)
    {
	    // Only the main menu's input is switched here.
	    s_MainMenu mainMenu = s_MainMenu.instance;
	    if (mainMenu != null)
		    mainMenu.sInput.doInput = value;
    }
}
