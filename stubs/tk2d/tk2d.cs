// Stand-ins for the tk2d 2D sprite plug-in's renderers, not the real plug-in: they hold the
// texture name and alpha that the game sets, and draw nothing.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
}

public class tk2dSpriteController : MonoBehaviour
{
    public float ColorA { get; set; } = 1f;

    public string TextureName { get; set; } = string.Empty;
}

public class tk2dButtonController : MonoBehaviour
{
    public string TextureName { get; set; } = string.Empty;
}
