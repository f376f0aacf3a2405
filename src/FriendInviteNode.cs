/*
 * Represents one row of a friend invite list. Load copies the profile's names into the text
 * meshes, stores its uid and asks the shared avatar loader for the picture. While enabled, the
 * node listens to that loader's loaded event and swaps the default picture for the texture whose
 * id matches. CloneAt produces shown copies of a hidden template row.
 */
using UnityEngine;

public class FriendInviteNode : MonoBehaviour
{
    public tk2dUIItem ActionButton;
    public GameObject PersonPicture;
    public GameObject DefaultPicture;
    public TextMeshController FirstName;
    public TextMeshController LastName;

    /// <summary>
    /// Uid of the profile last loaded. It is compared with the ids of loaded avatars and returned
    /// by GetId.
    /// </summary>
    private string _id;

    public void Load(SocialProfile profile)
    {
        AppController.GetInstance().AvatarLoader.LoadAvatar(profile.PictureUrl, profile.Uid, false);
        FirstName.Text = profile.FirstName;
        FirstName.Commit();
        LastName.Text = profile.LastName;
        LastName.Commit();
        _id = profile.Uid;
    }

    /// <summary>
    /// A shown copy of this hidden template under parent, index steps from the template's place.
    /// </summary>
    public FriendInviteNode CloneAt(Transform parent, Vector3 step, int index)
    {
        FriendInviteNode node = Instantiate(this) as FriendInviteNode;
        node.transform.parent = parent;
        // The offset grows linearly with index. For example, a template at (0,0,0) with step
        // (0,-1,0) and index 3 puts the copy at (0,-3,0) in the parent's local space.
        node.transform.localPosition = transform.localPosition + step * index;
        node.gameObject.SetActive(true);
        return node;
    }

    private void OnEnable()
    {
        AppController.GetInstance().AvatarLoader.OnAvatarLoaded += AvatarLoader_OnAvatarLoaded;
    }

    private void OnDisable()
    {
        AppController.GetInstance().AvatarLoader.OnAvatarLoaded -= AvatarLoader_OnAvatarLoaded;
    }

    private void AvatarLoader_OnAvatarLoaded(LoadedAvatarData obj)
    {
        // The loader event is shared by every listener, so only a texture for this row's uid is
        // used. A null texture leaves the default picture showing.
        if (obj.Texture != null && _id == obj.Id)
        {
            PersonPicture.SetActive(true);
            DefaultPicture.SetActive(false);
            PersonPicture.renderer.material.mainTexture = obj.Texture;
        }
    }

    public string GetId()
    {
        return _id;
    }
}
