// The level scenes (Location_0_standalone … Location_4_standalone): the board root with the level,
// the location's block prefabs, the game's prefabs (player, enemies, objects, bosses, effects), the
// level's HUD with the task popup, inventory, hp, results and pause (with the settings), and the
// level's input, path, shake, fade and music.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using static Build;

static partial class Location
{
    /// <summary>
    /// Registers one builder per location scene, numbered 0 to 4, each building on demand through
    /// Make.
    /// </summary>
    public static void Register()
    {
        for (int i = 0; i < 5; i++)
        {
            // Copied per pass: the lambdas would otherwise all capture the one loop variable i,
            // which is 5 once the loop ends, and every scene would build location 5.
            int location = i;
            Engine.RegisterScene("Location_" + i + "_standalone", () => Make(location));
        }
    }

    static readonly Color White = new Color(1, 1, 1, 1);

    /// <summary>An object showing one animation state of its owner: its own Animator, whose default
    /// state is that clip, and a sprite.</summary>
    static GameObject State(Transform parent, string name, string state, bool active = false)
    {
        // States start inactive unless active is passed; each gets a blank sprite and an Animator
        // whose default state is the given clip.
        GameObject g = Go(name, parent, active: active);
        Add<SpriteRenderer>(g, r => r.sprite = Blank);
        Add<Animator>(g, a => a.defaultState = state);
        return g;
    }

    /// <summary>Particles that live for the given seconds once emitted.</summary>
    static ParticleSystem Particles(Transform parent, string name, float lifetime = 1f, bool playOnAwake = true)
    {
        // The renderer goes on first, then the particle system with its lifetime and whether it
        // starts on its own.
        GameObject g = Go(name, parent);
        Add<ParticleSystemRenderer>(g);
        return Add<ParticleSystem>(g, p => { p.lifetime = lifetime; p.playOnAwake = playOnAwake; });
    }

    static void Make(int location)
    {
        // The camera rig carries s_Shake and holds the camera built by Common.Make, so the shake
        // component sits on the camera's parent.
        GameObject rig = Go("CameraRig");
        Common.Make(rig.transform);
        s_Shake shake = Add<s_Shake>(rig);
        // The fade starts opaque black and targets clear, over a 20 by 12 scale that covers the
        // camera's 10.8-unit-high view.
        s_Fade fade = Child<s_Fade>(null, "Fade", set: f =>
        {
            f.fadeObj = Add<SpriteRenderer>(Go("fade", f.transform), r => r.sprite = Blank).gameObject;
            f.startScale = f.targetScale = new Vector3(20, 12, 1);
            f.startColor = Color.black;
            f.targetColor = Color.clear;
        });

        Add<s_Location>(Go("Location"), l =>
        {
            l.location = location;
            // Even locations (0, 2, 4) use the Vegetables sound scheme, odd ones (1, 3) Stones.
            l.soundScheme = location % 2 == 0 ? TSoundScheme.Vegetables : TSoundScheme.Stones;
            l.ground = new[] { new TGroundTemplate { groundTemplate = new[] { Block("ground_0", TBlockKind.Default), Block("ground_1", TBlockKind.Default) } } };
            l.groundRandom_forEditor = Block("ground_random", TBlockKind.Ground);
            // Trapdoors: 0 holds tentacles (nothing walks or appears there), 1 and 2 are its floor once they are killed.
            l.groundTrapdoors = Enumerable.Range(0, 3).Select(k => Block("trapdoor_" + k, TBlockKind.Trapdoor, k > 0)).ToArray();
            l.groundBurning = Enumerable.Range(0, 2).Select(k => Block("burning_" + k, TBlockKind.Fire)).ToArray();
            l.groundMutation = Enumerable.Range(0, 2).Select(k => Block("mutation_" + k, TBlockKind.Mutation)).ToArray();
            l.groundIce = new[] { Block("ice_0", TBlockKind.Ice) };
            // Obstacles pass free as false, which turns off canMove, canGenerateEnemy and
            // canGenerateObject.
            l.Obstacles = new[] { Block("obstacle_0", TBlockKind.Obstacle, false) };
            l.locationFxs = new[] { Go("locationFx_0", l.transform, active: false) };
        });
        Prefabs();
        Add<s_Prefabs_dialogs>(Go("Dialogs"), d => d.pDialogs = Dialogs());

        s_Input_game input = Add<s_Input_game>(Go("Input"));
        GameObject music = Go("Music");
        Add<s_Music>(music);
        // Both music tracks start inactive with FadeIn as their start fade; the ambience starts
        // active with FadeOut.
        GameObject[] tracks = Enumerable.Range(0, 2).Select(i => Track(music.transform, "music_" + i, TFadeKind.FadeIn, false)).ToArray();
        s_FadeAudio ambience = Track(music.transform, "completeAmbience", TFadeKind.FadeOut, true).GetComponent<s_FadeAudio>();

        GameObject game = Go("Game");
        Add<s_Game>(game, g =>
        {
            g.sShake = shake;
            g.fade = fade;
            g.sInputGame = input;
            g.music = tracks;
            g.completeAmbience = ambience;
            g.movePath = Child<s_movePath>(null, "MovePath", set: m =>
            {
                m.sTrajectory = Child<s_Trajectory>(m.transform, "trajectory", set: t =>
                    t.elements = Enumerable.Range(0, 14).Select(i => Go("element_" + i, t.transform)).ToArray(), active: false);
                m.fx = Particles(m.transform, "fx", 0.5f, false);
                m.fxTr = m.fx.transform;
            });
            Child<s_Level>(game.transform, "Level", set: l =>
            {
                l.objectsGroup = Go("objects", l.transform).transform;
                // Three blank icons each for the kill-enemies and armored-enemies tasks.
                l.taskIcons.killEnemiesIcons = new[] { Blank, Blank, Blank };
                l.taskIcons.armoredEnemiesIcons = new[] { Blank, Blank, Blank };
            });
        });
        // The GUI gets the input so the start button can call its StartMoving; the editor comes
        // last with the built Game object.
        Gui(input);
        Editor(game);
    }

