using System;
using TMPro;
using UnityEngine;

namespace UI
{
    public class TextTyper : IUpdatable
    {
        private string _text;
        private TMP_Text _target;
        private float _charsPerSecond;
        private Action _onEnd;
        private int _startIndex;
        private float _printedChars;

        public static TextTyper DoPrinting(string text, TMP_Text target, float charsPerSecond, Action onEnd, int startIndex = 0)
        {
            var typer = new TextTyper
            {
                _text = text,
                _target = target,
                _charsPerSecond = charsPerSecond,
                _onEnd = onEnd,
                _startIndex = startIndex
            };
            target.text = text.Substring(0, startIndex);
            GameCore.UpdateCore.Add(typer);
            return typer;
        }

        void IUpdatable.Update()
        {
            _printedChars += Time.unscaledDeltaTime * _charsPerSecond;
            int length = _startIndex + (int)_printedChars;
            if (length >= _text.Length)
            {
                SkipPrinting();
            }
            else
            {
                _target.text = _text.Substring(0, length);
            }
        }

        public void SkipPrinting()
        {
            GameCore.UpdateCore.Remove(this);
            _target.text = _text;
            var onEnd = _onEnd;
            _onEnd = null;
            onEnd?.Invoke();
        }
    }
}
