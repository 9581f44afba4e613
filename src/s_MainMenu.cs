/*
 * Drives the main menu: on Start it registers itself as the shared instance, fills captions and
 * button labels from s_TextData, picks the logo by language and runs Open. The click handlers open
 * the matching panels. Other panels reach sInput, sChoosePlayer and SetWelcomeName through the
 * instance.
 */
using UnityEngine;

using UnityEngine.UI;

public class s_MainMenu : MonoBehaviour {

  public static s_MainMenu instance;

  public s_Input sInput;
  public s_ChoosePlayer sChoosePlayer;
  public s_EnterName sEnterName;
  public s_ChooseDifficulty sChooseDifficulty;
  public s_ChooseControl sChooseControl;
  public s_Awards sAwards;
  public s_Options sOptions;
  public s_Credits sCredits;

  public s_Caption welcomeCaption_0;
  public TMPro.TextMeshPro welcomeCaption_1;
  public s_Button buttonPlay;
  public s_Button buttonOptions;
  public s_Button buttonAwards;
  public s_Button buttonCredits;
  public s_Button buttonExit;
  public GameObject enLogo, ruLogo;

  /// <summary>
  /// Static, so its value outlives scene reloads within one run, and only the first Open restores
  /// the last profile.
  /// </summary>
  private static bool mainMenuFirstEnter = true;
  /// <summary>
  /// When true, the next Open shows the credits and clears the flag.
  /// </summary>
  public static bool mainMenuCreditsEnter = false;

  private void Start() {
    instance = this;
    Initialize();
    Open(true);
  }

  private void Initialize() {
    ChooseLogotipLanguage();

    SetWelcomeName(s_TextData.player);
    s_TextData.AssignText(welcomeCaption_1.gameObject, s_TextData.mm_welcomeMessage_1);
    buttonPlay.AssignTextData(s_TextData.mm_buttonPlay);
    buttonOptions.AssignTextData(s_TextData.mm_buttonOptions);
    buttonAwards.AssignTextData(s_TextData.mm_buttonAwards);
    buttonCredits.AssignTextData(s_TextData.mm_buttonCredits);
    buttonExit.AssignTextData(s_TextData.mm_buttonExit);
  }

  public void Open(bool iFirst) {
    if (s_ProfileSystem.cursor) {
      if (s_Cursor.instance != null) s_Cursor.instance.Visible = true;
    } else Cursor.visible = true;
    // On the first entry, the last used profile is loaded. If no profile is recorded or loading
    // returns null, the choose-player and enter-name panels open so a profile gets created.
    if (mainMenuFirstEnter) {
      if (s_ProfileSystem.lastProfile != "") {
        s_Common.instance.currentProfile = s_ProfileSystem.LoadProfileData(s_ProfileSystem.lastProfile, true);
        if (s_Common.instance.currentProfile != null) {
          SetWelcomeName(s_Common.instance.currentProfile.playerName);
        } else CreateFirstPlayer();
      } else CreateFirstPlayer();
    mainMenuFirstEnter = false;
    } else if (s_Common.instance.currentProfile != null) SetWelcomeName(s_Common.instance.currentProfile.playerName);
    
    if (mainMenuCreditsEnter) {
      mainMenuCreditsEnter = false;
      sCredits.Open();
    }
  }

  public void SetWelcomeName(string iName) {
    welcomeCaption_0.Text = iName;
    // The welcome template text is used as a string.Format pattern, with the player name as
    // argument {0}.
    string s = string.Format(s_TextData.mm_welcomeMessage_0.text, iName);
    s_TextData.AssignText(welcomeCaption_0, s_TextData.mm_welcomeMessage_0, s);
  }

  private void CreateFirstPlayer() {
    sChoosePlayer.Open();
    sEnterName.Open();
  }

  public void ChoosePlayerClick() {
    sChoosePlayer.Open();
  }

  public void StartButtonClick() {
    // A profile that has already chosen a difficulty goes straight to the map scene; otherwise the
    // difficulty panel opens first.
    if (s_Common.instance.currentProfile.difficultyWasChosen) {
      s_Loading.ChangeScene(s_Common.GetMapSceneName(), true);
    } else {
      sChooseDifficulty.Open();
    }
  }

  public void OptionsButtonClick() {
    sOptions.Open();
  }

  public void AwardsButtonClick() {
    sAwards.Open();
  }

  public void CreditsButtonClick() {
    sCredits.Open();
  }

  public void ExitButtonClick() {
    s_Message.Show(TMessageName.ExitGame);
  }

  private void ChooseLogotipLanguage() {
    enLogo.SetActive(false);
    ruLogo.SetActive(false);
    // An empty debug language lets the system language decide. A set one overrides it, with "ru"
    // giving the Russian logo and any other value the English one.
    if (s_Common.debugLanguage == "") {
      if (Application.systemLanguage == SystemLanguage.Russian) {
        ruLogo.SetActive(true);
      } else {
        enLogo.SetActive(true);
      }
    } else {
      if (s_Common.debugLanguage == "ru") {
        ruLogo.SetActive(true);
      } else {
        enLogo.SetActive(true);
      }
    }
  }

}
