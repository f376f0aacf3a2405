/*
 * Fills one friend slot. Load resets the slot and shows the level number, which is blank for level
 * 0. A missing picture URL or a gif gets a placeholder sprite. Otherwise a coroutine takes the
 * avatar from a png cache on disk or downloads it, saves it and shows it. Clear stops any running
 * coroutine, so a reused slot never receives the previous friend's picture. FriendNodeData carries
 * what a slot shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class FriendNode : MonoBehaviour
{
    public tk2dUIItem Button;
    public TextMesh LevelNumber;
    public Renderer ImageRenderer;
    public FriendNodeData Data;
    public GameObject CoinIcon;
    public GameObject DefaultAvatar;

    public void Start()
    {
    }

    public void Clear()
    {
        // Returns the slot to its empty look: no data, no avatar coroutine, image hidden, default
        // avatar shown, coin icon hidden.
        Data = null;
        StopAllCoroutines();
        ImageRenderer.enabled = false;
        DefaultAvatar.SetActive(true);
        CoinIcon.SetActive(false);
    }

    public void Load(FriendNodeData data)
    {
        Clear();

        Data = data;
        StopAllCoroutines();

        // A level of 0 means no progress (or an empty slot) and is shown as empty text.
        if (data.Level == 0)
            LevelNumber.text = string.Empty;
        else
            LevelNumber.text = data.Level.ToString();
        RefreshCoin();


        if (string.IsNullOrEmpty(data.PictureUrl))
        {
            DefaultAvatar.GetComponent<tk2dSprite>().SetSprite("avatarPlus");
        }
        else if (AvatarLoader.IsGif(data.PictureUrl))
        {
            DefaultAvatar.GetComponent<tk2dSprite>().SetSprite("avatarDummy");
        }
        else
            StartCoroutine(LoadAvatar(data.PictureUrl));
    }

    public bool IsCanSend()
    {
        // Uses activeInHierarchy, so this also returns false while any parent of the coin icon is
        // inactive.
        return CoinIcon.activeInHierarchy;
    }

    public void RefreshCoin()
    {
    }

    IEnumerator LoadAvatar(string avatarUrl)
    {
        if (AvatarLoader.IsGif(avatarUrl))
        {
            yield break;
        }

        var prefix = Integration.GetAuthData().Type.ToString();
        // The cache file is named by the auth type string plus the profile uid, so equal uids
        // under different auth types get different files. Data.profile must not be null here.
        var path = Application.persistentDataPath + "/avatars/" + prefix + Data.profile.Uid + ".png";

        if (!Directory.Exists(Application.persistentDataPath + "/avatars"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/avatars");
        }

        if (File.Exists(path))
        {
            byte[] result;
            using (FileStream SourceStream = File.Open(path, FileMode.Open))
            {
                // Reads the whole cached file into memory. The 100x100 size below is only initial,
                // because LoadImage resizes the texture to the png's real dimensions.
                result = new byte[SourceStream.Length];
                SourceStream.Read(result, 0, (int)SourceStream.Length);
            }

            var tmptex = new Texture2D(100, 100, TextureFormat.RGBA32, false);
            tmptex.LoadImage(result);

            ImageRenderer.material.mainTexture = tmptex;
            ImageRenderer.enabled = true;
            DefaultAvatar.SetActive(false);
            yield break;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }

        var www = new WWW(avatarUrl);
        float timer = 0;
        // Polls once per second for up to 15 checks, giving the download about 15 seconds before
        // it is disposed and abandoned without changing the slot.
        while (timer < 15 && !www.isDone)
        {
            yield return new WaitForSeconds(1);
            timer++;
        }
        if (!www.isDone)
        {
            www.Dispose();
            yield break;
        }

        // Each read of www.texture decodes a new texture, so it is read once.
        var texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
        www.Dispose();
        if (texture != null)
        {
            // Saves the downloaded picture as a png at the cache path, so the next Load for this
            // uid takes the file branch instead of the network.
            var png = texture.EncodeToPNG();

            using (FileStream file = File.Open(path, FileMode.Create))
            {
                file.Write(png, 0, png.Length);
            }

            ImageRenderer.material.mainTexture = texture;
            ImageRenderer.enabled = true;
            DefaultAvatar.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike LoadAvatar, this waits for the download with no timeout and puts the texture on this
    /// object's own renderer rather than ImageRenderer.
    /// </summary>
    IEnumerator LoadPicture(SocialProfile profile)
    {
        var www = new WWW(profile.PictureUrl);
        yield return www;

        var texture = www.texture;
        www.Dispose();
        if (texture != null)
        {
            renderer.material.mainTexture = texture;
        }
    }
}

/// <summary>
/// Holds the data for one slot. An all-default instance (null URL, level 0) is the empty slot that
/// shows the plus placeholder.
/// </summary>
public class FriendNodeData
{
    public string Name;
    public string PictureUrl;
    public int Level;
    public SocialProfile profile;
}
