/*
 * Shared definitions for the game: plain enums naming sides, task, object, block and booster kinds
 * and UI choices, plus [Serializable] structs that group asset references and level-save records.
 * The file holds no logic; other classes pick values by enum and read or fill these structs.
 * Because of [Serializable], Unity stores the public fields of these structs on components and in
 * serialized data, so renaming a field drops values already saved under the old name. Unity
 * serializes enum fields by their integer value, so inserting or reordering members changes what
 * existing data reads back as.
 */
using System;
using UnityEngine;

[Serializable]
public enum TSide { Top, Bottom, Left, Right };

[Serializable]
public enum TTaskKind
{
	KillEnemies,
	UnarmorEnemies,
	DestroyBoxes,
	Boss,
	Tutorial,
	DestroyDishes,
	KillActinies,
	DestroyBurningGround,
	DestroyBoilers,
	KillFirecrabs,
	KillRobots,
	DestroyMutationGround,
	KillTentacles,
	BreakIceGround,
	EnterTeleports
};

[Serializable]
public struct TTaskIcon
{
	public Sprite[] killEnemiesIcons;
	public Sprite[] armoredEnemiesIcons;
	public Sprite boxIcon;
	public Sprite masterIcon;
	public Sprite dishIcon;
	public Sprite actiniaIcon;
	public Sprite boilerIcon;
	public Sprite firecrabIcon;
	public Sprite burningGroundIcon;
	public Sprite robotIcon;
	public Sprite mutationGroundIcon;
	public Sprite tentaclesIcon;
	public Sprite iceGroundIcon;
	public Sprite teleportIcon;
};

[Serializable]
public enum TTutorialForceButton
{
	None,
	BoosterSwords,
	BoosterCalmdown,
	BoosterBerserk,
	BoosterLightning
};

[Serializable]
public enum TBoosterKind { Swords, Calmdown, Berserk, Lightning };

[Serializable]
public struct TTutorialEnemy
{
	public int kind;
	public int armor;
	public bool angry;
	public int x;
	public int y;
	public bool small;
};

[Serializable]
public struct TTutorialEnemyChange
{
	public int kind;
	public int armor;
	public bool angry;
	public int x;
	public int y;
};


[Serializable]
public enum TSoundScheme { Vegetables, Stones };

[Serializable]
public struct TSfxNames
{
    public AudioSource sfx_button_click;
    public AudioSource sfx_panel_open;
    public AudioSource sfx_panel_close;
    public AudioSource sfx_dialog_open;
    public AudioSource sfx_result_task_win;
    public AudioSource sfx_result_task_fail;
    public AudioSource sfx_result_task_heart;
    public AudioSource sfx_message_open;
    public AudioSource sfx_sword;
    public AudioSource sfx_match;
    public AudioSource sfx_smash;
    public AudioSource sfx_bang;
    public AudioSource sfx_grow;
    public AudioSource sfx_boxExplosion;
    public AudioSource sfx_shout;
    public AudioSource sfx_pain;
    public AudioSource sfx_playerWin;
    public AudioSource sfx_boil;
    public AudioSource sfx_boosterSwords;
    public AudioSource sfx_boosterCalmdown;
    public AudioSource sfx_boosterBerserk;
    public AudioSource sfx_boosterLightning;
    public AudioSource sfx_lightningTarget_0;
    public AudioSource sfx_boss0_Damage;
    public AudioSource sfx_boss0_Jump;
    public AudioSource sfx_boss0_Down;
    public AudioSource sfx_boss0_Death;
    public AudioSource sfx_boss0_Roots;
    public AudioSource sfx_explosion_0;
    public AudioSource sfx_fireworks_exp;
    public AudioSource sfx_fireworks_drop;
    public AudioSource sfx_dishBreak;
    public AudioSource sfx_actiniaAttack;
    public AudioSource sfx_dynamiteFly;
    public AudioSource sfx_dynamiteExplosion;
    public AudioSource sfx_tentaclesCreate;
    public AudioSource sfx_boss1_Damage;
    public AudioSource sfx_boss1_Laugh;
    public AudioSource sfx_boss2_Cry;
    public AudioSource sfx_boss2_Damage;
    public AudioSource sfx_boss2_Shoot;
    public AudioSource sfx_boss2_Move;
    public AudioSource sfx_lightning_0;
    public AudioSource sfx_boss3_attack;
    public AudioSource sfx_boss3_move;
    public AudioSource sfx_boss3_spam;
    public AudioSource sfx_boss3_death;
    public AudioSource sfx_firecrab_attack;
    public AudioSource sfx_firecrab_move; 
    public AudioSource sfx_firecrab_exp;
    public AudioSource sfx_boiler_throw;
    public AudioSource sfx_magnet_exp;
    public AudioSource sfx_robot_attack;
    public AudioSource sfx_robot_move;
    public AudioSource sfx_boss4_attack;
    public AudioSource sfx_boss4_damage;
    public AudioSource sfx_boss4_fly;
    public AudioSource sfx_boss4_down;
    public AudioSource sfx_boss4_up;
    public AudioSource sfx_boss4_death;
    public AudioSource sfx_freezedGround_destroy;
    public AudioSource sfx_teleport;
};

