using UnityEngine;
		
/// <summary>
/// Aligns and scales a <see cref="TexturePackerSprite"/> (as a child) to fill a 
/// <see cref="SpriteRoot"/>.  
/// </summary>
public class SpriteAlignment : MonoBehaviour
{
	
	/// <summary>
	/// Horizontal alignment options.
	/// </summary>
	public enum AlignmentHorizontal
	{
		LEFT,
		CENTRE,
		RIGHT,
	}
	
	/// <summary>
	/// Vertical alignment options.
	/// </summary>
	public enum AlignmentVertical
	{
		TOP,
		CENTRE,
		BOTTOM,
	}
	
	public AlignmentHorizontal alignmentH = AlignmentHorizontal.LEFT;
	/// <summary>
	/// Defaults to TOP, the first enum value.
	/// </summary>
	public AlignmentVertical alignmentV;
	
	public SpriteRenderer anchor;
	
	public Vector2 offset;
	
	void Start()
	{
		Vector2 size = UICamera.getSize();
		
		Align((int)size.y);
	}
	
	/// <summary>
	/// height is in UI units; width follows the screen ratio, e.g. height 10 at 1920x1080 gives
	/// width 18, so without an anchor LEFT lands at x = -9.
	/// </summary>
	public void Align(int height)
	{
		float screenRatio = (float)Screen.width / (float)Screen.height;
		int width = Mathf.RoundToInt(height * screenRatio);
		
		Bounds anchorBounds = new Bounds(Vector3.zero, Vector3.up * height + Vector3.right * width);
		
		if (anchor != null)
		{
			SpriteAlignment align = anchor.GetComponent<SpriteAlignment>();
			
			// keep going up the chain
			if (align != null)
			{
				// The anchor is aligned first so its local position is current before it is read;
				// a cycle of anchors recurses without end.
				align.Align(height);
			}
			
			// calculate the root object's boundaries (box defined by edges)
			Sprite sprite = anchor.sprite;
			
			// boundaries centred but local!
			anchorBounds = sprite.bounds;
			
			// add position offset
			anchorBounds.center += anchor.transform.localPosition;
		}
		
		// the horizontal offset is different for each alignment option
		// only need to look at the x axis
		
		float xOffset = offset.x;
		
		// the additive value is relative to the distance between the centre and the edge
		if (alignmentH == AlignmentHorizontal.LEFT)
		{
			xOffset += anchorBounds.min.x;
		}
		else if (alignmentH == AlignmentHorizontal.CENTRE)
		{
			xOffset += anchorBounds.center.x;
		}
		else if (alignmentH == AlignmentHorizontal.RIGHT)
		{
			xOffset += anchorBounds.max.x;
		}
		
		float yOffset = offset.y;
		
		if (alignmentV == AlignmentVertical.BOTTOM)
		{
			yOffset += anchorBounds.min.y;
		}
		else if (alignmentV == AlignmentVertical.CENTRE)
		{
			yOffset += anchorBounds.center.y;
		}
		else if (alignmentV == AlignmentVertical.TOP)
		{
			yOffset += anchorBounds.max.y;
		}
		
		// z is always reset to 0.
		transform.localPosition = new Vector3(xOffset, yOffset, 0);
	}
}
