// Stand-in for 2D Toolkit's sprites: sprite name, colour and flip, animator clips, sprites made from a texture, text meshes.
using System.Collections.Generic;
using UnityEngine;

// The sprite names a collection holds.
public class tk2dSpriteCollectionData
{
    public List<string> spriteNames = new List<string>();
}

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight
    }

    // With a collection, only its names can be set; with none (no art here), any name.
    public tk2dSpriteCollectionData Collection;
    public string spriteName;
    public Color color = Color.white;
    public bool FlipX;

    // False, keeping the current sprite, when the collection has no sprite of that name.
    public bool SetSprite(string name)
    {
        if (Collection != null && !Collection.spriteNames.Contains(name))
            return false;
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
    public float pixelsPerMeter;

    public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter)
    {
        return new tk2dSpriteCollectionSize { pixelsPerMeter = pixelsPerMeter };
    }
}

// A sprite built from a texture: keeps the texture, size setting and anchor it was made from.
public class tk2dSpriteFromTexture : MonoBehaviour
{
    public Texture texture;
    public tk2dSpriteCollectionSize spriteCollectionSize;
    public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

    public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
    {
        this.spriteCollectionSize = spriteCollectionSize;
        this.texture = texture;
        this.anchor = anchor;
    }
}

public class tk2dTextMesh : MonoBehaviour
{
}
