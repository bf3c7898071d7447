namespace com.evrivo.lib.BlazorComponents.Components.ContextMenu.Enums;

/// <summary>
/// What opens a menu.
/// </summary>
public enum ETrigger
{
    None,
    Over,
    Click,
    DbClick,
    RightClick
}

/// <summary>
/// What closes a menu. ClientInItem and ClientOutItem name the clicks that the container's
/// background catches.
/// </summary>
public enum ECloseTrigger
{
    ClickOut,
    ClickIn,
    MouseMove,
    ContextMouseOut,
    MouseOut,
    ClientInItem = ClickIn,
    ClientOutItem = ClickOut
}

public enum HOrientation
{
    East,
    West,
    Center,
    None
}

public enum VOrientation
{
    North,
    South,
    Center,
    None
}

public enum HReferentiel
{
    Left,
    Center,
    Right,
    Cursor
}

public enum VReferentiel
{
    Top,
    Middle,
    Bottom,
    Cursor
}
