/*
 * Caches remote images as PNG files in a folder under Application.persistentDataPath and shows
 * them as sprites. downloadAllImg prefetches a batch keyed by cache name, then calls the callback.
 * downloadImg fetches one image keyed by type and id, reading the cached file when it exists, and
 * puts it on a SpriteRenderer or UI Image. Both build file paths through getSaveImgLocation, so an
 * image is reused only when they derive the same name. Both are coroutines and must be started
 * with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

namespace HotUpdate.Utils
{
    public class DownloadUtils
    {
        /// <summary>
        /// Subfolder of persistentDataPath that holds every cached image.
        /// </summary>
        static string FOLDER_NAME = "readgame_download";
        /// <summary>
        /// Extension added to every cache file name; the bytes written are always PNG-encoded, so
        /// they match it.
        /// </summary>
        static string IMG_STYLE = ".png";

        /// <summary>
        /// Keys are cache names and values are URLs. An entry is fetched only when its key is
        /// non-empty, its file is absent and its URL is non-empty.
        /// </summary>
        public static IEnumerator downloadAllImg(Dictionary<string, string> imgUrls, DownloadCallBack callback)
        {
            foreach (var imgUrl in imgUrls)
            {
                if (string.IsNullOrEmpty(imgUrl.Key)) continue;
                string saveImgLoc = getSaveImgLocation(getAllImgPng(imgUrl.Key));
                // Any existing file counts as cached; its contents are not checked.
                if (File.Exists(saveImgLoc)) continue;
                if (string.IsNullOrEmpty(imgUrl.Value)) continue;
                // The using block disposes the request after each item, whether it succeeded or
                // not.
                using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(imgUrl.Value))
                {
                    yield return www.SendWebRequest();
                    if (www.result == UnityWebRequest.Result.Success)
                    {
                        // Re-encoding to PNG makes the file match the .png name whatever format
                        // was served; the decoded texture is then destroyed.
                        Texture2D tex = DownloadHandlerTexture.GetContent(www);
                        byte[] buf = tex.EncodeToPNG();
                        Object.Destroy(tex);
                        File.WriteAllBytes(saveImgLoc, buf);
                    }
                }
            }
            // Runs once after the whole loop even if some downloads failed, so it means only that
            // every entry was tried.
            if(callback != null)
                callback.OnDownloadResSuccess();
        }

        public static IEnumerator downloadImg(SpriteRenderer spriteRenderer, Image icon, int resource_id, string url,
            string type = "")
        {
            // Needs at least one target component and a non-zero id; otherwise nothing is loaded.
            if ((!spriteRenderer && !icon) || resource_id == 0)
                yield break;
            // For type "pet" and id 12 the file is pet_12.png; an empty type gives 12.png.
            string saveImgLoc = getSaveImgLocation(getImgPng(type, resource_id));
            if (File.Exists(saveImgLoc))
            {
                LoadImg(spriteRenderer, icon, saveImgLoc);
                yield break;
            }
            if (string.IsNullOrEmpty(url)) yield break;
            
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
            {
                yield return www.SendWebRequest();
                // A failed request leaves no file and no sprite, and no error reaches the caller.
                if (www.result == UnityWebRequest.Result.Success)
                {
                    Texture2D tex = DownloadHandlerTexture.GetContent(www);
                    byte[] buf = tex.EncodeToPNG();
                    Object.Destroy(tex);
                    File.WriteAllBytes(saveImgLoc, buf);
                    
                    // Reads back the file just written, so fresh and cached images go through the
                    // same LoadImg path.
                    LoadImg(spriteRenderer, icon, saveImgLoc);
                }
            }
        }

        private static void LoadImg(SpriteRenderer spriteRenderer, Image icon, string saveImgLoc)
        {
            byte[] bytes = File.ReadAllBytes(saveImgLoc);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                Vector2.one * 0.5f);
            // When both targets are given, only the SpriteRenderer is set.
            if (spriteRenderer)
            {
                // 将 Sprite 应用到 SpriteRenderer 组件
                spriteRenderer.sprite = sprite;
                return;
            }
            
            // 将 Sprite 应用到 Image 组件
            icon.sprite = sprite;
        }


        private static string getSaveImgLocation(string resource_png_id)
        {
            // Creates the folder on first use, so the later WriteAllBytes has a directory to write
            // into.
            string path = Path.Combine(Application.persistentDataPath, FOLDER_NAME);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(Application.persistentDataPath, FOLDER_NAME, resource_png_id);
        }

        private static string getImgPng(string type, int resource_id)
        {
            if (!string.IsNullOrEmpty(type))
            {
                type = type + "_";
            }

            return type + resource_id + IMG_STYLE;
        }

        /// <summary>
        /// Name "a" gives a.png; unlike getImgPng, no type prefix is added.
        /// </summary>
        private static string getAllImgPng(string name)
        {
            return name + IMG_STYLE;
        }
    }
}
