using UnityEngine;

public enum CursorTextureType
{
    Default
}

public class CursorController : MonoBehaviour
{
    [SerializeField] private Texture2D[] _cursorTextures;

    public void SetCursor(CursorTextureType cursorType)
    {
        Cursor.SetCursor(_cursorTextures[(int)cursorType], Vector2.zero, CursorMode.Auto);
    }
}
