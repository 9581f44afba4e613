/*
 * Holds every localized UI string and its layout settings in static fields, filled from two XML
 * documents. One document holds the texts as attributes; the other holds per-element layout
 * parameters, matched by element name. LoadTexts runs once: it reads the built-in resource pair
 * for the chosen language and then, when enabled, an external pair that overwrites whatever it
 * defines. LoadTextsFrom sends each top-level section to typed Load overloads, and the dialog and
 * tutorial loaders collect numbered elements until one is missing. The AssignText methods and
 * Aligment then copy a loaded entry onto TextMeshPro components.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using UnityEngine.TextCore;

using TMPro;

/// <summary>
/// Text settings shared by all entries. alignmentX and alignmentY take 0, 1 or 2 and are turned
/// into a TextMeshPro alignment by s_TextData.Aligment.
/// </summary>
[Serializable]
public class txt_Text // text parameters
{
	/// <summary>
	/// The empty text and the defaults below match the fallbacks the Load methods use when a
	/// parameter attribute is missing.
	/// </summary>
	public string text = "";

	public float fontSize = 12;
	public bool autoSize = false;

	public float spacing = 0;
	public float leading = 0;

	public int alignmentX = 1; // center
	public int alignmentY = 1; // middle

	public Vector2 textOffSet;
	/// <summary>
	/// textScale has no initializer, so it stays at zero until loading or copying sets it; the Load
	/// fallback is (1, 1, 1).
	/// </summary>
	public Vector3 textScale;

	public bool wordWrap = true;
}

/// <summary>
/// Button text. Load reads template with 250 as its fallback, and reads buttonScale from a child
/// element.
/// </summary>
[Serializable]
public class txt_Button : txt_Text // text button
{
	public int template = 250;
	public Vector3 buttonScale = new Vector3(1, 1, 1);
}

/// <summary>
/// Message box text. s_Message.AssignText uses offSet to move the box and scale to size it. height
/// is clamped to 0.1..1 when loaded, and its .6 default differs from Load's 0.5 fallback.
/// </summary>
[Serializable]
public class txt_Message : txt_Text // message
{
	public float height = .6f;
	public Vector2 offSet = new Vector2(1f, 1f);
	public Vector3 scale = new Vector3(1, 1, 1);

	public bool fadeinText = false;
}

/// <summary>
/// Tutorial elements and dialog elements share the same layout fields, each with a template number
/// that defaults to 2.
/// </summary>
[Serializable]
public class txt_Tutorial : txt_Text // tutorial
{
	public int template = 2;
	public Vector2 offSet = new Vector2(1f, 1f);
	public Vector3 scale = new Vector3(1, 1, 1);
}

[Serializable]
public class txt_DialogElement : txt_Text // dialog element
{
	public int template = 2;
	public Vector2 offSet = new Vector2(1f, 1f);
	public Vector3 scale = new Vector3(1, 1, 1);
}

/// <summary>
/// A named sequence of dialog elements loaded from dialog_0, dialog_1 and so on; Count is 0 while
/// elements is null.
/// </summary>
[Serializable]
public class TDialog
{
	public string name;
	public List<txt_DialogElement> elements;

	public int Count
	{
		get 
		{
			if (elements != null) return elements.Count;
			return 0;
		}
	}
}

/// <summary>
/// Same as TDialog, for tutorial elements numbered tutorial_0, tutorial_1 and so on.
/// </summary>
[Serializable]
public class TTutorial
{
	public string name;
	public List<txt_Tutorial> elements;

	public int Count
	{
		get 
		{
			if (elements != null) return elements.Count;
			return 0;
		}
	}
}

/// <summary>
/// One credit block: a title plus the values of all its other attributes, in document order.
/// </summary>
[Serializable]
public class txt_Credit // credit parameters
{
	public string title = "";
	public List<string> names;
}

public class s_TextData : MonoBehaviour
{
	/// <summary>
	/// Set after the first full load so that later LoadTexts calls do nothing; LoadTextsFrom and
	/// LoadFromExternalFile do not check it.
	/// </summary>
	public static bool textWereLoaded = false;

	// Common...
	public static txt_Text txt_Text_Empty = new txt_Text() {
		text = "",
		autoSize = false,
		fontSize = 12f,
		spacing = 0f,
		leading = 0f,
		alignmentX = 1,
		alignmentY = 1,
		wordWrap = true,
		textOffSet = new Vector2(0f, 0f),
		textScale = new Vector3(1f, 1f, 1f)
	};
	/// <summary>
	/// Read from attributes of the Words section; a missing attribute gives an empty string.
	/// </summary>
	public static string player;
	public static string loading;
	public static string version; 

	// Main Menu...
	public static txt_Text mm_welcomeMessage_0 = new txt_Text();
	public static txt_Text mm_welcomeMessage_1 = new txt_Text();
	public static txt_Button mm_buttonPlay = new txt_Button();
	public static txt_Button mm_buttonOptions = new txt_Button();
	public static txt_Button mm_buttonAwards = new txt_Button();
	public static txt_Button mm_buttonCredits = new txt_Button();
	public static txt_Button mm_buttonExit = new txt_Button();
	// ChoosPlayer
	public static txt_Text choosePlayer_title = new txt_Text();
	public static txt_Button choosePlayer_buttonChoose = new txt_Button();
	public static txt_Button choosePlayer_buttonCreate = new txt_Button();
	public static txt_Button choosePlayer_buttonDelete = new txt_Button();
	public static txt_Button choosePlayer_buttonClose = new txt_Button();
	// EnterName
	public static txt_Text enterName_title = new txt_Text();
	public static txt_Button enterName_buttonOk = new txt_Button();
	public static txt_Button enterName_buttonCancel = new txt_Button();
	// Difficulty
	public static txt_Text difficulty_title = new txt_Text();
	public static txt_Text difficulty_easy = new txt_Text();
	public static txt_Text difficulty_normal = new txt_Text();
	public static txt_Text difficulty_hard = new txt_Text();
	public static txt_Text difficulty_hint = new txt_Text();
	public static txt_Button difficulty_buttonNext = new txt_Button();
	// Control
	public static txt_Text control_title = new txt_Text();
	public static txt_Text control_classic = new txt_Text();
	public static txt_Text control_modern = new txt_Text();
	public static txt_Text control_hint = new txt_Text();
	public static txt_Button control_buttonPlay = new txt_Button();

	// Map...
	public static txt_Button map_buttonOptions = new txt_Button();
	public static txt_Button map_buttonPlay = new txt_Button();
	public static txt_Button map_buttonExit = new txt_Button();

	// Options...
	public static txt_Text options_music = new txt_Text();
	public static txt_Text options_sfx = new txt_Text();
	public static txt_Text options_cursor = new txt_Text();
	public static txt_Text options_control = new txt_Text();
	public static txt_Text options_fullscreen = new txt_Text();
	public static txt_Text options_difficulty = new txt_Text();
	public static txt_Text options_easy = new txt_Text();
	public static txt_Text options_normal = new txt_Text();
	public static txt_Text options_hard = new txt_Text();
	public static txt_Button options_buttonApply = new txt_Button();

	// IGM...
	public static txt_Button igm_buttonContinue = new txt_Button();
	public static txt_Button igm_buttonReplay = new txt_Button();
	public static txt_Button igm_buttonOptions = new txt_Button();
	public static txt_Button igm_buttonMap = new txt_Button();
	public static txt_Button igm_buttonExit = new txt_Button();

	// Results...
	public static txt_Text results_level = new txt_Text();
	public static txt_Text results_complete = new txt_Text();
	public static txt_Text results_fail = new txt_Text();
	public static txt_Text results_enemiesKilled = new txt_Text();
	public static txt_Button results_buttonNext = new txt_Button();
	public static txt_Button results_buttonFinal = new txt_Button();
	public static txt_Button results_buttonReplay = new txt_Button();
	public static txt_Button results_buttonMap = new txt_Button();

	// Tasks...
	public static txt_Text tasks_level = new txt_Text();
	public static txt_Text task_killEnemies = new txt_Text();
	public static txt_Text task_disarmEnemies = new txt_Text();
	public static txt_Text task_destroyBoxes = new txt_Text();
	public static txt_Text task_defeatBoss = new txt_Text();
	public static txt_Text task_completeTutorial = new txt_Text();
	public static txt_Text task_destroyDishes = new txt_Text();
	public static txt_Text task_killActinies = new txt_Text();
	public static txt_Text task_destroyBurningGround = new txt_Text();
	public static txt_Text task_destroyBoilers = new txt_Text();
	public static txt_Text task_killFirecrabs = new txt_Text();
	public static txt_Text task_killRobots = new txt_Text();
	public static txt_Text task_destroyMutationGround = new txt_Text();
	public static txt_Text task_killTentacles = new txt_Text();
	public static txt_Text task_destroyIceGround = new txt_Text();
	public static txt_Text task_teleports = new txt_Text();

	/// <summary>
	/// Each array holds three names, read from attributes loc_N_enemies_0 to loc_N_enemies_2 of
	/// section Location_N; the array length sets how many are read.
	/// </summary>
	public static string[] loc_0_enemies = new string[3];
	public static string[] loc_1_enemies = new string[3];
	public static string[] loc_2_enemies = new string[3];
	public static string[] loc_3_enemies = new string[3];
	public static string[] loc_4_enemies = new string[3];

	// Dialogs...
	public static List<TDialog> dialogs = new List<TDialog>();

	/// <summary>
	/// Linear, case-sensitive ordinal search. Returns the index of the first dialog with that name,
	/// or -1 if there is none, so a duplicate name hides the later entry.
	/// </summary>
	public static int GetDialogByName(string iName) {
		int count = dialogs.Count;
		for (int i = 0; i < count; i++) {
			if (string.Equals(dialogs[i].name, iName)) {
				return i;
			}
		}

		return (-1);
	}

	// Tutorial...
	public static List<TTutorial> tutorials = new List<TTutorial>();

	/// <summary>
	/// Returns the elements list itself, or null when no tutorial has that name. LoadTutorials
	/// builds new lists, so a caller sees a reload only if it looks the tutorial up again.
	/// </summary>
	public static List<txt_Tutorial> GetTutorialByName(string iName) {
		int count = tutorials.Count;
		for (int i = 0; i < count; i++) {
			if (string.Equals(tutorials[i].name, iName)) {
				return tutorials[i].elements;
			}
		}

		return null;
	}

	// Messages...
	public static txt_Message msg_ays = new txt_Message();
	public static txt_Message msg_exit = new txt_Message();
	public static txt_Message msg_exittomap = new txt_Message();
	public static txt_Message msg_replay = new txt_Message();
	public static txt_Message msg_exittomenu = new txt_Message();
	public static txt_Message msg_profilescount = new txt_Message();
	public static txt_Message msg_profilename = new txt_Message();
	public static txt_Message msg_profileempty = new txt_Message();
	public static txt_Message msg_noprofiles = new txt_Message();
	public static txt_Message msg_badprofile = new txt_Message();
	public static txt_Message msg_profilenotfound = new txt_Message();
	public static txt_Button msg_buttonContinue = new txt_Button();
	public static txt_Button msg_buttonYes = new txt_Button();
	public static txt_Button msg_buttonNo = new txt_Button();
	public static txt_Button msg_buttonOk = new txt_Button();
	public static txt_Button msg_buttonCancel = new txt_Button();
	public static txt_Message msg_restartDifficulty = new txt_Message();

	// Awards...
	public static txt_Text[] awardsNames = new txt_Text[10];
	public static txt_Text[] awardsDescriptions = new txt_Text[10];
	public static txt_Button awards_buttonBack = new txt_Button();

	// Credits...
	public static txt_Button credits_buttonClose = new txt_Button();
	/// <summary>
	/// Null until a Credits section is loaded; each load replaces the list.
	/// </summary>
	public static List<txt_Credit> credits;

	/// <summary>
	/// iY picks the row (0 top, 1 middle, 2 bottom) and iX the column (0 left, 1 centre, 2 right);
	/// for example, iX 2 with iY 0 gives TopRight. A value outside 0..2 on either axis leaves the
	/// enum's default value.
	/// </summary>
	public static TMPro.TextAlignmentOptions Aligment(int iX, int iY) {
		TMPro.TextAlignmentOptions result = default(TMPro.TextAlignmentOptions);

		switch (iY) {
			// Top...
			case 0 :
				switch (iX) {
					case 0 :
						result = TMPro.TextAlignmentOptions.TopLeft;
						break;

					case 1 :
						result = TMPro.TextAlignmentOptions.Top;
						break;

					case 2 :
						result = TMPro.TextAlignmentOptions.TopRight;
						break;
				} // switch iX
				break;

			// Middle...
			case 1 :
				switch (iX) {
					case 0 :
						result = TMPro.TextAlignmentOptions.Left;
						break;

					case 1 :
						result = TMPro.TextAlignmentOptions.Center;
						break;

					case 2 :
						result = TMPro.TextAlignmentOptions.Right;
						break;
				} // switch iX
				break;

			// Bottom...
			case 2 :
				switch (iX) {
					case 0 :
						result = TMPro.TextAlignmentOptions.BottomLeft;
						break;

					case 1 :
						result = TMPro.TextAlignmentOptions.Bottom;
						break;

					case 2 :
						result = TMPro.TextAlignmentOptions.BottomRight;
						break;
				} // switch iX
				break;
		} // switch iY

		return result;
	}

	/// <summary>
	/// The object must carry a TextMeshPro component. fontSizeMax is set to fontSize, so auto
	/// sizing only shrinks the text. The offset is added to the current local position, so applying
	/// the same entry twice moves the label twice; the scale is set outright.
	/// </summary>
	public static void AssignText(GameObject iObject, txt_Text iText) {
		TMPro.TextMeshPro label = iObject.GetComponent<TMPro.TextMeshPro>();
		label.text = iText.text;
		label.fontSize = iText.fontSize;
		label.enableAutoSizing = iText.autoSize;
		label.fontSizeMax = iText.fontSize;
		label.characterSpacing = iText.spacing;
		label.lineSpacing = iText.leading;
		label.alignment = s_TextData.Aligment(iText.alignmentX, iText.alignmentY);
		label.enableWordWrapping = iText.wordWrap;

		Transform transform = label.transform;
		transform.localPosition += new Vector3(iText.textOffSet.x, iText.textOffSet.y, 0f);
		transform.localScale = iText.textScale;
	}

	/// <summary>
	/// Applies the entry's layout first, then replaces its text with the given string.
	/// </summary>
	public static void AssignText(GameObject iObject, txt_Text iText, string iUpdatedText) {
		AssignText(iObject, iText);

		TMPro.TextMeshPro label = iObject.GetComponent<TMPro.TextMeshPro>();
		label.text = iUpdatedText;
	}
	
	/// <summary>
	/// Applies the same entry to the caption's text object and its shadow, skipping whichever is
	/// missing, so both keep matching layout.
	/// </summary>
	public static void AssignText(s_Caption iCaption, txt_Text iText) {
		if (iCaption.textObj != null) {
			AssignText(iCaption.textObj.gameObject, iText);
		}

		if (iCaption.shadowObj != null) {
			AssignText(iCaption.shadowObj.gameObject, iText);
		}
	}

	/// <summary>
	/// The updated text goes to both objects as well, keeping the shadow's wording in step with the
	/// text.
	/// </summary>
	public static void AssignText(s_Caption iCaption, txt_Text iText, string iUpdatedText) {
		AssignText(iCaption, iText);

		if (iCaption.textObj != null) {
			iCaption.textObj.text = iUpdatedText;
		}

		if (iCaption.shadowObj != null) {
			iCaption.shadowObj.text = iUpdatedText;
		}
	}

	/// <summary>
	/// Copies only the txt_Text fields into the existing textA object. The reference itself is
	/// never reassigned, and subclass fields such as template or height are not copied.
	/// </summary>
	public static void AssignText(ref txt_Text textA, txt_Text textB) {
		textA.text = textB.text;
		textA.fontSize = textB.fontSize;
		textA.autoSize = textB.autoSize;
		textA.spacing = textB.spacing;
		textA.leading = textB.leading;
		textA.alignmentX = textB.alignmentX;
		textA.alignmentY = textB.alignmentY;
		textA.wordWrap = textB.wordWrap;
		textA.textOffSet = textB.textOffSet;
		textA.textScale = textB.textScale;
	}

	/// <summary>
	/// Falls back to en for languages other than Russian and German. A non-empty
	/// s_Common.debugLanguage overrides the system language and names the resource files directly.
	/// </summary>
	private static string GetLocalizationFileName() {
		string result = "en";

		if (Application.systemLanguage == SystemLanguage.Russian) {
			result = "ru";
		} else if (Application.systemLanguage == SystemLanguage.German) {
			result = "de";
		}
		
		if (s_Common.debugLanguage != "") {
			result = s_Common.debugLanguage;
		}

		return result;
	}

	/// <summary>
	/// Built-in files load first and the optional external file second, so external values
	/// overwrite them. The Resources paths are tData/Common/&lt;lang&gt; for texts and
	/// tData/Common/&lt;lang&gt;_prms for parameters.
	/// </summary>
	public static void LoadTexts() {
		if (!textWereLoaded) {
			// Load texts from local files first...
			string localizationFileName = s_TextData.GetLocalizationFileName();
			TextAsset textAsset_txt = (TextAsset)Resources.Load("tData/Common/" + localizationFileName);
			TextAsset textAsset_prms = (TextAsset)Resources.Load("tData/Common/" + localizationFileName + "_prms");
			s_TextData.LoadTextsFrom(textAsset_txt.text, textAsset_prms.text);
			
			if (s_Common.loadLocalizationFromExternalFile) {
				// Load texts from external files. It can override ...
				s_TextData.LoadFromExternalFile();
			}

			// Set only after both steps have run. If loading throws, the flag stays false and a
			// later call loads again.
			textWereLoaded = true;
		}
	}

	public static void LoadTextsFrom(string iText, string iParams) {
		XmlDocument textsDocument = new XmlDocument();
		XmlDocument paramsDocument = new XmlDocument();
		// With no resolver, XmlDocument does not fetch external DTDs or entities referenced by the
		// files.
		textsDocument.XmlResolver = null;
		paramsDocument.XmlResolver = null;

		textsDocument.LoadXml(iText);
		paramsDocument.LoadXml(iParams);

		// The root element is taken as the document's second child, so each file needs exactly one
		// node, such as the XML declaration, before its root.
		XmlNode texts = textsDocument.ChildNodes[1];
		XmlNode parameters = paramsDocument.ChildNodes[1];

		// Each top-level child of the text root is checked against fixed section names; a name
		// that matches none is ignored.
		int count = texts.ChildNodes.Count;
		int count_loc = 0;

		for (int i = 0; i < count; i++) {
			XmlNode node = texts.ChildNodes[i];
			// The parameter section with the same element name as the text section; the XmlNode
			// indexer yields the first child element with that name, or null.
			XmlNode node_prm = parameters[node.Name];

			// Basic text data...
			if (node.Name == "Words") {
				s_TextData.player = F.TryParseString(node.Attributes["player"], "");
				s_TextData.loading = F.TryParseString(node.Attributes["loading"], "");
				s_TextData.version = F.TryParseString(node.Attributes["version"], "");
			} else

			// MAIN MENU
			if (node.Name == "MainMenu") {
				// Besides the menu itself, the MainMenu section holds the profile chooser, name
				// entry, difficulty and control screen texts.
				Load("mm_welcomeMessage_0", node, node_prm, ref s_TextData.mm_welcomeMessage_0);
				Load("mm_welcomeMessage_1", node, node_prm, ref s_TextData.mm_welcomeMessage_1);
				Load("mm_buttonPlay", node, node_prm, ref s_TextData.mm_buttonPlay);
				Load("mm_buttonOptions", node, node_prm, ref s_TextData.mm_buttonOptions);
				Load("mm_buttonAwards", node, node_prm, ref s_TextData.mm_buttonAwards);
				Load("mm_buttonCredits", node, node_prm, ref s_TextData.mm_buttonCredits);
				Load("mm_buttonExit", node, node_prm, ref s_TextData.mm_buttonExit);

				Load("choosePlayer_title", node, node_prm, ref s_TextData.choosePlayer_title);
				Load("choosePlayer_buttonChoose", node, node_prm, ref s_TextData.choosePlayer_buttonChoose);
				Load("choosePlayer_buttonCreate", node, node_prm, ref s_TextData.choosePlayer_buttonCreate);
				Load("choosePlayer_buttonDelete", node, node_prm, ref s_TextData.choosePlayer_buttonDelete);
				Load("choosePlayer_buttonClose", node, node_prm, ref s_TextData.choosePlayer_buttonClose);

				Load("enterName_title", node, node_prm, ref s_TextData.enterName_title);
				Load("enterName_buttonOk", node, node_prm, ref s_TextData.enterName_buttonOk);
				Load("enterName_buttonCancel", node, node_prm, ref s_TextData.enterName_buttonCancel);

				Load("difficulty_title", node, node_prm, ref s_TextData.difficulty_title);
				Load("difficulty_easy", node, node_prm, ref s_TextData.difficulty_easy);
				Load("difficulty_normal", node, node_prm, ref s_TextData.difficulty_normal);
				Load("difficulty_hard", node, node_prm, ref s_TextData.difficulty_hard);
				Load("difficulty_hint", node, node_prm, ref s_TextData.difficulty_hint);
				Load("difficulty_buttonNext", node, node_prm, ref s_TextData.difficulty_buttonNext);

				Load("control_title", node, node_prm, ref s_TextData.control_title);
				Load("control_classic", node, node_prm, ref s_TextData.control_classic);
				Load("control_modern", node, node_prm, ref s_TextData.control_modern);
				Load("control_hint", node, node_prm, ref s_TextData.control_hint);
				Load("control_buttonPlay", node, node_prm, ref s_TextData.control_buttonPlay);
			} else

			// MAP
			if (node.Name == "Map") {
				Load("map_buttonOptions", node, node_prm, ref s_TextData.map_buttonOptions);
				Load("map_buttonPlay", node, node_prm, ref s_TextData.map_buttonPlay);
				Load("map_buttonExit", node, node_prm, ref s_TextData.map_buttonExit);
			} else

			// OPTIONS
			if (node.Name == "Options") {
				Load("options_music", node, node_prm, ref s_TextData.options_music);
				Load("options_sfx", node, node_prm, ref s_TextData.options_sfx);
				Load("options_cursor", node, node_prm, ref s_TextData.options_cursor);
				Load("options_control", node, node_prm, ref s_TextData.options_control);
				Load("options_fullscreen", node, node_prm, ref s_TextData.options_fullscreen);
				Load("options_difficulty", node, node_prm, ref s_TextData.options_difficulty);
				Load("options_easy", node, node_prm, ref s_TextData.options_easy);
				Load("options_normal", node, node_prm, ref s_TextData.options_normal);
				Load("options_hard", node, node_prm, ref s_TextData.options_hard);
				Load("options_buttonApply", node, node_prm, ref s_TextData.options_buttonApply);
			} else

			// IGM
			if (node.Name == "IGM") {
				Load("igm_buttonContinue", node, node_prm, ref s_TextData.igm_buttonContinue);
				Load("igm_buttonReplay", node, node_prm, ref s_TextData.igm_buttonReplay);
				Load("igm_buttonOptions", node, node_prm, ref s_TextData.igm_buttonOptions);
				Load("igm_buttonMap", node, node_prm, ref s_TextData.igm_buttonMap);
				Load("igm_buttonExit", node, node_prm, ref s_TextData.igm_buttonExit);
			} else

			// RESULTS
			if (node.Name == "Results") {
				Load("results_level", node, node_prm, ref s_TextData.results_level);
				Load("results_complete", node, node_prm, ref s_TextData.results_complete);
				Load("results_fail", node, node_prm, ref s_TextData.results_fail);
				Load("results_enemiesKilled", node, node_prm, ref s_TextData.results_enemiesKilled);
				Load("results_buttonNext", node, node_prm, ref s_TextData.results_buttonNext);
				Load("results_buttonFinal", node, node_prm, ref s_TextData.results_buttonFinal);
				Load("results_buttonReplay", node, node_prm, ref s_TextData.results_buttonReplay);
				Load("results_buttonMap", node, node_prm, ref s_TextData.results_buttonMap);
			} else

			// TASKS
			if (node.Name == "Tasks") {
				Load("tasks_level", node, node_prm, ref s_TextData.tasks_level);
				Load("task_killEnemies", node, node_prm, ref s_TextData.task_killEnemies);
				Load("task_disarmEnemies", node, node_prm, ref s_TextData.task_disarmEnemies);
				Load("task_destroyBoxes", node, node_prm, ref s_TextData.task_destroyBoxes);
				Load("task_defeatBoss", node, node_prm, ref s_TextData.task_defeatBoss);
				Load("task_completeTutorial", node, node_prm, ref s_TextData.task_completeTutorial);

				Load("task_destroyDishes", node, node_prm, ref s_TextData.task_destroyDishes);
				Load("task_killActinies", node, node_prm, ref s_TextData.task_killActinies);
				Load("task_destroyBurningGround", node, node_prm, ref s_TextData.task_destroyBurningGround);
				Load("task_destroyBoilers", node, node_prm, ref s_TextData.task_destroyBoilers);
				Load("task_killFirecrabs", node, node_prm, ref s_TextData.task_killFirecrabs);
				Load("task_killRobots", node, node_prm, ref s_TextData.task_killRobots);
				Load("task_destroyMutationGround", node, node_prm, ref s_TextData.task_destroyMutationGround);
				Load("task_killTentacles", node, node_prm, ref s_TextData.task_killTentacles);
				Load("task_destroyIceGround", node, node_prm, ref s_TextData.task_destroyIceGround);

				Load("task_teleports", node, node_prm, ref s_TextData.task_teleports);
			} else

			// LOCATIONS...
			if (node.Name == "Location_0") {
				// Missing attributes become empty strings through the fallback.
				count_loc = s_TextData.loc_0_enemies.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.loc_0_enemies[j] = F.TryParseString(node.Attributes["loc_0_enemies_" + j], "");
				}
			} else if (node.Name == "Location_1") {
				count_loc = s_TextData.loc_1_enemies.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.loc_1_enemies[j] = F.TryParseString(node.Attributes["loc_1_enemies_" + j], "");
				}
			} else if (node.Name == "Location_2") {
				count_loc = s_TextData.loc_2_enemies.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.loc_2_enemies[j] = F.TryParseString(node.Attributes["loc_2_enemies_" + j], "");
				}
			} else if (node.Name == "Location_3") {
				count_loc = s_TextData.loc_3_enemies.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.loc_3_enemies[j] = F.TryParseString(node.Attributes["loc_3_enemies_" + j], "");
				}
			} else if (node.Name == "Location_4") {
				count_loc = s_TextData.loc_4_enemies.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.loc_4_enemies[j] = F.TryParseString(node.Attributes["loc_4_enemies_" + j], "");
				}
			} else

			// DIALOGS
			if (node.Name == "Dialogs") {
				// The name passed here is not used by LoadDialogs; dialogs are keyed by their
				// child element names.
				s_TextData.LoadDialogs("Dialogs", node, node_prm, ref s_TextData.dialogs);
			} else

			// TUTORIAL
			if (node.Name == "Tutorial") {
				s_TextData.LoadTutorials("Tutorials", node, node_prm, ref s_TextData.tutorials);
			} else

			// MESSAGES
			if (node.Name == "Messages") {
				Load("msg_ays", node, node_prm, ref s_TextData.msg_ays);
				Load("msg_exit", node, node_prm, ref s_TextData.msg_exit);
				Load("msg_exittomap", node, node_prm, ref s_TextData.msg_exittomap);
				Load("msg_replay", node, node_prm, ref s_TextData.msg_replay);
				Load("msg_exittomenu", node, node_prm, ref s_TextData.msg_exittomenu);
				Load("msg_profilescount", node, node_prm, ref s_TextData.msg_profilescount);
				Load("msg_profilename", node, node_prm, ref s_TextData.msg_profilename);
				Load("msg_profileempty", node, node_prm, ref s_TextData.msg_profileempty);
				Load("msg_noprofiles", node, node_prm, ref s_TextData.msg_noprofiles);
				Load("msg_badprofile", node, node_prm, ref s_TextData.msg_badprofile);
				Load("msg_profilenotfound", node, node_prm, ref s_TextData.msg_profilenotfound);
				Load("msg_buttonContinue", node, node_prm, ref s_TextData.msg_buttonContinue);
				Load("msg_buttonYes", node, node_prm, ref s_TextData.msg_buttonYes);
				Load("msg_buttonNo", node, node_prm, ref s_TextData.msg_buttonNo);
				Load("msg_buttonOk", node, node_prm, ref s_TextData.msg_buttonOk);
				Load("msg_buttonCancel", node, node_prm, ref s_TextData.msg_buttonCancel);
				Load("msg_restartDifficulty", node, node_prm, ref s_TextData.msg_restartDifficulty);
			} else

			// AWARDS
			if (node.Name == "Awards") {
				// New txt_Text objects are made on every load, so a reference kept from an earlier
				// load keeps the old values. Names use award_0_name to award_9_name, and
				// descriptions use award_N_description, both as text attributes and as parameter
				// elements.
				count_loc = s_TextData.awardsNames.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.awardsNames[j] = new txt_Text();
					Load("award_" + j + "_name", node, node_prm, ref s_TextData.awardsNames[j]);
				}

				count_loc = s_TextData.awardsDescriptions.Length;
				for (int j = 0; j < count_loc; j++) {
					s_TextData.awardsDescriptions[j] = new txt_Text();
					Load("award_" + j + "_description", node, node_prm, ref s_TextData.awardsDescriptions[j]);
				}
				
				Load("awards_buttonBack", node, node_prm, ref s_TextData.awards_buttonBack);
			} else

			// Credits...
			if (node.Name == "Credits") {
				Load("credits_buttonClose", node, node_prm, ref s_TextData.credits_buttonClose);

				// Credits...
				s_TextData.credits = new List<txt_Credit>();
				
				// Only children named credit count, and they are kept in document order; other
				// children are skipped.
				count_loc = node.ChildNodes.Count;
				for (int j = 0; j < count_loc; j++) {
					if (node.ChildNodes[j].Name == "credit") {
						txt_Credit credit = new txt_Credit();
						Load(node.ChildNodes[j], ref credit);

						s_TextData.credits.Add(credit);
					}
				}
			}
		}
	}

	public static void LoadFromExternalFile() {
		// The Localization folder sits beside the data folder, one level above
		// Application.dataPath.
		string path = Application.dataPath + "/..//Localization";
		string path_xml = path + "/text.xml";
		string path_prm = path + "/text_prms.xml";

		// Nothing happens without text.xml. Its content is used whatever the current language;
		// only the parameter fallback depends on the language.
		if (File.Exists(path_xml)) {
			// Load texts from external files. It can override ...
			string localizationFileName = s_TextData.GetLocalizationFileName();
			string textFile = File.ReadAllText(path_xml);
			string prmsFile;

			if (File.Exists(path_prm)) {
				prmsFile = File.ReadAllText(path_prm);
			} else {
				// Without text_prms.xml, the built-in parameter file for the current language
				// supplies the layout.
				TextAsset textAsset_prms = (TextAsset)Resources.Load("tData/Common/" + localizationFileName + "_prms");
				prmsFile = textAsset_prms.text;
			}
			s_TextData.LoadTextsFrom(textFile, prmsFile);
		}
	}

	/// <summary>
	/// Text comes from the attribute named nodeName on the section node, and layout from the child
	/// element of that name in the parameter section. Without that element, the layout fields keep
	/// their previous values. With it, each missing attribute resets to its fallback, for example
	/// fontSize 12 and alignment 1, 1.
	/// </summary>
	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Text iVar) {
		XmlNode node_txt = iNode_txt;
		XmlNode node_prm = iNode_prms.SelectSingleNode(nodeName);

		if (node_txt != null) {
			iVar.text = F.TryParseString(node_txt.Attributes[nodeName], "");
		}

		if (node_prm != null) {
			iVar.autoSize = F.TryParseBool(node_prm.Attributes["autoSize"], false);
			iVar.fontSize = F.TryParseFloat(node_prm.Attributes["fontSize"], 12f);
			iVar.spacing = F.TryParseFloat(node_prm.Attributes["spacing"], 0f);
			iVar.leading = F.TryParseFloat(node_prm.Attributes["leading"], 0f);
			iVar.alignmentX = F.TryParseInt(node_prm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(node_prm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(node_prm.Attributes["wordWrap"], true);
			iVar.textOffSet = F.TryParseVector2(node_prm.SelectSingleNode("textOffSet"), new Vector2(0f, 0f));
			iVar.textScale = F.TryParseVector3(node_prm.SelectSingleNode("textScale"), new Vector3(1f, 1f, 1f));
		}
	}

	/// <summary>
	/// Same as the txt_Text overload, plus template (fallback 250) and buttonScale.
	/// </summary>
	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Button iVar) {
		XmlNode node_txt = iNode_txt;
		XmlNode node_prm = iNode_prms.SelectSingleNode(nodeName);

		if (node_txt != null) {
			iVar.text = F.TryParseString(node_txt.Attributes[nodeName], "");
		}

		if (node_prm != null) {
			iVar.template = F.TryParseInt(node_prm.Attributes["template"], 250);
			iVar.autoSize = F.TryParseBool(node_prm.Attributes["autoSize"], false);
			iVar.fontSize = F.TryParseFloat(node_prm.Attributes["fontSize"], 12f);
			iVar.spacing = F.TryParseFloat(node_prm.Attributes["spacing"], 0f);
			iVar.leading = F.TryParseFloat(node_prm.Attributes["leading"], 0f);
			iVar.alignmentX = F.TryParseInt(node_prm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(node_prm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(node_prm.Attributes["wordWrap"], true);
			iVar.buttonScale = F.TryParseVector3(node_prm.SelectSingleNode("buttonScale"), new Vector3(1f, 1f, 1f));
			iVar.textOffSet = F.TryParseVector2(node_prm.SelectSingleNode("textOffSet"), new Vector2(0f, 0f));
			iVar.textScale = F.TryParseVector3(node_prm.SelectSingleNode("textScale"), new Vector3(1f, 1f, 1f));
		}
	}

	/// <summary>
	/// Unlike the txt_Text overload, a missing parameter element means no text is read either: the
	/// method returns false and leaves iVar as it was.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Message iVar) {
		XmlNode node_txt = iNode_txt;
		XmlNode node_prm = iNode_prms.SelectSingleNode(nodeName);

		if (node_prm != null) {
			iVar.text = F.TryParseString(node_txt.Attributes[nodeName], "");
		} else {
			return false;
		}

		if (node_prm != null) {
			// height is clamped to 0.1..1: 1.4 becomes 1, 0.05 becomes 0.1, and a missing
			// attribute gives 0.5.
			iVar.height = F.TryParseFloat(node_prm.Attributes["height"], 0.5f);
			if (iVar.height > 1f) {
				iVar.height = 1f;
			} else if (iVar.height < 0.1f) {
				iVar.height = 0.1f;
			}
			iVar.autoSize = F.TryParseBool(node_prm.Attributes["autoSize"], false);
			iVar.fontSize = F.TryParseFloat(node_prm.Attributes["fontSize"], 12f);
			iVar.spacing = F.TryParseFloat(node_prm.Attributes["spacing"], 0f);
			iVar.leading = F.TryParseFloat(node_prm.Attributes["leading"], 0f);
			iVar.alignmentX = F.TryParseInt(node_prm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(node_prm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(node_prm.Attributes["wordWrap"], true);
			iVar.textOffSet = F.TryParseVector2(node_prm.SelectSingleNode("textOffSet"), new Vector2(0f, 0f));
			iVar.textScale = F.TryParseVector3(node_prm.SelectSingleNode("textScale"), new Vector3(1f, 1f, 1f));
			// offSet falls back to (0, 0) here, not to the field's initial (1, 1).
			iVar.offSet = F.TryParseVector2(node_prm.SelectSingleNode("offSet"), new Vector2(0f, 0f));
			iVar.scale = F.TryParseVector3(node_prm.SelectSingleNode("scale"), new Vector3(1f, 1f, 1f));
			iVar.fadeinText = F.TryParseBool(node_prm.Attributes["fadeinText"], false);
		}

		return true;
	}

	/// <summary>
	/// Returns false when the parameter element is missing; the list loaders use this as their
	/// signal to stop.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_Tutorial iVar) {
		XmlNode node_txt = iNode_txt;
		XmlNode node_prm = iNode_prms.SelectSingleNode(nodeName);

		if (node_prm != null) {
			iVar.text = F.TryParseString(node_txt.Attributes[nodeName], "");
		} else {
			return false;
		}

		if (node_prm != null) {
			iVar.template = F.TryParseInt(node_prm.Attributes["template"], 2);
			iVar.autoSize = F.TryParseBool(node_prm.Attributes["autoSize"], false);
			iVar.fontSize = F.TryParseFloat(node_prm.Attributes["fontSize"], 12f);
			iVar.spacing = F.TryParseFloat(node_prm.Attributes["spacing"], 0f);
			iVar.leading = F.TryParseFloat(node_prm.Attributes["leading"], 0f);
			iVar.alignmentX = F.TryParseInt(node_prm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(node_prm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(node_prm.Attributes["wordWrap"], true);
			iVar.textOffSet = F.TryParseVector2(node_prm.SelectSingleNode("textOffSet"), new Vector2(0f, 0f));
			iVar.textScale = F.TryParseVector3(node_prm.SelectSingleNode("textScale"), new Vector3(1f, 1f, 1f));
			iVar.offSet = F.TryParseVector2(node_prm.SelectSingleNode("offSet"), new Vector2(0f, 0f));
			iVar.scale = F.TryParseVector3(node_prm.SelectSingleNode("scale"), new Vector3(1f, 1f, 1f));
		}

		return true;
	}

	/// <summary>
	/// Rebuilds iVar in place from nodeName_0, nodeName_1 and so on, stopping at the first index
	/// with no parameter element. With _0, _1 and _3 present, only two entries load.
	/// </summary>
	private static void Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref List<txt_Tutorial> iVar) {
		bool result = true;
		int index = 0;

		iVar.Clear();
		while (result) {
			txt_Tutorial tutorialText = new txt_Tutorial();
			result = Load(nodeName + "_" + index, iNode_txt, iNode_prms, ref tutorialText);
			if (result) {
				iVar.Add(tutorialText);
				index++;
			}
		}
	}

	/// <summary>
	/// Same rules as the txt_Tutorial overload: false, with nothing read, when the parameter
	/// element is missing.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref txt_DialogElement iVar) {
		XmlNode node_txt = iNode_txt;
		XmlNode node_prm = iNode_prms.SelectSingleNode(nodeName);

		if (node_prm != null) {
			iVar.text = F.TryParseString(node_txt.Attributes[nodeName], "");
		} else {
			return false;
		}

		if (node_prm != null) {
			iVar.template = F.TryParseInt(node_prm.Attributes["template"], 2);
			iVar.autoSize = F.TryParseBool(node_prm.Attributes["autoSize"], false);
			iVar.fontSize = F.TryParseFloat(node_prm.Attributes["fontSize"], 12f);
			iVar.spacing = F.TryParseFloat(node_prm.Attributes["spacing"], 0f);
			iVar.leading = F.TryParseFloat(node_prm.Attributes["leading"], 0f);
			iVar.alignmentX = F.TryParseInt(node_prm.Attributes["alignmentX"], 1);
			iVar.alignmentY = F.TryParseInt(node_prm.Attributes["alignmentY"], 1);
			iVar.wordWrap = F.TryParseBool(node_prm.Attributes["wordWrap"], true);
			iVar.textOffSet = F.TryParseVector2(node_prm.SelectSingleNode("textOffSet"), new Vector2(0f, 0f));
			iVar.textScale = F.TryParseVector3(node_prm.SelectSingleNode("textScale"), new Vector3(1f, 1f, 1f));
			iVar.offSet = F.TryParseVector2(node_prm.SelectSingleNode("offSet"), new Vector2(0f, 0f));
			iVar.scale = F.TryParseVector3(node_prm.SelectSingleNode("scale"), new Vector3(1f, 1f, 1f));
		}

		return true;
	}

	/// <summary>
	/// nodeName is not used here: elements are always dialog_0, dialog_1 and so on inside the
	/// dialog's own text and parameter nodes, up to the first missing index. Always returns true,
	/// even when no elements were found.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref TDialog iVar) {
		bool result = true;
		int index = 0;

		// A new list on each call, so elements from an earlier load are dropped.
		iVar.elements = new List<txt_DialogElement>();
		while (result) {
			txt_DialogElement dialogText = new txt_DialogElement();
			result = Load(string.Format("dialog_{0}", index), iNode_txt, iNode_prms, ref dialogText);
			if (result) {
				iVar.elements.Add(dialogText);
				index++;
			}
		}

		return true;
	}

	/// <summary>
	/// Same as the TDialog overload, with tutorial_0, tutorial_1 and so on.
	/// </summary>
	private static bool Load(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref TTutorial iVar) {
		bool result = true;
		int index = 0;

		iVar.elements = new List<txt_Tutorial>();
		while (result) {
			txt_Tutorial tutorialText = new txt_Tutorial();
			result = Load(string.Format("tutorial_{0}", index), iNode_txt, iNode_prms, ref tutorialText);
			if (result) {
				iVar.elements.Add(tutorialText);
				index++;
			}
		}

		return true;
	}

	/// <summary>
	/// Clears and refills the list in place, with one TDialog per child of the Dialogs text
	/// section, named after that child. Its texts and parameters come from the first child of that
	/// name in each section, so two children with the same name load the same content twice.
	/// </summary>
	private static void LoadDialogs(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref List<TDialog> iVar) {
		iVar.Clear();

		XmlNodeList nodes = iNode_txt.ChildNodes;
		int nodeCount = nodes.Count;
		
		for (int i = 0; i < nodeCount; i++) {
			string dialogName = nodes[i].Name;
			XmlNode node_txt = iNode_txt.SelectSingleNode(dialogName);
			XmlNode node_prm = iNode_prms.SelectSingleNode(dialogName);
			TDialog dialog = new TDialog();

			dialog.name = dialogName;
			Load(dialogName, node_txt, node_prm, ref dialog);

			iVar.Add(dialog);
		}
	}

	/// <summary>
	/// Same as LoadDialogs, for the children of the Tutorial section.
	/// </summary>
	private static void LoadTutorials(string nodeName, XmlNode iNode_txt, XmlNode iNode_prms, ref List<TTutorial> iVar) {
		iVar.Clear();

		XmlNodeList nodes = iNode_txt.ChildNodes;
		int nodeCount = nodes.Count;
		
		for (int i = 0; i < nodeCount; i++) {
			string tutorialName = nodes[i].Name;
			XmlNode node_txt = iNode_txt.SelectSingleNode(tutorialName);
			XmlNode node_prm = iNode_prms.SelectSingleNode(tutorialName);
			TTutorial tutorial = new TTutorial();

			tutorial.name = tutorialName;
			Load(tutorialName, node_txt, node_prm, ref tutorial);

			iVar.Add(tutorial);
		}
	}

	/// <summary>
	/// The title attribute becomes the heading, and every other attribute value becomes a name:
	/// title A with n0 x and n1 y gives the names x, y.
	/// </summary>
	private static void Load(XmlNode iNode, ref txt_Credit iVar) {
		iVar.title = F.TryParseString(iNode.Attributes["title"], "");

		// The count includes the title attribute, which the loop skips.
		int count = iNode.Attributes.Count;
		iVar.names = new List<string>();

		for (int i = 0; i < count; i++) {
			if (iNode.Attributes[i].Name != "title") {
				iVar.names.Add(iNode.Attributes[i].Value);
			}
		}
	}

	/// <summary>
	/// Runs once at startup with the attribute's default timing, after the first scene has loaded.
	/// LoadTexts may also be called before this, and its flag keeps it to a single load.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnRuntimeMethodLoad() {
		LoadTexts();
	}
}
