/*
 * A coroutine that downloads an image from a URL and shows it on a UI Image as a sprite. It falls
 * back to a default sprite for an empty URL, a GIF link or a missing texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageUtils
{
    /// <summary>
    /// 设置头像
    /// </summary>
    public static IEnumerator StartHeadImg(Image image, string url, Sprite defaultImg)
    {
        // Any URL containing ".gif" anywhere skips the download, not only one that ends with that
        // extension.
        if (!string.IsNullOrEmpty(url) && !url.Contains(".gif"))
        {
            WWW www = new WWW(url);
            yield return www;

            if (www != null && string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.texture;
                if (tex != null)
                {
                    // The rect covers the whole texture, and the 0.5,0.5 pivot centres the sprite.
                    Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    if (spr != null)
                    {
                        image.sprite = spr;
                    }
                    else
                    {
                        image.sprite = defaultImg;
                    }
                }
                else
                {
                    image.sprite = defaultImg;
                }
            }
            www.Dispose();
        }
        else
        {
            image.sprite = defaultImg;
        }
    }
}
