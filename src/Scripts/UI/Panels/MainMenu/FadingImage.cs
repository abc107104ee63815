/*
 * Wraps one Image for fading through ImageFadingAnimator. FadeOn raises it from transparent to
 * opaque, FadeOff lowers it from opaque and then disables it, and DoWithFade covers, runs an
 * action, then uncovers. Each call chooses smooth or stepped fading with frameFade, and each
 * returns early with an error log when the Image is missing or destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UI.Extentions;

namespace UI
{
    [RequireComponent(typeof(Image))]
    public class FadingImage : MonoBehaviour, IGameCoreElement
    {
        [SerializeField] private Image _image;
        [SerializeField] private bool isActiveOnAwake;
        [SerializeField] private bool blackOnAwake;


        private void OnValidate()
        {
            // Fills the reference in the editor; RequireComponent makes sure an Image is present.
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
        }

        private void Awake()
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }

            // Assign runs before the blackOnAwake return, so it happens in both cases.
            this.Assign();
            
            // blackOnAwake leaves the image as it was authored, enabled state and alpha included.
            if(blackOnAwake)
            {
                return;
            }

            // Otherwise the image starts hidden and transparent, and fades in at once if
            // isActiveOnAwake is set.
            _image.enabled = false;
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0);

            if (isActiveOnAwake)
            {
                FadeOn(null);
            }
        }

        public void DoWithFade(Action onFade, bool frameFade = false)
        {
            if (_image == null || _image.gameObject == null)
            {
                Debug.LogError("В коре осталась ссылка на FadingImage из прошлой сцены");
                return;
            }
            _image.enabled = true;

            // onFade runs once the image is fully opaque, and the uncovering fade then uses the
            // same mode.
            Action action = () => 
            {
                onFade?.Invoke();
                FadeOff(frameFade); 
            };

            if (!frameFade)
            {
                ImageFadingAnimator.DoFade(_image, 1, action);
            }
            else
            {
                ImageFadingAnimator.DoFrameFade(_image, 1, action);
            }
        }

        public void FadeOn(Action onFade, bool frameFade = false)
        {
            if (_image == null || _image.gameObject == null)
            {
                Debug.LogError("В коре осталась ссылка на FadingImage из прошлой сцены");
                return;
            }

            _image.enabled = true;
            // Alpha is forced to 0 first, so FadeOn always starts from transparent, unlike
            // DoWithFade, which fades from the current alpha.
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0);

            if (!frameFade)
            {
                ImageFadingAnimator.DoFade(_image, 1, onFade);
            }
            else
            {
                ImageFadingAnimator.DoFrameFade(_image, 1, onFade);
            }
        }

        public void FadeOff(bool frameFade = false)
        {
            if (_image == null || _image.gameObject == null)
            {
                Debug.LogError("В коре осталась ссылка на FadingImage из прошлой сцены");
                return;
            }

            _image.enabled = true;
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1);

            if (!frameFade)
            {
                // Disabling the image at the end stops the transparent image from drawing or
                // taking clicks.
                ImageFadingAnimator.DoFade(_image, 0, () => _image.enabled = false);
            }
            else
            {
                ImageFadingAnimator.DoFrameFade(_image, 0, () => _image.enabled = false);
            }
        }
    }
}
