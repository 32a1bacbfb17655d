/*
 * Drives components that scenes and figures attach, each inside a freshly started game, stepping
 * time and input with Do and searching the text it returns. ComponentTests builds its objects by
 * hand or with Attach. SkillTests shares Spawn, which places one Frost and a row of Rabbits one
 * unit apart along x, so each expected loss of hit points can be read off an enemy's position.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Components that a scene or a figure attaches, run in a loaded Game scene.</summary>
public class ComponentTests : Session
{
    [Fact]
    public void ShowAllEffectBrowsesAndSpawnsEffectsThatDestroyThemselves()
    {
        StartGame();
        // The template carries csDestroyEffect, and FindObjectsOfType with false skips inactive
        // objects, so the asserts count live effects by that component.
        GameObject effect = new GameObject("Effect");
        Player.MakePrefab(effect);
        effect.AddComponent<csDestroyEffect>();
        effect.AddComponent<csParticleMove>().speed = 0.5f;
        GameObject show = new GameObject("Show");
        // The host stays inactive while csShowAllEffect is added and filled in. Unity delays Awake
        // and OnEnable of a component on an inactive object until SetActive(true), so the browser
        // starts with every array already set.
        show.SetActive(false);
        csShowAllEffect browser = show.AddComponent<csShowAllEffect>();
        browser.EffectNames = Enumerable.Range(0, 100).Select(i => $"fx{i}").ToArray();
        browser.Effect2Names = new[] { "fx1" };
        // All 100 entries point at the same template, so every name spawns the same kind of
        // object.
        browser.Effect = Enumerable.Repeat(effect.transform, 100).ToArray();
        browser.Text1 = Attach<Text>("Label");
        show.SetActive(true);

        // After 0.1 s exactly one effect is live: the first entry, at height 5 and negative z.
        Do("wait 0.1");
        Transform first = Object.FindObjectsOfType<csDestroyEffect>(false).Single().transform;
        Assert.True(first.position.z < 0);
        Assert.Equal(5, first.position.y);
        // Key x steps forward. The label pairs a one-based index with the name, so fx1 reads
        // 2:fx1, and Single shows the earlier effect is gone.
        Do("key x", "wait 0.01");
        Assert.Equal("2:fx1", browser.Text1.text);
        Transform second = Object.FindObjectsOfType<csDestroyEffect>(false).Single().transform;
        // fx1 is the only name in Effect2Names, and its effect sits at height 0.01 instead of 5.
        Assert.Equal(0.01f, second.position.y);
        Do("key z", "wait 0.01");
        Assert.Equal("1:fx0", browser.Text1.text);
        // Stepping back from the first entry wraps to the last: index 100, fx99.
        Do("key z", "wait 0.01");
        Assert.Equal("100:fx99", browser.Text1.text);
        // After key c, one live effect is still present.
        Do("key c");
        Assert.Single(Object.FindObjectsOfType<csDestroyEffect>(false));
    }

    [Fact]
    public void DemoOpensItsThreeLinksAndRikayonAttacksOnSpace()
    {
        StartGame();
        demo links = Attach<demo>("Demo");
        // Each tuple pairs a button name, which the click command uses, with the demo method that
        // its click invokes.
        foreach ((string name, UnityEngine.Events.UnityAction open) in new (string, UnityEngine.Events.UnityAction)[] { ("fx", links.GoURL_FX), ("characters", links.GoURL_3D_Character), ("free", links.GoURL_Free) })
        {
            GameObject link = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            // The buttons go under the scene's Canvas, because a UI Button is drawn and clicked
            // only under a canvas.
            link.transform.SetParent(Host.Find("Canvas")[0].transform, false);
            link.GetComponent<Button>().onClick.AddListener(open);
        }
        // The printed text carries one OpenURL line for each of the three links clicked.
        string printed = Do("click fx", "click characters", "click free");
        Assert.Contains("OpenURL https://store.example/lists/fx-collection", printed);
        Assert.Contains("OpenURL https://store.example/lists/character-collection", printed);
        Assert.Contains("OpenURL https://store.example/lists/free-assets", printed);
        // The Animator is added and assigned by hand. Attack_1 stays false through 0.1 s of play
        // and turns true on space.
        Rikayon rikayon = Attach<Rikayon>("Rikayon");
        rikayon.animator = rikayon.gameObject.AddComponent<Animator>();
        Do("wait 0.1");
        Assert.False(rikayon.animator.GetBool("Attack_1"));
        Do("key space");
        Assert.True(rikayon.animator.GetBool("Attack_1"));
    }

    [Fact]
    public void FollowCamEasesTowardItsTarget()
    {
        StartGame();
        SimpleFollowCam cam = Attach<SimpleFollowCam>("FollowCam");
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(10, 0, 0);
        // m_Target is private, so it is set through reflection. The target waits 10 units along x.
        typeof(SimpleFollowCam).GetField("m_Target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cam, target);
        Do("wait 0.1");
        float x = cam.transform.position.x;
        // After 0.1 s the camera has moved part of the way: at least 0.1 and not past 10.
        Assert.InRange(x, 0.1f, 10);
        Do("wait 2");
        // Two seconds later it is further on, still not past 10, and equal to 10 at one decimal
        // place. The approach eases in and does not overshoot.
        Assert.InRange(cam.transform.position.x, x, 10);
        Assert.Equal(10, cam.transform.position.x, 1);
    }

    [Fact]
    public void TheCellProbeReportsFiguresInItsCell()
    {
        StartGame();
        // The probe stands in the cell at (-8, 8). While the cell is empty nothing is printed;
        // once Frost stands there, the printed text holds that position.
        Test probe = Attach<Test>("Probe");
        probe.transform.position = new Vector3(-8, 0, 8);
        Assert.Equal("", Do("wait 0.1"));
        Place("Frost", -8, 8);
        Assert.Contains("(-8.00, 0.00, 8.00)", Do("wait 0.1"));
    }

    [Fact]
    public void CoroutineManagerRunsACoroutineForOthers()
    {
        // Later finishes one second after it starts. It has not finished at 0.5 s and has by 1.1
        // s, so CoroutineManager runs it over game time and not all at once.
        StartGame();
        bool done = false;
        IEnumerator Later()
        {
            yield return new WaitForSeconds(1);
            done = true;
        }
        CoroutineManager.Coroutine(Later());
        Do("wait 0.5");
        Assert.False(done);
        Do("wait 0.6");
        Assert.True(done);
    }
}

/// <summary>Skill components of figures outside the first commit, run against a wave's enemies.</summary>
public class SkillTests : Session
{
    /// <summary>
    /// The Frost placed by Spawn, passed to every skill's Init.
    /// </summary>
    Figure _figure;

    /// <summary>
    /// Starts a game, places Frost at (8, 8) and creates count Rabbits of 1000 hit points with the
    /// other arguments 0.
    /// </summary>
    void Spawn(int count)
    {
        StartGame();
        _figure = Place("Frost", 8, 8);
        for (int i = 0; i < count; i++)
        {
            // No enemy is out during StartGame's countdown, so index i of waveEnemys is the enemy
            // just created. It is moved to x = i on z = 0.
            CheckpointManager.CreateOneEnemy("Rabbit", 1000, 0, 0, 0, 0);
            EnemyManager.waveEnemys[i].transform.position = new Vector3(i, 0, 0);
        }
    }

    [Fact]
    public void SatomiBulletHitsFiveTimesBouncingBetweenNearbyEnemies()
    {
        // Seven enemies stand at x = 0 to 6, and the bullet starts above the first with 10 damage.
        // After 3 s the hit points lost total 50, five hits of 10. The bullet is then inactive and
        // back in the pool, which holds one object.
        Spawn(7);
        Pool<GameObject> pool = new Pool<GameObject>();
        SatomiBullet bullet = Attach<SatomiBullet>("Satomi");
        bullet.Init(_figure, pool, EnemyManager.waveEnemys[0], new Vector3(0, 5, 0), 10);
        Do("wait 3");
        Assert.Equal(50, EnemyManager.waveEnemys.Sum(e => 1000 - e.hp), 3);
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(1, pool.Count());
    }

    [Fact]
    public void JianMeansDamagesNearbyEnemiesEachIntervalThenHides()
    {
        // Enemies stand at x = 0, 1, 2, 3. Within 0.1 s the first three lose 10 and the one at x =
        // 3 is untouched. One more second brings the first to 980, a second hit. By 3.1 s, past
        // the 2.5 given to Init, the skill is inactive.
        Spawn(4);
        JianMeans skill = Attach<JianMeans>("JianMeans");
        skill.Init(2.5f, _figure, 10);
        Do("wait 0.1");
        Assert.Equal(new[] { 990f, 990f, 990f, 1000f }, EnemyManager.waveEnemys.Select(e => e.hp));
        Do("wait 1");
        Assert.Equal(980, EnemyManager.waveEnemys[0].hp);
        Do("wait 2");
        Assert.False(skill.gameObject.activeSelf);
    }

    [Fact]
    public void RoyalSkillDamagesAroundItsTargetThenGoes()
    {
        Spawn(4);
        RoyalSkill skill = Attach<RoyalSkill>("RoyalSkill");
        // The target point is (3, 0, 0). The first hit reaches the enemies at x = 2 and 3 but not
        // those at 0 and 1. Two seconds later the skill is destroyed, which Unity's overloaded ==
        // reports as null, and the enemy at x = 3 has lost at least 30.
        skill.Init(1.5f, _figure, 10, new Vector3(3, 0, 0), 0.5f);
        Do("wait 0.1");
        Assert.Equal(new[] { 1000f, 1000f, 990f, 990f }, EnemyManager.waveEnemys.Select(e => e.hp));
        Do("wait 2");
        Assert.True(skill == null);
        Assert.True(EnemyManager.waveEnemys[3].hp <= 970);
    }

    [Fact]
    public void ChainLightningDrawsTheChainThenGoes()
    {
        Spawn(3);
        GameObject line = new GameObject("Lightning");
        // The LineRenderer is added first while the object is inactive, so it already exists when
        // UVChainLightning wakes on SetActive(true).
        line.SetActive(false);
        line.AddComponent<LineRenderer>();
        UVChainLightning lightning = line.AddComponent<UVChainLightning>();
        line.SetActive(true);
        // A start point plus three enemies gives 4 line positions, one more than the enemy count.
        lightning.SetPos(Vector3.zero, EnemyManager.waveEnemys.ToArray());
        Assert.Equal(4, line.GetComponent<LineRenderer>().positionCount);
        // The chain is still alive at 0.3 s and destroyed before 0.6 s.
        Do("wait 0.3");
        Assert.True(lightning != null);
        Do("wait 0.3");
        Assert.True(lightning == null);
    }
}
