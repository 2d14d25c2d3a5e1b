/// <summary>
/// Shared enums of the game's scripts.
/// </summary>

// Direction of a vertical drag (HeroController).
public enum MoveState
{
    None,
    Forward,
    Back,
}

// Kind of touch TouchManager hands out.
public enum TouchObject
{
    None,
}

// Voice and subtitle languages (UserInfo.GetAudioLanguage / GetSubLanguage).
public enum eLanguage
{
    KOR,
    ENG,
    CHN,
    JAP,
}

// Icon EventMgr shows at an interactive object; e_None is the plain touch icon.
public enum eTouchIcon
{
    e_None,
    e_Pinch,
    e_Throw,
}

// Memo page state handed to TweenAlphaCtrl.
public enum eMemoState
{
    e_None,
}

// Subtitle window of UISubController.
public enum SubType
{
    sub_Center,
    sub_Bottom,
}

// Weapon of ArrowManager.
public enum AttackMode
{
    bow,
    gun,
}

// Curve of a TxPathPoint, as CPC_ECurveType is for the camera path.
public enum TxPath_ECurveType
{
    EaseInAndOut,
    Linear,
}

// What TxMeshPath does at its last point.
public enum TxPath_EAfterLoopMode
{
    Restart,
    Stop,
}