/// <summary>
/// Clips handed to s_Audio.PlaySfx; the arrays are variants it picks from at random.
/// </summary>
[Serializable]
public struct TClips
{
    public AudioClip[] clip_matchStones;
    public AudioClip[] clip_matchVegs;
    public AudioClip[] clip_smashVegs;
    public AudioClip[] clip_sword;
    public AudioClip[] clip_shout;
    public AudioClip[] clip_pain;
    public AudioClip clip_bang;
    public AudioClip clip_growStones;
    public AudioClip clip_growVegs;
    public AudioClip boss1_damage;
    public AudioClip boss1_laugh;
    public AudioClip boss3_move;
};

[Serializable]
public struct TMessages
{
	public GameObject exitGame;
	public GameObject exitToMenu;
	public GameObject exitToMap;
	public GameObject replay;
	public GameObject profilesCount;
	public GameObject profileName;
	public GameObject profileEmpty;
	public GameObject noProfiles;
	public GameObject deleteProfile;
	public GameObject badProfile;
	public GameObject profileNotFound;
	public GameObject restartDifficulty;
};

/// <summary>
/// Its twelve members follow the same order as the twelve TMessages fields, so the two must be
/// edited together.
/// </summary>
public enum TMessageName { ExitGame, ExitToMenu, ExitToMap, Replay, ProfilesCount, ProfileName, ProfileEmpty, NoProfiles,
	DeleteProfile, BadProfile, ProfileNotFound, RestartDifficulty };

public enum TScreenCorner
{
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight,
	Top,
	Bottom,
	Left,
	Right
};

public enum TSizeStatus { None, Small, Big };
/// <summary>
/// None sits in the middle at value 5, so a zero-initialized value is Box, not None.
/// </summary>
public enum TObjectKind { Box, Dish, Candle, Actinia, Dynamite, None, Boiler, Firecrab, Robot, Magnet, Teleport };
public enum TTargetsKind { Default, OnlyTargeted, ExcludeTargeted, All };
public enum TMoveKind { Default, PathKill, Berserk, SwordsBooster, Boss, Teleport, Walk };
public enum TAnimStatus { Idle, Angry, Attack, Fear };
/// <summary>
/// The members are 0 and 1, not 4 and 8, so a direction count must be mapped from them rather than
/// cast.
/// </summary>
public enum TDirSize { Dir4, Dir8 };
public enum TGenerateKind { Enemies, Objects };
public enum TGroundSortKind { None, Chess };
/// <summary>
/// Stored as int in SaveData.levels; the order matters, since a better result must be greater
/// (Heart above Completed).
/// </summary>
public enum TLevelStatus { NotAvailable, Avaliable, Completed, Heart };
public enum TCheckBoxName { Tutorial, Fullscreen, Cursor, Control };
public enum TCropType { None, Normal, Inverted, Center };
public enum TEditorObjectKind { Block, Enemy, Object, Boss, Player };
public enum TFadeKind { FadeIn, FadeOut };
public enum TBlockKind { Default, Ground, Trapdoor, Obstacle, Fire, Mutation, Ice };

/// <summary>
/// s_Boss.kind values (an int, 0..4) of the bosses whose death explosion runs a wave.
/// </summary>
public static class BossKind
{
	public const int Candle = 2;
	public const int Mech = 3;
	public const int Cloud = 4;
};

[Serializable]
public struct TObjectSave
{
	public bool enabled;
	public TObjectKind objectKind;
	public int kind;
	public int armor;
};

[Serializable]
public struct TBlockSave
{
	public TBlockKind blockKind;
	public int kind;
};

[Serializable]
public struct TEnemySave
{
	public bool enabled;
	public int kind;
	public int armor;
};

[Serializable]
public struct TBossSave
{
	public bool enabled;
	public int pX;
	public int pY;
	public int skin;
};

[Serializable]
public struct TLevelTask
{
	public TTaskKind task;
	public int kind;
	public int value;
};

/// <summary>
/// One ground set of a location: the block prefabs a ground cell picks from.
/// </summary>
[Serializable]
public struct TGroundTemplate
{
	public GameObject[] groundTemplate;
};

/// <summary>
/// Complete is 0, so a default value reads as a completed result.
/// </summary>
public enum TResultStatus { Complete, Fail };
