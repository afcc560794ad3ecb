// The prefabs of Resources/Prefabs and the pooled objects, as the editor's prefab files give them.
using System.Linq;
using UnityEngine;
using static Make;

public static class Prefabs
{
    /// <summary>
    /// The pooled objects and SetLayers must agree on these layer numbers.
    /// </summary>
    public const int PlayerLayer = 8, EnemyProjectileLayer = 9, EnemyLayer = 10, PlayerProjectileLayer = 11, IceWallLayer = 12, ReflectedLayer = 13, RangeLayer = 14;

    /// <summary>
    /// Without a layer argument the object goes to layer 0.
    /// </summary>
    static GameObject Tagged(GameObject go, string tag, int layer = 0)
    {
        go.tag = tag;
        go.layer = layer;
        return go;
    }

    static GameObject Pooled(GameObject prefab) => Engine.MakePrefab(Inactive(prefab));

    /// <summary>
    /// The pool carries its prefab and capacity in ObjectPool's poolObject and poolCapacity fields.
    /// The pooled object is made inactive before MakePrefab.
    /// </summary>
    static GameObject Pool(string name, GameObject pooled, int capacity) =>
        Object(name, null, typeof(ObjectPool), "poolObject", Pooled(pooled), "poolCapacity", capacity);

    /// <summary>A catapult: its circle is its range, on a layer that sees goblins only.</summary>
    static GameObject Catapult(string name, GameObject parent, float x) =>
        Tagged(At(Object(name, parent, typeof(Animator), "controller", Assets.Catapult(), typeof(SpriteRenderer),
            typeof(CircleCollider2D), "radius", 4f, typeof(Catapult), "spread", 0.3f, "dmg", 3), x, -0.3f), "Untagged", RangeLayer);

    /// <summary>The builder's fort: a keep with a catapult, so that it goes with it when the menu loads,
    /// its wall, two towers and two more catapults.</summary>
    static GameObject Fort()
    {
        // The fort root is itself the keep's catapult at x 0, so it also ranges on RangeLayer. The
        // side catapults at ±1.2 sit inside the towers at ±2.2.
        var fort = Catapult("fort", null, 0);
        // The wall and towers stay on layer 0, which SetLayers leaves colliding with goblins.
        Tagged(Object("fortWall", fort, typeof(SpriteRenderer), typeof(BoxCollider2D), "size", new Vector2(4.5f, 0.4f)), "FortWall");
        Tagged(At(Object("leftFortTower", fort, typeof(SpriteRenderer), typeof(BoxCollider2D), "size", new Vector2(0.8f, 0.8f)), -2.2f, 0), "FortTower");
        Tagged(At(Object("rightFortTower", fort, typeof(SpriteRenderer), typeof(BoxCollider2D), "size", new Vector2(0.8f, 0.8f)), 2.2f, 0), "FortTower");
        Catapult("leftCatapult", fort, -1.2f);
        Catapult("rightCatapult", fort, 1.2f);
        return fort;
    }

