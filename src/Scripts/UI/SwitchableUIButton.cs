using System;
using System.Collections.Generic;
using TMPro;
using UI.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class SwitchableUIButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private TMP_Text _valueText;

        private IList<string> _values;

        public int Value { get; private set; }

        public event Action<int> OnValueChangedEvent = value => { };

        private void Awake()
        {
            _button.AddListener(SwitchToNext);
        }

        public void Initialize(IList<string> values, int index)
        {
            _values = values;
            Value = index;
            _valueText.text = _values[Value];
        }

        private void SwitchToNext()
        {
            Initialize(_values, (Value + 1) % _values.Count);
            OnValueChangedEvent(Value);
        }
    }
}
