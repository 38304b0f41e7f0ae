// Stand-in for the phone's share sheet: takes a blank snapshot of the requested size and, instead of
// opening the sheet, logs what would be shared and keeps it in GeneralShare.lastShared.
using UnityEngine;

public class GeneralShare
{
    // The last share, as "text | hashtag | widthxheight"; null until something is shared.
    public static string lastShared;

    public Texture2D TakeSnapshot(int width, int height)
    {
        return new Texture2D(width, height);
    }

    public void shareImageWithText(string text, string hashtag, Texture2D texture)
    {
        string size = texture == null ? "no image" : texture.width + "x" + texture.height;
        lastShared = text + " | " + hashtag + " | " + size;
        Debug.Log("[Share stand-in] would share: " + lastShared);
    }
}
