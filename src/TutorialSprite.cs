/*
 * Child piece of a tutorial popup. It toggles its sprite, text and 2D collider together,
 * word-wraps text assigned to contents, and latches a mouse press that OnPressed reports once.
 */
using UnityEngine;
using System.Text;

public class TutorialSprite : MonoBehaviour 
{
	// ========== PRIVATE ========== //

	private const int lineLength = 33;
	private SpriteRenderer rend;
	private TextMesh text;
    private MeshRenderer textRend;
    private bool pressed;

	// ========== FUNCTIONS ========== //

	// PRIVATE 

	private string WrapText(string raw)
	{
		string[] words = raw.Split(new [] {' ', '\n'});
		StringBuilder builder = new StringBuilder();

		int chars = 0;
		foreach(string word in words)
		{
			int length = word.Length;

			// Only word characters count, not the added spaces; with 30 counted, a 3-letter word
			// reaches 33 and starts a new line. Existing newlines split words and are replaced by
			// this wrapping.
			if(chars + length >= lineLength)
			{
				builder.Append('\n');
				chars = 0;
			}
			
			builder.Append(word);
			builder.Append(' ');
			chars += length;
		}

		return builder.ToString();
	}

	// PROPERTIES

	public string contents
	{
		get
		{
			if(text == null)
				return null;

			return text.text;
		}
		set
		{
            if(text != null)
				text.text = WrapText(value);
		}
	}

	public Sprite sprite 
	{
		get 	{ return rend.sprite; }
		set 	{ rend.sprite = value; }
	}

	// UNITY

	private void Start () 
	{
		rend = GetComponent<SpriteRenderer>();
		text = GetComponentInChildren<TextMesh>();
        textRend = GetComponentInChildren<MeshRenderer>();
	}

    private void OnMouseDown()
    {
        // The flag stays set until OnPressed reads and clears it, so one click is reported once.
        pressed = true;
    }

    // PUBLIC
    
    public void Show()
    {
        rend.enabled = true;
        
        if(textRend != null)
            textRend.enabled = true;

        if(collider2D != null)
            collider2D.enabled = true;
    }

    public void Hide()
    {
        rend.enabled = false;
        
        if(textRend != null)
            textRend.enabled = false;

        if(collider2D != null)
            collider2D.enabled = false;
    }

    public bool OnPressed()
    {
        if(pressed)
        {
            pressed = false;
            return true;
        }

        return false;    
    }
}
