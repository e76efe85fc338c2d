/*
 * Base for banner content panels; subclasses override UpdateData to fill themselves.
 */
using UnityEngine;

namespace UI.Banners
{
    public class UIBannerContent : MonoBehaviour
    {
        public virtual void UpdateData(object newData)
        {

        }
    }
}
