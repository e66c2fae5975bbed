// Stand-in for 2D Toolkit (tk2d), a renderer, not to be had here: text meshes and sprites keep what
// they would draw; the sprite animator plays clips frame by frame, raises each frame's event and
// AnimationCompleted when a clip that does not loop ends. A clip the animator's library lacks plays
// as a blank placeholder.
using System;
using System.Linq;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public string spriteName = string.Empty;

    public void SetSprite(string newSpriteName)
    {
        spriteName = newSpriteName;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dCamera : MonoBehaviour
{
}

public class tk2dSpriteAttachPoint : MonoBehaviour
{
}

/// <summary>A clickable UI item; a tap reaches it through its collider.</summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    void OnMouseUpAsButton()
    {
        OnClick?.Invoke();
    }
}

public class tk2dUIHoverItem : MonoBehaviour
{
    public bool IsOver;

    public event Action<tk2dUIHoverItem> OnToggleHover;

    /// <summary>The pointer moving onto or off the item (the host's hover command).</summary>
    public void SetHover(bool over)
    {
        IsOver = over;
        OnToggleHover?.Invoke(this);
    }
}

public class tk2dSpriteAnimationFrame
{
    public string eventInfo = string.Empty;
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name;
    public float fps = 1;
    public WrapMode wrapMode;
    public tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame() };

    public tk2dSpriteAnimationFrame GetFrame(int frame) => frames[frame];
}

public class tk2dSpriteAnimation
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library = new tk2dSpriteAnimation();

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip clip;
    float clipTime;
    int frame;
    bool playing;

    public tk2dBaseSprite Sprite => GetComponent<tk2dBaseSprite>();

    public tk2dSpriteAnimationClip CurrentClip => clip;

    public bool Playing => playing;

    /// <summary>Starts a clip from its first frame, unless that clip is already playing.</summary>
    public void Play(string name)
    {
        if (playing && clip.name == name)
            return;
        clip = Library.clips.FirstOrDefault(c => c.name == name)
            ?? new tk2dSpriteAnimationClip { name = name };
        clipTime = 0;
        frame = 0;
        playing = true;
        Raise(0);
    }

    void Update()
    {
        if (!playing)
            return;
        clipTime += Time.deltaTime;
        int target = (int)(clipTime * clip.fps);
        var playingClip = clip;
        while (frame < target && playing && clip == playingClip)
        {
            frame++;
            if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && frame >= clip.frames.Length)
            {
                frame = clip.frames.Length - 1;
                playing = false;
                AnimationCompleted?.Invoke(this, clip);
                return;
            }
            Raise(frame % clip.frames.Length);
        }
    }

    void Raise(int frameNo)
    {
        if (clip.frames[frameNo].eventInfo != string.Empty)
            AnimationEventTriggered?.Invoke(this, clip, frameNo);
    }
}
