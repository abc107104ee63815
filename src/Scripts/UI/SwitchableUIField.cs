using TMPro;
using UI.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public abstract class SwitchableUIField : MonoBehaviour
    {
        [SerializeField] protected TMP_Text _valueText;
        [SerializeField] private Button _previousButton;
        [SerializeField] private Button _nextButton;

        private int _currentIndex;

        protected int CurrentIndex
        {
            get => _currentIndex;
            set
            {
                _currentIndex = value;
                InternalRefreshValue();
            }
        }

        protected abstract bool Increasable { get; }

        private void Awake()
        {
            _previousButton.AddListener(Decrease);
            _nextButton.AddListener(Increase);
        }

        protected void RefreshInteractable()
        {
            _previousButton.interactable = CurrentIndex > 0;
            _nextButton.interactable = Increasable;
        }

        protected abstract void InternalRefreshValue();

        private void Decrease()
        {
            if (CurrentIndex > 0)
            {
                CurrentIndex--;
            }
        }

        private void Increase()
        {
            if (Increasable)
            {
                CurrentIndex++;
            }
        }
    }
}
