/*
 * A lazily created singleton that tracks UITutorialLink instances through weak references, so the
 * register never keeps a link alive. Each public operation sweeps out dead references in three
 * steps. StartCleanUp empties the pending list, IsLinkReadyForCleanUp queues dead entries while
 * the list is iterated, and FinishCleanUp removes them afterwards. Removal is deferred because a
 * List cannot be changed during foreach.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITutorialLinkRegister
{
    private static UITutorialLinkRegister self;

    private List<System.WeakReference> links = new List<System.WeakReference>();

    private List<System.WeakReference> linksToRemove = new List<System.WeakReference>();

    private UITutorialLinkRegister()
    {
    }

    public static UITutorialLinkRegister Instance
    {
        get
        {
            if (self == null)
            {
                self = new UITutorialLinkRegister();
            }
            return self;
        }
    }

    /// <summary>
    /// Drops the instance; the next Instance access builds a new, empty register.
    /// </summary>
    public static void Deinit()
    {
        self = null;
    }

    private void StartCleanUp()
    {
        linksToRemove.Clear();
    }

    private bool IsLinkReadyForCleanUp(System.WeakReference link)
    {
        bool res = false;
        if (!link.IsAlive)
        {
            // Queuing here means the caller has to be inside a StartCleanUp and FinishCleanUp
            // pair, as every public method is.
            linksToRemove.Add(link);
            res = true;
        }

        return res;
    }

    private void FinishCleanUp()
    {
        // Queued references are removed only after iteration has ended.
        foreach (System.WeakReference link in linksToRemove)
        {
            links.Remove(link);
        }

        linksToRemove.Clear();
    }

    public void RegisterLink(UITutorialLink link)
    {
        StartCleanUp();

        if (!ContainsLink(link))
        {
            links.Add(new System.WeakReference(link));
        }

        FinishCleanUp();
    }

    public void UnregisterLink(UITutorialLink link)
    {
        StartCleanUp();

        foreach (System.WeakReference linkRef in links)
        {
            if (!IsLinkReadyForCleanUp(linkRef))
            {
                if (linkRef.Target == link)
                {
                    linksToRemove.Add(linkRef);
                }
            }
        }

        FinishCleanUp();
    }

    public UITutorialLink GetLink(string name, GameObject parent = null)
    {
        UITutorialLink resultLink = null;

        StartCleanUp();

        foreach (System.WeakReference linkRef in links)
        {
            if (!IsLinkReadyForCleanUp(linkRef))
            {
                // The first live match wins. The loop still runs to the end, so dead entries later
                // in the list are swept as well.
                if (resultLink == null)
                {
                    UITutorialLink link = linkRef.Target as UITutorialLink;

                    if (GameObjectUtils.IsNameEquals(link.gameObject, name))
                    {
                        // With a parent, a link whose name matches but sits under another parent
                        // is skipped, and the search moves on.
                        if (parent == null || GameObjectUtils.HasParent(link.gameObject, parent))
                        { 
                            resultLink = link;
                        }
                    }
                }
            }
        }

        FinishCleanUp();

        return resultLink;
    }

    /// <summary>
    /// Also queues dead entries, so it is called only between StartCleanUp and FinishCleanUp, as in
    /// RegisterLink.
    /// </summary>
    private bool ContainsLink(UITutorialLink link)
    {
        bool res = false;
        
        foreach (System.WeakReference linkRef in links)
        {
            if (!IsLinkReadyForCleanUp(linkRef))
            {
                if (linkRef.Target == link)
                {
                    res = true;
                }
            }
        }

        return res;
    }
}
