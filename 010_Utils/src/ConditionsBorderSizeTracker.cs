/*
 * Builds the task list for the selected level of the active campaign. It reads the visible
 * conditions of the level's first opened match and sorts them into win and lose groups. Template
 * objects are then cloned under m_taskDescriptionRoot: a win header followed by its conditions,
 * then a lose header followed by its conditions. Each condition line gets the condition's text ID,
 * with its tokens filled into placeholders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConditionsBorderSizeTracker : MonoBehaviour
{
    [SerializeField]
    private GameObject m_taskDescriptionRoot;

    [SerializeField]
    public RectTransform m_taskText;
    [SerializeField]
    public Text m_textWin;
    [SerializeField]
    public Text m_textLose;
    [SerializeField]
    private GameObject scrollObject;
    [SerializeField]
    private GameObject timeObject;

    protected RectTransform conditionsPanelRect;
    protected Vector2 initialSize;

    private float timer;
    private bool flag = true;

    private void Start()
    {
        LevelDescriptor level = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign().getSelectedLevel();
        LevelMatch match;
        level.GetFirstOpenedMatch(out match);

        List<GCBase> winConditionsList = new List<GCBase>();
        List<GCBase> loseConditionList = new List<GCBase>();

        foreach (var cond in match.locationConditions)
        {
            // Hidden conditions get no line; conditions that are neither win nor lose are logged
            // and dropped.
            if (cond.hidden)
                continue;

            if (cond as GCWinBase != null)
            {
                winConditionsList.Add(cond);   
            }
            else if (cond as GCLoseBase != null)
            {
                loseConditionList.Add(cond);   
            }
            else
            {
                DebugExtension.LogError("Unknown condition!");
            }
        }

        // A header is made only when its group has at least one condition.
        if (winConditionsList.Count > 0)
        {
            GameObject taskWin = Instantiate(m_textWin.gameObject);
            // SetParent appends the object as the last child, so creation order sets the display
            // order.
            taskWin.transform.SetParent(m_taskDescriptionRoot.transform);
            // Scale is reset after reparenting, since keeping the world position can change the
            // local scale.
            taskWin.transform.localScale = Vector3.one;
            
            foreach (var cond in winConditionsList)
            {
                AddCondition(cond);   
            }
        }

        if (loseConditionList.Count > 0)
        {
            GameObject taskLose = Instantiate(m_textLose.gameObject);            
            taskLose.transform.SetParent(m_taskDescriptionRoot.transform);
            taskLose.transform.localScale = Vector3.one;
            foreach (var cond in loseConditionList)
            {
                AddCondition(cond);
            }
        }
    }

    private void AddCondition(GCBase condition)
    {
        GameObject newTaskDescription = Instantiate(m_taskText.gameObject);
        newTaskDescription.transform.SetParent(m_taskDescriptionRoot.transform);
        newTaskDescription.transform.localScale = Vector3.one;

        TextUtils.TextLocalization textLocalization = newTaskDescription.GetComponent<TextUtils.TextLocalization>();
        TextUtils.TextTokenManager tokenManager = newTaskDescription.GetComponent<TextUtils.TextTokenManager>();

        textLocalization.TextID = condition.description;

        object[] tokens = condition.GetTokens();
        if (tokens != null)
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                // Token i fills the placeholder %valuei%; for example, tokens {5, 3} set %value0%
                // to 5 and %value1% to 3.
                tokenManager.SetToken("%value" + i + "%", tokens[i]);
            }
        }
    }
}
