/*
 * Builds a hexagonal board of cell sockets from a LevelInfo, links each cell to its neighbours and
 * serializes the cells' state back out. InitBoard runs the steps in order: clear the old board,
 * resize the backgrounds for the rotation, create the cells column by column, fill them, link
 * them, then rotate the container. Cells are held twice in the same column-major order: grouped by
 * column in boardCells for grid lookup, and flat in cellsList for lookup by index. Because both
 * use that order, cellIndex, startCellsInfo positions and the serialized list all match.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using UnityEngine.UI;

public class GameBoard : Singleton<GameBoard> {
	public GameObject CellSocketPrefab;
	public Image background;
	public GameObject cellsContainer;
	public RectTransform cellsContainerBackground;
    private const float ROT_MULT = 0.9f;

    private bool resized;
    public bool isDragging;

    private readonly List<List<BoardCell>> boardCells = new List<List<BoardCell>>();
	public List<BoardCell> cellsList = new List<BoardCell>();
	public float sizeMultipler = 1;

	public void Awake() {
		SetScale();
	}
    
    /// <summary>
    /// Pads get 0.85; other devices get ROT_MULT (0.9) when the content ratio is at least 0.7, and
    /// otherwise full scale.
    /// </summary>
    public void SetScale() {
        float contentRatio = ApplicationController.inst.ContentRatio;
        
        float scale = 1;
		if (ApplicationController.inst.IsPad)
			scale = 0.85f;
		else if (contentRatio >= 0.7f)
			scale = ROT_MULT;

		transform.localScale = new Vector3 (scale, scale, 1);
    }

	public void InitBoard( LevelInfo levelInfo ) {
		ClearBoard();
        // This reads the rotation from GameView's current level rather than from levelInfo, so
        // that level should already be the one being built.
        ResizeIfRotated();

		// With side 3 there are 5 columns of heights 3, 4, 5, 4, 3, giving 19 cells numbered 0 to
		// 18 column by column.
		int width = GetBoardWidth(levelInfo.side);
		int nextCellIndex = 0;
		for( int i = 0; i < width; ++i ) {
		    List<BoardCell> columnCells = new List<BoardCell>();
			for( int j = 0; j < GetColumnHeigth(i, levelInfo.side) ; ++j ) {
				BoardCell boardCell = CreateCellSocket(i, j, levelInfo.side, levelInfo.rotation);
				boardCell.cellIndex = nextCellIndex++;
				columnCells.Add( boardCell );
                cellsList.Add( boardCell );
			}
			boardCells.Add( columnCells );
		}
		FillByLevel(levelInfo);
		FillNeighbours(levelInfo);
		CheckAllForHighlight();

		cellsContainer.transform.localEulerAngles = new Vector3(0, 0, levelInfo.rotation);
		// Rotations that are multiples of 30 but not of 60 turn the background 30 degrees further
		// back: rotation 90 sets the container to 90 and the background to -60.
		if (levelInfo.rotation % 30 == 0 && levelInfo.rotation % 60 != 0)
			cellsContainerBackground.transform.localEulerAngles = new Vector3(0, 0, -1 * levelInfo.rotation + 30);
		else
			cellsContainerBackground.transform.localEulerAngles = new Vector3(0, 0, -1 * levelInfo.rotation);
	}

    /// <summary>
    /// Divides the background sizes by ROT_MULT again when the rotation is not an odd multiple of
    /// 30. The resized flag keeps either step from repeating on later boards. Nothing changes while
    /// sizeMultipler is below 1.
    /// </summary>
    private void ResizeIfRotated() {
        if (sizeMultipler >= 1) {
            if (GameView.inst.currentLevelInfo.rotation % 30 == 0 && GameView.inst.currentLevelInfo.rotation % 60 != 0) {
                if (!resized) {
                    background.rectTransform.sizeDelta *= ROT_MULT;
                    cellsContainerBackground.sizeDelta *= ROT_MULT;
                    resized = true;
                }
            }
            else if (resized) {
                background.rectTransform.sizeDelta /= ROT_MULT;
                cellsContainerBackground.sizeDelta /= ROT_MULT;
                resized = false;
            }
        }
    }
    
	private void CheckAllForHighlight(){
		foreach (List<BoardCell> list in boardCells)
			foreach (BoardCell cell in list)
				if (cell.boardHex != null)
					cell.boardHex.UpdateHighLight();
	}

	/// <summary>
	/// Unlike Destroy, DestroyImmediate removes the old sockets at once, not at the end of the
	/// frame, so they are gone before new ones enter the container.
	/// </summary>
	private void ClearBoard() {
		foreach (List<BoardCell> list in boardCells)
			foreach (BoardCell socket in list)
				DestroyImmediate (socket.gameObject);
		boardCells.Clear();
        cellsList.Clear();
		cellsContainer.transform.rotation = new Quaternion(0,0,0,0);
		cellsContainerBackground.transform.rotation = new Quaternion(0,0,0,0);
	}

	/// <summary>
	/// Reads startCellsInfo in creation order, so it needs one entry per cell: 19 for side 3.
	/// </summary>
	public void FillByLevel( LevelInfo levelInfo ) {
		int i = 0;
		foreach( var column in boardCells ) {
			foreach( var cell in column ) {
				cell.Init( levelInfo.startCellsInfo[ i ] );
				i++;
			}
		}
	}
	
	/// <summary>
	/// Left of the middle, each column is one cell shorter than the next; right of it, one taller.
	/// A shorter column sits half a cell higher. So in the left half, row r of the column to the
	/// left lies half a cell above row r here and becomes TopLeft. The middle column takes the left
	/// rule on its left and the right rule on its right, because both of its neighbours are
	/// shorter.
	/// </summary>
	private void FillNeighbours( LevelInfo levelInfo ) {
		foreach( List<BoardCell> column in boardCells ) {
			foreach( BoardCell cell in column ) { 
				cell.neighbours[LineDirectionType.Top] = GetCell( cell.cellColumn, cell.cellRow + 1);
				cell.neighbours[LineDirectionType.Bottom] = GetCell( cell.cellColumn, cell.cellRow - 1);
				if( cell.cellColumn <= levelInfo.side - 1) {
					cell.neighbours[LineDirectionType.TopLeft] = GetCell( cell.cellColumn - 1, cell.cellRow);
					cell.neighbours[LineDirectionType.BottomLeft] = GetCell( cell.cellColumn - 1, cell.cellRow - 1);
				} else {
					cell.neighbours[LineDirectionType.TopLeft] = GetCell( cell.cellColumn - 1, cell.cellRow + 1);
					cell.neighbours[LineDirectionType.BottomLeft] = GetCell( cell.cellColumn - 1, cell.cellRow);
				}
				if( cell.cellColumn < levelInfo.side  - 1) {
					cell.neighbours[LineDirectionType.BottomRight] = GetCell( cell.cellColumn + 1, cell.cellRow);
					cell.neighbours[LineDirectionType.TopRight] = GetCell( cell.cellColumn + 1, cell.cellRow + 1);
				} else {
					cell.neighbours[LineDirectionType.BottomRight] = GetCell( cell.cellColumn + 1, cell.cellRow - 1);
					cell.neighbours[LineDirectionType.TopRight] = GetCell( cell.cellColumn + 1, cell.cellRow);
				}
			}
		}
	}

	/// <summary>
	/// Any row or column off the board, negative ones included, throws an index exception that is
	/// caught here, so edge cells get null neighbours.
	/// </summary>
	private BoardCell GetCell( int cellColumn, int cellrow ) {
		try {
			List<BoardCell> columnCells = boardCells[cellColumn];
			return columnCells[cellrow];
		}
        catch (System.Exception) {
		}
		return null;
		} 
		
		/// <summary>
		/// Each column starts 0.75 of a cell width after the previous one, so 2 × side − 1 columns
		/// span width × (1.5 × side − 0.5). Example: side 3 and a 400-wide background give a border
		/// of 8 and a cell width of 384 / 4 = 96.
		/// </summary>
		private BoardCell CreateCellSocket(int col, int row, int side, float rotation) {
			GameObject go = Instantiate(CellSocketPrefab);
			BoardCell cell = go.GetComponent<BoardCell>();
			cell.cellRow = row;
			cell.cellColumn = col;
			cell.background.rectTransform.SetParent(cellsContainer.transform);
			cell.background.rectTransform.localScale = Vector3.one;
			float border = background.rectTransform.rect.width * 0.02f;
			float width = (background.rectTransform.rect.width - (border * 2)) / (side * 1.5f - 0.5f);
			float height = width * cell.background.sprite.textureRect.height / cell.background.sprite.textureRect.width;
			cell.background.rectTransform.sizeDelta = new Vector2(width, height);

			// startPos centres a column of side cells on y = 0, and the column term lowers taller
			// columns by half a cell per extra cell. With side 3, the 5-cell middle column runs
			// from −2 to +2 heights.
			Vector2 startPos = new Vector2( background.rectTransform.rect.xMin + width * 0.5f + border,
				( -side * 0.5f + 0.5f) * height );
			cell.background.rectTransform.localScale = Vector3.one;
			cell.background.rectTransform.anchoredPosition = startPos +
				new Vector2( width * col * 0.75f, height * row + height * ( ( side - GetColumnHeigth(col, side) ) * 0.5f ) );
		
			cell.boardHex.SetRotation(rotation);
			return cell;
		}

		private int GetBoardWidth( int side ) {
			return ( (side * 2) - 1);
		}

		/// <summary>
		/// Starts at side − 1 and takes col + 1 steps, rising by one until the height reaches the
		/// board width and then falling by one: side 3 gives 3, 4, 5, 4, 3.
		/// </summary>
		private int GetColumnHeigth( int col, int side ) {
			int width = GetBoardWidth(side);
			int result = side - 1;
			int delta = 1;
		for( int i = 0; i <= col; ++i ) {
			result += delta;
			if( result == width ) {
				delta = -1;
			}
		}
		return result;
	}

	/// <summary>
	/// An empty board counts as finished.
	/// </summary>
	public bool CheckForFinish( ) {
		 foreach( List<BoardCell> column in boardCells ) 
			 foreach( BoardCell cell in column ) 
                if( !cell.isSolved() ) {
                    return false;
                }
		 return true;
	}

	public BoardCell GetBoardCell( int index ) {
		return cellsList[ index ];
	}

    /// <summary>
    /// Null stands for a cell without cellInfo. A cell with cellInfo but no boardHex gets a
    /// CellInfo whose hexInfo is null. Any other cell is written as its hex's cellInfo.
    /// </summary>
    public string GetSerializedGameState() {
        List<BoardCell> cells = new List<BoardCell>();
		foreach( List<BoardCell> column in boardCells ) 
			foreach( BoardCell cell in column ) {
				cells.Add(cell);
			}
        List<CellInfo> cellsInfo = new List<CellInfo>();
        foreach (BoardCell cell in cells) {
			if (cell.cellInfo == null) {
				cellsInfo.Add(null);
			} else {
				if (cell.boardHex == null)
					cellsInfo.Add(new CellInfo() { hexInfo = null});
				else			
	            	cellsInfo.Add (cell.boardHex.cellInfo);
            }
        }
        return JsonWriter.Serialize(cellsInfo);
    }
}