    // The level editor's object and palette, when the game starts in the editor.
    static partial void Editor(GameObject game);

    static GameObject Track(Transform parent, string name, TFadeKind start, bool active)
    {
        GameObject g = Go(name, parent, active: active);
        Add<s_FadeAudio>(g, f =>
        {
            // Each track's AudioSource loops a 60-second clip named after the track;
            // destroyOnFadeOut is turned off on every track.
            f.startFade = start;
            f.destroyOnFadeOut = false;
            f.sound = Add<AudioSource>(g, a => { a.clip = Sound(name, 60); a.loop = true; });
        });
        return g;
    }

    /// <summary>
    /// Builds a block prefab; free sets canMove, canGenerateEnemy and canGenerateObject together,
    /// true unless given false.
    /// </summary>
    static GameObject Block(string name, TBlockKind kind, bool free = true)
    {
        GameObject root = Go(name);
        Add<s_Block>(root, b =>
        {
            b.blockKind = kind;
            b.canMove = b.canGenerateEnemy = b.canGenerateObject = free;
            b.sortingGroup = Add<SortingGroup>(root);
            b.tr = root.transform;
            b.sprTr = Go("sprite", root.transform).transform;
            b.blockRend = Add<SpriteRenderer>(b.sprTr.gameObject, r => r.sprite = Blank);
            b.lightRend = Add<SpriteRenderer>(Go("light", root.transform, active: false), r => r.sprite = Blank);
            b.tutRend = Add<SpriteRenderer>(Go("tutorial", root.transform, active: false), r => r.sprite = Blank);
        }, "additionalSortingGroup");
        return Prefab(root);
    }

    static void Prefabs()
    {
        // Names passed after the setter are kept from Fill: pPathArrow stays unset here.
        Add<s_Prefabs_game>(Go("Prefabs"), p =>
        {
            p.pPlayer = Player();
            p.pEnemies = Enumerable.Range(0, 3).Select(Enemy).ToArray();
            // The calm-down enemy prefab is only a SortingGroup on an empty object.
            p.pEnemyCalmdown = Prefab(Add<SortingGroup>(Go("pEnemyCalmdown")).gameObject);
            p.pObjects = Objects();
            p.pBoss = Bosses();
            Effects(p);
        }, "pPathArrow");
    }

