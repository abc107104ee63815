/*
 * Runs a dialogue from DialogueSettings. The panel slides in, then steps through replics and their
 * phrases, typing each phrase out; the text button advances and answer choices branch at a
 * replic's last phrase. Steps are chained through the typer's end callback and through the single
 * handler bound to the text button, so that binding holds the dialogue's current state. One
 * DialogueArgs made per open is passed to replic lookup, reactions and effects. When no replic
 * remains, the panel optionally slides out, then the last replic's effects and the caller's
 * callback run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UI.Extentions;

namespace UI
{
    public class DialoguePanel : UIPanel
    {
        [SerializeField] private RectTransform _panelTransform;
        [SerializeField] private Image _dialogueCharacterAvatarImage;
        [SerializeField] private TMP_Text _replicText;
        [SerializeField] private Color _speakerNameColor;
        [SerializeField] private Button _textButton;
        [SerializeField] private Button _skipTextTypingButton;
        [SerializeField] private AnswersController _answersController;
        [SerializeField] private DialogueModule _imageModule;
        [SerializeField] private bool toggleTypingAnim = true;
        [SerializeField] private bool toggleClosingAnim = true;
        [SerializeField] private bool toggleClosing = true;

        private DialogueSettings _settings;
        private string _playerName;
        private string _speakerNameColorRGB;
        /// <summary>
        /// x is the replic index and y the phrase index within it; both start at -1, so the first
        /// increment lands on 0.
        /// </summary>
        private Vector2Int _indexes;
        private DialogueReplic _replic;
        private ReplicAnswer _answer;
        private bool _isLastPhrase;
        private System.Action _callback;
        private DialogueArgs _dialogueArgs;
        private TextTyper _textTyper;
        private Vector2 _openedPanelPoint;
        private Vector2 _closedPanelPoint;

        protected override void InternalInit()
        {
            // The color is turned into a hex string once for the rich-text speaker prefix.
            _speakerNameColorRGB = ColorUtility.ToHtmlStringRGB(_speakerNameColor);
            _answersController.OnAnswerSelectedEvent += OnClickOnAnswer;
            _skipTextTypingButton.AddListener(SkipTextTyping);
            // The scene layout gives the shown position, and the panel is then moved up by its own
            // height to the hidden position where each open starts.
            _openedPanelPoint = _panelTransform.anchoredPosition;
            _closedPanelPoint = _panelTransform.anchoredPosition = new Vector3(0, _panelTransform.rect.height);

            if (_imageModule != null)
            {
                _imageModule.IsVisible = false;
            }
        }


        protected override void InternalOpen(UIPanelData panelData)
        {
            Debug.Log("opened");
            if (CheckData(panelData, out DialoguePanelData dialoguePanelData))
            {
                _settings = dialoguePanelData.DialogueSettings;
                _callback = dialoguePanelData.Callback;
                PrepareAvatar();
                _answersController.Hide();
                _skipTextTypingButton.gameObject.SetActive(false);
                _indexes = new Vector2Int(-1, -1);
                _replic = null;
                _dialogueArgs = new DialogueArgs();
                DoMove(_panelTransform, _closedPanelPoint, _openedPanelPoint, 0.8f, 0.08f, ShowNextReplic);
            }
        }

        protected override void InternalClose()
        {
            // Unbinds every dialogue handler so a click after closing does nothing.
            SetButtonAction(null);
        }

        private void Update()
        {
            if (_textTyper != null)
            {
                // Enter skips only while a phrase is typing, because OnPrintingEnd clears
                // _textTyper.
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    SkipTextTyping();
                }
            }
        }

        private void SetButtonAction(UnityEngine.Events.UnityAction action)
        {
            // Removing all four handlers before adding one keeps at most one handler on the
            // button, so one click cannot trigger two steps.
            _textButton.RemoveListener(ShowNextReplic);
            _textButton.RemoveListener(ShowNextPhrase);
            _textButton.RemoveListener(CheckReactOnAnswer);
            _textButton.RemoveListener(DoAnswerEffectsAndShowNextReplic);
            if (action != null)
            {
                _textButton.AddListener(action);
            }
        }

        private void PrepareAvatar()
        {
            var profile = GameCore.Get<Profile>();
        }

        private void ShowNextReplic()
        {
            _indexes.x++;
            int indexOffset = 0;
            // GetReplic may report an offset that moves the index past replics it skipped. For
            // example, asked for index 2 with offset 1, _indexes.x becomes 3 and the next request
            // is for 4.
            if (_settings.GetReplic(_indexes.x, _dialogueArgs, out DialogueReplic replic, ref indexOffset))
            {
                _replic = replic;
                _indexes.x += indexOffset;
                // The button is bound before the first phrase shows, because ShowNextPhrase may
                // move on to another replic and rebind it.
                SetButtonAction(ShowNextPhrase);
                _indexes.y = -1;
                ShowNextPhrase();

                // A ModuleData of -1 means this replic has no image.
                if(_replic.ModuleData != -1 && _imageModule != null)
                {
                    _imageModule.ShowImage(_replic.ModuleData);
                }

            }
            else
            {
                if(toggleClosingAnim)
                {
                    StartClosingAnim();
                }
                else
                {
                    OnPanelClosed();   
                }

            }
        }

        private void ShowNextPhrase()
        {

            _indexes.y++;
            // PhraseExist also sets _isLastPhrase, which OnPrintingEnd reads to choose between
            // answers and effects. A replic with no more phrases falls through to the next replic.
            if (_replic.PhraseExist(_indexes.y, out ReplicPhrase phrase, out _isLastPhrase))
            {
                ShowPrhaseText(_replic.SpeakerCharacterIndex, phrase.TextKey);
            }
            else
            {
                ShowNextReplic();
            }
        }

        private void ShowPrhaseText(int speakerIndex, string text)
        {
            ShowSpeaker(speakerIndex, out string speakerName);
            ShowText(speakerName, text);
        }

        private void ShowSpeaker(int speakerIndex, out string speakerName)
        {
            speakerName = string.Empty;
        }

        private void ShowText(string speakerName, string text)
        {
            // The text button stays disabled while typing so clicks cannot move ahead; the skip
            // button is shown instead.
            _textButton.interactable = false;
            _skipTextTypingButton.gameObject.SetActive(true);
            string prefix = string.Empty;
            int finalIndex = 0;

            if (!string.IsNullOrEmpty(speakerName))
            {
                // For the color FFFFFF and the name Guard, the prefix is 30 characters long, so
                // finalIndex is 29.
                prefix = $"<color=#{_speakerNameColorRGB}>{speakerName}:</color> ";
                finalIndex = prefix.Length - 1;
            }

            text = prefix + text;
            _textTyper = TextTyper.DoPrinting(text, _replicText, 70, OnPrintingEnd, finalIndex);

            // With the typing animation off, printing is started and then skipped at once.
            if(!toggleTypingAnim)
            {
                SkipTextTyping();
            }
        }

        private void SkipTextTyping()
        {
            _textTyper.SkipPrinting();
        }

        private void OnPrintingEnd()
        {
            _textTyper = null;
            _skipTextTypingButton.gameObject.SetActive(false);
            // At a last phrase with answers, the answers take input and the text button stays
            // disabled; otherwise clicking goes on. A replic without answers has its effects
            // applied when its last phrase finishes typing.
            if (_isLastPhrase && _replic.Answers.Count > 0)
            {
                _answersController.ShowAnswers(_replic.Answers);
            }
            else
            {
                _textButton.interactable = true;
            }

            if (_isLastPhrase && _replic.Answers.Count == 0)
            {
                _replic.DoEffects(_dialogueArgs);
            }

            // Reset so that answer and reaction lines, typed later, are not taken for a last
            // phrase.
            _isLastPhrase = false;
        }

        private void OnClickOnAnswer(ReplicAnswer answer)
        {
            // The chosen answer is typed as the player's line, and the next click checks for a
            // reaction. The avatar and module image are hidden meanwhile.
            _textButton.interactable = true;
            _answersController.Hide();
            _answer = answer;
            ShowText(_playerName, _answer.TextKey);
            SetButtonAction(CheckReactOnAnswer);
            _dialogueCharacterAvatarImage.enabled = false;

            if (_imageModule != null)
            {
                _imageModule.IsVisible = false;
            }
        }

        private void CheckReactOnAnswer()
        {
            // If there is a reaction, it is typed as the speaker's line and the answer's effects
            // wait for the next click; without one, they run at once and the dialogue moves on.
            if (_answer.GetReactionText(_dialogueArgs, out string reactionText))
            {
                ShowPrhaseText(_replic.SpeakerCharacterIndex, reactionText);
                SetButtonAction(DoAnswerEffectsAndShowNextReplic);
            }
            else
            {
                DoAnswerEffectsAndShowNextReplic();
            }
        }

        private void DoAnswerEffectsAndShowNextReplic()
        {
            _answer.DoEffects(_dialogueArgs);
            ShowNextReplic();
        }

        private void StartClosingAnim()
        {
            DoMove(_panelTransform, _openedPanelPoint, _closedPanelPoint, 0.8f, 0.08f, OnPanelClosed);
        }

        private void OnPanelClosed()
        {
            // With toggleClosing off the panel stays open, but the effects and the callback still
            // run.
            if (toggleClosing)
            {
                Close();
            }

            _replic?.DoEffects(_dialogueArgs);
            _callback?.Invoke();
        }
    }
}
