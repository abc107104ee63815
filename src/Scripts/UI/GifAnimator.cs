using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GifAnimator : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite[] _frames;
        [SerializeField] private float _frameRate = 12;

        public event Action onGifEnd;

        public void StartAnim()
        {
            StartCoroutine(PlayFrames());
        }

        private IEnumerator PlayFrames()
        {
            foreach (var frame in _frames)
            {
                _image.sprite = frame;
                yield return new WaitForSeconds(1 / _frameRate);
            }
            onGifEnd?.Invoke();
        }
    }
}
