/*
 * Shows a chest as opened or closed by swapping its sprite, and keeps the emitter active only
 * while the chest is open.
 */
using UnityEngine;

public class ChestController : MonoBehaviour
{
    public tk2dSprite MainSprite;
    public GameObject Emmiter;

    public void ChangeChestState(bool isActive)
    {
        if (isActive)
        {
            MainSprite.SetSprite("chest_opened");
        }
        else
        {
            MainSprite.SetSprite("chest_closed");
        }

        Emmiter.SetActive(isActive);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
