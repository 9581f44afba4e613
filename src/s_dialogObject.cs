/*
 * Shows one dialog panel: it slides the panel up into place while fading its s_Alpha components
 * in, plays optional character animations, and can then spawn a tutorial object. DoShow is the
 * entry point. It finds the parent s_Dialog and blocks that dialog's input until the show
 * animation ends. IShow does the animation and then calls ShowTutorial, while an invisible panel
 * skips the animation and goes straight to ShowTutorial. AssignText fills the text block and
 * adjusts objTr, which DoShow reads as the end position.
 */
using System.Collections;
using UnityEngine;

public class s_dialogObject : MonoBehaviour {
    public bool invisible;

    public Transform objTr;

    public s_Alpha sAlpha;

    public s_Alpha additionalAlpha;

    public Transform independentObjects;

    public s_tutorialObject pTutorialObj;

    [HideInInspector]
    public s_tutorialObject sTutorialObj;

    [HideInInspector]
    public txt_DialogElement txtData;

    public Animator characterAnimator;

    public string mainCharacterAnimation = "";

    public string headCharacterAnimation = "";

    public TMPro.TextMeshPro txt;

    private s_Dialog sDialog;

    private Vector3 startPos;
    private Vector3 targetPos;

    public void DoShow()
    {
        sDialog = GetComponentInParent <s_Dialog>();
        if (sDialog != null) {
            sDialog.doInput = false;
        }

        if (sAlpha != null) {
            // Both alpha groups start fully transparent so that IShow can fade them in.
            sAlpha.Alpha = 0f;
        }

        if (additionalAlpha != null) {
            additionalAlpha.Alpha = 0f;
        }

        if (independentObjects != null) {
            independentObjects.localPosition = independentObjects.localPosition - sDialog.offSet;
        }

        if (objTr != null) {
            // The authored position is the target, and the slide starts one unit below it; until
            // IShow's first frame, the panel is parked at (0, -5, 0). Because the target is read
            // here, AssignText's offset is included in it only when AssignText runs before DoShow.
            startPos = objTr.localPosition + new Vector3(0f, -1f, 0f);
            targetPos = objTr.localPosition;
            objTr.localPosition = new Vector3(0f, -5f, 0f);
        }

        if (!invisible) {
            gameObject.SetActive(true);

            if (characterAnimator != null) {
                // An empty name skips that layer. The layers are looked up by the names Base Layer
                // and Head.
                if (mainCharacterAnimation != "") {
                    int mainLayerIndex = characterAnimator.GetLayerIndex("Base Layer");
                    characterAnimator.Play(mainCharacterAnimation, mainLayerIndex);
                }
                if (headCharacterAnimation != "") {
                    int headLayerIndex = characterAnimator.GetLayerIndex("Head");
                    characterAnimator.Play(headCharacterAnimation, headLayerIndex);
                }
            }

            StartCoroutine(IShow());
        } else {
            ShowTutorial();
        }
    }

    private void ShowTutorial() {
        // Runs only when a tutorial prefab is set and the current profile has tutorials enabled;
        // otherwise the input flags are left as they are.
        if (pTutorialObj != null && s_Common.instance.currentProfile.tutorial) {
            GameObject inst = Instantiate(pTutorialObj.gameObject, Vector3.zero, Quaternion.identity);
            sTutorialObj = inst.GetComponent<s_tutorialObject>();
            if (sDialog != null) {
                // The dialog accepts input only if the tutorial advances on tap, while game input
                // is turned back on either way.
                sDialog.doInput = sTutorialObj.nextStageOnTap;
            }
            s_Game.GetInstance().sInputGame.doInput = true;
        }
    }

    IEnumerator IShow()
    {
        s_Game.GetInstance().sInputGame.doInput = false;
        s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_dialog_open);
        float t = 0;
        AnimationCurve curve = s_Common.instance.curves[3];
        while (t < 1f) {
            // Runs for half a second. The same curve value drives the slide and both alpha fades,
            // so they all finish together.
            t += Time.deltaTime * 2f;
            if (t > 1f) {
                t = 1f;
            }
            float evT = curve.Evaluate(t);
            objTr.localPosition = Vector3.Lerp(startPos, targetPos, evT);
            if (sAlpha != null) {
                sAlpha.Alpha = evT;
            }
            if (additionalAlpha != null) {
                additionalAlpha.Alpha = evT;
            }
            yield return new WaitForEndOfFrame();
        }

        // Dialog input is given back only after the panel is fully in place.
        if (sDialog != null) {
            sDialog.doInput = true;
        }

        ShowTutorial();
    }

    /// <summary>
    /// назначить текст текстовому блоку. применяется, если в префабах диалогов нужно будет вписывать текст из языкового скрипта при активации, чтобы языки работали
    /// </summary>
    /// <param name="iTxtMsg">text msg</param>
    public void AssignText(txt_DialogElement iTxtMsg)
    {
        // With no text block, nothing is applied, including the scale and the position offset.
        if (txt != null) {
            txtData = iTxtMsg;
            txt.text = txtData.text;

            //set params
            txt.enableAutoSizing = txtData.autoSize;
            txt.fontSize = txtData.fontSize;
            txt.characterSpacing = txtData.spacing;
            txt.lineSpacing = txtData.leading;
            txt.alignment = s_TextData.Aligment(txtData.alignmentX, txtData.alignmentY);
            txt.enableWordWrapping = txtData.wordWrap;

            //set scale
            txt.rectTransform.localScale = iTxtMsg.textScale;
            objTr.localScale = iTxtMsg.scale;
            // The offset is added to the current local position, so calling this twice adds it
            // twice.
            objTr.localPosition = objTr.localPosition + new Vector3(iTxtMsg.offSet.x, iTxtMsg.offSet.y, 0f);
        }
    }
}
