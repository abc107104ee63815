using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    [Serializable]
    public class DialogueReplic
    {
        [SerializeField] private int _speakerCharacterIndex;
        [SerializeField] private int _moduleData = -1;
        [SerializeField] private string _requiredFlag;
        [SerializeField] private List<ReplicPhrase> _phrases = new List<ReplicPhrase>();
        [SerializeField] private List<ReplicAnswer> _answers = new List<ReplicAnswer>();
        [SerializeField] private List<string> _effects = new List<string>();

        public int SpeakerCharacterIndex => _speakerCharacterIndex;
        public int ModuleData => _moduleData;
        public List<ReplicAnswer> Answers => _answers;

        public bool IsAvailable(DialogueArgs args)
        {
            return string.IsNullOrEmpty(_requiredFlag) || args.Has(_requiredFlag);
        }

        public bool PhraseExist(int index, out ReplicPhrase phrase, out bool isLast)
        {
            bool exist = index < _phrases.Count;
            phrase = exist ? _phrases[index] : null;
            isLast = index == _phrases.Count - 1;
            return exist;
        }

        public void DoEffects(DialogueArgs args)
        {
            args.Set(_effects);
        }
    }

    [Serializable]
    public class ReplicPhrase
    {
        [SerializeField] private string _textKey;

        public string TextKey => _textKey;
    }

    [Serializable]
    public class ReplicAnswer
    {
        [SerializeField] private string _textKey;
        [SerializeField] private string _reactionTextKey;
        [SerializeField] private List<string> _effects = new List<string>();

        public string TextKey => _textKey;

        public bool GetReactionText(DialogueArgs args, out string text)
        {
            text = _reactionTextKey;
            return !string.IsNullOrEmpty(text);
        }

        public void DoEffects(DialogueArgs args)
        {
            args.Set(_effects);
        }
    }
}
