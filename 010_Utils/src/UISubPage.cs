/*
 * Fills one gallery entry from a sub-page descriptor: the image, the title and description IDs,
 * the description token values, and an extra description shown only for building sub-pages that
 * set one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TextUtils;
public class UISubPage : MonoBehaviour 
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private TextLocalization titleText;

    [SerializeField]
    private TextLocalization descriptionText;
    [SerializeField]
    private TextTokenManager descriptionTokens;
    [SerializeField]
    private TextLocalization additionalDescription;

    public void Load(BaseSubPageDescriptor descr)
    {
        image.sprite = descr.SubPageImage;
        titleText.TextID = descr.Title;
        descriptionText.TextID = descr.DescriptionText;
        // Each token goes to the token manager, for example %armour% with the max health as text.
        Dictionary<string, string> tokens = descr.GetTokens();
        foreach (string token in tokens.Keys)
        {
            descriptionTokens.SetToken(token, tokens[token]);
        }

        // The type check is exact, so every other descriptor type, including any subclass, hides
        // the extra text.
        if (descr.GetType() == typeof(BuildingSubPageDescriptor) && (descr as BuildingSubPageDescriptor).AdditionalDescrID != String.Empty)
        {
            additionalDescription.gameObject.SetActive(true);
            additionalDescription.TextID = (descr as BuildingSubPageDescriptor).AdditionalDescrID;
        }
        else
            additionalDescription.gameObject.SetActive(false);
    }
    
}
