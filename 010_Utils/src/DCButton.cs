/*
 * Configures one developer-console button for a mode and forwards its presses. SetMode loads a
 * sprite from Resources by mode: arrow sprites for Left, Right and Up, and a folder sprite or the
 * given image for Folder and Simple. It fills the text with a localized string only for Folder and
 * Simple, stores the label and mode, then shows the object and makes it interactable. OnPress
 * passes the stored mode and label to the DeveloperControler given through SetListener, so SetMode
 * and SetListener must both run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DCButton: MonoBehaviour
{
  public enum DCMode {Left, Right, Up, Folder, Simple};
  
  // Use this for initialization
  void Start () 
  {
  }
 
  // Update is called once per frame
  void Update () 
  {
  }
  
  public Image TargetImg;
  public Text TextField;
  public Button ProcessButton;
  
  private string label;
  private DeveloperControler listener;
  private DCMode mode;
  
  public string GetLabel()
  {
    return label;
  }
  
  public DCMode GetMode()
  {
    return mode;
  }
  
  public void SetMode(DCMode _mode, string _label, string img, string text)
  {
    switch(_mode)
    {
      case DCMode.Left:
        TextField.text = String.Empty;
        
        Sprite l = Resources.Load("cd_left", typeof(Sprite)) as Sprite;
        TargetImg.sprite = l;
        
        break;
        
      case DCMode.Right:
        TextField.text = String.Empty;
        
        Sprite r = Resources.Load("cd_right", typeof(Sprite)) as Sprite;
        TargetImg.sprite = r;
        
        break;
        
      case DCMode.Up:
        TextField.text = String.Empty;
        
        Sprite u = Resources.Load("cd_up", typeof(Sprite)) as Sprite;
        TargetImg.sprite = u;
        
        break;
        
      case DCMode.Folder:
        TextField.text = Singleton<TextUtils.LocalizationManager, SingletoPolicyCreate>.Instance.GetString(text).stringValue;
        
        Sprite f = Resources.Load("cd_folder", typeof(Sprite)) as Sprite;
        TargetImg.sprite = f;
        
        break;
        
      case DCMode.Simple:
        TextField.text = Singleton<TextUtils.LocalizationManager, SingletoPolicyCreate>.Instance.GetString(text).stringValue;
        
        string imgname = "cd_blank";
        // Simple falls back to the blank sprite when img is null or empty; Folder ignores img.
        if(img != null && img != String.Empty)
        {
          imgname = img;
        }
        
        Sprite s = Resources.Load(imgname, typeof(Sprite)) as Sprite;
        TargetImg.sprite = s;
        
        break;
    }
    
    label = _label;
    mode = _mode;
    
    gameObject.SetActive(true);
    ProcessButton.interactable = true;
  }
  
  public void OnPress()
  {
    // Does nothing until SetListener has supplied a listener.
    if(listener)
    {
      listener.OnPress(mode, label);
    }
  }
  
  public void SetListener(DeveloperControler dc)
  {
    listener = dc;
  }
}
