/*
 * Root of the help content; gathers every chapter component under this object in Awake, in
 * hierarchy order.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpDescriptor : MonoBehaviour
{
    [HideInInspector]
    public List<HelpChapterDescriptor> chapters;
    private void Awake()
    {
        chapters = new List<HelpChapterDescriptor>();
        GetComponentsInChildren<HelpChapterDescriptor>(chapters);
    }
}
