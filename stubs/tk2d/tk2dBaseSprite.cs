// Stand-in for 2D Toolkit (tk2d): sprites. They draw nothing; they keep the sprite shown and the
// colour, scale, size and clipping that the code sets and reads.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    public Color color { get; set; } = Color.white;
    public tk2dSpriteCollectionData Collection { get; set; } = new tk2dSpriteCollectionData();
    public Vector3 scale { get; set; } = Vector3.one;
    /// <summary>The sprite shown, kept as the engine serializes it: a clone shows its prefab's.</summary>
    [SerializeField] string spriteName = "";
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

    public bool SetSprite(string spriteName)
    {
        this.spriteName = spriteName;
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData collection, string spriteName)
    {
        return SetSprite(spriteName);
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

/// <summary>Shows the part of the sprite between its clip corners, 0 to 1 on each axis.</summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipBottomLeft { get; set; } = Vector2.zero;
    public Vector2 clipTopRight { get; set; } = Vector2.one;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
}

/// <summary>A sprite collection, the sprites' atlas: no art is loaded, so it holds no sprite;
/// its textures are let go when asked.</summary>
public class tk2dSpriteCollectionData : Object
{
    public bool texturesLoaded = true;
    public int GetSpriteIdByName(string name) { return -1; }
    public void UnloadTextures() { texturesLoaded = false; }
}
