/*
 * A dialog whose behaviour is entirely inherited from UIDialogBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILowPerfomanceDialog : UIDialogBase
{
}
