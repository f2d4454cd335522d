// Stand-in for the game engine's standard image effect base (global namespace): a camera effect toggled by `enabled`; nothing is drawn.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
}
