using UnityEngine;

namespace UI
{
    public class SpritesRepository : ScriptableObject
    {
        [SerializeField] private Sprite[] _sprites;

        public bool GetSprite(int index, out Sprite sprite)
        {
            bool exist = index >= 0 && index < _sprites.Length;
            sprite = exist ? _sprites[index] : null;
            return exist;
        }
    }
}
