/*
 * Draws the border segments of one board cell from a 4-bit edge code and trims each drawn edge
 * where it meets or misses a neighbouring edge. Codes only accumulate, so segments and corner
 * pieces are switched on but never off.
 */
using UnityEngine;

public class FieldOutlineController : MonoBehaviour {

    private const float OFFSET = 4f;
	private const float OFFSET_POS = 3f;

	public GameObject Top;
	public GameObject TopRight;
	public GameObject Right;
	public GameObject BottomRight;
	public GameObject Bottom;
	public GameObject BottomLeft;
	public GameObject Left;
	public GameObject TopLeft;
	
	/// <summary>
	/// Union of all codes passed to AddLine so far.
	/// </summary>
	private int _lineCode;

	public void AddLine(int lineCode)
	{
		_lineCode |= lineCode;
        // Edges are activated before the corner pass because the corner methods read
        // activeInHierarchy on the edges. If this object is itself inactive, those checks all read
        // false and no edge is resized.
        RefreshGraphics();
		RefreshCornenrs();
	}

	private void RefreshGraphics()
	{
		if((_lineCode & 1) > 0)
		{
			Top.SetActive(true);
		}

		if((_lineCode & 2) > 0)
		{
			Right.SetActive(true);
		}

		if((_lineCode & 4) > 0)
		{
			Bottom.SetActive(true);
		}

		if((_lineCode & 8) > 0)
		{
			Left.SetActive(true);
		}
	}

	private void RefreshCornenrs()
	{
		RefreshTopCorners();
		RefreshBottomCorners();
		RefreshRightCorners();
		RefreshLeftCorners();
	}

	/// <summary>
	/// When an adjacent side edge is drawn, the matching corner piece fills the join; when it is
	/// not, the top edge grows 4 units and shifts 3 units toward that side. Example: Top with Left
	/// but no Right gives width 64 at x 3; with neither side the width is 68, centred at x 0.
	/// </summary>
	private void RefreshTopCorners()
	{
	    if (Top.activeInHierarchy)
	    {
	        Vector2 offset = Vector2.zero;
            Vector3 posDelta = Vector3.zero;
	        if (Left.activeInHierarchy)
	        {
	            TopLeft.SetActive(true);
	        }
	        else
	        {
	            offset += new Vector2(OFFSET, 0);
				posDelta -= new Vector3(OFFSET_POS, 0, 0);
	        }

			if (Right.activeInHierarchy)
			{
				TopRight.SetActive(true);
			}
			else
			{
				offset += new Vector2(OFFSET, 0);
				posDelta += new Vector3(OFFSET_POS, 0, 0);
			}

			Top.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2 (60f, 4f) + offset;
			Top.transform.localPosition = new Vector3(0, 31f, 0) + posDelta;
	    }
	}

    /// <summary>
    /// Same rule as the top edge, applied at y -31.
    /// </summary>
    private void RefreshBottomCorners()
    {
        if (Bottom.activeInHierarchy)
        {
            Vector2 offset = Vector2.zero;
			Vector3 posDelta = Vector3.zero;
            if (Left.activeInHierarchy)
            {
                BottomLeft.SetActive(true);
            }
            else
            {
                offset += new Vector2(OFFSET, 0);
				posDelta -= new Vector3(OFFSET_POS, 0, 0);
            }

            if (Right.activeInHierarchy)
            {
                BottomRight.SetActive(true);
            }
            else
            {
                offset += new Vector2(OFFSET, 0);
				posDelta += new Vector3(OFFSET_POS, 0, 0);
            }

			Bottom.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2 (60f, 4f) + offset;
			Bottom.transform.localPosition = new Vector3(0, -31f, 0) + posDelta;
        }
    }

    /// <summary>
    /// Vertical edges add their extension to dimensions.x, the same component the horizontal edges
    /// use, and shift along y; corner pieces are left to the top and bottom passes.
    /// </summary>
    private void RefreshRightCorners()
    {
        if (Right.activeInHierarchy)
        {
            Vector2 offset = Vector2.zero;
			Vector3 posDelta = Vector3.zero;
            if (!Top.activeInHierarchy)
            {
                offset += new Vector2(OFFSET, 0);
				posDelta += new Vector3(0, OFFSET_POS, 0);
            }

            if (!Bottom.activeInHierarchy)
            {
                offset += new Vector2(OFFSET, 0);
				posDelta -= new Vector3(0, OFFSET_POS, 0);
            }

			Right.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2 (60f, 4f) + offset;
			Right.transform.localPosition = new Vector3(31f, 0, 0) + posDelta;
        }
    }

    private void RefreshLeftCorners()
    {
        if (Left.activeInHierarchy)
        {
            Vector2 offset = Vector2.zero;
			Vector3 posDelta = Vector3.zero;
            if (!Top.activeInHierarchy)
            {
                offset += new Vector2(OFFSET, 0);
				posDelta += new Vector3(0, OFFSET_POS, 0);
            }

            if (!Bottom.activeInHierarchy)
            {
                offset += new Vector2(OFFSET, 0);
				posDelta -= new Vector3(0, OFFSET_POS, 0);
            }

			Left.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2 (60f, 4f) + offset;
			Left.transform.localPosition = new Vector3(-31f, 0, 0) + posDelta;
        }
    }
}
