/*
 * Shows a modal message box. Show picks the prefab and localized texts for a message kind,
 * AssignTextTo fills in its text and buttons, and Open starts an unrolling animation and blocks
 * game input. IOpen drives Scroll from 0 to 1 over about a third of a second of unscaled time,
 * moving the top and bottom rollers, growing the paper, fading in the shadow and, when enabled,
 * the text. Cancel and cursor input are handled only after the animation ends. Close, or a button
 * handler that calls it, destroys the box and unblocks input; the other handlers quit or change
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using TMPro;

public class s_Message : MonoBehaviour {

	/// <summary>
	/// Points to the most recently opened message; Open sets it and Close does not reset it.
	/// </summary>
	public static s_Message instance;

	// public
	public TextMeshPro txt;
	public TMessageName messageName;
	public bool unscaled;

	public Transform tr;
	public Transform topTr;
	public Transform bottomTr;
	public SpriteRenderer shadowRend;
	
	public s_MessageScroll paperScroll;

	public s_Button button0;
	public s_Button button1;

	public UnityEvent onEscape;

	// private
	Color startShadowColor;
	/// <summary>
	/// Rate of the opening animation: t grows by unscaled delta time times 3, so opening takes
	/// about 1/3 s whatever Time.timeScale is.
	/// </summary>
	const float speed = 3f;
	/// <summary>
	/// Replaced in AssignTextTo by the message's textScale; when text fades in, Scroll stretches
	/// its y by progress.
	/// </summary>
	Vector2 startScale = new Vector2(0.25f, 0.25f);
	/// <summary>
	/// Copied from txt_Message.height, which loading clamps to 0.1..1; it sets how far the scroll
	/// unrolls and how tall the text box is.
	/// </summary>
	float height;
	
	bool fadeinText = false;
	Color startTxtColor;

	/// <summary>
	/// True from Open until IOpen finishes; Update ignores Cancel and cursor input during that
	/// time.
	/// </summary>
	bool isAnimating;

	#region => show

	/// <summary>
	/// Does nothing when s_Common.instance or its prefab set is null, or when the message kind has
	/// no case here. Yes/No questions get two button texts and the others one Continue button. Each
	/// prefab is created at the origin, and AssignText then shifts it by the message's offSet.
	/// </summary>
	public static void Show(TMessageName iMessageName)
	{
		if (s_Common.instance != null)
		{
			s_CommonPrefabs prefabs = s_Common.instance.sCommonPrefabs;

			if (prefabs != null)
			{
				switch (iMessageName)
				{
					case TMessageName.ExitGame:
					{
						AssignTextTo(
							Instantiate(prefabs.messages.exitGame,
								new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_exit, s_TextData.msg_buttonYes,
									s_TextData.msg_buttonNo);
						break;
					}
					case TMessageName.ExitToMap:
					{
						AssignTextTo(Instantiate(prefabs.messages.exitToMap,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_exittomap, s_TextData.msg_buttonYes,
									s_TextData.msg_buttonNo);
						break;
					}
					case TMessageName.Replay:
					{
						AssignTextTo(Instantiate(prefabs.messages.replay,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_replay, s_TextData.msg_buttonYes,
									s_TextData.msg_buttonNo);
						break;
					}
					case TMessageName.ExitToMenu:
					{
						AssignTextTo(Instantiate(prefabs.messages.exitToMenu,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_exittomenu, s_TextData.msg_buttonYes,
									s_TextData.msg_buttonNo);
						break;
					}
					case TMessageName.ProfilesCount:
					{
						AssignTextTo(Instantiate(prefabs.messages.profilesCount,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_profilescount, s_TextData.msg_buttonContinue);
						break;
					}
					case TMessageName.ProfileName:
					{
						AssignTextTo(Instantiate(prefabs.messages.profileName,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_profilename, s_TextData.msg_buttonContinue);
						break;
					}
					case TMessageName.ProfileEmpty:
					{
						AssignTextTo(Instantiate(prefabs.messages.profileEmpty,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_profileempty, s_TextData.msg_buttonContinue);
						break;
					}
					case TMessageName.NoProfiles:
					{
						AssignTextTo(Instantiate(prefabs.messages.noProfiles,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_noprofiles, s_TextData.msg_buttonContinue);
						break;
					}
					case TMessageName.BadProfile:
					{
						AssignTextTo(Instantiate(prefabs.messages.badProfile,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_badprofile, s_TextData.msg_buttonContinue);
						break;
					}
					case TMessageName.ProfileNotFound:
					{
						AssignTextTo(Instantiate(prefabs.messages.profileNotFound,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_profilenotfound, s_TextData.msg_buttonContinue);
						break;
					}
					case TMessageName.DeleteProfile:
					{
						AssignTextTo(Instantiate(prefabs.messages.deleteProfile,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_ays, s_TextData.msg_buttonYes,
									s_TextData.msg_buttonNo);
						break;
					}
					case TMessageName.RestartDifficulty:
					{
						AssignTextTo(Instantiate(prefabs.messages.restartDifficulty,
							new Vector3(0, 0, 0), Quaternion.identity),
								s_TextData.msg_restartDifficulty, s_TextData.msg_buttonYes,
									s_TextData.msg_buttonNo);
						break;
					}
				}
			}
		}
	}

	#endregion


	#region => AssignTextTo

	/// <summary>
	/// Order matters. AssignText sets the text's scale and content first, so the start scale and
	/// colour captured next are the values the fade grows towards. Open comes last because its
	/// Scroll(0) already uses them. An object without s_Message is ignored.
	/// </summary>
	public static void AssignTextTo(GameObject iMsgObj,
		txt_Message iTxtMsg, txt_Button iBtn0, txt_Button iBtn1)
	{
		s_Message sMsg = iMsgObj.GetComponent<s_Message>();

		if (sMsg != null)
		{
			sMsg.AssignText(iTxtMsg);

			sMsg.AssignButton(sMsg.button0, iBtn0);
			sMsg.AssignButton(sMsg.button1, iBtn1);

			sMsg.startScale = iTxtMsg.textScale;
			sMsg.startTxtColor = sMsg.txt.color;

			sMsg.Open();
		}
	}

	/// <summary>
	/// One-button form: the second button keeps whatever text its prefab has, because AssignButton
	/// skips null data.
	/// </summary>
	public static void AssignTextTo(GameObject iMsgObj,
		txt_Message iTxtMsg, txt_Button iBtn0)
	{
		AssignTextTo(iMsgObj, iTxtMsg, iBtn0, null);
	}

	public static void AssignTextTo(GameObject iMsgObj, txt_Message iTxtMsg)
	{
		AssignTextTo(iMsgObj, iTxtMsg, null, null);
	}

	#endregion


	#region => AssignText

	public void AssignText(txt_Message iTxtMsg)
	{
		height = iTxtMsg.height;

		tr.localScale = new Vector3(
			iTxtMsg.scale.x,
			iTxtMsg.scale.y, 1);

		// The offset is added to the position the object was created at, so for boxes created at
		// the origin by Show it becomes the absolute position.
		tr.position = tr.position + (Vector3)iTxtMsg.offSet;
		
		fadeinText = iTxtMsg.fadeinText;

		AssignTextTarget(txt, iTxtMsg);
	}

	void AssignTextTarget(TextMeshPro targetObj, txt_Message iTxtMsg)
	{
		targetObj.text = iTxtMsg.text;
		targetObj.fontSize = iTxtMsg.fontSize;

		targetObj.enableAutoSizing = iTxtMsg.autoSize;
		// fontSizeMax equals fontSize, so auto sizing can only shrink the text.
		targetObj.fontSizeMax = iTxtMsg.fontSize;

		targetObj.characterSpacing = iTxtMsg.spacing;
		targetObj.lineSpacing = iTxtMsg.leading;

		targetObj.alignment = 
			s_TextData.Aligment(iTxtMsg.alignmentX,
								iTxtMsg.alignmentY);

		targetObj.enableWordWrapping = iTxtMsg.wordWrap;

		targetObj.transform.localScale = iTxtMsg.textScale;
		// Unlike s_TextData.AssignText, the text offset is set outright here, not added.
		targetObj.transform.localPosition = iTxtMsg.textOffSet;
	}

	void AssignButton(s_Button iBtn, txt_Button iTxtData)
	{
		if (iBtn != null && iTxtData != null)
		{
			iBtn.AssignTextData(iTxtData);
		}
	}

	#endregion


	#region => Open

	/// <summary>
	/// The shadow colour is captured before Scroll(0) because Scroll multiplies its alpha by
	/// progress. That first call draws the fully rolled-up state, with shadow alpha 0.
	/// </summary>
	public void Open()
	{
		instance = this;

		startShadowColor = shadowRend.color;

		gameObject.name = "Message";

		Scroll(0);

		isAnimating = true;
		StartCoroutine(IOpen());

		s_Common.inputIsBlocked = true;
	}

	#endregion

	#region => Close

	/// <summary>
	/// Destroy takes effect at the end of the frame, but input is unblocked at once.
	/// </summary>
	public void Close()
	{
		Destroy(gameObject);

		s_Common.inputIsBlocked = false;
	}

	#endregion


	#region => Scroll

	void Scroll(float progress)
	{
		// hh runs from 0.25 at progress 0 to 0.25 + 1.62 × height at 1. With height 0.6 that is
		// 1.222, which puts the rollers at ±3.666 and the paper at 1.222 / 1.87 ≈ 0.653. At height
		// 1, hh is 1.87 and the paper reaches exactly 1, the top of the range s_MessageScroll
		// clamps to.
		float hh = .25f +
			(progress * 1.62f * height);

		topTr.localPosition = new Vector2(0, hh * 3);
		bottomTr.localPosition = new Vector2(0, -hh * 3);

		Color sc = startShadowColor;

		shadowRend.color = new Color(
			sc.r, sc.g, sc.b, sc.a * progress);

		paperScroll.Height = (hh / 1.87f) * 1f;

		// The text box height is fixed at height × 25 (15 for height 0.6) and does not animate.
		txt.rectTransform.SetSizeWithCurrentAnchors(
			 RectTransform.Axis.Vertical,
			 height * 25f);

		// With fading on, the text grows vertically from zero and its alpha rises with progress,
		// both towards the values captured in AssignTextTo.
		if (fadeinText)
		{
			txt.transform.localScale = new Vector2(
				startScale.x, startScale.y * progress);

			Color c = startTxtColor;

			txt.color = new Color(c.r, c.g, c.b, c.a * progress);
		}
		
	}

	#endregion


	#region -------------||  click on buttons  || -------------

	/// <summary>
	/// Application.Quit has no effect inside the editor.
	/// </summary>
	public void ExitGame()
	{
		Application.Quit();
	}

	public void ExitToMap()
	{
		s_Common.Paused = false;
		s_Audio.instance.StopAllSounds(false);
		s_Loading.ChangeScene(s_Common.GetMapSceneName(), true);
	}

	public void ExitToMenu()
	{
		s_Common.Paused = false;
		s_Audio.instance.StopAllSounds(false);
		s_Loading.ChangeScene(s_Common.GetMenuSceneName(), true);
	}

	/// <summary>
	/// Reloads the location scene named by s_Game.loadLocation; the scene change is requested
	/// before the pause flag and sounds are reset.
	/// </summary>
	public void Replay()
	{
		s_Loading.ChangeScene(
			s_Common.GetLocationSceneName(s_Game.loadLocation), true);

		s_Common.Paused = false;
		s_Audio.instance.StopAllSounds(false);
	}

	/// <summary>
	/// Deletes through the profile chooser only when one exists, then closes in either case.
	/// </summary>
	public void DeleteProfile()
	{
		if (s_ChoosePlayer.instance != null)
			s_ChoosePlayer.instance.DoDeleteCurrent();

		Close();
	}

	public void BadProfile()
	{
		Close();
	}

	#endregion


	/// <summary>
	/// Runs only once opening has finished. Cancel closes the box; otherwise the mouse position, in
	/// world space, is passed to s_Button.UpdateCursor together with this message's object.
	/// </summary>
	void Update()
	{
		if (!isAnimating)
		{
			if (Input.GetButtonDown("Cancel"))
			{
				Close();
			}
			else
			{
				s_Button.UpdateCursor(
					Camera.main.ScreenToWorldPoint(
						Input.mousePosition), gameObject);
			}
		}
	}

	IEnumerator IOpen()
	{
		if (s_Audio.instance != null)
		{
			s_Audio.instance.PlaySfx(
				s_Audio.instance.sfx.sfx_message_open);
		}

		float t = 0;
		
		while (t < 1)
		{
			// Clamped to 1 so that the last step lands exactly on the open state and the loop
			// ends.
			t += Time.unscaledDeltaTime * speed;
			t = t > 1 ? 1 : t;

			// SmoothStep eases the motion in and out: t = 0.5 gives 0.5, and t = 0.25 gives about
			// 0.156.
			float i = Mathf.SmoothStep(0, 1, t);
			Scroll(i);

			yield return new WaitForEndOfFrame();
		}

		// fix outlines of buttons
		Physics2D.simulationMode = SimulationMode2D.Script; 
		Physics2D.Simulate(Time.fixedDeltaTime);
		// The mode is set back to FixedUpdate after the single manual step, whatever it was
		// before.
		Physics2D.simulationMode = SimulationMode2D.FixedUpdate;

		isAnimating = false;
	}
}
