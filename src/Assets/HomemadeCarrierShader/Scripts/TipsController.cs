using UnityEngine;

public class TipsController : MonoBehaviour
{
}
