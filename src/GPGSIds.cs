/// <summary>
/// Holds achievement identifier strings as compile-time constants, one per achievement, so callers
/// refer to an achievement by member name instead of repeating the literal. Because the fields are
/// const, each value is copied into calling code at compile time, so changing a string here takes
/// effect only after everything that uses it is recompiled.
/// </summary>
public static class GPGSIds
{
public const string achievement_the_fancy_box = "CgkI86v1r4MBEAIQBw";
public const string achievement_double_rainbow = "CgkI86v1r4MBEAIQBg";
public const string achievement_suit_of_armor = "CgkI86v1r4MBEAIQDg";
public const string achievement_hidden_love_letter = "CgkI86v1r4MBEAIQDQ";
public const string achievement_couch_hunter = "CgkI86v1r4MBEAIQBQ";
public const string achievement_renovator = "CgkI86v1r4MBEAIQCA";
public const string achievement_shifty_painting = "CgkI86v1r4MBEAIQCw";
public const string achievement_youve_got_mail = "CgkI86v1r4MBEAIQBA";
public const string achievement_busted = "CgkI86v1r4MBEAIQDw";
public const string achievement_wish_tree = "CgkI86v1r4MBEAIQDA";
public const string achievement_redecorate = "CgkI86v1r4MBEAIQAw";
public const string achievement_popularity = "CgkI86v1r4MBEAIQCQ";
public const string achievement_fountain_of_joy = "CgkI86v1r4MBEAIQEA";
public const string achievement_name_your_cat = "CgkI86v1r4MBEAIQAg";
public const string achievement_fix_the_door = "CgkI86v1r4MBEAIQAA";
public const string achievement_cat_bath = "CgkI86v1r4MBEAIQCg";
public const string achievement_secret_lab = "CgvG72m9x3XVCMFVVX";
}
