/*
 * Shows the map mail button only when ViralController reports at least one message and the device
 * has network reachability. It marks the button with "!" rather than the count, and passes its
 * clicks on as the parameterless OnButtonPressed event while the component is enabled.
 */
using System;
using UnityEngine;


public class MapMailButton : MonoBehaviour
{
    public event Action OnButtonPressed;

    public tk2dUIItem MainButton;
    public TextMeshController QuantityTextMesh;

    public void RefreshState()
    {
        int count = ViralController.GetTotalMessagesCount();
        if (count > 0 && Application.internetReachability != NetworkReachability.NotReachable)
        {
            MainButton.gameObject.SetActive(true);
            QuantityTextMesh.Text = "!";
            QuantityTextMesh.Commit();
        }
        else
        {
            MainButton.gameObject.SetActive(false);
        }     
    }

    private void EnableButton(bool enable)
    {
        MainButton.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Subscribing here and removing in OnDisable keeps one handler attached per enable cycle.
    /// </summary>
    private void OnEnable()
    {
        MainButton.OnClickUIItem += MainButton_OnClickUIItem;
    }

    private void OnDisable()
    {
        MainButton.OnClickUIItem -= MainButton_OnClickUIItem;
    }

    private void MainButton_OnClickUIItem(tk2dUIItem obj)
    {
        if (OnButtonPressed != null)
        {
            OnButtonPressed();
        }
    }
}
