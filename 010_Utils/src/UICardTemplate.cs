/*
 * Renders one card face: sprite, name, type, cost and localized description, plus one active
 * object each from the phase and frame arrays. Description tokens from the card description are
 * passed to the token manager key by key.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TextUtils;

public class UICardTemplate : MonoBehaviour
{
    [SerializeField]
    Image _cardImage;
    [SerializeField]
    Text _cardNameText;
    [SerializeField]
    Text _cardTypeText;
    [SerializeField]
    Text _cardCostText;
    [SerializeField]
    GameObject[] _phases;
    [SerializeField]
    GameObject[] _frames;

    [SerializeField] private TextTokenManager descrTokenMngr;
    [SerializeField] private TextLocalization descriptionText;

    public void Set(Sprite image, string name, string actionType, string cost, int phaseIndex, int frameIndex, CardDescription cardDescriptor)
    {
        _cardImage.sprite = image;
        _cardNameText.text = name;

        descriptionText.TextID = cardDescriptor.textId;

        _cardTypeText.text = actionType;
        _cardCostText.text = cost;
        // Phases are counted from 1, so phase 1 shows element 0. Frames use the rarity value
        // directly as the index.
        SetActiveInArray(_phases, phaseIndex - 1);
        SetActiveInArray(_frames, frameIndex);

        var t = cardDescriptor.tokens;
        
        // Cards without tokens skip this step; nothing here clears tokens set by an earlier call.
        if (t != null)
        {
            foreach (var key in t.Keys)
            {
                descrTokenMngr.SetToken(key, t[key]);
            }
        }
    }

    /// <summary>
    /// All elements are hidden first. An index outside the array then throws
    /// ArgumentOutOfRangeException, leaving every element hidden.
    /// </summary>
    void SetActiveInArray(GameObject[] array, int activeIndex)
    {
        foreach (GameObject go in array)
        {
            go.SetActive(false);
        }

        if (activeIndex >= 0 && activeIndex < array.Length)
        {
            array[activeIndex].SetActive(true);
        }
        else
        {
            throw new ArgumentOutOfRangeException("Active index incorrect!!!");
        }
    }
}