    static s_Player Player()
    {
        GameObject root = Go("pPlayer");
        Transform t = root.transform;
        // Only the idle state starts active; every other state object is built inactive, and
        // objectsParent stays unset.
        s_Player p = Add<s_Player>(root, s =>
        {
            s.sortingGroup = Add<SortingGroup>(root);
            s.idleObject = State(t, "idle", "player_idle_0", true);
            Animator idle = s.idleObject.GetComponent<Animator>();
            // The idle animator gets a transition entry naming player_start_0 and player_idle_0,
            // and a behaviour with no head animations on player_idle_0.
            idle.transitions.Add((0, "player_start_0", null, "player_idle_0"));
            idle.behaviours.Add((new playerAnimBehavior { headAnimations = new string[0] }, 0, "player_idle_0"));
            // s_PlayerIdle drives the same Animator that the idle state object carries.
            Add<s_PlayerIdle>(s.idleObject, i => i.anim = idle);
            // Four move and four bottom-attack objects, two boss-attack objects, each a state with
            // its own Animator; the attack ones also carry s_playerAttack.
            s.moveObjects = Enumerable.Range(0, 4).Select(i => State(t, "move_" + i, "player_move")).ToArray();
            s.attackBottomObjects = Enumerable.Range(0, 4).Select(i => With<s_playerAttack>(State(t, "attack_" + i, "player_attack"))).ToArray();
            s.attackBossObjects = Enumerable.Range(0, 2).Select(i => With<s_playerAttack>(State(t, "attackBoss_" + i, "player_attack"))).ToArray();
            s.hitBoxObject = With<s_playerHitBox>(State(t, "hitBox", "player_hitBox"));
            s.damageObject = State(t, "damage", "player_damage_0");
            // The damage object's component is given the two damage clips, both 0.5 seconds long
            // with their damage event at 0.3.
            Add<s_playerDamage>(s.damageObject, d => { d.anim = s.damageObject.GetComponent<Animator>(); d.anims = new[] { "player_damage_0", "player_damage_1" }; });
            Add<s_spritesChangeColor>(s.damageObject, c => c.tr = s.damageObject.transform);
            s.fearObject = State(t, "fear", "player_fear");
            s.deathObject = With<s_playerDeath>(State(t, "death", "player_death"));
            s.winObject = State(t, "win", "player_win");
            s.boosterBerserkObject = State(t, "boosterBerserk", "player_berserk");
            s.boosterCalmdownObject = Booster(t, "boosterCalmdown", "player_boosterCalmdown");
            s.boosterSwordsObject = Booster(t, "boosterSwords", "player_boosterSwords");
            s.boosterLightningObject = Booster(t, "boosterLightning", "player_boosterLightning");
            s.teleportObject = State(t, "teleport", "player_teleport");
            s.moveShadow = Go("moveShadow", t, active: false);
            s.moveFxs = Enumerable.Range(0, 3).Select(i => Go("moveFx_" + i, t, active: false)).ToArray();
            s.nightLight = Go("nightLight", t, active: false);
            s.mistLight = Go("mistLight", t, active: false);
        }, "objectsParent");
        // Prefab registers the hierarchy as an asset; the method returns the s_Player component
        // rather than the object.
        Prefab(root);
        return p;
    }

    /// <summary>
    /// Returns the object, not the component, so it chains onto State where a GameObject is
    /// expected.
    /// </summary>
    static GameObject With<T>(GameObject g) where T : Component, new()
    {
        Add<T>(g);
        return g;
    }

