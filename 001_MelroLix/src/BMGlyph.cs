using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BMGlyph
{
	public int index;
	public int x;	// Left position in the source texture, in pixels
	public int y;	// Top position in the source texture, in pixels
	public int width;	// Glyph's width in pixels in the source texture
	public int height;	// Glyph's height in pixels in the source texture
	public int offsetX;	// Left padding (when the character is drawn)
	public int offsetY;	// Top padding (when the character is drawn)
	public int advance;	// How much to advance the cursor by after drawing this glyph
	public int channel;	// Texture channel where the glyph resides

	/// <summary>
	/// Flat pairs: previous character, then amount, repeated.
	/// </summary>
	public List<int> kerning;	// Kerning information used to adjust the advance

	/// <summary>
	/// Retrieve kerning value for the specified character.
	/// </summary>

	public int GetKerning (int previousChar)
	{
		// A previous character of 0 means there is no preceding glyph, so no kerning applies.
		if (kerning != null && previousChar != 0)
		{
			for (int i = 0, imax = kerning.Count; i < imax; i += 2)
			{
				if (kerning[i] == previousChar)
                    return kerning[i + 1];
			}
		}
		return 0;
	}

	/// <summary>
	/// Set the kerning amount for the specified character.
	/// </summary>

	public void SetKerning (int previousChar, int amount)
	{
		if (kerning == null)
            kerning = new List<int>();

		// An existing entry is overwritten, so each previous character appears at most once.
		for (int i = 0; i < kerning.Count; i += 2)
		{
			if (kerning[i] == previousChar)
			{
				kerning[i + 1] = amount;
				return;
			}
		}

        kerning.Add(previousChar);
        kerning.Add(amount);
	}

	/// <summary>
	/// Trim the glyph by the specified values.
	/// Used to make monospaced fonts consistent if they accidentally have some pixels on the sides.
	/// </summary>

	public void Trim (int xMin, int yMin, int xMax, int yMax)
	{
		// Edges are taken before x and y move, so the right and bottom cuts use the original
		// extent. With x 2, width 10, xMin 4 and xMax 10, the result is x 4, offsetX +2, width 6.
		int right = x + width;
		int bottom = y + height;

		if (x < xMin)
		{
			int offset = xMin - x;
			x += offset;
			width -= offset;
            // Raising the padding by the trimmed amount keeps the remaining pixels drawn in place.
            offsetX += offset;
		}

		if (y < yMin)
		{
			int offset = yMin - y;
			y += offset;
			height -= offset;
            offsetY += offset;
		}

		if (right > xMax) width -= right - xMax;
		if (bottom > yMax) height -= bottom - yMax;
	}
}
