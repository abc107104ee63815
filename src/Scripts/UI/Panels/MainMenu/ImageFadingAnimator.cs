/*
 * Animates one Image's alpha toward a target from the shared update loop, with animator instances
 * taken from a pool. Each static Do*Fade method fills an instance, computes the step size in Init
 * and adds it to GameCore.UpdateCore. Each update then moves the alpha smoothly in Default mode or
 * in visible jumps in Frame mode. The animation ends when the image alpha equals the target or the
 * step count passes _frameCount; it then leaves the loop, returns to the pool and runs the
 * callback. A missing or destroyed image stops it without the callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ImageFadingAnimator : IUpdatable, IPoolable
    {
        private FadeMode _fadeMode;
        private Image _fadingImage;
        private float _targetAlpha;
        private float _alphaVelocity;
        private float _alphaStep;
        /// <summary>
        /// The unclamped running alpha; the image receives it, clamped, only at each step.
        /// </summary>
        private float _trulyAlpha;
        private float _startAlpha;
        private int _frameCount;
        private int _currentStepNumber;
        private System.Action _callback;
        private bool _isIncrease;

        public static void DoFrameFade(Image image, float targetAlpha, float alphaVelocity, int frameCount, System.Action callback)
        {
            var animator = Pool<ImageFadingAnimator>.Get();
            animator._fadingImage = image;
            animator._targetAlpha = targetAlpha;
            animator._alphaVelocity = alphaVelocity;
            animator._frameCount = frameCount;
            animator._callback = callback;
            animator._fadeMode = FadeMode.Frame;
            animator.Init();
            GameCore.RetroPixelNES?.SetActive(true);
            GameCore.UpdateCore.Add(animator);
        }

        /// <summary>
        /// Uses 15 steps at 1.5 alpha per second, so a full fade takes about 0.67 seconds.
        /// </summary>
        public static void DoFrameFade(Image image, float targetAlpha, System.Action callback)
        {
            var animator = Pool<ImageFadingAnimator>.Get();
            animator._fadingImage = image;
            animator._targetAlpha = targetAlpha;
            animator._alphaVelocity = 1.5f;
            animator._frameCount = 15;
            animator._callback = callback;
            animator._fadeMode = FadeMode.Frame;
            animator.Init();
            GameCore.RetroPixelNES?.SetActive(true);
            GameCore.UpdateCore.Add(animator);
        }

        public static void DoFade(Image image, float targetAlpha, System.Action callback)
        {
            var animator = Pool<ImageFadingAnimator>.Get();
            animator._fadingImage = image;
            animator._targetAlpha = targetAlpha;
            animator._alphaVelocity = 1.5f;
            // Here 500 is only a cap on updates. A full fade at 1.5 per second normally ends when
            // the alpha reaches the target exactly, after about 0.67 seconds.
            animator._frameCount = 500;
            animator._callback = callback;
            animator._fadeMode = FadeMode.Default;
            animator.Init();
            GameCore.RetroPixelNES?.SetActive(true);
            GameCore.UpdateCore.Add(animator);
        }

        void IUpdatable.Update()
        {
            if (_fadingImage != null && _fadingImage.gameObject != null)
            {
                // The exact comparison works for targets 0 and 1 because DoAlphaStep clamps, so
                // the alpha lands on them exactly.
                if (_fadingImage.color.a != _targetAlpha)
                {
                    switch (_fadeMode)
                    {
                        case FadeMode.Frame:
                            DoFrameFade();
                            break;

                        case FadeMode.Default:
                            DoDefaultFade();
                            break;

                        default:
                            return;
                    }
                }
                else
                {
                    EndAnimation();
                }
            }
            else
            {
                BreakAnimation();
            }
        }

        private void Init()
        {
            // Example: going from alpha 0 to 1 over 10 frames gives a step of 0.1 and sets
            // _isIncrease.
            _isIncrease = _fadingImage.color.a < _targetAlpha;
            _alphaStep = (_targetAlpha - _fadingImage.color.a) / _frameCount;
            _currentStepNumber = 1;
            _startAlpha = _trulyAlpha = _fadingImage.color.a;
        }

        private void DoFrameFade()
        {
            if (_isIncrease)
            {
                // The running alpha moves on every update, but the image changes only once it
                // passes the next step boundary, which gives the stepped look. With a step of 0.1
                // at 0.6 per second, the image jumps about every 0.17 seconds.
                if (_trulyAlpha < _startAlpha + _alphaStep * _currentStepNumber)
                {
                    // Unscaled time keeps fades running even when timeScale is 0.
                    _trulyAlpha += Time.unscaledDeltaTime * _alphaVelocity;
                }
                else
                {
                    DoAlphaStep();
                }
            }
            else
            {
                if (_trulyAlpha > _startAlpha + _alphaStep * _currentStepNumber)
                {
                    _trulyAlpha -= Time.unscaledDeltaTime * _alphaVelocity;
                }
                else
                {
                    DoAlphaStep();
                }
            }
        }

        /// <summary>
        /// Default mode applies the change on every update, and each update also counts as one
        /// step.
        /// </summary>
        private void DoDefaultFade()
        {
            if (_isIncrease)
            {
                _trulyAlpha += Time.unscaledDeltaTime * _alphaVelocity;
            }
            else
            {
                _trulyAlpha -= Time.unscaledDeltaTime * _alphaVelocity;
            }

            DoAlphaStep();
        }

        private void DoAlphaStep()
        {
            _fadingImage.color = new Color(_fadingImage.color.r,
                _fadingImage.color.g,
                _fadingImage.color.b,
                Mathf.Clamp01(_trulyAlpha));

            _currentStepNumber++;
            // Ending on the step count also stops fades that never hit the target exactly.
            if (_currentStepNumber > _frameCount)
            {
                EndAnimation();
            }
        }

        private void EndAnimation()
        {
            // The animator leaves the update loop and returns to the pool before the callback
            // runs, so the callback can start a new fade.
            BreakAnimation();
            _callback?.Invoke();
        }

        private void BreakAnimation()
        {
            GameCore.RetroPixelNES?.SetActive(false);
            GameCore.UpdateCore.Remove(this);
            Return();
        }

        void IPoolable.Clean()
        {
            _alphaStep = _trulyAlpha = _startAlpha = _currentStepNumber = 0;
            _fadingImage = null;
        }

        public void Return()
        {
            Pool<ImageFadingAnimator>.Return(this);
        }

        private enum FadeMode
        {
            Frame,
            Default
        }
    }
}