    /// <summary>
    /// Each of the three enemy kinds builds its own explosion prefab with 0.5-second particles;
    /// armored states reuse the idle, fear and angry clips, and sBlood, sSplintersExp and
    /// sArmorSplintersExp stay unset.
    /// </summary>
    static s_Enemy Enemy(int kind)
    {
        GameObject root = Go("pEnemy_" + kind);
        Transform t = root.transform;
        s_Enemy e = Add<s_Enemy>(root, s =>
        {
            s.kind = kind;
            s.sortingGroup = Add<SortingGroup>(root);
            s.pExplosion = Explosion<s_enemyExplosion>("pEnemyExplosion", 0.5f);
            s.idleObject = State(t, "idle", "enemy_idle", true);
            s.fearObject = State(t, "fear", "enemy_fear");
            s.armorObject = State(t, "armor", "enemy_idle");
            s.fearArmorObject = State(t, "fearArmor", "enemy_fear");
            s.angryObject = State(t, "angry", "enemy_angry");
            s.angryArmorObject = State(t, "angryArmor", "enemy_angry");
            s.attackObject = With<s_enemyAttack>(State(t, "attack", "enemy_attack"));
        }, "sBlood", "sSplintersExp", "sArmorSplintersExp");
        Prefab(root);
        return e;
    }

    /// <summary>An explosion prefab: its component and particles that keep it alive for the given
    /// seconds (it destroys itself when none are left).</summary>
    static T Explosion<T>(string name, float lifetime, Action<T> set = null) where T : Component, new()
    {
        GameObject root = Go(name);
        // The particles are a child of the explosion root, built before its component.
        Particles(root.transform, "particles", lifetime);
        T e = Add<T>(root, set);
        Prefab(root);
        return e;
    }

    static void Gui(s_Input_game input)
    {
        GameObject root = Go("GUI");
        // The GUI sits at z -3, nearer the camera than the board at z 0.
        root.transform.localPosition = new Vector3(0, 0, -3);
        Add<s_GUI_game>(root, g =>
        {
            // Task readout at the top left (-7.5, 4.6), hp at the top right (7.5, 4.6), start
            // button and its hint at the bottom right.
            g.taskTr = Go("task", root.transform, -7.5f, 4.6f).transform;
            g.txtTask = Text(g.taskTr, "taskProgress", 1.2f, 0);
            g.sTaskPopup = Child<s_taskPopup>(root.transform, "taskPopup", set: p =>
            {
                p.panelTr = Go("panel", p.transform).transform;
                p.shadowRend = Add<SpriteRenderer>(Go("shadow", p.transform), r => { r.sprite = Blank; r.color = new Color(0, 0, 0, 0.6f); });
                p.txtLevel = Text(p.panelTr, "taskLevel", 0, 1.2f);
                p.sTaskText = Child<s_taskText>(p.panelTr, "taskText", set: x =>
                {
                    x.txtMainTask = Text(x.transform, "taskMain");
                    x.taskIcon = Add<SpriteRenderer>(Go("icon", x.transform, -3f), r => r.sprite = Blank);
                });
            }, active: false);
            g.sInventory = Child<s_Inventory>(root.transform, "inventory", set: inv =>
                inv.slots = Enumerable.Range(0, 4).Select(i => Child<s_inventorySlot>(inv.transform, "slot_" + i, -8.6f, 2f - 1.3f * i, s =>
                {
                    s.kind = (TBoosterKind)i;
                    s.sButton = Button(s.transform, "booster_" + (TBoosterKind)i, 0, 0, null, s, "Activate", 1.1f, 1.1f);
                    s.fxObj = Go("fx", s.transform, active: false);
                })).ToArray());
            g.startBtnHintObj = Go("startHint", root.transform, 7.5f, -3.6f, false);
            g.buttonStart = Button(root.transform, "buttonStart", 7.5f, -4.4f, null, input, "StartMoving");
            GameObject hp = Go("hp", root.transform, 7.5f, 4.6f);
            // The controller name hp makes this animator play hp/damage_0, not the bosses'
            // damage_0.
            g.hpAnim = Add<Animator>(hp, a => { a.defaultState = "hp_idle"; a.controller = "hp"; });
            g.txtHp = Text(hp.transform, "hpValue");
            // The boss hp bar starts inactive and crops horizontally in Normal mode.
            g.hpIndicator = Child<s_CropedTexture>(root.transform, "bossHp", 0, 4.7f, c => c.horizontalCropType = TCropType.Normal, false);
            Add<SpriteRenderer>(g.hpIndicator.gameObject, r => r.sprite = Blank);
            g.sResults = Results(root.transform);
        });
        GameObject pause = Go("Pause", root.transform);
        Add<s_Pause>(pause, p =>
        {
            // The pause button has no target override: it calls s_Pause.Pause and its owner is the
            // Pause object itself.
            p.btnPause = Button(pause.transform, "buttonPause", 8.6f, 4.6f, pause, p, "Pause", 0.8f, 0.8f);
            p.panelObj = Go("PausePanel", pause.transform, active: false);
            p.objTr = Go("panel", p.panelObj.transform).transform;
            p.shadowRend = Add<SpriteRenderer>(Go("shadow", p.panelObj.transform), r => { r.sprite = Blank; r.color = new Color(0, 0, 0, 0.6f); });
            p.sAlpha = Add<s_Alpha>(p.panelObj);
            // Panel items run on unscaled time, are owned by the panel object, and call the
            // s_Pause method unless a target is given.
            s_Button Item(string name, float y, string method, Component target = null)
            {
                s_Button b = Button(p.objTr, name, 0, y, p.panelObj, target ?? p, method);
                b.unscaledMode = true;
                return b;
            }
            // The settings panel over the paused level: its buttons too run on unscaled time.
            s_Options options = Menu.Options(pause.transform);
            // GetComponentsInChildren with true also returns the buttons of inactive children.
            foreach (s_Button b in options.GetComponentsInChildren<s_Button>(true)) b.unscaledMode = true;
            // Items stack from y 2 down to -2 one unit apart; the options item calls Open on the
            // settings panel instead of s_Pause.
            p.btnContinue = Item("pauseContinue", 2f, "Close");
            p.btnReplay = Item("pauseReplay", 1f, "Replay");
            p.btnOptions = Item("pauseOptions", 0f, "Open", options);
            p.btnMap = Item("pauseMap", -1f, "Map");
            p.btnExit = Item("pauseExit", -2f, "Exit");
        });
    }

