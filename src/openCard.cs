/*
 * Opens and closes a card panel with an optional tint: Start wires its own Button to open and the
 * closeButton's Button to close. open plays a click and activates both objects. close resumes play
 * through ControlManager if one exists and clears isOpened on their animators, while closeCard
 * deactivates them directly without animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class openCard : MonoBehaviour
{
    public GameObject tint, card, closeButton;

    private AudioManager audioManager;


    private void Start()
    {
        audioManager = AudioManager.instance;

        Button button = GetComponent<Button>();

        if(button!=null)
        {
            button.onClick.AddListener(open);
        }

        if(closeButton!=null)
        {
            Button closeButtonComponent = closeButton.GetComponent<Button>();

            if(closeButtonComponent!=null)
            {
                closeButtonComponent.onClick.AddListener(close);
            }
        }
    }

    public void close()
    {
        ControlManager control = ControlManager.instance;

        if (control != null)
        {
            control.Unpause();
        }

        if (tint != null)
        {
            Animator tintAnim = tint.GetComponent<Animator>();

            tintAnim.SetBool("isOpened", false);
        }

        // card is used without a null check, unlike tint, so it must be assigned.
        Animator anim = card.GetComponent<Animator>();

        anim.SetBool("isOpened", false);
    }

    public void open()
    {
        audioManager.Play("Click");

        if(tint!=null)
        {
            tint.SetActive(true);
        }

        card.SetActive(true);
    }

    public void closeCard()
    {
        if(tint!=null)
        {
            tint.SetActive(false);
        }

        card.SetActive(false);
    }
}
