using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class DialogueSettings : ScriptableObject
    {
        [SerializeField] private List<DialogueReplic> _replics = new List<DialogueReplic>();

        public bool GetReplic(int index, DialogueArgs args, out DialogueReplic replic, ref int indexOffset)
        {
            for (int i = index; i < _replics.Count; i++)
            {
                if (_replics[i].IsAvailable(args))
                {
                    replic = _replics[i];
                    return true;
                }
                indexOffset++;
            }
            replic = null;
            return false;
        }
    }

    public class DialogueArgs
    {
        private readonly HashSet<string> _flags = new HashSet<string>();

        public bool Has(string flag)
        {
            return _flags.Contains(flag);
        }

        public void Set(IEnumerable<string> flags)
        {
            _flags.UnionWith(flags);
        }
    }
}
