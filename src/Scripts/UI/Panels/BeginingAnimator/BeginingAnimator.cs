/*
 * Plays the startup intro as a chain of stages. Each stage starts a delay, a fade or a gif, and
 * that step's completion callback moves on to the next stage, until the last delay loads the main
 * menu scene. The stage order is the declaration order of IntroStage. Both logo images start
 * enabled but fully transparent. Space or Escape skips straight to the menu at any point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UI.Extentions;

namespace UI
{

    public class BeginingAnimator : MonoBehaviour
    {
        [SerializeField] private float _alphaVelocity = .6f;
        [SerializeField] private int _fadeFrameRate = 10;
        [SerializeField] private Image _logo1Image;
        [SerializeField] private Image _logo2Image;
        [SerializeField] private GifAnimator gifAnimator;

        private IntroStage _stage;

        private void Start()
        {
            // The gif stage only starts the animation and does not advance by itself, so this
            // handler moves the intro on when the gif ends.
            gifAnimator.onGifEnd += GoNextStage;
            // Writes the flag only when it is absent, so later runs leave the stored value alone.
            if (!PlayerPrefs.HasKey("FIRST_RUN"))
            {
                PlayerPrefs.SetInt("FIRST_RUN", 1);
            }

            // Alpha 0 keeps each logo invisible while enabled, so the fades can raise it from 0.
            _logo1Image.color = new Color(1f, 1f, 1f, 0f);
            _logo1Image.enabled = true;
            _logo1Image.gameObject.SetActive(true);

            _logo2Image.color = new Color(1f, 1f, 1f, 0f);
            _logo2Image.enabled = true;
            _logo2Image.gameObject.SetActive(true);
            SetNewState(IntroStage.FirstLogoShowDelay);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
            {
                GoToMainMenu();
            }
        }

        private void SetNewState(IntroStage newStage)
        {
            _stage = newStage;
            switch (newStage)
            {
                case IntroStage.FirstLogoShowDelay:
                    this.DoWaiting(1, GoNextStage);
                    break;

                case IntroStage.FirstLogoShowing:
                    // With the defaults 0.6 and 10, the logo rises in ten visible steps of 0.1
                    // alpha and reaches full opacity after about 1.7 unscaled seconds.
                    ImageFadingAnimator.DoFrameFade(_logo1Image, 1, _alphaVelocity, _fadeFrameRate, GoNextStage);
                    break;

                case IntroStage.FirstLogoHideDelay:
                    this.DoWaiting(2, GoNextStage);
                    break;

                case IntroStage.FirstLogoHiding:
                    ImageFadingAnimator.DoFrameFade(_logo1Image, 0, _alphaVelocity, _fadeFrameRate, GoNextStage);
                    break;

                case IntroStage.GameLogoShowing:
                    StartGameLogo();
                    break;

                case IntroStage.SecondLogoShowDelay:
                    this.DoWaiting(1, GoNextStage);
                    break;

                case IntroStage.SecondLogoShowing:
                    ImageFadingAnimator.DoFrameFade(_logo2Image, 1, _alphaVelocity, _fadeFrameRate, GoNextStage);
                    break;

                case IntroStage.SecondLogoHideDelay:
                    this.DoWaiting(3.2f, GoNextStage);
                    break;

                case IntroStage.SecondLogoHiding:
                    ImageFadingAnimator.DoFrameFade(_logo2Image, 0, _alphaVelocity, _fadeFrameRate, GoNextStage);
                    break;

                case IntroStage.ShowMenuDelay:
                    // This last stage calls GoToMainMenu instead of GoNextStage, so the chain ends
                    // here.
                    this.DoWaiting(1, GoToMainMenu);
                    break;
            }
        }

        private void GoNextStage()
        {
            // Advances by the numeric enum value, so reordering or inserting IntroStage members
            // changes the intro sequence.
            var newStage = (int)_stage + 1;
            SetNewState((IntroStage)newStage);
        }

        private void GoToMainMenu()
        {
            // The flag is static, so setting it before the load carries it across the scene
            // change.
            MainMenuPanel.AfterIntro = true;
            SceneManager.LoadScene(Consts.SCENE_INDEX__MAIN_MENU);
        }

        private void StartGameLogo()
        {
            gifAnimator.StartAnim();    
        }


        private enum IntroStage
        {
            FirstLogoShowDelay,
            FirstLogoShowing,
            FirstLogoHideDelay,
            FirstLogoHiding,
            GameLogoShowing,
            SecondLogoShowDelay,
            SecondLogoShowing,
            SecondLogoHideDelay,
            SecondLogoHiding,
            ShowMenuDelay
        }
    }
}
