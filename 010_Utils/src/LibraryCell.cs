/*
 * Shows one card slot in a library grid. Awake puts its own card instance under cardAnchor, and
 * Init links the owning UILibEditorLight so SelectButton can report this cell back. Acrualize
 * reads the player's card collection to choose a frame style and count label, and stores the style
 * so IsGrayMode can answer later. CheckOptimalVisible hides the card, frame and button children
 * while the cell lies outside a horizontal range and shows them again when it comes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class LibraryCell : MonoBehaviour {
	enum BorderStyle { Closed, Normal, Reached }

	public GameObject cardPrefab;
	public GameObject cardAnchor;
	public GameObject glowFrame;
	public GameObject blueFrame, greyFrame, yellowFrame;
	public GameObject FrameRoot, ButtonRoot;
	public Text textCount;

	/// <summary>
	/// Last applied visibility of the child roots. It starts true on the assumption that the
	/// children begin active, because CheckOptimalVisible only touches them when this value
	/// changes.
	/// </summary>
	private bool optivizedVisible;

	private UILibEditorLight parentEditor;

	private RectTransform myTransform;

	private BorderStyle borderStyle;
	private HudCardController cardController;

	void Awake () {
	
		optivizedVisible = true;

		myTransform = gameObject.GetComponent<RectTransform>();
		
		GameObject go = Instantiate (cardPrefab.gameObject, Vector3.zero, Quaternion.Euler (0, 0, 0)) as GameObject;
		go.transform.SetParent(cardAnchor.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(1,1,1);

		cardController = go.GetComponent<HudCardController>();
	}

	public void Init (UILibEditorLight el){
		parentEditor = el;
	}

	public HudCardController GetCardController(){
		return cardController;
	}

	public Vector2 GetCardPosition(){
		return new Vector2(cardController.transform.position.x, cardController.transform.position.y);
	}

	public void SelectButton (){
		parentEditor.SelectCard(this);
	}

	/// <summary>
	/// Each style turns on exactly one of the three frames, and only Closed puts the card into
	/// grayscale. The chosen style is stored for IsGrayMode.
	/// </summary>
	private void SetBorderStyle (BorderStyle bs){
		switch (bs) {

			case BorderStyle.Closed:
				cardController.SetGrayscaleMode(true);
				yellowFrame.SetActive(true);
				greyFrame.SetActive(false);
				blueFrame.SetActive(false);
				break;
			case BorderStyle.Normal:
				cardController.SetGrayscaleMode(false);
				yellowFrame.SetActive(false);
				greyFrame.SetActive(false);
				blueFrame.SetActive(true);
				break;
			case BorderStyle.Reached:
				cardController.SetGrayscaleMode(false);
				yellowFrame.SetActive(false);
				greyFrame.SetActive(true);
				blueFrame.SetActive(false);
				break;
		}
		borderStyle = bs;
	}

	public bool IsGrayMode(){
		return borderStyle == BorderStyle.Closed;
	}

	public void Acrualize(HCPlayerProfileCards pc){

		// There are three outcomes. A card missing from the library is Closed. A card present with
		// count 0 is Reached and its count text is left as it was. Any other count is Normal with
		// the count shown, and a negative count shows "--".
		if (pc.IsExistCardInLibrary(cardController.cardId)){

			int count = pc.GetCardCount(cardController.cardId);

			if (count == 0) {
				SetBorderStyle(BorderStyle.Reached);
			}
			else {
				SetBorderStyle(BorderStyle.Normal);
				
				if (count>0){
					textCount.text = count.ToString();
				} else {
					textCount.text = "--";
				}
			}
		} 
		else {
			SetBorderStyle(BorderStyle.Closed);
		}

		// The glow frame is cleared on every refresh, whatever style was chosen.
		glowFrame.SetActive(false);
	}

	public void CheckOptimalVisible(float left_lemit, float right_limit){

		if (gameObject.activeSelf){
			
			// The edges come from the centre position plus or minus half the width, which matches
			// the cell only with a centred pivot. For example, x 300 and width 200 give edges 200
			// and 400.
			float left_edge  = myTransform.anchoredPosition.x - myTransform.sizeDelta.x/2;
			float right_edge = myTransform.anchoredPosition.x + myTransform.sizeDelta.x/2;

			// The cell is visible when either edge falls inside the limits, so with limits 0..250
			// the edges 200/400 count as visible. A cell whose two edges both lie outside the
			// range counts as hidden.
			bool visible = (left_edge>=left_lemit && left_edge<=right_limit) || (right_edge>=left_lemit && right_edge<=right_limit);

			// XOR is true only when visibility changed, so SetActive runs on transitions rather
			// than every check.
			if (visible ^ optivizedVisible){
				cardAnchor.SetActive(visible);
				FrameRoot.SetActive(visible);
				ButtonRoot.SetActive(visible);
				optivizedVisible = visible;
			}
		}
	}
}
