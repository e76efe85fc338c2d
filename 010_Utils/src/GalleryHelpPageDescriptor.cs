/*
 * Gallery page whose sub-pages are gathered in Awake from sub-page components on its own and child
 * objects, in hierarchy order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalleryHelpPageDescriptor : BaseHelpPageDescriptor
{
    [HideInInspector]
    public List<BaseSubPageDescriptor> subPages;

    private void Awake()
    {
        subPages = new List<BaseSubPageDescriptor>();
        GetComponentsInChildren<BaseSubPageDescriptor>(subPages);
    }
}