    static GameObject PoolManagerPrefab()
    {
        // Enemy shots have a single looping fly state and no crash state.
        var enemyProjectile = new RuntimeAnimatorController("enemyProjectile");
        enemyProjectile.State("fly");
        var pools = new[]
        {
            Pool("EnemiesPool", Tagged(Object("goblin", null, typeof(Animator), typeof(SpriteRenderer)), "Enemy", EnemyLayer), 30),
            Pool("EnemiesProjectilesPool", Tagged(Object("enemyProjectile", null, typeof(Animator), "controller", enemyProjectile, typeof(SpriteRenderer),
                typeof(BoxCollider2D), "size", new Vector2(0.2f, 0.3f), typeof(EnemyProjectile)), "EnemyProjectile", EnemyProjectileLayer), 20),
            Pool("PlayerProjectilesPool", Tagged(Object("playerProjectile", null, typeof(Animator), "controller", Assets.PlayerProjectile(), typeof(SpriteRenderer),
                typeof(BoxCollider2D), "size", new Vector2(0.2f, 0.5f), typeof(CircleCollider2D), "radius", 0.5f, typeof(PlayerProjectile)),
                "PlayerProjectile", PlayerProjectileLayer), 40),
            Pool("TrapsPool", Tagged(Object("trap", null, typeof(SpriteRenderer), typeof(BoxCollider2D), "size", new Vector2(1f, 0.5f),
                typeof(TrapScript), "duration", 10f, "dmg", 1), "Trap"), 3),
            Pool("BalistasPool", Tagged(Object("ballista", null, typeof(Animator), "controller", Assets.Ballista(), typeof(SpriteRenderer),
                typeof(BoxCollider2D), "size", new Vector2(0.8f, 0.6f), typeof(Balista), "duration", 5f, "health", 3, "balistaDmg", 2f), "Ballista"), 3),
            Pool("FortPool", Fort(), 1),
            Pool("IceWallPool", Tagged(Object("iceWall", null, typeof(Animator), "controller", Assets.Action("iceWall", "dead", 1f, "WallDead", 0.9f),
                typeof(SpriteRenderer), typeof(BoxCollider2D), "size", new Vector2(2.5f, 0.4f), typeof(IceWallScript)), "IceWall", IceWallLayer), 2),
            Pool("MeteorPool", Tagged(Object("meteor", null, typeof(Animator), "controller", Assets.Meteor(), typeof(SpriteRenderer),
                typeof(MeteorScript), "dmg", 10), "Meteorit"), 10),
        };
        // Each pool becomes a child of the manager and is also set on the PoolManager field of the
        // same name, so a pool's name must match that field.
        var manager = Object("PoolManager", null);
        foreach (var pool in pools) pool.transform.SetParent(manager.transform);
        // Add takes the type first and then name, value pairs: PoolManager, "EnemiesPool", its
        // pool, and so on.
        return Add(manager, pools.SelectMany(p => new object[] { p.name, p }).Prepend(typeof(PoolManager)).ToArray());
    }

    static GameObject Player()
    {
        var player = Tagged(Object("Player", null, typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D), "size", new Vector2(0.6f, 0.8f)), "Player", PlayerLayer);
        // Both effects start inactive. Their controllers call InvincibleOff at 0.4 s and
        // DisableObject at 1.4 s.
        var bubble = Inactive(Object("Bubble", player, typeof(Animator), "controller", Assets.Action("bubble", "end", 0.5f, "InvincibleOff", 0.4f),
            typeof(SpriteRenderer), typeof(BubbleScript)));
        var levelUpAnim = Inactive(Object("levelUpAnim", player, typeof(Animator), "controller", Assets.Once("levelUp", 1.5f, "DisableObject"),
            typeof(SpriteRenderer), typeof(LevelUpAnimScript)));
        return Add(player, typeof(PlayerController), "Bubble", bubble, "levelUpAnim", levelUpAnim, "SkillCost", 150f, "SuperSkillCost", 300f, "scoreModifer", 1f);
    }

    /// <summary>The project's layer settings: the hero's own projectiles pass him, reflected ones pass the
    /// goblins, the ice wall lets the hero's shots through and the catapults' range sees goblins only.</summary>
    public static void SetLayers()
    {
        // IgnoreLayerCollision works both ways, so one call per pair is enough.
        Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerProjectileLayer);
        Physics2D.IgnoreLayerCollision(EnemyLayer, ReflectedLayer);
        Physics2D.IgnoreLayerCollision(IceWallLayer, PlayerProjectileLayer);
        // Range ignores all 32 layers except goblins, itself included, so the catapult circles
        // touch neither each other nor the hero.
        for (int layer = 0; layer < 32; layer++)
            if (layer != EnemyLayer) Physics2D.IgnoreLayerCollision(RangeLayer, layer);
    }

    public static void Register()
    {
        // Each goblin kind gets its own controller, all built by Goblin with the same states.
        Resources.Register("Prefabs/GameManager", Object("GameManager", null, typeof(GameManager),
            "Common", Assets.Goblin("common"), "RedCommon", Assets.Goblin("redCommon"), "Uncommon", Assets.Goblin("uncommon"),
            "RedUncommon", Assets.Goblin("redUncommon"), "Rare", Assets.Goblin("rare"), "Unique", Assets.Goblin("unique")));
        Resources.Register("Prefabs/PoolManager", PoolManagerPrefab());
        Resources.Register("Prefabs/Player", Player());
        Resources.Register("Prefabs/HUDText", Object("HUDText", null, typeof(HUDText)));
    }
}
