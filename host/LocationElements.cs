// The level scenes' prefabs for the level elements: objects, boosters and effects.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using static Build;

static partial class Location
{
    /// <summary>A booster state of the player: its clip sends the booster's events; the calm-down
    /// one throws the smoke bottle, the swords one the spinning swords, the lightning one starts
    /// the chain lightning at swordsFx.</summary>
    static GameObject Booster(Transform parent, string name, string state)
    {
        // The booster lives on a state object built for the given animator state, so it is shown
        // and hidden with the player's other states.
        GameObject g = State(parent, name, state);
        Add<s_playerBooster>(g, b =>
        {
            // Both anchors are children of the state object, so they follow the player: the bottle
            // leaves from (0.3, 0.4) and the swords effect sits at (0, 0.3).
            b.calmDownBottle_tr = Go("bottle", g.transform, 0.3f, 0.4f).transform;
            b.swordsFx_tr = Go("swordsFx", g.transform, 0, 0.3f).transform;
            // Only the calm-down state gets a smoke prefab and only the swords state gets a swords
            // prefab. Each call builds a new prefab, so the other booster states leave these
            // fields empty.
            if (state == "player_boosterCalmdown") b.pBoosterCalmdown_standalone = Calmdown();
            if (state == "player_boosterSwords") b.pBoosterSwords = Swords();
        }, "pBoosterCalmdown_mobile", "pBoosterCalmdown_standalone", "pBoosterSwords");
        return g;
    }

    static GameObject Calmdown()
    {
        GameObject root = Go("pBoosterCalmdown");
        Add<s_booster_calmDown>(root, c =>
        {
            // The component keeps the smoke as a GameObject rather than as the renderer, so the
            // smoke is reached through the renderer's object.
            c.calmDownSmoke_obj = Add<SpriteRenderer>(Go("smoke", root.transform), r => r.sprite = Blank).gameObject;
            // The flash starts inactive. Its curve rises from 0 to its peak of 1 at 0.2 and falls
            // back to 0 at 1, giving a quick flare and a slower fade.
            c.flashLight = Child<s_Flashlight>(root.transform, "flash", set: f =>
            {
                f.sprRnd = Add<SpriteRenderer>(f.gameObject, r => r.sprite = Blank);
                f.curve = new AnimationCurve(new Vector2(0, 0), new Vector2(0.2f, 1), new Vector2(1, 0));
            }, active: false);
            // Three throw targets in (x, y): upper left (-3, 2), upper right (3, 2) and straight
            // below (0, -3).
            c.targets = new[] { new Vector3(-3, 2, 0), new Vector3(3, 2, 0), new Vector3(0, -3, 0) };
        });
        return Prefab(root);
    }

    static GameObject Swords()
    {
        GameObject root = Go("pBoosterSwords");
        Add<s_booster_swords>(root, s =>
        {
            s.swordsTr = Add<SpriteRenderer>(Go("swords", root.transform), r => r.sprite = Blank).transform;
            // The s_Alpha goes on the swords object itself, not the prefab root, so its fade
            // reaches the swords sprite and not the particles.
            s.swordsAlpha = Add<s_Alpha>(s.swordsTr.gameObject);
            // The particles are a sibling of the swords under the root, so the swords' fade leaves
            // them untouched.
            s.fx = Particles(root.transform, "fx", 0.5f);
        });
        return Prefab(root);
    }

    /// <summary>The board objects by (int)TObjectKind; None has none.</summary>
    static s_Object[] Objects() => new[]
    {
        Obj(TObjectKind.Box, 1),
        Obj(TObjectKind.Dish, 1, o => o.pDishExplosion = DishExplosion()),
        Obj(TObjectKind.Candle, 3, o => o.pExplosion = Blast("pCandleExplosion")),
        Obj(TObjectKind.Actinia, 2, o =>
        {
            o.pActiniaPoisonExplosion = Blast("pPoisonExplosion");
            // The poison cloud starts inactive under the object. Its particles are parented to it,
            // so they show only while the cloud is active.
            o.poisonCloud = Go("poisonCloud", o.transform, active: false);
            Particles(o.poisonCloud.transform, "particles", 1f, false);
        }),
        Obj(TObjectKind.Dynamite, 1),
        null,
        Obj(TObjectKind.Boiler, 2, o =>
        {
            o.pFiredrop = Flying<s_boilerFiredrop>("pFiredrop");
            // This runs inside the callback that Obj invokes last, so idleObject already exists
            // and only its animator controller is replaced.
            o.idleObject.GetComponent<Animator>().controller = "boiler";
        }),
        Obj(TObjectKind.Firecrab, 2, o =>
        {
            // The fire bullet gets its own sorting group and its own explosion prefab, built once
            // for the firecrab prefab.
            o.pFirebullet = Flying<s_firecrabBullet>("pFirebullet", b => { b.sortGroup = Add<SortingGroup>(b.gameObject); b.pExplosion = Blast("pFirebulletExplosion"); });
            // The firecrab and the robot each get a plain and an armored walking copy, chosen by
            // the object's armor.
            o.pMovedObject = Moved("pFirecrabMove");
            o.pMovedObject_armored = Moved("pFirecrabMove_armored");
        }),
        Obj(TObjectKind.Robot, 2, o =>
        {
            o.pMovedObject = Moved("pRobotMove");
            o.pMovedObject_armored = Moved("pRobotMove_armored");
            o.pLightningExplosion = Blast("pLightningExplosion");
        }),
        Obj(TObjectKind.Magnet, 1, o => o.pMagnetbullet = Flying<s_magnetBullet>("pMagnetBullet")),
        Obj(TObjectKind.Teleport, 1),
    };

