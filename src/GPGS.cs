/// <summary>
/// Holds compile-time string identifiers for achievements and leaderboards in two static classes,
/// GPGS with 18 constants and GPGSIds with 35. GPGSIds also covers quests and events. Neither class
/// has state or methods, so callers read the constants directly. Because they are const, each value
/// is copied into the calling code at compile time, so a changed string only reaches code that is
/// rebuilt against it. Within each class, no two constants share a value.
/// </summary>
public static class GPGS
{
	public const string achievement_moto_enthusiast_collector = "CgkIxJjajukHEAIQBQ";
	public const string achievement_pro_street_racer = "CgkIxJjajukHEAIQBw";
	public const string achievement_moto_grand_collector = "CgkIxJjajukHEAIQBg";
	public const string achievement_big_pot_racing = "CgkIxJjajukHEAIQDA";
	public const string leaderboard_max_high_speed_time = "CgkIxJjajukHEAIQEQ";
	public const string achievement_coin_hunter = "CgkIxJjajukHEAIQCw";
	public const string achievement_mr_big_shot = "CgkIxJjajukHEAIQDQ";
	public const string achievement_first_reward = "CgkIxJjajukHEAIQCg";
	public const string leaderboard_total_opposite_distance = "CgkIxJjajukHEAIQEg";
	public const string achievement_crash_dummy = "CgkIxJjajukHEAIQCA";
	/// <summary>
	/// The check constants are numbered only in their names. Their order here has no effect,
	/// because every constant is looked up by name.
	/// </summary>
	public const string achievement_check_1 = "CgkIxJjajukHEAIQAA";
	public const string achievement_check_2 = "CgkIxJjajukHEAIQAQ";
	public const string achievement_check_3 = "CgkIxJjajukHEAIQAg";
	public const string achievement_check_4 = "CgkIxJjajukHEAIQAw";
	public const string achievement_check_5 = "CgkIxJjajukHEAIQBA";
	public const string achievement_coin_master = "CgkIxJjajukHEAIQCQ";
	public const string leaderboard_total_distance = "CgkIxJjajukHEAIQDw";
	public const string leaderboard_best_score = "CgkIxJjajukHEAIQEA";
}

/// <summary>
/// GPGSIds is a separate table from GPGS. Similar names, such as the checkpoint achievements here
/// and the check achievements above, hold different strings, so the two classes cannot be swapped
/// for each other.
/// </summary>
public static class GPGSIds
{
	 /// <summary>
	 /// Quest, event and achievement constants are mixed together rather than grouped, so find
	 /// entries by their name prefix, not by position.
	 /// </summary>
	 public const string quest_versus = "CgkI6vKz9IkFEAIQIw";
	 public const string quest_overtake_in_the_wrong_way = "CgkI6vKz9IkFEAIQHw";
	 public const string quest_30_checkpoints = "CgkI6vKz9IkFEAIQJw";
	 public const string quest_versus_night_mode = "CgkI6vKz9IkFEAIQJA";
	 public const string event_drive_100_miles = "CgkI6vKz9IkFEAIQFA";
	 public const string quest_checkpoint_n5_at_night = "CgkI6vKz9IkFEAIQIg";
	 public const string achievement_at_least_you_had_your_helmet = "CgkI6vKz9IkFEAIQEA";
	 public const string achievement_checkpoint_n1 = "CgkI6vKz9IkFEAIQAA";
	 public const string achievement_checkpoint_n2 = "CgkI6vKz9IkFEAIQAQ";
	 public const string achievement_checkpoint_n3 = "CgkI6vKz9IkFEAIQAg";
	 public const string achievement_checkpoint_n4 = "CgkI6vKz9IkFEAIQAw";
	 public const string achievement_checkpoint_n5 = "CgkI6vKz9IkFEAIQBA";
	 public const string quest_drive = "CgkI6vKz9IkFEAIQFQ";
	 public const string quest_overtake = "CgkI6vKz9IkFEAIQHg";
	 public const string event_win_10_vs_races_in_night_mode = "CgkI6vKz9IkFEAIQHQ";
	 public const string event_reach_checkpoint_n5 = "CgkI6vKz9IkFEAIQGg";
	 public const string quest_drive_40_seconds = "CgkI6vKz9IkFEAIQIA";
	 /// <summary>
	 /// This is the only leaderboard in this class; the other four leaderboard identifiers are in
	 /// GPGS.
	 /// </summary>
	 public const string leaderboard_top_driver = "CgkI6vKz9IkFEAIQCQ";
	 public const string quest_checkpoint_n5 = "CgkI6vKz9IkFEAIQIQ";
	 public const string event_drive_40_seconds_at_200_kmh_or_more = "CgkI6vKz9IkFEAIQGA";
	 public const string event_reach_30_checkpoints = "CgkI6vKz9IkFEAIQJg";
	 public const string event_win_10_vs_races = "CgkI6vKz9IkFEAIQHA";
	 public const string achievement_drive_10k = "CgkI6vKz9IkFEAIQCg";
	 public const string achievement_fashionable_rider = "CgkI6vKz9IkFEAIQEg";
	 public const string achievement_faster_than_the_rest = "CgkI6vKz9IkFEAIQDw";
	 public const string achievement_drive_100k = "CgkI6vKz9IkFEAIQDQ";
	 public const string achievement_first_ride = "CgkI6vKz9IkFEAIQEQ";
	 public const string event_reach_checkpoint_n5_at_night = "CgkI6vKz9IkFEAIQGw";
	 public const string quest_wrong_way = "CgkI6vKz9IkFEAIQJQ";
	 public const string achievement_drive_25k = "CgkI6vKz9IkFEAIQCw";
	 public const string achievement_drive_50k = "CgkI6vKz9IkFEAIQDA";
	 public const string event_overtake_50_vehicles = "CgkI6vKz9IkFEAIQFg";
	 public const string achievement_drive_500k = "CgkI6vKz9IkFEAIQDg";
	 public const string event_overtake_30_vehicles_in_the_wrong_way_at_160_kmh_or_higher = "CgkI6vKz9IkFEAIQFw";
	 public const string event_drive_60_seconds_in_the_wrong_way_at_200_kmh_or_more = "CgkI6vKz9IkFEAIQGQ";
}
