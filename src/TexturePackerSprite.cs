using UnityEngine;
using System.Collections;

using MiniJSON;

/// <summary>
/// Shows the named frame of a Texture Packer atlas on this object's renderer.
/// </summary>
public class TexturePackerSprite : MonoBehaviour
{
	public TextAsset atlasData;
	public string spriteName;
	
	TexturePackerAtlas atlas;
	
	public void setupSprite()
	{
		if (atlas == null)
		{
			if (atlasData == null || !TexturePackerAtlas.IsAtlas(atlasData))
				return;
			
			atlas = new TexturePackerAtlas(Json.Deserialize(atlasData.text) as IDictionary);
		}
		
		Rect frame = atlas.GetSprite(spriteName).uvFrame;
		Vector2 size = atlas.textureSize;
		
		// uvFrame.y is already flipped to count from the bottom.
		renderer.material.mainTextureScale = new Vector2(frame.width / size.x, frame.height / size.y);
		renderer.material.mainTextureOffset = new Vector2(frame.x / size.x, frame.y / size.y);
	}
}
