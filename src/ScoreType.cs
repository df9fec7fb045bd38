/// <summary>
/// Score kinds numbered from one, so the default zero matches no member.
/// </summary>
public enum ScoreType {
    COIN = 1,
    ENERGY = 2,
    LEAF = 3,
    BULB = 4,
    GEM = 5,
    STAR = 6
}
