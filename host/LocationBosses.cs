// The level scenes' boss prefabs, by skin: 0 skull, 1 jelly, 2 candle, 3 mech, 4 cloud. Each root
// carries the boss with its animator (its clip events call the boss) and its explosion.
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using static Build;

static partial class Location
{
    static s_Boss[] Bosses() => Enumerable.Range(0, 5).Select(Boss).ToArray();

    static s_Boss Boss(int kind)
    {
        GameObject root = Go("pBoss_" + kind);
        Transform t = root.transform;
        Add<SpriteRenderer>(root, r => r.sprite = Blank);
        s_Boss b = Add<s_Boss>(root, s =>
        {
            s.kind = kind;
            s.inAir = kind == 4;
            s.sortingGroup = Add<SortingGroup>(root);
            s.anim = Add<Animator>(root, a => a.defaultState = "idle_0");
            s.changeColor = Add<s_spritesChangeColor>(root, c => c.tr = t);
            s.pExplosion = BossExplosion(kind);
            // Where bullets and candles start, and where magnet bullets aim.
            s.dummyCoords_0 = Enumerable.Range(0, kind == 2 ? 3 : 1).Select(i => Go("dummy_" + i, t, 0.4f * (i - 1), 0.8f).transform).ToArray();
            if (kind == 2)
            {
                s.pCandleStart = Flash("pCandleStart");
                s.pCandleAttack = Prefab(With<s_DestroyTime>(With<s_candleAttack>(Go("pCandleAttack"))));
                s.pCandleAttack.GetComponent<s_DestroyTime>().time = 2f;
                s.pBulletStart = Flash("pBulletStart");
                GameObject bullet = Go("pBullet");
                Add<s_bossBullet>(bullet, x => x.fx = Particles(bullet.transform, "fx"));
                s.pBullet = Prefab(bullet);
            }
        }, "pCandleAttack", "pCandleStart", "pBullet", "pBulletStart");
        Prefab(root);
        return b;
    }

    /// <summary>A short effect that removes itself.</summary>
    static GameObject Flash(string name) => Prefab(With<s_DestroyTime>(Go(name)));

    // The death explosion. The candle's (2) starts by itself and sweeps its wave from the first
    // row; the mech's (3) and the cloud's (4) are started by the code from the boss's row, their
    // two waves going both ways. Those three end the level; the skull's and the jelly's death clips
    // do that themselves.
    static GameObject BossExplosion(int kind)
    {
        GameObject root = Go("pBossExplosion_" + kind);
        Add<s_bossExplosion>(root, e =>
        {
            e.autostart = kind <= 2;
            e.finishLevel = e.doWaveKilling = kind >= 2;
            e.expObj = Go("explosion", root.transform, active: false);
            e.sortingGroup = Add<SortingGroup>(root);
            if (e.doWaveKilling)
            {
                e.waveTr_0 = Go("wave_0", root.transform, active: false).transform;
                e.waveTr_1 = Go("wave_1", root.transform, active: false).transform;
            }
        }, "splintersTr", "waveTr_0", "waveTr_1");
        return Prefab(root);
    }
}
