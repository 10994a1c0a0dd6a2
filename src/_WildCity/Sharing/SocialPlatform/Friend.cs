/*
 * Holds one leaderboard row: a name, a score, an avatar, and flags for the local player or an NPC.
 * A Graph row's avatar arrives later. ChangePic builds a sprite from the returned texture, raises
 * AvatarUpdated and also updates the UI Image attached through Pic, if there is one.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using THUtils;

public class Friend
{
    private Sprite _avatar;
    private string _name;
    private bool _isMe;

    public event Action<Sprite> AvatarUpdated;
    public uint Score { get; set; }
    public Sprite Avatar { get { return _avatar; } set { _avatar = value; } }
    public string Name { get { return _name; } }
    public Image Pic { get; set; }
    public bool NPC { get; set; }
    public bool IsMe { get { return _isMe; } }

    /// <summary>
    /// Used for local and NPC rows that already have a sprite; IsMe stays false.
    /// </summary>
    public Friend(Sprite avatar, string name, uint score)
    {
        _avatar = avatar;
        _name = name;
        Score = score;
    }

    /// <summary>
    /// Used for Graph rows; the avatar stays null until ChangePic runs.
    /// </summary>
    public Friend(string name, uint score, bool isMe)
    {
        _name = name;
        Score = score;
        _isMe = isMe;
    }

    public void SetAvatar(Sprite avatar)
    {
        _avatar = avatar;
    }

    public void ChangePic(IGraphResult result)
    {
        // The rect covers 128x128 pixels, the size FacebookHandler requests, with the pivot at the
        // bottom-left corner.
        _avatar = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
        OnAvatarUpdated(_avatar);
        if(Pic == null)
        {
            return;
        }
        // The Image gets its own sprite, built from the same texture.
        Pic.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2(0, 0));
    }

    protected virtual void OnAvatarUpdated(Sprite avatar)
    {
        var handler = AvatarUpdated;
        if (handler != null) handler(avatar);
    }
}