    static s_Results Results(Transform parent)
    {
        // The results panel starts inactive; its buttons are owned by the input child that carries
        // s_Input.
        GameObject root = Go("Results", parent, active: false);
        GameObject input = Go("input", root.transform);
        return Add<s_Results>(root, r =>
        {
            r.completeColor = White;
            r.failColor = new Color(1, 0.3f, 0.3f, 1);
            r.panelTr = Go("panel", root.transform).transform;
            r.level_txt = Text(r.panelTr, "resultsLevel", 0, 3f);
            r.title_txt = Text(r.panelTr, "resultsTitle", 0, 2f);
            r.scoreValue_txt = Text(r.panelTr, "score", 0, 1f);
            r.killsTitle_txt = Text(r.panelTr, "killsTitle", -1.5f, 0f);
            r.killsValue_txt = Text(r.panelTr, "kills", 1.5f, 0f);
            // The heart starts inactive, with sprTr and lightTr left unset; its sprite and light
            // renderers are on their own children.
            r.sImmortalAward = Child<s_lightupSprite>(r.panelTr, "heart", 0, -1f, l =>
            {
                l.sprRnd = Add<SpriteRenderer>(Go("sprite", l.transform), s => s.sprite = Blank);
                l.lightRnd = Add<SpriteRenderer>(Go("light", l.transform), s => s.sprite = Blank);
            }, false, "sprTr", "lightTr");
            r.sAlpha = Add<s_Alpha>(root);
            r.sInput = Add<s_Input>(input);
            // Next, replay and map buttons sit at x 3, 0 and -3 on the panel's bottom row, y -3;
            // sGoldAward stays unset.
            r.btnPlay = Button(r.panelTr, "buttonNext", 3f, -3f, input, r, "PlayButtonTap");
            r.btnReplay = Button(r.panelTr, "buttonReplay", 0f, -3f, input, r, "ReplayButtonTap");
            r.btnMap = Button(r.panelTr, "buttonMap", -3f, -3f, input, r, "MapButtonTap");
        }, "sGoldAward");
    }
}
