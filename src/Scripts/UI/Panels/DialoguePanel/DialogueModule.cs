/*
 * Shows a sprite picked by index from a sprite repository in one Image. Visibility is just the
 * Image's enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{

    public class DialogueModule : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private SpritesRepository _spritesRepository;

        public bool IsVisible
        {
            get => _image.enabled;
            set => _image.enabled = value;
        }

        public void ShowImage(int spriteIndex)
        {
            // An index the repository cannot resolve leaves the image and its visibility
            // unchanged.
            if (_spritesRepository.GetSprite(spriteIndex, out Sprite sprite))
            {
                IsVisible = true;
                _image.sprite = sprite;
            }
        }
    }
}
