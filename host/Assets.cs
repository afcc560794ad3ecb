// The editor's assets, made in code: the animator controllers and the three heroes.
using System.Linq;
using UnityEngine;

public static class Assets
{
    public static RuntimeAnimatorController Hero()
    {
        // The StateMachineEvent sits on the whole machine, so one instance hears idle, attack and
        // skill alike.
        var c = new RuntimeAnimatorController("hero").Behaviour<StateMachineEvent>();
        c.State("idle");
        c.State("attack", "attack");
        // Skill runs for one second and then falls back to idle by itself. Idle has no length, so
        // it loops until a transition fires.
        c.State("skill", "skill", 1f, "idle");
        // Skill is reached from any state but itself while superSkill is true. Attack is entered
        // from idle and left back to idle by the one attack bool.
        return c.OnBool(null, "skill", "superSkill", true).OnBool("idle", "attack", "attack", true).OnBool("attack", "idle", "attack", false);
    }

    /// <summary>Every goblin kind: walk, the reactions its script triggers, and death through a sub-machine.</summary>
    public static RuntimeAnimatorController Goblin(string name)
    {
        var c = new RuntimeAnimatorController(name).Behaviour<StateMachineEvent>();
        c.State("walk", "walk");
        c.State("stun", "stun", 0.4f, "walk");
        // Attack is called at 0.5 s of the 0.8 s swing. A death before then leaves the state, so
        // the hit never lands.
        c.State("attack", "attack", 0.8f, "walk").Event(0.5f, "Attack");
        c.State("reflect", null, 0.3f, "walk");
        c.State("changeStage", null, 0.5f, "walk");
        // Teleport timings: the cast sound starts at 0.1 s, the move happens at 0.6 s and the
        // sound stops at 1.1 s, all within the 1.2 s before walk resumes.
        c.State("teleport", null, 1.2f, "walk").Event(0.1f, "PlayCastSound").Event(0.6f, "changePosition").Event(1.1f, "StopCastSound");
        // Death lasts one second and then rests in dead, which has no length and no next state. As
        // a sub-machine entry, death fires OnStateMachineEnter before OnStateEnter.
        c.State("death", "death", 1f, "dead").SubMachineEntry();
        c.State("dead");
        // This is the only goblin transition from any state. Any-state transitions are checked
        // before the walk ones, so death wins when both are set.
        c.OnTrigger(null, "death", "death");
        // Reactions start from walk only. A trigger set during another reaction stays set and
        // fires once walk resumes.
        foreach (var trigger in new[] { "stun", "attack", "reflect", "changeStage", "teleport" }) c.OnTrigger("walk", trigger, trigger);
        // changeStage can also be reached by a stageChange trigger, so either name works.
        return c.OnTrigger("walk", "changeStage", "stageChange");
    }

    public static RuntimeAnimatorController PlayerProjectile()
    {
        var c = new RuntimeAnimatorController("playerProjectile");
        c.State("fly");
        // Only crash carries the behaviour, so its callbacks hear crash alone, never fly.
        c.State("crash", null, 0.4f, "fly").Behaviour<StateMachineEvent>();
        // While crashedStone stays true, crash starts again as soon as it has returned to fly
        // after 0.4 s.
        return c.OnBool("fly", "crash", "crashedStone", true);
    }

    /// <summary>An idle state and one action on a trigger, which goes back to idle after length.</summary>
    public static RuntimeAnimatorController Action(string name, string trigger, float length, string eventMethod = null, float eventTime = 0)
    {
        var c = new RuntimeAnimatorController(name);
        c.State("idle");
        // The action is states[1]; Ballista, Catapult and Meteor rely on that index to put a
        // behaviour on it.
        var action = c.State(trigger, null, length, "idle");
        if (eventMethod != null) action.Event(eventTime, eventMethod);
        return c.OnTrigger("idle", trigger, trigger);
    }

    public static RuntimeAnimatorController Ballista()
    {
        var c = Action("ballista", "attack", 0.2f);
        c.states[1].Behaviour<StateMachineEvent>();
        // Dead has no next state, so it is final. Its Dead event is called once, at 0.45 s.
        c.State("dead", null, 0.5f).Event(0.45f, "Dead");
        // Dead is reached from any state, attack included, whenever the dead bool is true.
        return c.OnBool(null, "dead", "dead", true);
    }

    public static RuntimeAnimatorController Catapult()
    {
        var c = Action("catapult", "attack", 1.5f);
        c.states[1].Behaviour<StateMachineEvent>();
        return c;
    }

