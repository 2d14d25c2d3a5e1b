/*
 * Holds an image address and a link address, set together by the constructor and readable or
 * replaceable through the two properties.
 */
using UnityEngine;
using UnityEngine.UI;


public class PromotionInfo
{
    private string ImageURL;
    private string LinkURL;

    public PromotionInfo(string InImageURL, string InLinkURL)
    {
        ImageURL = InImageURL;
        LinkURL = InLinkURL;
    }

    public string imageURL
    {
        get { return ImageURL; }
        set { ImageURL = value; }
    }

    public string linkURL
    {
        get { return LinkURL; }
        set { LinkURL = value; }
    }
}
