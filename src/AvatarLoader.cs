/*
 * Loads a user avatar as a texture and reports it through OnAvatarLoaded. LoadAvatar starts a
 * coroutine that first checks a PNG cache, keyed by network and id, under the persistent data
 * path. If there is no cached file and the device is online, it downloads the image and can write
 * it to that cache. Every outcome except a GIF URL fires the event, with a null texture on
 * failure, so listeners must handle null and match results by Id.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class AvatarLoader : MonoBehaviour
{
    public event Action<LoadedAvatarData> OnAvatarLoaded;

    private IEnumerator LoadAvatarIEnumerator(string avatarUrl, string id, bool write)
    {
        // GIF URLs end the coroutine without firing the event, so the caller gets no callback for
        // them.
        if (IsGif(avatarUrl))
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        // The auth type prefix keeps cached avatars with the same id from different networks
        // apart.
        string prefix = Integration.GetAuthData().Type.ToString();
        string path = Application.persistentDataPath + "/avatars/" + prefix + id + ".png";
        if (!Directory.Exists(Application.persistentDataPath + "/avatars"))
            Directory.CreateDirectory(Application.persistentDataPath + "/avatars");
        if (File.Exists(path))
        {
            byte[] buffer;
            using (FileStream file = new FileStream(path, FileMode.Open))
            {
                buffer = new byte[file.Length];
                file.Read(buffer, 0, (int) file.Length);
            }
            // LoadImage replaces the 100x100 size with that of the stored image.
            Texture2D tmptex = new Texture2D(100, 100, TextureFormat.ARGB32, false);
            tmptex.LoadImage(buffer);		
            FireOnAvatarLoadedEvent(tmptex, id);
            yield break;
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            FireOnAvatarLoadedEvent(null, id);
            yield break;
        }
        WWW www = new WWW(avatarUrl);
        float timer = 0;
        // The download is polled once a second for up to 15 s. Still not done then, it counts as
        // a timeout.
        while (timer < 15f && !www.isDone)
        {
            yield return new WaitForSeconds(1f);
            timer += 1f;
        }
        if (!www.isDone)
        {
            www.Dispose();
            FireOnAvatarLoadedEvent(null, id);
            yield break;
        }
        // Each read of www.texture decodes a new texture, so it is read once.
        Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
        www.Dispose();
        if (texture != null)
        {
            if (write)
            {
                // Saved only when write is set; the next call for this id and network then reads
                // the cached file.
                byte[] png = texture.EncodeToPNG();
                using (FileStream file = new FileStream(path, FileMode.Create))
                {
                    file.Write(png, 0, png.Length);
                }
            }
            FireOnAvatarLoadedEvent(texture, id);
        }
        else
        {
            FireOnAvatarLoadedEvent(null, id);
        }
    }

    public void LoadAvatar(string avatarUrl, string id, bool write)
    {
        StartCoroutine(LoadAvatarIEnumerator(avatarUrl, id, write));
    }

    private void FireOnAvatarLoadedEvent(Texture2D texture, string id)
    {
        if (OnAvatarLoaded != null)
        {
            OnAvatarLoaded(new LoadedAvatarData { Texture = texture, Id = id });
        }
    }

    public static bool IsGif(string url)
    {
        // Compares the last four characters exactly, so a URL ending in .GIF, or with a query
        // string after .gif, does not match.
        var ext = url.Substring(url.Length - 4, 4);
        if (ext == ".gif")
            return true;
        return false;
    }
}

public class LoadedAvatarData
{
    public Texture2D Texture;
    public string Id;
}
