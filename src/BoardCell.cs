/*
 * Lets a board cell accept hex pieces dropped on it. It also reports whether the cell is solved. A
 * drop is refused when this cell's hex is fixed or has no CellInfo, or when hint mode is on.
 * Otherwise, if a hex is being dragged (the static BoardHex.draggingHex), the two cells swap
 * hexes: this cell's hex moves to the cell the dragged hex came from, and the dragged hex is
 * parented here. After every accepted drop, GameBoard is asked whether the puzzle is finished.
 */
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoardCell : MonoBehaviour, IDropHandler
{
    public Image background;
    public BoardHex boardHex;
    public CellInfo cellInfo;
    public int cellColumn;
    public int cellRow;
    public int cellIndex;
    public Dictionary<LineDirectionType, BoardCell> neighbours = new Dictionary<LineDirectionType, BoardCell>();

    /// <summary>
    /// A null CellInfo marks an empty slot, so its background is hidden and its hex object
    /// deactivated instead of initialised.
    /// </summary>
    public void Init(CellInfo ci)
    {
        cellInfo = ci;
        if (ci != null)
        {
            boardHex.initHex(ci);
        }
        else
        {
            background.enabled = false;
            boardHex.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Cells with no CellInfo or no HexInfo count as solved, so they can never block the finish
    /// check. Other cells defer to the hex's own check.
    /// </summary>
    public bool isSolved()
    {
        if (boardHex.cellInfo == null)
        {
            return true;
        }

        if (boardHex.cellInfo.hexInfo == null)
        {
            return true;
        }

        return boardHex.CheckCellSolved();
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (CheckFixedOrHint())
        {
            return;
        }

        if (BoardHex.draggingHex != null)
        {
            // RotateNoMove pieces stay in place, so a drop onto one changes nothing, but the
            // finish check below is also skipped.
            if (CheckForRotateNoMove())
            {
                return; 
            }

            // Later siblings draw on top in Unity UI, so the arriving hex renders above
            // neighbouring cells.
            transform.SetAsLastSibling();
            // Must run before SetParentForAnotherHex, which overwrites boardHex and clears
            // draggingHex, both of which this step reads.
            CheckAndSetParentForCurHex();
            SetParentForAnotherHex();
        }

        if (Singleton<GameBoard>.inst.CheckForFinish())
        {
            Singleton<GameView>.inst.FinishGame();
        }
    }

    private bool CheckFixedOrHint()
    {
        // && binds tighter than ||, so hint mode alone blocks the drop even when boardHex is null.
        return boardHex != null && (boardHex.cellInfo == null || boardHex.cellInfo.hexInfo != null && boardHex.cellInfo.hexInfo.@fixed) || Singleton<GameView>.inst.hintMode;
    }

    private bool CheckForRotateNoMove()
    {
        return boardHex != null && boardHex.cellInfo.hexInfo != null && boardHex.cellInfo.hexInfo.rotationType == RotationType.RotateNoMove;
    }

    private void CheckAndSetParentForCurHex()
    {
        if (boardHex != null)
        {
            // The cell that holds the dragged hex as a child is its origin. If that cell has no
            // hex recorded, no swap back is made.
            if (BoardHex.draggingHex.transform.parent.GetComponent<BoardCell>().boardHex == null)
                return;
            // This cell's hex takes the dragged hex's old place and is recorded in the origin
            // cell, then tweened to the local origin over 0.1 s.
            boardHex.background.rectTransform.SetParent(BoardHex.draggingHex.background.rectTransform.parent);
            BoardHex.draggingHex.transform.parent.GetComponent<BoardCell>().boardHex = boardHex;
            LeanTween.moveLocal(boardHex.gameObject, Vector3.zero, 0.1f);
            boardHex.UpdateHighLight();
            boardHex.CheckNeighboursHighLight();
            // Turned off after the neighbour update, so the hex that was moved away ends up
            // without a highlight.
            boardHex.highlight.enabled = false;
        }
    }

    private void SetParentForAnotherHex()
    {
        BoardHex.draggingHex.background.rectTransform.SetParent(background.rectTransform);
        boardHex = BoardHex.draggingHex;
        boardHex.transform.localPosition = Vector3.zero;
        // Clearing the static reference ends the drag, so no other cell can accept the same hex
        // again.
        BoardHex.draggingHex = null;
        boardHex.UpdateHighLight();
        boardHex.CheckNeighboursHighLight();
    }
}
