/*
 * Drives one hexagonal tile on the puzzle board: initHex builds its look from a CellInfo, pointer
 * and drag handlers let the player turn or move it, and the hint methods put it into its solution
 * cell. Each coloured line is compared with the facing side of the neighbouring tile, reached
 * through the parent BoardCell, and matching lines crossfade to a lit sprite. Sprites and line
 * images are looked up by reflection from enum names, so those names must match the public fields.
 * After each turn or swap the tile refreshes itself and its neighbours, then asks the board
 * whether the puzzle is finished.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

public class BoardHex : MonoBehaviour, IBeginDragHandler, IDragHandler,
	IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public Image background;
	public CellInfo cellInfo;
	public Image shadow;

	/// <summary>
	/// Background sprites chosen in initHex from the fixed flag and rotation type; the freeze
	/// variants also mark tiles placed by a hint.
	/// </summary>
	public Sprite backgroundEmpty;
	public Sprite backgroundNormal;
	public Sprite backgroundFreeze;
	public Sprite backgroundRotate;
	public Sprite backgroundRotateFreeze;
	public Sprite backgroundRotateHalfFreeze;

	/// <summary>
	/// Field names here are looked up by string: a LineColorType name gives the plain sprite, the
	/// name plus "Light" gives the lit one, and "Transparent" plus a colour name gives the tinted
	/// transparent one. A name with no matching field yields null.
	/// </summary>
	public Sprite Blue;
	public Sprite BlueLight;
	public Sprite Red;
	public Sprite RedLight;
	public Sprite Green;
	public Sprite GreenLight;
	public Sprite Yellow;
	public Sprite YellowLight;
	public Sprite Orange;
	public Sprite OrangeLight;
	public Sprite Purpur;
	public Sprite PurpurLight;
	public Sprite Black;
	public Sprite BlackLight;
	public Sprite Transparent;
	public Sprite TransparentBlack;
	public Sprite TransparentRed;
	public Sprite TransparentYellow;
	public Sprite TransparentGreen;
	public Sprite TransparentBlue;
	public Sprite TransparentOrange;
	public Sprite TransparentPurpur;
	private Color TransparentColor = new Color(1,1,1,0);
	public Image Top;
	public Image Bottom;
	public Image TopRight;
	public Image TopLeft;
	public Image BottomLeft;
	public Image BottomRight;
	/// <summary>
	/// Crossfade partners of the six line images, named "Fake" plus the direction so
	/// AnimateCrystallHighlight can find them by reflection.
	/// </summary>
	public Image FakeTop;
	public Image FakeBottom;
	public Image FakeTopRight;
	public Image FakeTopLeft;
	public Image FakeBottomLeft;
	public Image FakeBottomRight;
	/// <summary>
	/// Last lit state per unrotated line direction, compared in AnimateCrystallHighlight to skip
	/// repeat animations; ClearLines fills an entry for every direction.
	/// </summary>
	public Dictionary<LineDirectionType, bool> crystalStates = new Dictionary<LineDirectionType, bool>();

	public Image highlight;

	/// <summary>
	/// Lock against new turns while a rotation tween runs; RotateToAngle sets it and
	/// OnHexRotationFinished clears it after a short delay.
	/// </summary>
	private bool iAmRotating = false;
	private const float HEX_ROTATION_SPEED = 0.25f;

	/// <summary>
	/// Scale used during a drag, 10% larger than normal.
	/// </summary>
	private Vector3 upScale = new Vector3(1.1f, 1.1f, 1.1f);
	/// <summary>
	/// Travel speed for hint swaps in world units per second; SwitchHexes divides the distance by
	/// it.
	/// </summary>
	private float speed = 10f;
	/// <summary>
	/// Shared by all tiles, so a hovered tile can tell that some other tile is being dragged.
	/// </summary>
	public static BoardHex draggingHex;
	public Vector3 StartDragPosition;
	public Transform StartDragParent;

	/// <summary>
	/// ClearLines runs first, so stale lines are hidden and every crystalStates key exists before
	/// UpdateHighLight reads it.
	/// </summary>
	public void initHex(CellInfo ci)
	{
		ClearLines ();
		cellInfo = ci;
		highlight.enabled = false;
		// The drop-target highlight is made 5% larger than the background, so it shows around the
		// tile's edge.
		highlight.rectTransform.sizeDelta = background.rectTransform.GetSize() * 1.05f;
		if (cellInfo != null) {
			if (cellInfo.hexInfo == null) {
				background.sprite = backgroundEmpty;
				background.color = new Color (255, 255, 255, 0);
			} else {
				if (cellInfo.hexInfo.@fixed) {
					if (cellInfo.hexInfo.rotationType != RotationType.NoRotate) {
						background.sprite = backgroundRotateFreeze;
					} else {
						background.sprite = backgroundFreeze;
					}
					// Fixed tiles stop blocking raycasts, so pointer and drag events on them go to
					// whatever lies underneath.
					GetComponent<CanvasGroup>().blocksRaycasts = false;
				} else {
					switch (cellInfo.hexInfo.rotationType) {
					case RotationType.NoRotate:
						background.sprite = backgroundNormal;
						break;
					case RotationType.RotateAndMove:
						background.sprite = backgroundRotate;
						break;
					case RotationType.RotateNoMove:
						background.sprite = backgroundRotateHalfFreeze;
						break;
					}
					SetRandomHexColor ();
				}
				// SetupLines assigns sprites and applies the stored rotation instantly before
				// UpdateHighLight compares colours with the neighbours.
				SetupLines ();
				UpdateHighLight ();
			}
		} else {
			background.enabled = false;
		}
	}

	/// <summary>
	/// Gives movable tiles either plain white or a light grey tint, each with about even chance, so
	/// neighbouring tiles look slightly different.
	/// </summary>
	void SetRandomHexColor()
	{
		float randVal = UnityEngine.Random.value;
		if (randVal <= 0.5) {
			background.color = new Color32(255,255,255,255);
		} else {
			background.color = new Color32(210,210,210,255);
		}
	}

	void SetNormalHexColor()
	{
		background.color = new Color32(255,255,255,255);
	}

	/// <summary>
	/// The lineColors keys are unrotated directions, while neighbours are looked up by the rotated
	/// direction. For example, a Red line that now faces TopRight lights up (RedLight, state true)
	/// when the tile at TopRight reports Red or Transparent for that side. A missing or empty
	/// neighbour gives the plain sprite with state false.
	/// </summary>
	public void UpdateHighLight()
	{
		BoardCell myParent = transform.parent.GetComponent<BoardCell> ();
		if (cellInfo == null || myParent == null)
			return;
		
		if (cellInfo.hexInfo == null || cellInfo.educationFake == true)
			return;
		
		foreach(KeyValuePair<LineDirectionType, LineColorType> entry in cellInfo.hexInfo.lineColors)
		{
			LineDirectionType dir = entry.Key;
			if(cellInfo.hexInfo.rotationType != RotationType.NoRotate)
			{
				dir = cellInfo.hexInfo.GetRotatedDirection(entry.Key);
			}
			
			if(!myParent.neighbours.ContainsKey(dir) || myParent.neighbours[dir] == null)
			{
				AnimateCrystallHighlight(entry.Key, entry.Value, getFieldByType<Sprite>(entry.Value.ToString()), false);
				continue;
			}
			
			if(myParent.neighbours[dir].boardHex.cellInfo == null || myParent.neighbours[dir].boardHex.cellInfo.hexInfo == null)
			{
				AnimateCrystallHighlight(entry.Key, entry.Value, getFieldByType<Sprite>(entry.Value.ToString()), false);
				continue;
			}
			
			if(entry.Value != LineColorType.Transparent && (myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) == entry.Value || myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) == LineColorType.Transparent))
			{
				AnimateCrystallHighlight(entry.Key, entry.Value, getFieldByType<Sprite>(entry.Value.ToString()+"Light"), true);
				continue;
			}
			// A transparent line takes its tint from a coloured neighbour, except black, which
			// leaves it plain and unlit.
			if(entry.Value == LineColorType.Transparent && myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) != LineColorType.Transparent)
			{
				if (myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) == LineColorType.Black) {
					AnimateCrystallHighlight(entry.Key, entry.Value, Transparent, false);
				} else {
					Sprite neighbourCrystal = getFieldByType<Sprite> ("Transparent" +myParent.neighbours [dir].boardHex.cellInfo.hexInfo.ColorFor (dir));
					if (neighbourCrystal == null) {
						AnimateCrystallHighlight (entry.Key, entry.Value, Transparent, false);
					} else {
						// Forced because the tint can change between two colours while the state
						// stays true, and the skip check would otherwise keep the old sprite.
						AnimateCrystallHighlight (entry.Key, entry.Value, neighbourCrystal, true, true);
					}
				}
			}
			else
			{
				AnimateCrystallHighlight(entry.Key, entry.Value, getFieldByType<Sprite>(entry.Value.ToString()), false);
				continue;
			}
		}

	}

	/// <summary>
	/// Crossfade: the fake image gets the new sprite at zero alpha, the real line fades out while
	/// the fake fades in over 0.3 s, and on completion the real line takes the sprite at full white
	/// and the fake is hidden. The state is stored at once, before the tween ends.
	/// </summary>
	private void AnimateCrystallHighlight(LineDirectionType ldt, LineColorType lct, Sprite current_color, bool newState, bool force = false)
	{
		if (crystalStates [ldt] == newState && !force) {
			return;
		}
		Image current_line = getFieldByType<Image>(ldt.ToString());
		Image current_line_fake = getFieldByType<Image>("Fake"+ldt.ToString());

		current_line_fake.gameObject.SetActive (true);
		current_line_fake.sprite = current_color;
        current_line_fake.color = TransparentColor;

        LeanTween.alpha(current_line.GetComponent<RectTransform>(), 0, 0.3f);
        LeanTween.alpha(current_line_fake.GetComponent<RectTransform>(), 1, 0.3f).setOnComplete(() =>
        {
            current_line.sprite = current_color;
            current_line.color = Color.white;
            current_line_fake.gameObject.SetActive(false);
        });
        crystalStates [ldt] = newState;
	}

	/// <summary>
	/// Mirrors the rules in UpdateHighLight but returns the result instead of animating: two
	/// transparent sides don't count as a match, a neighbour that is transparent or has the same
	/// colour does, and a transparent line matches any neighbour colour except black.
	/// </summary>
	private bool CheckCrystallHighlighted(LineDirectionType ldt)
	{
		BoardCell myParent = transform.parent.GetComponent<BoardCell> ();

		LineColorType currentLineColor = cellInfo.hexInfo.lineColors[ldt];
		LineDirectionType dir = ldt;
		if(cellInfo.hexInfo.rotationType != RotationType.NoRotate)
		{
			dir = cellInfo.hexInfo.GetRotatedDirection(ldt);
		}

		if(myParent.neighbours[dir] == null)
		{
			return false;
		}

		if(myParent.neighbours[dir].boardHex.cellInfo == null || myParent.neighbours[dir].boardHex.cellInfo.hexInfo == null)
		{
			return false;
		}

		if(currentLineColor == LineColorType.Transparent && myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) == LineColorType.Transparent)
		{
			return false;
		}
		
		if(myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) == currentLineColor || myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) == LineColorType.Transparent)
		{
			return true;
		}
		if(currentLineColor == LineColorType.Transparent && myParent.neighbours[dir].boardHex.cellInfo.hexInfo.ColorFor(dir) != LineColorType.Black){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Empty cells and educationFake cells count as solved, so only real tiles can hold back the
	/// finish check. A tile with no BoardCell parent never counts as solved.
	/// </summary>
	public bool CheckCellSolved()
	{
		BoardCell myParent = transform.parent.GetComponent<BoardCell> ();
		if(myParent == null)
			return false;
		if(cellInfo == null || cellInfo.educationFake)
			return true;
		if(cellInfo.hexInfo == null)
			return true;
		
		foreach(KeyValuePair<LineDirectionType, LineColorType> entry in cellInfo.hexInfo.lineColors)
		{
			if (!CheckCrystallHighlighted(entry.Key))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Needed after a turn or swap because each neighbour's lit state depends on this tile's facing
	/// sides.
	/// </summary>
	public void CheckNeighboursHighLight()
	{
		BoardCell myParent = transform.parent.GetComponent<BoardCell> ();
		if(myParent == null)
			return;
		
		foreach(KeyValuePair<LineDirectionType, BoardCell> entry in myParent.neighbours)
		{
			if(entry.Value != null && entry.Value.boardHex != null)
				entry.Value.boardHex.UpdateHighLight();
		}
	}

	/// <summary>
	/// An angle that is a multiple of 30 but not of 60 is moved up by 30 so it lands on a hex side.
	/// For example 90 becomes 120, while 60 stays 60. The background turns by the negative angle
	/// and each line adds the positive one.
	/// </summary>
	public void SetRotation(float rotVal)
	{
		float rotation = rotVal;
		if (rotVal % 30 == 0 && rotVal % 60 != 0) {
			rotation += 30;
		}
		background.transform.localEulerAngles = new Vector3 (0, 0, -1 * rotation);
		Vector3 addRotationAngle = new Vector3 (0, 0, rotation);
		Top.transform.localEulerAngles += addRotationAngle;
		Bottom.transform.localEulerAngles += addRotationAngle;
		TopRight.transform.localEulerAngles += addRotationAngle;
		TopLeft.transform.localEulerAngles += addRotationAngle;
		BottomRight.transform.localEulerAngles += addRotationAngle;
		BottomLeft.transform.localEulerAngles += addRotationAngle;
	}

	private void SetupLines()
	{
		foreach(KeyValuePair<LineDirectionType, LineColorType> entry in cellInfo.hexInfo.lineColors){
			Image line = getFieldByType<Image> (entry.Key.ToString());
			Sprite lineColor = getFieldByType<Sprite> (entry.Value.ToString ());
			line.enabled = true;
			line.sprite = lineColor;
			// Each line spans half the background's width and its full height.
			line.rectTransform.sizeDelta = new Vector2 (background.rectTransform.GetWidth () / 2, background.rectTransform.GetHeight ());
		}
		RotateToAngle (cellInfo.hexInfo.GetRotationAngle (), false);
	}

	/// <summary>
	/// GetField with no binding flags finds only public fields, so private fields such as
	/// TransparentColor can't be reached, and an unknown name returns default(T) (null for sprites
	/// and images).
	/// </summary>
	private T getFieldByType<T>(string fieldName)
	{
		FieldInfo field = GetType().GetField(fieldName);
		if (field != null)
			return (T)field.GetValue(this);
		return default(T);
	}

	private void ClearLines()
	{
		// Relies on a public Image field for every LineDirectionType name.
		foreach(string name in Enum.GetNames(typeof(LineDirectionType))){
			Image line = getFieldByType<Image> (name);
			if (line != null)
				line.enabled = false;
			crystalStates[(LineDirectionType) Enum.Parse(typeof(LineDirectionType), name)] = false;
		}
	}

	void SetZoom(bool enlarge)
	{
		if (enlarge)
			LeanTween.scale (gameObject, upScale, 0.1f);
		else
			LeanTween.scale (gameObject, Vector3.one, 0.1f);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (cellInfo == null || cellInfo.hexInfo == null || iAmRotating || cellInfo.hexInfo.@fixed)
		{
			return;
		}
		
		if(cellInfo.hexInfo.rotationType == RotationType.NoRotate)
		{
			Singleton<AudioController>.inst.PlaySound(SoundType.HexDrag);
		}
		else
		{
			// Started by name because StopCoroutine with a string can only stop coroutines started
			// with a string.
			StartCoroutine("OnTouchDown");
		}
	}
	
    public void OnPointerUp(PointerEventData eventData)
	{
		StopCoroutine("OnTouchDown");
	}

	/// <summary>
	/// Long-press auto-turn: while exactly one finger stays down, the tile turns one step every 0.5
	/// s. OnPointerUp or OnPointerExit stops it.
	/// </summary>
	IEnumerator OnTouchDown()
	{
		while (Input.touchCount == 1)
		{
			yield return new WaitForSeconds(0.5f);
			// The model turns first, so the highlight check run at the end of the tween sees the
			// new orientation.
			cellInfo.hexInfo.RotateNext();
			RotateToAngle(-60, true);
			Singleton<AudioController>.inst.PlaySound(SoundType.HexDrag);
		}
	}

	/// <summary>
	/// In hint mode a tap places this tile by hint instead of turning it.
	/// </summary>
	public void OnClick()
	{
		Singleton<GameView>.inst.userMakedFirstTurn = true;
		Singleton<GameView>.inst.ResetHighlightTimer();
		
		if(Singleton<GameView>.inst.hintMode)
		{
			UseHint();
			return;
		}
		
		if(cellInfo == null || cellInfo.hexInfo == null || cellInfo.hexInfo.rotationType == RotationType.NoRotate || iAmRotating || cellInfo.hexInfo.@fixed)
		{
			return;
		}
		
		cellInfo.hexInfo.RotateNext();

		RotateToAngle(-60, true);
        Singleton<AudioController>.inst.PlaySound(SoundType.HexDrag);
    }
    /// <summary>
    /// With tweening, the six lines turn over 0.25 s, but OnHexRotationFinished is scheduled at
    /// 0.225 s, and the lock lifts 0.15 s after that, about 0.375 s after the start. Without
    /// tweening the lines snap at once and the lock clears immediately.
    /// </summary>
    public void RotateToAngle(float angle, bool tween = true)
	{
		iAmRotating = true;
		Image[] allImages = { Top, TopRight, BottomRight, Bottom, BottomLeft, TopLeft};
		if (tween)
		{
			foreach (Image itemImage in allImages)
			{
				Vector3 vectRotate = itemImage.transform.rotation.eulerAngles + new Vector3(0, 0, angle);
				LeanTween.rotate(itemImage.gameObject, vectRotate, HEX_ROTATION_SPEED).setEase(LeanTweenType.easeInOutCubic);
			}
			LeanTween.delayedCall(0.225f, OnHexRotationFinished);
		}
		else
		{
			foreach (Image itemImage in allImages)
			{
				itemImage.rectTransform.Rotate(0, 0, angle);
				iAmRotating = false;
			}
		}
	}

	/// <summary>
	/// Refreshes its own and its neighbours' highlights before the solved check, so the finish
	/// check sees the lit states after the turn.
	/// </summary>
	void OnHexRotationFinished()
	{
		UpdateHighLight();
		CheckNeighboursHighLight();
		
		if (CheckCellSolved() && Singleton<GameBoard>.inst.CheckForFinish())
		{
			Singleton<GameView>.inst.FinishGame();
		}
		LeanTween.delayedCall(0.15f, () => {iAmRotating = false; });
	}
	
	/// <summary>
	/// Uses up one stored hint, records it against the level title and saves progress. Hint mode is
	/// switched off even when the hint can't be applied.
	/// </summary>
	public void UseHint()
	{
		if (CanUseHint())
		{
			Singleton<PlayerProgressManager>.inst.UseOneHintAvailible();
			Singleton<PlayerProgressManager>.inst.RegisterHintUse(Singleton<GameView>.inst.currentLevel.title);
			Singleton<PlayerProgressManager>.inst.SaveCurrentUncompletedGame();
			Singleton<AudioController>.inst.PlaySound(SoundType.HintUse);
		}
		Singleton<GameView>.inst.DisableHint();
	}

	/// <summary>
	/// Unlike UseHint, this takes nothing from the stored hints, reports to analytics, and returns
	/// whether the hint was applied, leaving hint mode alone.
	/// </summary>
	public bool UseVideoHint()
	{
		if (CanUseHint())
		{
			Singleton<PlayerProgressManager>.inst.RegisterHintUse(Singleton<GameView>.inst.currentLevel.title);
			Singleton<AnalyticsController>.inst.RegisterVideoHintUse(Singleton<GameView>.inst.currentLevel.title);
			Singleton<PlayerProgressManager>.inst.SaveCurrentUncompletedGame();
			Singleton<AudioController>.inst.PlaySound(SoundType.HintUse);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The solution entry is read by the parent cell's index. CheckSolution does the placement, so
	/// a true result means the tile has already been moved or turned.
	/// </summary>
	bool CanUseHint()
	{
		BoardCell myParent = transform.parent.GetComponent<BoardCell> ();
		if(CheckForNull()) {
			return false;
		}
		if(cellInfo.hexInfo.@fixed) {
			return false;
		}
		CellInfo cellSolutionInfo = Singleton<GameView>.inst.currentLevelInfo.solutionCellsInfo[myParent.cellIndex];
		return CheckSolution(cellSolutionInfo);
	}

	/// <summary>
	/// A tile that can turn but not move only needs its orientation fixed.
	/// </summary>
	bool CheckSolution(CellInfo cellSolutionInfo)
	{
		if(cellInfo.hexInfo.rotationType == RotationType.RotateNoMove) {
			RotateHex();
			return true;
		}
		return CheckSolutionMove(cellSolutionInfo);
	}

	/// <summary>
	/// When IsMatchInfo reports that this tile fits its cell's solution, the tile stays put.
	/// Otherwise it is sent to a cell where it belongs.
	/// </summary>
	bool CheckSolutionMove(CellInfo cellSolutionInfo)
	{
		if (cellSolutionInfo != null) {
			if (cellInfo.IsMatchInfo(cellSolutionInfo)) {
				return CheckSolutionMoveMatched(cellSolutionInfo);
			} else {
				return CheckSolutionMoveNotMatched(cellSolutionInfo);
			}
		}
		return false;
	}

	bool CheckSolutionMoveMatched(CellInfo cellSolutionInfo)
	{
		if (cellInfo.hexInfo.rotationType != RotationType.NoRotate) {
			RotateHexV2 (cellSolutionInfo);
		} else {
			// A tile that can't turn and already fits is only frozen.
			background.sprite = backgroundFreeze;
			SetNormalHexColor ();
			cellInfo.hexInfo.@fixed = true;
		}
		return true;
	}

	/// <summary>
	/// When no target cell is found, the match is checked again, and the tile is frozen in place if
	/// it fits. Otherwise the hint fails and returns false.
	/// </summary>
	bool CheckSolutionMoveNotMatched(CellInfo cellSolutionInfo)
	{
		BoardCell cellToReplace = FindCellToReplace();
		if (cellToReplace == null) {
			if (cellInfo.IsMatchInfo(cellSolutionInfo)) {
				background.sprite = backgroundFreeze;
				SetNormalHexColor();
				cellInfo.hexInfo.@fixed = true;
				return true;
			} else {
				Debug.Log("cell to swap not found");
			}
			return false;
		}
		SwitchHexes(cellToReplace);
		return true;
	}

	bool CheckForNull()
	{
		if(cellInfo == null || cellInfo.hexInfo == null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turns by the difference between the Top angle and the current angle, so the tile ends facing
	/// Top, and stores Top in the model before the highlights are refreshed.
	/// </summary>
	void RotateHex()
	{
		RotateToAngle(cellInfo.hexInfo.GetRotationAngle(LineDirectionType.Top) - cellInfo.hexInfo.GetRotationAngle(), true);
		cellInfo.hexInfo.currentRotation = LineDirectionType.Top;
		UpdateHighLight();
		CheckNeighboursHighLight();
		background.sprite = backgroundRotateFreeze;
		SetNormalHexColor();
		cellInfo.hexInfo.@fixed = true;
	}

	void RotateHexV2(CellInfo cellSolutionInfo)
	{
		RotateToAngle(cellInfo.hexInfo.GetRotationAngle(LineDirectionType.Top) - cellInfo.hexInfo.GetRotationAngle(), true);
		cellInfo.hexInfo.currentRotation = LineDirectionType.Top;
		// The target cell is the board cell at the position of this solution entry in the solution
		// list.
		BoardCell toCell = Singleton<GameBoard>.inst.GetBoardCell(Singleton<GameView>.inst.currentLevelInfo.solutionCellsInfo.IndexOf(cellSolutionInfo));
		// A tile already in its solution cell is only turned.
		if(cellInfo.hexInfo.rotationType == RotationType.RotateAndMove && toCell != transform.parent.GetComponent<BoardCell>())
		{
			SwitchHexes(toCell);
		} else
		{
			UpdateHighLight();
			CheckNeighboursHighLight();
		}
		background.sprite = backgroundRotateFreeze;
		SetNormalHexColor();
		cellInfo.hexInfo.@fixed = true;
	}

	/// <summary>
	/// Returns the first solution cell that this tile fits and whose current tile does not fit, so
	/// cells that are already correct are never displaced.
	/// </summary>
	BoardCell FindCellToReplace()
	{
		foreach (CellInfo cellSolution in Singleton<GameView>.inst.currentLevelInfo.solutionCellsInfo) {
			if (cellSolution == null) {
				continue;
			}
			if (cellInfo.IsMatchInfo(cellSolution)) {
				BoardCell cellToReplace = Singleton<GameBoard>.inst.GetBoardCell(Singleton<GameView>.inst.currentLevelInfo.solutionCellsInfo.IndexOf(cellSolution));
				if (!cellToReplace.boardHex.cellInfo.IsMatchInfo(cellSolution))
				{
					return cellToReplace;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Both backgrounds are moved under the hint canvas so they draw above the board while flying.
	/// The boardHex references are swapped at once, so toCell now holds this tile. The travel time
	/// is distance divided by speed: a distance of 2 gives 0.2 s, or 0.38 s when the cells are
	/// neighbours.
	/// </summary>
	void SwitchHexes(BoardCell toCell)
	{
		BoardCell currentCell = transform.parent.GetComponent<BoardCell>();

		background.rectTransform.SetParent(Singleton<GameView>.inst.hintCanvas.transform);
		toCell.boardHex.background.rectTransform.SetParent(Singleton<GameView>.inst.hintCanvas.transform);
		toCell.background.rectTransform.SetAsLastSibling();
		currentCell.background.rectTransform.SetAsLastSibling();

		currentCell.boardHex = toCell.boardHex;
		toCell.boardHex = this;
		toCell.boardHex.ShowHighlightBig();
		currentCell.boardHex.ShowHighlightBig();
		GameObject trail1 = SpawnTrail(toCell.boardHex.background.rectTransform);
		GameObject trail2 = SpawnTrail(currentCell.boardHex.background.rectTransform);

		LTBezierPath path = CalculatePath(toCell.background.rectTransform.position, currentCell.background.rectTransform.position);
		LTBezierPath path2 = CalculatePath(currentCell.background.rectTransform.position, toCell.background.rectTransform.position);
		
		float time = Vector3.Magnitude(toCell.background.rectTransform.position - currentCell.background.rectTransform.position) / speed;
		if (toCell.neighbours.ContainsValue(currentCell)) {
			time = time * 1.9f;
		}
		LeanTween.move(toCell.boardHex.gameObject, path2, time);
		LeanTween.move(currentCell.boardHex.gameObject, path, time).setOnComplete(() => 
		{
			OnEndSwitch(currentCell, toCell, trail1, trail2);
		});
	}

	/// <summary>
	/// Restores the backgrounds under their new cells, then after 0.1 s shrinks the enlarged
	/// highlights, refreshes both areas and freezes the arrived tile. A tile that can turn is first
	/// rotated to face Top. The explosion effect is removed after 0.6 s.
	/// </summary>
	void OnEndSwitch(BoardCell currentCell, BoardCell toCell, GameObject trail1, GameObject trail2)
	{
		GameObject expl = SpawnExplosion(toCell.boardHex.background.rectTransform);
		Destroy(trail1);
		Destroy(trail2);
		background.rectTransform.SetParent(toCell.transform);
		currentCell.boardHex.background.rectTransform.SetParent(currentCell.transform);
		LeanTween.delayedCall(0.1f, () => {
			UpdateHighLight();
			toCell.boardHex.HideHighlightBig();
			currentCell.boardHex.HideHighlightBig();
			currentCell.boardHex.UpdateHighLight();
			currentCell.boardHex.CheckNeighboursHighLight();
			if (toCell.boardHex.cellInfo.hexInfo.rotationType == RotationType.NoRotate) {
				toCell.boardHex.background.sprite = backgroundFreeze;
				SetNormalHexColor();
				toCell.boardHex.cellInfo.hexInfo.@fixed = true;
				toCell.boardHex.UpdateHighLight();
				toCell.boardHex.CheckNeighboursHighLight();
			}
			if (toCell.boardHex.cellInfo.hexInfo.rotationType == RotationType.RotateAndMove) {
				RotateToAngle(cellInfo.hexInfo.GetRotationAngle(LineDirectionType.Top) - cellInfo.hexInfo.GetRotationAngle(), true);
				cellInfo.hexInfo.currentRotation = LineDirectionType.Top;
				background.sprite = backgroundRotateFreeze;
				SetNormalHexColor();
				toCell.boardHex.cellInfo.hexInfo.@fixed = true;
				toCell.boardHex.UpdateHighLight();
				toCell.boardHex.CheckNeighboursHighLight();
			}
			if (Singleton<GameBoard>.inst.CheckForFinish())
			{
				Singleton<GameView>.inst.FinishGame();
			}
		});
		LeanTween.delayedCall(0.6f, () => {
			Destroy(expl);
		}	);
	}

	/// <summary>
	/// The two middle points lie between the start position turned -30° and the end position turned
	/// 30° about the z axis through the origin, at 40% and 60% of the way, which bends the path
	/// instead of drawing a straight line.
	/// </summary>
	LTBezierPath CalculatePath(Vector3 startPosition, Vector3 finishPosition)
	{
		Vector3 p2 = Quaternion.AngleAxis(30, Vector3.forward) * finishPosition;
		Vector3 p3 = Quaternion.AngleAxis(-30, Vector3.forward) * startPosition;
		Vector3 p4 = Vector3.Lerp(p2, p3, 0.4f);
		Vector3 p5 = Vector3.Lerp(p2, p3, 0.6f);

		return new LTBezierPath(
			new Vector3[]{
				startPosition,
				p4,
				p5,
				finishPosition
		});
	}

	GameObject SpawnTrail(RectTransform parent)
	{
		return SpawnEffect(parent, Singleton<GameView>.inst.trailPrefab);
	}

	GameObject SpawnExplosion(RectTransform parent)
	{
		return SpawnEffect(parent, Singleton<GameView>.inst.explosionPrefab );
	}

	/// <summary>
	/// The prefab must carry a ParticleSystem. Its emitter radius scales with the parent width, so
	/// a width of 150 gives a radius of 1.
	/// </summary>
	GameObject SpawnEffect(RectTransform parent, GameObject prefab)
	{
		GameObject effect = UnityEngine.Object.Instantiate(prefab);
		effect.transform.SetParent(parent);
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = Vector3.one;
		ParticleSystem effectParticles = effect.GetComponent<ParticleSystem>();
		ParticleSystem.ShapeModule shape = effectParticles.shape;
		shape.radius  = parent.rect.width / 150;
		return effect;
	}

	/// <summary>
	/// Pairs with HideHighlightBig: multiplying and then dividing by 1.2 brings the size back (100
	/// becomes 120, then 100), so unpaired calls would leave the size changed.
	/// </summary>
	public void ShowHighlightBig()
	{
		highlight.enabled = true;
		highlight.rectTransform.sizeDelta *= 1.2f;
	}

	public void HideHighlightBig()
	{
		highlight.enabled = false;
		highlight.rectTransform.sizeDelta /= 1.2f;
	}

	/// <summary>
	/// Empty tiles, fixed tiles and tiles that turn but can't move can't be dragged; NoRotate and
	/// RotateAndMove tiles can.
	/// </summary>
	bool CantDrag()
	{
		if(cellInfo == null || cellInfo.hexInfo == null || cellInfo.hexInfo.rotationType == RotationType.RotateNoMove || cellInfo.hexInfo.@fixed)
		{
			return true;
		}
		return false;
	}

	#region Handlers
	public void OnBeginDrag(PointerEventData eventData)
	{
		if(CantDrag())
		{
			return;
		}
		Singleton<GameBoard>.inst.isDragging = true;
		draggingHex = this;
		// The parent cell moves to the end of its siblings so the dragged tile draws above the
		// other cells.
		transform.parent.SetAsLastSibling();
		StartDragPosition = transform.position;
		StartDragParent = transform.parent;
		// Raycasts pass through the dragged tile so the tiles underneath still receive
		// pointer-enter and pointer-exit events.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		SetZoom(true);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (Singleton<GameView>.inst.hintMode)
		{
			return;
		}
		
		if(CantDrag())
		{
			return;
		}
		// The z distance equals the camera's negative z, which maps the pointer onto the z = 0
		// plane when the camera sits on the negative z side.
		transform.position = Camera.main.ScreenToWorldPoint( new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// An unchanged parent means the tile was not placed anywhere, so it snaps back to where it
		// started.
		if(StartDragParent == transform.parent)
		{
			transform.position = StartDragPosition;
		} else {
			if(!CantDrag())
			{
				Singleton<AudioController>.inst.PlaySound(SoundType.HexDrop);
			}
		}
		Singleton<GameView>.inst.userMakedFirstTurn = true;
		Singleton<GameView>.inst.ResetHighlightTimer();
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		SetZoom(false);
		Singleton<GameBoard>.inst.isDragging = false;
	}

	/// <summary>
	/// While another tile is being dragged, this tile shows its highlight as a drop target unless
	/// it is fixed or can't move.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		if(!Singleton<GameBoard>.inst.isDragging)
		{
			return;
		}
		if(draggingHex != null)
		{
			if(cellInfo.hexInfo != null)
			{
				if(cellInfo.hexInfo.@fixed || cellInfo.hexInfo.rotationType == RotationType.RotateNoMove)
				{
					return;
				}
			}
			highlight.enabled = true;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Leaving the tile also cancels a long-press auto-turn.
		StopCoroutine("OnTouchDown");
		if(Singleton<GameBoard>.inst.isDragging)
		{
			highlight.enabled = false;
		}
	}
	#endregion
}
