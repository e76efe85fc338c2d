/*
 * Finds the parent battle-result dialog at Start; NextEffect asks it to begin its text effects
 * only while its opening has not finished.
 */
using UnityEngine;
using UnityExtensions;

public class CoolTextFadeIn : MonoBehaviour 
{
    private UIHUDBattleResultDialog dialog;


	// Use this for initialization
	void Start () 
    {
        dialog = gameObject.FindInParents<UIHUDBattleResultDialog>();
	}

    public void NextEffect()
    {
        if (dialog != null && !dialog.OpeningFinished)
            dialog.BeginTextEffects();
    }
}
