/*
 * Builds the placement grid shown under a unit being moved. It places cell sprites in a diagonal
 * layout, adds a replace-arrows object centred on them, and tints the cells green or red by
 * placement. CreateGrid and DeleteGrid pair up; DeleteGrid destroys the cells and the arrows. The
 * cg and dg context-menu entries build an 8x8 grid and tear it down immediately.
 */
using UnityEngine;

public class UnitCellGrid : MonoBehaviour {

	private GameObject cell;

	private int currentCellLenght;

	private GameObject[] cellGrid;
	private SpriteRenderer[] cellGridSprites;

	private GameObject allArrows;

	public void CreateGrid(int lenght, int width) {
		if (cell == null)
			cell = PrefabsManager.instance.cell;


		// Example: lenght 2 and width 3 give 6 cells. CreateReplaceArrows reads cellGrid[0], so
		// both sizes must be at least 1.
		currentCellLenght = lenght * width;

		cellGrid = new GameObject[currentCellLenght];
		cellGridSprites = new SpriteRenderer[currentCellLenght];

		int num = 0;
		int len = 0;
		Vector2 next = Vector2.zero;
		for (int i = 0; i < lenght; i++) {
			for (int j = 0; j < width; j++) {
				GameObject obj = Instantiate(cell);
				cellGrid [num] = obj;

				obj.transform.parent = transform;
				obj.transform.localPosition = next;
				obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

				SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
				cellGridSprites [num] = sr;


				// Each cell steps 0.22 left and 0.12 down along the row.
				next += new Vector2(x: -0.22f, y: -0.12f);

				num++;
			}

			len++;
			// The next row starts shifted right and down. Example: row 1 starts at (0.22,-0.12),
			// so its second cell sits at (0,-0.24).
			next = new Vector2 (
				x: 0.22f * len,
				y: -0.12f * len);
		}

		CreateReplaceArrows(width, lenght);
	}

	private void CreateReplaceArrows(int width, int height) {
		var firstCell = cellGrid[0];
		var lastCell = cellGrid[currentCellLenght - 1];

		// Midpoint of the first and last cells. In a 2x2 grid these are (0,0) and (0,-0.24),
		// giving (0,-0.12).
		var arrowsPosition = new Vector3(
			(firstCell.transform.localPosition.x + lastCell.transform.localPosition.x) / 2,
			(firstCell.transform.localPosition.y + lastCell.transform.localPosition.y) / 2,
			firstCell.transform.localPosition.z);

		allArrows = Instantiate(PrefabsManager.instance.replaceArrows);
		allArrows.transform.parent = transform;
		allArrows.name = "ReplaceArrows";
		allArrows.transform.localPosition = arrowsPosition;
		allArrows.transform.localRotation = Quaternion.Euler(Vector3.zero);
        var unitCellGridArrows = allArrows.GetComponent<UnitCellGridArrows>();

        var firstCellSprite = cellGridSprites[0];
        // Cell size in world units is the pixel rect divided by pixels per unit, then scaled by
        // the cell's local scale.
        var firstCellSize = firstCellSprite.sprite.rect.size /firstCellSprite.sprite.pixelsPerUnit;
        var cellSize = new Vector2(firstCellSize.x * firstCellSprite.transform.localScale.x, firstCellSize.y * firstCellSprite.transform.localScale.y);
        // Arrows draw at the same sorting order as the unit's sprite.
        var unitSortOrder = transform.parent.GetComponentInChildren<Replace>().GetComponent<SpriteRenderer>().sortingOrder;
        unitCellGridArrows.SetSortingOrder(unitSortOrder);
        // The size is passed as (width, lenght), in the order SetSize uses for its diagonal axes.
        unitCellGridArrows.SetSize(new Vector2(width, height), cellSize);
    }

	private void DestroyReplaceArrows() {
		if(this.allArrows != null)
			Destroy(allArrows);
	}

	public void DeleteGrid() {
		for (int i = 0; i < currentCellLenght; i++) {
			Destroy (cellGrid[i]);
		}
		cellGrid = null;
		cellGridSprites = null;

		currentCellLenght = 0;

		DestroyReplaceArrows();
	}

	public void UpdateGrid(bool canPlace) {
		// Green or red, both at 40% opacity.
		Color colour = canPlace ? new Color(0f, 1f, 0f, 0.4f) : new Color(1f, 0f, 0f, 0.4f);

		for (int i = 0; i < currentCellLenght; i++) {
			cellGridSprites [i].color = colour;
		}
	}

	[ContextMenu("cg")]
	public void cg() {
		CreateGrid(8, 8);
	}

	[ContextMenu("dg")]
	public void dg() {
		DeleteGridTemp();
	}

	/// <summary>
	/// Unlike DeleteGrid, this uses DestroyImmediate and leaves the arrows in place.
	/// </summary>
	private void DeleteGridTemp() {
		for (int i = 0; i < currentCellLenght; i++) {
			DestroyImmediate (cellGrid[i]);
		}
		cellGrid = null;
		cellGridSprites = null;

		currentCellLenght = 0;
	}
}
