/*
 * Runs an in-game developer console of buttons read from /Configs/cd.xml. Start parses the config
 * into a tree of ConsoleButton entries, builds a grid of button clones on BackPanel and fills it.
 * The backquote key or a three-finger touch opens the console, and OnCloseButton or any Simple
 * press closes it. Each fill hides every slot, then hands slots to the entries of currentButtons
 * starting at offset_assigner. Presses come back through OnPress, which pages, enters a folder or
 * sends a message to a scene object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeveloperControler: MonoBehaviour
{
  bool consoleStatus;
  
  GameObject BackPanelObject;
  GameObject ButtonProto;
  
  List<ConsoleButton> mainButtons;
  List<ConsoleButton> currentButtons;
  List<GameObject> uiButtons;
  
  /// <summary>
  /// Grid spacing and margins in the local units of this object's RectTransform, used by
  /// RecalculatePositions.
  /// </summary>
  int xGrid = 350;
  int yGrid = 390;
  int xStart = 230;
  int yStart = 490;
  
  /// <summary>
  /// Index into currentButtons of the first entry shown on the current page.
  /// </summary>
  int offset_assigner = 0;

  void Start () 
  {
    bool allow = true;
    
    if (!Debug.isDebugBuild)
    {
      allow = false;
    }
    
    if(allow)
    {
      DontDestroyOnLoad(this);
    }
    else
    {
      Destroy(this);
    }
    
    mainButtons = new List<ConsoleButton>();
    ReadConfig("/Configs/cd.xml");
    
    BackPanelObject = this.gameObject.transform.FindChild("BackPanel").gameObject;
    // The prototype clone stays inactive and serves only as the template that RecalculatePositions
    // copies.
    ButtonProto = GameObject.Instantiate(Resources.Load("CButton") as GameObject) as GameObject;
    ButtonProto.transform.SetParent(BackPanelObject.transform);
    
    BackPanelObject.SetActive(false);
    ButtonProto.SetActive(false);
    
    uiButtons = new List<GameObject>();
    
    offset_assigner = 0;
    
    PrepareCurrentButtons(mainButtons);
    RecalculatePositions();
    AssignButtons();
  }
    
  void Update () 
  {
    // Both input checks only open the console; closing goes through OnCloseButton or a Simple
    // press.
    if (Input.anyKeyDown && Input.GetKeyDown(KeyCode.BackQuote) && !consoleStatus)
    {
      SwitchConsole();
    }
    
    if (Input.touchCount == 3 && !consoleStatus)
    {
      SwitchConsole();
    }
  }
  
  void SwitchConsole()
  {
    if(consoleStatus == true)
    {
      HideConsole();
    }
    else
    {
      ShowConsole();
    }
      
    consoleStatus = !consoleStatus;
  }
  
  void ShowConsole()
  {
    // Each opening returns to the filtered top level and the first page, even if a folder was open
    // before.
    PrepareCurrentButtons(mainButtons);
    
    BackPanelObject.SetActive(true);
    
    offset_assigner = 0;
    RecalculatePositions();
    AssignButtons();
  }
  
  void HideConsole()
  {
    BackPanelObject.SetActive(false);
  }
  
  private class ConsoleButton
  {
    public string id;
    public string text;
    public string required_object;
    public string pic;
    public bool folder;
    public string target_object;
    public string message;
    public string param1;
    
    public List<ConsoleButton> buttons;
    
    public ConsoleButton()
    {
      buttons = new List<ConsoleButton>();
    }
  }
  
  void ReadConfig(string FileName)
  {
    HCXMLParser xmldoc=HCXMLParser.CreateDocument(FileName);
    
    if (xmldoc!=null)
    {
      xmldoc.EnumirateNodes("buttons", ReadButtonDesc, null, mainButtons);
    }
  }
  
  void ReadButtonDesc(HCXMLParser sender, object xml_node, object user_data)
  {
    ConsoleButton cb = new ConsoleButton();
    
    if(user_data is System.Collections.Generic.List<ConsoleButton>)
    {
      System.Collections.Generic.List<ConsoleButton> buttons_list = (System.Collections.Generic.List<ConsoleButton>)user_data;
      
      // An entry is kept only if id, text, required_object and folder all read; otherwise it is
      // skipped without a warning. pic and param1 are optional.
      if(sender.GetValue(xml_node, "id", ref cb.id) &&
         sender.GetValue(xml_node, "text", ref cb.text) &&
         sender.GetValue(xml_node, "required_object", ref cb.required_object) &&
         sender.GetValue(xml_node, "folder", ref cb.folder))
      {
        sender.GetValue(xml_node, "pic", ref cb.pic);
        
        // A non-folder needs target_object and message; a folder instead recurses into its own
        // buttons nodes with xml_node as the parent, filling cb.buttons.
        if(!(cb.folder) && 
           sender.GetValue(xml_node, "target_object", ref cb.target_object) &&
           sender.GetValue(xml_node, "message", ref cb.message)) 
        {
          
          sender.GetValue(xml_node, "param1", ref cb.param1);
          
          buttons_list.Add(cb);
        }
        else if(cb.folder)
        {
          sender.EnumirateNodes("buttons", ReadButtonDesc, xml_node, cb.buttons);
          
          buttons_list.Add(cb);
        }
        else
        {
         DebugExtension.LogWarning("cd.xml is wrong <"+cb.id+">"); 
        }
      }
    }
  }
  
  public void OnCloseButton()
  {
    if(consoleStatus)
    {
      SwitchConsole();
    }
  }
  
  void PrepareCurrentButtons(List<ConsoleButton> cb)
  {
    currentButtons = new List<ConsoleButton>();
    for(int i = 0 ; i < cb.Count ; i++)
    {
      // Only top-level entries whose required_object is found by name in the scene are shown;
      // folder children are not filtered this way.
      string o_name = cb[i].required_object;
      GameObject o = GameObject.Find(o_name);
      
      
      if(o)
      {
        currentButtons.Add(cb[i]);
      }
    }
  }
  
  public void OnPress(DCButton.DCMode mode, string label)
  {
    switch(mode)
    {
      case DCButton.DCMode.Left:
       
        int left_uiButtonsCount = uiButtons.Count;
       
        // Steps back one middle page, which holds uiButtons.Count - 2 entries because both arrows
        // take a slot. With 8 slots, offset 13 becomes 7, and offset 7 becomes 1, which is clamped
        // to 0 because the first page has no Left arrow and shows 7 entries.
        offset_assigner = offset_assigner - (uiButtons.Count - 2);
        if(offset_assigner <= 1)
        {
          offset_assigner = 0;
        }
        AssignButtons();
        
      break ;
      
      case DCButton.DCMode.Right:
        int right_uiButtonsCount = uiButtons.Count;
        int limitButtonsCount = currentButtons.Count;
        
        // Mirrors AssignButtons: the page shows one entry fewer for each arrow it carries. With 8
        // slots and 20 entries, offset 0 moves to 7, then 7 moves to 13, where the last 7 entries
        // fit after the Left arrow.
        if(offset_assigner > 0)
        {
          right_uiButtonsCount--;
        }
        
        if(((offset_assigner) + (right_uiButtonsCount)) < limitButtonsCount)
        {
          right_uiButtonsCount--;
        }
      
        offset_assigner = offset_assigner + right_uiButtonsCount;
        
        AssignButtons();
      break ;
      
      case DCButton.DCMode.Folder:
        // Switches the page to the pressed folder's children; if no id matches, the list is kept
        // and only the offset resets.
        foreach(ConsoleButton cb in currentButtons)
        {
          if(cb.id == label)
          {
            currentButtons = cb.buttons;
            break;
          }
        }
        offset_assigner = 0;
        AssignButtons();
      break ;
      
      case DCButton.DCMode.Simple:
        foreach(ConsoleButton cb in currentButtons)
        {
          if(cb.id == label)
          {
            // Sends message by name to the target object found by name, passing param1 as the
            // argument unless it equals the empty string.
            if(cb.target_object != null && cb.target_object != String.Empty)
            {
              GameObject o = GameObject.Find(cb.target_object);
              if(o)
              {
                if(cb.param1 != String.Empty)
                {
                  o.SendMessage(cb.message, cb.param1);
                }
                else
                {
                  o.SendMessage(cb.message);
                }
              }
            }
            
            break;
          }
        }
        
        OnCloseButton();
      break ;
    }
  }
  
  
  /// <summary>
  /// Rebuilds the slot grid from this object's size. For a 1920x1080 sizeDelta, columns start at x
  /// -730 and step 350 while below 730, giving five slots from -730 to 670; the row at y 50 is
  /// placed, and the next row at -340 falls below yEnd -295, so one row results.
  /// </summary>
  void RecalculatePositions()
  {
    foreach(GameObject o in uiButtons)
    {
      GameObject.DestroyImmediate(o);
    }
    uiButtons.Clear();
    
    RectTransform rect = gameObject.GetComponent<RectTransform>();
    if(rect != null)
    {
      Vector2 sizeDelta = rect.sizeDelta;
      
      int xBegin =(int)(- sizeDelta.x / 2 + xStart);
      int yBegin =(int)(sizeDelta.y / 2 - yStart);
      
      float xEnd = (sizeDelta.x / 2 - xStart);
      float yEnd = - (sizeDelta.y / 2 - yGrid / 2 - 50);
      
      bool loop = true;
      
      int xCounter = 0;
      int yCounter = 0;
      
      // Clones copy the prototype's active state, so it is switched on only while copying.
      ButtonProto.SetActive(true);
      
      while(loop)
      {
        int xCoord = xBegin + xGrid * xCounter;
        int yCoord = yBegin - yGrid * yCounter;
      
        if(xCoord < xEnd)
        {
          GameObject newButton = GameObject.Instantiate(ButtonProto);
          uiButtons.Add(newButton);
          newButton.transform.SetParent(BackPanelObject.transform);
          newButton.transform.localPosition = new Vector3(xCoord, yCoord, 0);
          newButton.transform.localScale = new Vector3(2, 2, 2);
          
          DCButton dcb = newButton.GetComponent<DCButton>();
          if(dcb != null)
          {
            dcb.SetListener(this);
          }
          
          xCounter++;
        }
        else
        {
          yCounter++;
          xCounter = 0;
          
          yCoord = yBegin - yGrid * yCounter;
          
          // The first row is placed without this test; only later rows are checked against yEnd.
          if(yCoord < yEnd)
          {
            loop = false;
          }
        }
      }
      ButtonProto.SetActive(false);
    }
  }
  
  void AssignButtons()
  {
    foreach(GameObject o in uiButtons)
    {
      o.SetActive(false);
    }
    
    int uiButtonsCount = uiButtons.Count;
    int currentButtonsCount = currentButtons.Count;
    int localOffset = offset_assigner;
    
    // toAssign is the exclusive end index into currentButtons. A Left arrow is needed whenever the
    // page does not start at 0, and a Right arrow when entries remain past the slots left over;
    // each arrow takes one slot.
    int toAssign = offset_assigner + uiButtonsCount;
    bool needLeft = false;
    bool needRight = false;
    
    if(localOffset != 0)
    {
      toAssign = toAssign - 1;
      needLeft = true;
    }
    
    if(toAssign < currentButtonsCount)
    {
      toAssign = localOffset + uiButtonsCount - 1;
      if(needLeft)
      {
        toAssign--;
      }
      needRight = true;
    }
    
    int x = 0;
    if(needLeft)
    {
      x++;
      DCButton lButton = uiButtons[0].GetComponent<DCButton>();
      if(lButton != null)
      {
        lButton.SetMode(DCButton.DCMode.Left, String.Empty, String.Empty, String.Empty);
      }
    }
    
    if(needRight)
    {
      DCButton rButton = uiButtons[uiButtons.Count - 1].GetComponent<DCButton>();
      if(rButton != null)
      {
        rButton.SetMode(DCButton.DCMode.Right, String.Empty, String.Empty, String.Empty);
      }
    }
    
    int c1 = localOffset;
    // Clamps to the list length so the last page stops at the final entry; leftover slots stay
    // hidden.
    if(toAssign >= currentButtonsCount)
    {
      toAssign = currentButtonsCount;
    }
    for(;c1 < toAssign; c1++)
    {
      DCButton fButton = uiButtons[x].GetComponent<DCButton>();
      if(fButton != null)
      {
        if(currentButtons[c1].folder)
        {
          fButton.SetMode(DCButton.DCMode.Folder, currentButtons[c1].id, currentButtons[c1].pic, currentButtons[c1].text);
        }
        else
        {
          fButton.SetMode(DCButton.DCMode.Simple, currentButtons[c1].id, currentButtons[c1].pic, currentButtons[c1].text);
        }
        
        x++;
      }
    }
  }
}
