/*
 * Attaches click handlers to up to three optional buttons while the component is enabled and
 * removes them when it is disabled. Any button field may be left unassigned; the null checks skip
 * it in both methods, so subscribing and unsubscribing stay paired for whichever buttons are set.
 */
using UnityEngine;

public class TakeMoneyController : MonoBehaviour
{
    public tk2dUIItem ButtonMoneyForFriends;
    public tk2dUIItem ButtonMoneyForFree;
    public tk2dUIItem ButtonChest;

    void Start () {
	
	}

    void Update () { 
	
	}

    /// <summary>
    /// Subscribing on each enable does not stack duplicate handlers, because OnDisable removes them
    /// between enable cycles.
    /// </summary>
    private void OnEnable()
    {
        if (ButtonMoneyForFriends != null)
            ButtonMoneyForFriends.OnClickUIItem += OnButtonMoneyForFriendsPressed;

        if (ButtonMoneyForFree != null)
            ButtonMoneyForFree.OnClickUIItem += OnButtonMoneyForFreePressed;

        if (ButtonChest != null)
            ButtonChest.OnClickUIItem += OnButtonChestPressed;
    }

    private void OnDisable()
    {
        if (ButtonMoneyForFriends != null)
            ButtonMoneyForFriends.OnClickUIItem -= OnButtonMoneyForFriendsPressed;

        if (ButtonMoneyForFree != null)
            ButtonMoneyForFree.OnClickUIItem -= OnButtonMoneyForFreePressed;

        if (ButtonChest != null)
            ButtonChest.OnClickUIItem -= OnButtonChestPressed;
    }

    private void OnButtonMoneyForFriendsPressed(tk2dUIItem obj)
    { }

    private void OnButtonMoneyForFreePressed(tk2dUIItem obj)
    { }

    private void OnButtonChestPressed(tk2dUIItem obj)
    { }
}
