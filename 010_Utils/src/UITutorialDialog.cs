/*
 * Positions the tutorial dialog box in a corner, along an edge or at the center, and sets its text
 * and OK button. Awake records the box's starting anchored position and fills lookup tables.
 * SetAlignment then reads those tables to set the anchor, the pivot and a mirrored offset, so the
 * designer's margin is kept from whichever edge is chosen.
 */
using System.Collections.Generic;
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class provides a common logic for Tutorial dialog
/// </summary>
public class UITutorialDialog : MonoBehaviour
{

	//===================================================
	//           private members
	//===================================================
    [SerializeField]
    private TextLocalization text;

    [SerializeField]
    private Button okButton;

    private RectTransform cachedTransform;

    private Vector3 initialPosition;

    private float textRightCoord;

    private float frameHeight;

    private bool isSizeUpdateNeeded = false;

    /// <summary>
    /// Anchor and pivot both map to 0, 0.5 or 1. The multipliers map to 1, 0 or -1 and decide
    /// whether the initial offset is kept, dropped or mirrored.
    /// </summary>
    private Dictionary<UITutorialTip.HorizontalAlignment, float> xAnchorByAlignment = new Dictionary<UITutorialTip.HorizontalAlignment, float>();
    private Dictionary<UITutorialTip.VerticalAlignment, float> yAnchorByAlignment = new Dictionary<UITutorialTip.VerticalAlignment, float>();
    private Dictionary<UITutorialTip.HorizontalAlignment, float> xPivotByAlignment = new Dictionary<UITutorialTip.HorizontalAlignment, float>();
    private Dictionary<UITutorialTip.VerticalAlignment, float> yPivotByAlignment = new Dictionary<UITutorialTip.VerticalAlignment, float>();
    private Dictionary<UITutorialTip.HorizontalAlignment, float> xMultByAlignment = new Dictionary<UITutorialTip.HorizontalAlignment, float>();
    private Dictionary<UITutorialTip.VerticalAlignment, float> yMultByAlignment = new Dictionary<UITutorialTip.VerticalAlignment, float>();

    //===================================================
	//           public methods
	//===================================================
    public void SetText(string textId)
    {
        text.TextID = textId;
    }

    public void EnableOkButton(bool enable)
    {
        okButton.gameObject.SetActive(enable);
    }

    public void SetAlignment(UITutorialTip.HorizontalAlignment horizontalAlignment, UITutorialTip.VerticalAlignment verticalAlignment, float gorizontalOffset = 0, float verticalOffset = 0)
    {
        // Relies on Awake having filled the tables and cached the transform. Every enum value has
        // an entry, so the lookups find a key.
        float anchorX = xAnchorByAlignment[horizontalAlignment];
        float anchorY = yAnchorByAlignment[verticalAlignment];

        cachedTransform.anchorMin = new Vector2(anchorX, anchorY);
        cachedTransform.anchorMax = new Vector2(anchorX, anchorY);

        float pivotX = xPivotByAlignment[horizontalAlignment];
        float pivotY = yPivotByAlignment[verticalAlignment];

        cachedTransform.pivot = new Vector2(pivotX, pivotY);

        float multX = xMultByAlignment[horizontalAlignment];
        float multY = yMultByAlignment[verticalAlignment];

        // Example: initial position (40, 30) with Right and Top and no extra offsets gives anchor
        // and pivot (1, 1) and position (-40, -30), which is 40 units in from the right and 30
        // down from the top. Center drops the initial offset and keeps only the extra offsets. The
        // z value is lost in the conversion to Vector2.
        cachedTransform.anchoredPosition = new Vector3(initialPosition.x * multX + gorizontalOffset, initialPosition.y * multY + verticalOffset, initialPosition.z);
    }

    private void Awake()
    {
        cachedTransform = GetComponent<RectTransform>();
        // Recorded before any alignment changes it, so repeated SetAlignment calls always start
        // from the authored position.
        initialPosition = cachedTransform.anchoredPosition;

        InitAlignments();
    }

    private void OnEnable()
    {

    }

    private void Update()
    {
    }

    private void InitAlignments()
    {
        // Dictionary.Add throws on a repeated key, so these tables must be filled only once per
        // instance, as Awake does.
        xAnchorByAlignment.Add(UITutorialTip.HorizontalAlignment.Left, 0.0f);
        xAnchorByAlignment.Add(UITutorialTip.HorizontalAlignment.Center, 0.5f);
        xAnchorByAlignment.Add(UITutorialTip.HorizontalAlignment.Right, 1.0f);

        yAnchorByAlignment.Add(UITutorialTip.VerticalAlignment.Bottom, 0.0f);
        yAnchorByAlignment.Add(UITutorialTip.VerticalAlignment.Center, 0.5f);
        yAnchorByAlignment.Add(UITutorialTip.VerticalAlignment.Top, 1.0f);

        xPivotByAlignment.Add(UITutorialTip.HorizontalAlignment.Left, 0.0f);
        xPivotByAlignment.Add(UITutorialTip.HorizontalAlignment.Center, 0.5f);
        xPivotByAlignment.Add(UITutorialTip.HorizontalAlignment.Right, 1.0f);

        yPivotByAlignment.Add(UITutorialTip.VerticalAlignment.Bottom, 0.0f);
        yPivotByAlignment.Add(UITutorialTip.VerticalAlignment.Center, 0.5f);
        yPivotByAlignment.Add(UITutorialTip.VerticalAlignment.Top, 1.0f);

        xMultByAlignment.Add(UITutorialTip.HorizontalAlignment.Left, 1.0f);
        xMultByAlignment.Add(UITutorialTip.HorizontalAlignment.Center, 0.0f);
        xMultByAlignment.Add(UITutorialTip.HorizontalAlignment.Right, -1.0f);

        yMultByAlignment.Add(UITutorialTip.VerticalAlignment.Bottom, 1.0f);
        yMultByAlignment.Add(UITutorialTip.VerticalAlignment.Center, 0.0f);
        yMultByAlignment.Add(UITutorialTip.VerticalAlignment.Top, -1.0f);
    }
}
