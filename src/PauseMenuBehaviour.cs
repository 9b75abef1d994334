/*
 * Runs the pause menu from the button object this component sits on. Escape toggles the menu, a
 * click released outside the menu closes it (or first closes the credits panel), and opening
 * freezes player movement. isOpen turns true only at the end of the opening frame, and movement
 * returns only after a short delay on closing, so the click that caused either change is not read
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
public class PauseMenuBehaviour : MonoBehaviour
{
    public bool isOpen;
    internal GameObject openButton;
    public GameObject menu;
    public static PauseMenuBehaviour instance;
    RectTransform rectTransform;
    PopVisible popVisible;
    public GameObject credits;
    void Awake()
    {
        instance = this;
        openButton = this.gameObject;
        rectTransform = menu.GetComponent<RectTransform>();
        popVisible = menu.GetComponent<PopVisible>();
        // Hides this component's own object, the open button, at startup; Update runs only while
        // that object is active.
        this.gameObject.SetActive(false);
    }

    bool pressedMouse;
    public bool mouseIsOverMenu;
    // Update is called once per frame
    void Update()
    {
        if (isOpen)
        {
            // With the credits shown, an outside click closes just the credits and returns, which
            // skips the Escape check for that frame.
            if (Input.GetMouseButtonUp(0) && credits.activeSelf && !mouseIsOverMenu)
            {
                credits.SetActive(false);
                return;
            }
            else if (Input.GetMouseButtonUp(0) && !mouseIsOverMenu)
            {
                Close();
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Open();
            }
        }
    }
    public void OnPointerEnter()
    {
        mouseIsOverMenu = true;
        pressedMouse = false;
    }
    public void OnPointerExit()
    {
        mouseIsOverMenu = false;
    }
    public void Open()
    {
        // Opening is refused while the confirm dialogue is open, and an open dictionary is closed
        // first.
        if (ConfirmDialogueBehaviour.instance.open)
        {
            return;
        }
        if (DictionaryMenuBehaviour.instance.isOpen)
        {
            DictionaryMenuBehaviour.instance.ToggleOpen();
        }
        LeanTween.cancel(this.gameObject);
        // isOpen is set at the end of the frame, so this frame's mouse release does not close the
        // menu at once.
        StartCoroutine(MenuIsOpen());
        menu.gameObject.SetActive(true);
        AudioManagerBehaviour.instance.PlayUiSound("click");
        PlayerMovement.instance.canMove = false;
        PlayerMovement.instance.Stop();
    }
    public void Close()
    {
        // The first call dismisses only the credits; a second call closes the menu.
        if (credits.activeInHierarchy)
        {
            credits.SetActive(false);
            return;
        }
        DictionaryMenuBehaviour.instance.dictionary.SetActive(false);
        DictionaryMenuBehaviour.instance.isOpen = false;
        LeanTween.cancel(this.gameObject);
        isOpen = false;
        AudioManagerBehaviour.instance.PlayUiSound("click");
        popVisible.popHide();
        // If the confirm dialogue is showing, the player stays frozen; otherwise movement returns
        // after 0.1 seconds plus the rest of that frame.
        if (!ConfirmDialogueBehaviour.instance.gameObject.activeInHierarchy)
        {
            LeanTween.delayedCall(0.1f, () =>
                {
                    StartCoroutine(LetPlayerMove());
                });
        }
        else
        {
            PlayerMovement.instance.canMove = false;
        }
    }
    IEnumerator LetPlayerMove()
    {
        yield return new WaitForEndOfFrame();
        PlayerMovement.instance.canMove = true;
    }

    IEnumerator MenuIsOpen()
    {
        yield return new WaitForEndOfFrame();
        isOpen = true;
    }
}
