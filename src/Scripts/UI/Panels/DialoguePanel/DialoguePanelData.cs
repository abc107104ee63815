/*
 * Carries the dialogue settings and completion callback for DialoguePanel. Instances come from a
 * pool, and cleaning nulls both fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{

    public class DialoguePanelData : UIPanelData
    {
        public DialogueSettings DialogueSettings;
        public System.Action Callback;

        protected override void InternalClean()
        {
            DialogueSettings = null;
            Callback = null;
        }

        public static DialoguePanelData Get()
        {
            return Pool<DialoguePanelData>.Get();
        }
    }
}
