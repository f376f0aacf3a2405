using System;
using UnityEngine;

/// <summary>
/// The first-launch comic: Next shows the pages one after another; after the last page the window
/// closes and the callback runs (the menu then starts the first level).
/// </summary>
public class GoodiesComicsWindow : BaseWindow
{
    public GameObject[] Pages;
    public tk2dUIItem NextButton;

    private int _page;
    private Action _onClose;

    public void Init(Action onClose)
    {
        _onClose = onClose;
    }

    private void Awake()
    {
        ShowPage(0);
    }

    private void OnEnable()
    {
        NextButton.OnClickUIItem += new Action<tk2dUIItem>(OnNextClick);
    }

    private void OnDisable()
    {
        NextButton.OnClickUIItem -= new Action<tk2dUIItem>(OnNextClick);
    }

    private void ShowPage(int page)
    {
        _page = page;
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].SetActive(i == page);
        }
    }

    private void OnNextClick(tk2dUIItem obj)
    {
        if (_page + 1 < Pages.Length)
        {
            ShowPage(_page + 1);
            return;
        }
        // Closed first, so the callback's scene switch starts with the window stack popped.
        OnWindowClose();
        if (_onClose != null)
        {
            _onClose();
        }
    }
}
