/*
 * Holds the image, title and description text ID for one gallery sub-page; subclasses override
 * GetTokens to supply the description's placeholder values.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseSubPageDescriptor : MonoBehaviour
{
    [SerializeField]
    private Sprite image;
    public Sprite SubPageImage { get { return image; } }

    [SerializeField]
    private string title;
    public string Title{ get { return title; } }

    [SerializeField]
    private string descriptionText = "ID_HELP_UNIT_DESCRIPTION";
    public string DescriptionText { get { return descriptionText; } }

    /// <summary>
    /// The base version supplies no tokens and returns null rather than an empty dictionary.
    /// </summary>
    public virtual Dictionary<string, string> GetTokens()
    {
        return null;
    }
}
