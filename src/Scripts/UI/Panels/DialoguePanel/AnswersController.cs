using System;
using System.Collections.Generic;
using TMPro;
using UI.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class AnswersController : MonoBehaviour
    {
        [SerializeField] private Button[] _answerButtons;
        [SerializeField] private TMP_Text[] _answerTexts;

        private List<ReplicAnswer> _answers;

        public event Action<ReplicAnswer> OnAnswerSelectedEvent = answer => { };

        private void Awake()
        {
            for (int i = 0; i < _answerButtons.Length; i++)
            {
                int index = i;
                _answerButtons[i].AddListener(() => OnAnswerSelectedEvent(_answers[index]));
            }
        }

        public void ShowAnswers(List<ReplicAnswer> answers)
        {
            _answers = answers;
            gameObject.SetActive(true);
            for (int i = 0; i < _answerButtons.Length; i++)
            {
                _answerButtons[i].gameObject.SetActive(i < answers.Count);
                _answerTexts[i].text = i < answers.Count ? answers[i].TextKey : string.Empty;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
