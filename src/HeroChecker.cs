using UnityEngine;

/// <summary>
/// Holds the scene's hero and locks or releases its input for events and cut-scenes.
/// </summary>
public class HeroChecker : Singleton<HeroChecker>
{
    HeroController hero;

    // Looked up again when the hero it held is gone, as after a scene change.
    public HeroController heroCtrl
    {
        get
        {
            if (hero == null)
            {
                hero = FindObjectOfType<HeroController>();
            }
            return hero;
        }
    }

    // Gives the hero the user's input mode (joystick or gyroscope and drags).
    public void SetJoyStick(bool joyStick)
    {
        heroCtrl.SetJoyStick(joyStick);
    }

    public void SetHeroRotAndMove(bool rot, bool move, bool touch)
    {
        if (heroCtrl == null)
        {
            return;
        }
        heroCtrl.bIsRot = rot;
        heroCtrl.bIsMove = move;
        heroCtrl.bIsTouched = touch;
    }
}