    public static RuntimeAnimatorController Meteor()
    {
        var c = Action("meteor", "explosion", 0.6f, "Explosion");
        c.states[1].Behaviour<StateMachineEvent>();
        return c;
    }

    public static RuntimeAnimatorController Once(string name, float length, string eventMethod)
    {
        var c = new RuntimeAnimatorController(name);
        // The event comes 0.1 s before the end: a length of 1.5 gives 1.4 s. A length below 0.1
        // puts it before 0, where it never fires.
        c.State("play", null, length).Event(length - 0.1f, eventMethod);
        return c;
    }

    /// <summary>
    /// A stat starts with its current value equal to its base value.
    /// </summary>
    static Stat Stat(float value) => new Stat { BaseValue = value, Value = value };

    /// <summary>A hero; its two level-up stats go round the given lists, each stat by its step.</summary>
    static Character Hero(string name, ProjectyleType projectile, Ability skill, Ability superSkill, float[] stats, string[] first, string[] second)
    {
        var hero = ScriptableObject.CreateInstance<Character>();
        hero.name = name;
        hero.CharacterName = name.ToLower() + "_name";
        hero.CharacterClass = "class_" + name.ToLower();
        hero.SkillsDesc = name.ToLower() + "_skills";
        hero.CharacterAC = Hero();
        hero.ProjectyleType = projectile;
        hero.ShootSound = name.ToLower() + ".shot";
        hero.Skill = skill;
        hero.SuperSkill = superSkill;
        // stats is ordered Damage, CritChance, CritDmg, MovementSpeed, AttackDelay, Evasion,
        // Intelligence, the same order as the steps below.
        hero.Damage = Stat(stats[0]);
        hero.CritChance = Stat(stats[1]);
        hero.CritDmg = Stat(stats[2]);
        hero.MovementSpeed = Stat(stats[3]);
        hero.AttackDelay = Stat(stats[4]);
        hero.Evasion = Stat(stats[5]);
        hero.Intelligence = Stat(stats[6]);
        hero.ProjectileAmount = Stat(1);
        // These are the per-level steps; AttackDelay drops by 0.02 each level. Every name in first
        // and second must be a key here, or the lookup throws.
        var steps = new[] { "Damage", "CritChance", "CritDmg", "MovementSpeed", "AttackDelay", "Evasion", "Intelligence" }
            .Zip(new[] { 0.25f, 0.02f, 0.1f, 0.1f, -0.02f, 0.01f, 5f }).ToDictionary(p => p.First, p => p.Second);
        // Level i takes first[i % n]. For Archer, levels 0, 2 and 4 give Damage +0.25, and levels
        // 1, 3 and 5 give CritChance +0.02. The LvlUpStat arrays must hold maxLevel entries.
        for (int i = 0; i < hero.maxLevel; i++)
        {
            hero.LvlUpStat1[i] = first[i % first.Length];
            hero.LvlUpStat2[i] = second[i % second.Length];
            hero.LvlUpStatValue1[i] = steps[hero.LvlUpStat1[i]];
            hero.LvlUpStatValue2[i] = steps[hero.LvlUpStat2[i]];
        }
        return hero;
    }

    /// <summary>Archer, Builder and Wizard, in the order CharacterSelection expects.</summary>
    public static Character[] Heroes() => new[]
    {
        Hero("Archer", ProjectyleType.Arrow, ScriptableObject.CreateInstance<ArcherSkill>(), ScriptableObject.CreateInstance<ArcherSuperSkill>(),
            new[] { 1f, 0.2f, 2f, 3f, 0.5f, 0.1f, 60f }, new[] { "Damage", "CritChance" }, new[] { "AttackDelay", "Evasion" }),
        Hero("Builder", ProjectyleType.Hammer, ScriptableObject.CreateInstance<BuilderSkill>(), ScriptableObject.CreateInstance<BuilderSuperSkill>(),
            new[] { 2f, 0.1f, 1.5f, 2.5f, 0.7f, 0.05f, 50f }, new[] { "Damage", "CritDmg" }, new[] { "MovementSpeed", "Intelligence" }),
        Hero("Wizard", ProjectyleType.Fireball, ScriptableObject.CreateInstance<WizardSkill>(), ScriptableObject.CreateInstance<WizardSuperSkill>(),
            new[] { 1.5f, 0.15f, 1.8f, 2.8f, 0.6f, 0.08f, 80f }, new[] { "Intelligence", "CritChance" }, new[] { "Damage", "AttackDelay" }),
    };
}