    /// <summary>An object prefab: a state object for each animation status, plain and armored
    /// (their attack states hit and finish through s_enemyAttack), counting activation moves.</summary>
    static s_Object Obj(TObjectKind kind, int activationTime, Action<s_Object> set = null)
    {
        GameObject root = Go("pObject_" + kind);
        Transform t = root.transform;
        s_Object o = Add<s_Object>(root, s =>
        {
            s.objectKind = kind;
            s.activationTime = activationTime;
            s.sortingGroup = Add<SortingGroup>(root);
            // Only the idle state passes the extra true flag. The armored states below reuse the
            // same four clip names, so plain and armored differ only in their objects.
            s.idleObject = State(t, "idle", "object_idle", true);
            s.fearObject = State(t, "fear", "object_fear");
            s.angryObject = State(t, "angry", "object_angry");
            // Only the two attack states get s_enemyAttack, which sends the attack's hit and
            // finish.
            s.attackObject = With<s_enemyAttack>(State(t, "attack", "object_attack"));
            s.idleArmorObject = State(t, "idleArmor", "object_idle");
            s.fearArmorObject = State(t, "fearArmor", "object_fear");
            s.angryArmorObject = State(t, "angryArmor", "object_angry");
            s.attackArmorObject = With<s_enemyAttack>(State(t, "attackArmor", "object_attack"));
            // The per-kind callback runs after every state object is built, so it can reach them
            // (the boiler changes idleObject's controller). Moving it earlier would leave those
            // fields null.
            set?.Invoke(s);
        }, "pExplosion", "sSplintersExp", "sArmorSplintersExp", "sBlood", "pDishExplosion", "pActiniaPoisonExplosion", "poisonCloud",
            "pFiredrop", "pFirebullet", "pMagnetbullet", "pMovedObject", "pMovedObject_armored", "pLightningExplosion");
        // Prefab is called after the callback, so anything the callback adds to the root is part
        // of the prefab.
        Prefab(root);
        return o;
    }

    /// <summary>An explosion whose clip sends its hit.</summary>
    static GameObject Blast(string name) =>
        Explosion<s_Explosion>(name, 1f, e => Add<Animator>(e.gameObject, a => a.defaultState = "explosion")).gameObject;

    /// <summary>
    /// T is inferred from the type of set, so the caller's lambda picks which component the flying
    /// prefab carries.
    /// </summary>
    static GameObject Flying<T>(string name, Action<T> set = null) where T : Component, new()
    {
        GameObject root = Go(name);
        Add<SpriteRenderer>(root, r => r.sprite = Blank);
        Add(root, set);
        return Prefab(root);
    }

    /// <summary>The copy of a firecrab or robot that walks to its next cell.</summary>
    static GameObject Moved(string name)
    {
        GameObject root = Go(name);
        Add<SpriteRenderer>(root, r => r.sprite = Blank);
        Add<s_movedObject>(root, m =>
        {
            m.sortingGroup = Add<SortingGroup>(root);
            // The animator starts in "move", so the copy walks as soon as it is spawned.
            m.anim = Add<Animator>(root, a => a.defaultState = "move");
        });
        return Prefab(root);
    }

    static GameObject DishExplosion()
    {
        GameObject root = Go("pDishExplosion");
        Add<s_dishExplosion>(root, d =>
        {
            d.shadowRend = Add<SpriteRenderer>(Go("shadow", root.transform), r => r.sprite = Blank);
            d.plateRend = Add<SpriteRenderer>(Go("plate", root.transform), r => r.sprite = Blank);
            // The four dish splinters are children of the root, next to the shadow and the plate.
            Shards<s_dishSplinter>(root.transform);
        }, "splinters");
        return Prefab(root);
    }

    /// <summary>Splinters flying apart from a cell.</summary>
    static GameObject Splinters(string name)
    {
        GameObject root = Go(name);
        Add<s_splintersExplosion>(root);
        Shards<s_Splinter>(root.transform);
        return Prefab(root);
    }

    static void Shards<T>(Transform parent) where T : Component, new()
    {
        // The splinters sit at the corners of a 0.2-wide square around the cell: i = 0 at (-0.1,
        // -0.1), 1 at (0.1, -0.1), 2 at (-0.1, 0.1), 3 at (0.1, 0.1).
        for (int i = 0; i < 4; i++)
        {
            GameObject g = Go("splinter_" + i, parent, i % 2 == 0 ? -0.1f : 0.1f, i < 2 ? -0.1f : 0.1f);
            Add<SpriteRenderer>(g, r => r.sprite = Blank);
            Add<T>(g);
        }
    }

    static void Effects(s_Prefabs_game p)
    {
        // The dynamite's scale goes 0 → 0.5 at mid-flight → 0, and it carries its own explosion
        // prefab for the landing.
        p.pFlyingDynamite = Flying<s_flyingDynamite>("pFlyingDynamite", f =>
        {
            f.scaleCurve = new AnimationCurve(new Vector2(0, 0), new Vector2(0.5f, 0.5f), new Vector2(1, 0));
            f.pExplosion = Blast("pDynamiteExplosion");
        });
        p.pTentaclesSplinters = Splinters("pTentaclesSplinters");
        // The mutated ground has two splinter variants and the ice ground one, both kept as
        // arrays.
        p.pMutatedGroundSplinters = new[] { Splinters("pMutatedGroundSplinters_0"), Splinters("pMutatedGroundSplinters_1") };
        p.pIceGroundSplinters = new[] { Splinters("pIceGroundSplinters") };
        p.pChainLightning = Flying<s_ChainLightning>("pChainLightning", c =>
        {
            c.anim = Add<Animator>(c.gameObject, a => a.defaultState = "chainLightning");
            c.fxTr = Go("fx", c.transform).transform;
        });
    }
}
