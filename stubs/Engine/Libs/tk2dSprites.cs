// Stand-in for 2D Toolkit's sprites: sprite name, colour and flip, animator clips, sprites made from a texture, text meshes.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        MiddleCenter
    }

    public string spriteName;
    public Color color = Color.white;
    public bool FlipX;

    // No sprite collection is loaded here (no art), so every name is taken.
    public bool SetSprite(string name)
    {
        spriteName = name;
        return true;
    }

    // The local bounds of the sprite: its BoxCollider's box, or an empty box without one.
    public Bounds GetUntrimmedBounds()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        return box != null ? new Bounds(box.center, box.size) : new Bounds(Vector3.zero, Vector3.zero);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimationClip
{
    public string name;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip CurrentClip;

    public void Play(string name)
    {
        CurrentClip = new tk2dSpriteAnimationClip { name = name };
    }
}

public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter)
    {
        return new tk2dSpriteCollectionSize();
    }
}

// A sprite built from a texture: keeps the texture it was made from.
public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;

    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        this.texture = texture;
    }
}

public class tk2dTextMesh : MonoBehaviour
{
}
