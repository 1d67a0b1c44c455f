/*
 * Runs a paged tutorial screen. StartTutorial shows step 0, and while isTutorialOn is true Update
 * reads horizontal touch swipes to move one step forward or back, while
 * ChangeTutorialStepWithButton can jump to any step. ChangeTutorialStep clears the flag, fades the
 * canvas group down to 0.2, swaps the active animator, dot color and text, fades back up and sets
 * the flag again, so swipes and button taps are ignored during a transition. animsTutorial,
 * imagesPointsTutorial and stringsTutorial are indexed by the same step number. TranslationManager
 * replaces the default strings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class TutorialManager : MonoBehaviour {
    

    /// <summary>
    /// Its length sets the step count: swipes stop at animsTutorial.Length - 1, and CloseTutorial
    /// loops over it.
    /// </summary>
    public Animator[] animsTutorial;
    public Image[] imagesPointsTutorial;

    public TextMeshProUGUI txtTutorial;

    public CanvasGroup canvasTutorial;

    public Color colorPointOn;
    public Color colorPointOff;

    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;

    [HideInInspector]
    public string[] stringsTutorial = new string[]
        { "Pellizca con dos dedos para acercar o alejar la imagen.",
          "Toca y arrastra con un dedo para girar la imagen.",
          "Selecciona colores en la paleta y colorea los cuadros con números iguales.",
          "Utiliza una pulsación prolongada para colorear de forma más rápida."

        };

    /// <summary>
    /// The index of the visible step. It changes only after the fade-out inside ChangeTutorialStep.
    /// </summary>
    int tutorialPoint = 0;

    bool isTutorialOn = false;

    private void Awake()
    {
        Global.tutorialManager = this;
    }

    private void Update()
    {
        if (isTutorialOn)
        {
            SwipeTouch();
        }
    }

    void SwipeTouch()
    {
        // Only the first touch is tracked, so extra fingers are ignored.
        if (Input.touches.Length > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(touch.position.x, touch.position.y);
            }
            if (touch.phase == TouchPhase.Ended)
            {
                secondPressPos = new Vector2(touch.position.x, touch.position.y);
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                // Drags shorter than 150 screen pixels are ignored; for example, a 100-pixel drag
                // does nothing.
                if (currentSwipe.magnitude < 150)
                {
                    return;
                }

                // After normalizing, a y component between -0.5 and 0.5 means the swipe is within
                // about 30 degrees of horizontal. For example, (-300, 100) has length 316 and
                // normalizes to about (-0.95, 0.32), which counts as a swipe to the next step.
                currentSwipe.Normalize();

                // PASAMOS AL SIGUIENTE
                if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && tutorialPoint < animsTutorial.Length - 1)
                {
                    StartCoroutine(ChangeTutorialStep(tutorialPoint + 1));
                }

                // PASAMOS AL ANTERIOR
                if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && tutorialPoint > 0)
                {
                    StartCoroutine(ChangeTutorialStep(tutorialPoint - 1));
                }

            }
        }
    }

    /// <summary>
    /// Mirrors SwipeTouch using mouse button 0 and the same 150-pixel and 30-degree rules.
    /// </summary>
    void SwipeMouse()
    {
        // SI APRETAMOS DEJAMOS LA POSICIÓN ACTUALL
        if (Input.GetMouseButtonDown(0))
        {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        // SI HEMOS SOLTADO APRETAMOS, CALCULAMOS LA DIFERENCIA
        if (Input.GetMouseButtonUp(0))
        {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // CREAMOS UN VECTOR UTILIZANDO LAS DOS POSICIONES (PULSADO Y SOLTADO)
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            // CONFIRMAMOS QUE EL MOVIMIENTO DEL SWIPE ES IGUAL O MAYOR A 150
            if (currentSwipe.magnitude < 150)
            {
                return;
            }

            currentSwipe.Normalize();

            // PASAMOS AL SIGUIENTE
            if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && tutorialPoint < animsTutorial.Length - 1)
            {
                StartCoroutine(ChangeTutorialStep(tutorialPoint + 1));
            }

            // PASAMOS AL ANTERIOR
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f && tutorialPoint > 0)
            {
                StartCoroutine(ChangeTutorialStep(tutorialPoint - 1));
            }
        }

    }

    // SE ENCARGA DE CAMBIAR EL PASO DEL TUTORIAL UTILIZANDO LOS BOTONES O CON UN 'SWIPE'
    public void ChangeTutorialStepWithButton(int numberOfStep)
    {
        // Asking for the current step does nothing, and so does any request made while a
        // transition is running, because isTutorialOn is false then.
        if(numberOfStep != tutorialPoint)
        {
            // CORROUTINE CAMBIO DE PASO TUTORIAL
            if (isTutorialOn)
            {
                StartCoroutine(ChangeTutorialStep(numberOfStep));
            }
            
        }
    }

    IEnumerator ChangeTutorialStep(int stepToChange)
    {
        // DESACTIVAMOS EL WATCHER DE SWIPE
        isTutorialOn = false;

        // LO HACEMOS INVISIBLE
        float alphaTemp = 1;

        // Alpha falls by 2 per second, so fading from 1 to 0.2 takes about 0.4 seconds.
        while (alphaTemp > 0.2f)
        {
            canvasTutorial.alpha = alphaTemp;
            alphaTemp -= Time.deltaTime * 2f;
            yield return null;
        }

        // CAMBIAMOS EL STEP DEL TUTORIAL
        canvasTutorial.alpha = 0.2f;
        // The old step is switched off before the index changes, because both the animator and its
        // dot are looked up by tutorialPoint.
        animsTutorial[tutorialPoint].gameObject.SetActive(false);
        imagesPointsTutorial[tutorialPoint].color = colorPointOff;
        tutorialPoint = stepToChange;
        txtTutorial.text = stringsTutorial[tutorialPoint];
        animsTutorial[tutorialPoint].gameObject.SetActive(true);
        // Each step's Animator needs a state named "tutorial".
        animsTutorial[tutorialPoint].Play("tutorial");
        imagesPointsTutorial[tutorialPoint].color = colorPointOn;

        // SUBIMOS DE NUEVO LA VISIBILIDAD

        alphaTemp = 0.2f;
        while (alphaTemp < 1)
        {
            canvasTutorial.alpha = alphaTemp;
            alphaTemp += Time.deltaTime * 2f;
            yield return null;
        }
        // The loop stops on the first value at or above 1 without assigning it, so alpha is set to
        // exactly 1 here.
        canvasTutorial.alpha = 1;

        // VOLVEMOS A ACTIVAR EL WATCHER DE SWIPE
        isTutorialOn = true;


    }

    public void StartTutorial()
    {
        // ACTIVAMOS EL WATCHER DE SWIPE
        isTutorialOn = true;

        // ESTABLECEMOS LAS ANIMACIONES Y TEXTOS DEL TUTORIAL
        tutorialPoint = 0;
        // The index is reset to 0 on every start, whatever step was shown before.
        txtTutorial.text = stringsTutorial[0];

        Global.menusManager.ShowScreen("Screen_Tutorial");
        animsTutorial[0].gameObject.SetActive(true);
        animsTutorial[0].Play("tutorial");
        imagesPointsTutorial[0].color = colorPointOn;
    }

    public void CloseTutorial()
    {
        // Closing while a transition runs does nothing, because the flag is false during the fade.
        if (isTutorialOn)
        {
            // DESACTIVAMOS EL WATCHER DE SWIPE
            isTutorialOn = false;

            // The dot images use the same index as the animators, so imagesPointsTutorial needs at
            // least as many entries as animsTutorial.
            for (int i = 0; i < animsTutorial.Length; i++)
            {
                animsTutorial[i].gameObject.SetActive(false);
                imagesPointsTutorial[i].color = colorPointOff;
            }

            Global.menusManager.HideScreen("Screen_Tutorial");
        }
    }


}
