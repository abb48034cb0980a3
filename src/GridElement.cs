/// <summary>
/// Element ids of the grid elements that have their own help entries, as the level files and the
/// pieces config give them: the ice is 20 and the blocker of the first group 30 (its unlocker is
/// 33). They stay clear of the normal pieces (2 to 8) and the drop piece (98).
/// </summary>
public static class GridElement
{
    public const int COICE = 20;
    public const int COICE_SPECIAL_BOMB = 21;
    public const int COICE_SPECIAL_INVERTER = 22;
    public const int COICE_SPECIAL_MAGNET = 23;
    public const int COICE_SPECIAL_FROST = 24;
    public const int COICE_SPECIAL_SWAP = 25;

    public const int BLINK = 40;
    public const int BLINK_1_2 = 41;
    public const int BLINK_2_2 = 42;
    public const int BLINK_SPECIAL_CROSS_BOMB = 43;
    public const int BLINK_SPECIAL_CROSS_BOMB_1_3 = 44;
    public const int BLINK_SPECIAL_CROSS_BOMB_2_3 = 45;
    public const int BLINK_SPECIAL_CROSS_BOMB_3_3 = 46;

    public const int CHEST = 50;
    public const int CHEST_1 = 51;
    public const int CHEST_2 = 52;

    public const int GRID_BLOCKER_COIN = 30;
}
