/*
 * Static lookup data naming the bundle files for each room and a list of small bundles. Both are
 * public, mutable and shared by every reader.
 */
using System.Collections.Generic;

public class RoomAbInfo
{
	/// <summary>
	/// Keyed by room name with the default case-sensitive comparer, so "bedroom" does not find
	/// "Bedroom", and the indexer throws for an unknown key. Most of the 20 rooms list three
	/// lower-case files (cutscence, skinicons, taskicons). Doorway and TreeHouse list only
	/// skinicons. Attic and PoolHouse map to empty arrays, so a lookup for them succeeds but yields
	/// no files.
	/// </summary>
	public static Dictionary<string, string[]> roomAbs = new Dictionary<string, string[]>
	{
		{"Doorway", new string[] { "doorway_skinicons.ab" } },
		{"Entrance", new string[] { "entrance_cutscence.ab", "entrance_skinicons.ab", "entrance_taskicons.ab" } },
		{"Bedroom", new string[] { "bedroom_cutscence.ab", "bedroom_skinicons.ab", "bedroom_taskicons.ab" } },
		{"GardenLibrary", new string[] { "gardenlibrary_cutscence.ab", "gardenlibrary_skinicons.ab", "gardenlibrary_taskicons.ab" } },
		{"Garden", new string[] { "garden_cutscence.ab", "garden_skinicons.ab", "garden_taskicons.ab" } },
		{"DiningRoom", new string[] { "diningroom_cutscence.ab", "diningroom_skinicons.ab", "diningroom_taskicons.ab" } },
		{"KitchenRoom", new string[] { "kitchenroom_cutscence.ab", "kitchenroom_skinicons.ab", "kitchenroom_taskicons.ab" } },
		{"Garage", new string[] { "garage_cutscence.ab", "garage_skinicons.ab", "garage_taskicons.ab" } },
		{"ServantRoom", new string[] { "servantroom_cutscence.ab", "servantroom_skinicons.ab", "servantroom_taskicons.ab" } },
		{"Ballroom", new string[] { "ballroom_cutscence.ab", "ballroom_skinicons.ab", "ballroom_taskicons.ab" } },
		{"Lounge", new string[] { "lounge_cutscence.ab", "lounge_skinicons.ab", "lounge_taskicons.ab" } },
		{"Conservatory", new string[] { "conservatory_cutscence.ab", "conservatory_skinicons.ab", "conservatory_taskicons.ab" } },
		{"Study", new string[] { "study_cutscence.ab", "study_skinicons.ab", "study_taskicons.ab" } },
		{"Courtyard", new string[] { "courtyard_cutscence.ab", "courtyard_skinicons.ab", "courtyard_taskicons.ab" } },
		{"Gallery", new string[] { "gallery_cutscence.ab", "gallery_skinicons.ab", "gallery_taskicons.ab" } },
		{"Studio", new string[] { "studio_cutscence.ab", "studio_skinicons.ab", "studio_taskicons.ab" } },
		{"TreeHouse", new string[] { "treehouse_skinicons.ab" }},
        {"GameRoom", new string[] { "gameroom_cutscence.ab", "gameroom_skinicons.ab", "gameroom_taskicons.ab"} },
        {"Attic", new string[]{ } },
        {"PoolHouse", new string[]{ } },
	};
    /// <summary>
    /// Holds 39 mixed-case names: mostly per-room lock bundles and their _png companions, plus
    /// default, common, doorway and entrance bundles. Entrance_Cutscence.ab differs only in case
    /// from entrance_cutscence.ab in roomAbs, so an ordinal comparison treats them as different
    /// names.
    /// </summary>
    public static string[] AB_SMALL_NECESSARY_NAMES = new string[]
    {
        "env_Default.ab",
        "env_common.ab",
        "env_common_lock.ab",
        "env_AtticLock.ab",
        "env_CourtyardLock.ab",
        "env_BallroomLock.ab",
        "env_BedroomLock.ab",
        "env_GameRoomLock.ab",
        "env_DiningRoomLock.ab",
        "env_GalleryLock.ab",
        "env_GardenLibraryLock.ab",
        "env_GardenLock.ab",
        "env_KitchenRoomLock.ab",
        "env_LoungeLock.ab",
        "env_ServantRoomLock.ab",
        "env_StudioLock.ab",
        "env_StudyLock.ab",
        "env_PoolHouseLock.ab",
        "env_GarageLock.ab",
        "env_ConservatoryLock.ab",
        "env_ConservatoryLock_png.ab",
        "env_StudyLock_png.ab",
        "env_CourtyardLock_png.ab",
        "env_BedroomLock_png.ab",
        "env_GalleryLock_png.ab",
        "DoorwayPrefab.ab",
        "EntrancePrefab.ab",
        "Entrance_Cutscence.ab",
        "env_GardenLock_png.ab",
        "env_KitchenRoomLock_png.ab",
        "env_GardenLibraryLock_png.ab",
        "env_DiningRoomLock_png.ab",
        "env_ServantRoomLock_png.ab",
        "env_BallroomLock_png.ab",
        "env_LoungeLock_png.ab",
        "env_StudioLock_png.ab",
        "env_TreeHouseLock.ab",
        "env_TreeHouseLock_png.ab",
        "env_GameRoomLock_png.ab"
    };
}
