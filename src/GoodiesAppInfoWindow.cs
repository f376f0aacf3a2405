/*
 * Shows support contact details and the app version. Refresh fills the email line with a
 * per-platform address. On iPhone it hides the description and ID lines and moves the version
 * group into the description's place. Elsewhere it shows the Android ID and puts the group back.
 * Start records the group's starting position before the first Refresh so that it can be restored.
 */
using System;
using UnityEngine;

public class GoodiesAppInfoWindow : GoodiesBaseWindow
{
    public tk2dUIItem OkButton;

    public TextMeshController EmailText;

    public TextMeshController DescText;

    public TextMeshController YourIDText;

    public GameObject AppVersionGroup;

    public TextMeshController AppVersionText;

    /// <summary>
    /// Stays zero until Start runs, so a Refresh before Start on a non-iPhone platform moves the
    /// version group to the local origin.
    /// </summary>
    private Vector3 _versionGroupStartPosition;

    private void Start()
    {
        _versionGroupStartPosition = AppVersionGroup.transform.localPosition;
        Refresh();
    }

    public void Refresh()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GUILocalizedText component = EmailText.GetComponent<GUILocalizedText>();
            EmailText.Text = string.Format(LangManager.GetText(component.Element), LangManager.GetText(LangElement.AppInfoWindowAppleEmail));
            EmailText.Commit();
            DescText.gameObject.SetActive(false);
            YourIDText.gameObject.SetActive(false);
            AppVersionGroup.transform.localPosition = DescText.transform.localPosition;
        }
        else
        {
            GUILocalizedText component = EmailText.GetComponent<GUILocalizedText>();
            EmailText.Text = string.Format(LangManager.GetText(component.Element), LangManager.GetText(LangElement.AppInfoWindowAndroidEmail));
            EmailText.Commit();
            component = YourIDText.GetComponent<GUILocalizedText>();
            YourIDText.Text = string.Format(LangManager.GetText(component.Element), AppController.GetInstance().AnalyticsSender.IdBridge.GetAndroidID());
            YourIDText.Commit();
            YourIDText.gameObject.SetActive(true);
            DescText.gameObject.SetActive(true);
            AppVersionGroup.transform.localPosition = _versionGroupStartPosition;
        }
        // The version line is filled on every platform.
        AppVersionText.Text = AppController.GetInstance().AnalyticsSender.bundle_version;
        AppVersionText.Commit();
    }

    private void OnEnable()
    {
        // Calling the base keeps the inherited exit button wired alongside OK.
        base.OnEnable();
        this.OkButton.OnClickUIItem += new Action<tk2dUIItem>(this.OkButton_OnClickUIItem);
    }

    private void OnDisable()
    {
        base.OnDisable();
        this.OkButton.OnClickUIItem -= new Action<tk2dUIItem>(this.OkButton_OnClickUIItem);
    }

    private void OkButton_OnClickUIItem(tk2dUIItem obj)
    {
        this.OnWindowClose();
    }
}
