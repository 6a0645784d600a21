/// <summary>
/// Defines shared enumerations for animation, direction, game state, menus, player, resources,
/// skills, tile kinds, water quality and windows. SkillType leaves 0 unused. WaterQuality numbers
/// rise with quality, so Low &lt; Medium &lt; High holds as integers.
/// </summary>
public enum AnimalAnimType
{
    Run,
    Stand
}
public enum DirectType
{
    Right,
    Left,
    Up,
    Down,
    LeftUp,
    RightUp,
    RightDown,
    LeftDown
}
public enum DirectionType
{
    None,
    Right,
    Left,
    Down,
    Up,
    Center,
    Target
}
public enum GameState
{
    None,
    Cave,
    City
}
public enum MenuType
{
    Main,
    Profile,
    Options,
    Question,
    EnterName,
    Attention,
    Credits
}
public enum PlayerName
{
    Editor,
    BrameRo,
    LanveriaCaveOnly
}
public enum ResourceType
{
    None,
    Money,
    Esence
}
public enum SkillType
{
    None = -1,
    Explosive = 1,
    Axe = 2,
    Speed = 3,
    Dragon = 4,
    ChangePlace = 5
}
public enum TileType
{
    /// <summary>
    /// Plain colors take 0–5 and blockers or obstacles take 6–17. Special pieces start at 100, so a
    /// value of 100 or more separates them from every ordinary tile.
    /// </summary>
    None = -1,
    Blue = 0,
    Green = 1,
    Orange = 2,
    Red = 3,
    Violet = 4,
    Yellow = 5,
    Blocker = 6,
    Underlay = 7,
    Key = 8,
    BlockerCave = 9,
    BlockerWall = 10,
    EmptyWall = 11,
    BlockerCave2 = 12,
    BlockerCave3 = 13,
    BlockerWood = 14,
    BlockerWood2 = 15,
    BlockerWood3 = 16,
	Prison = 17,
    Horizontal = 100,
    Vertical = 101,
    ColorBomb = 102,
    Universal = 103,
    Bomb = 104
}
public enum WaterQuality
{
    High = 2,
    Medium = 1,
    Low = 0
}
public enum WindowType
{
    Finishlevel,
    FinishGame,
    Trade,
    QuestFinished,
    Help
}
