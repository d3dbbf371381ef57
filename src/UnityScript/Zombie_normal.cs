/*
 * Drives one pooled zombie. Start rolls its speed, health and damage from the wave number,
 * sometimes makes it a crawler, and picks a human target. It then loops shout sounds. Update
 * steers the NavMeshAgent to the target; within 3.5 units it turns to face it and, on two timers,
 * plays attack animations and sends ApplyDamage. ApplyDamage counts the kill, may end the wave,
 * moves the zombie's pose onto a reusable ragdoll, pays cash and deactivates the object. Restart
 * re-rolls the stats for reuse, and Main schedules SetMoveAnim every two seconds.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Zombie_normal : MonoBehaviour
{

public  Zombie_normal()
{
    hp = 100;
    dmg = 11;
    atkAnimRate = 1;
    atkRate = 0.5f;
}

public AudioClip[] atkSfx;

public AudioClip[] shoutSfx;

public float hp;

public float dmg;

public float spd;

public bool crw;

public float atkAnimRate;

public float atkRate;

public float atkAnimCount;

public float atkCount;

public GameObject skin;

public Texture2D[] tex;

public Transform tgTf;

public GameObject ragDoll;

private GameObject myRagDoll;

private Transform tf;

private bool isAtk;

private bool isDead;

private string[] walkAnims;

private string[] atkAnims;

private NavMeshAgent agent;

private int texNum;

public virtual IEnumerator Start()
{
    tf = transform;
    spd = UnityEngine.Random.Range(GameManager.zomSkillMin, GameManager.zomSkillMax);
    // Health is 40 per wave, e.g. wave 5 gives 200.
    hp = 100 * (GameManager.wave * 0.4f);
    // Damage is 2.1 per wave, clamped to 4..16: wave 1 gives 4, wave 5 gives 10.5, wave 8 gives
    // 16.
    dmg = Mathf.Clamp(6 * (GameManager.wave * 0.35f), 4f, 16f);
    // Faster zombies hit more often: spd 3 gives 1.2 s, and spd 10 or more gives 0.5 s.
    atkRate = Mathf.Clamp(1.5f - spd * 0.1f, 0.5f, 1.5f);
    if (GameManager.zomCrwRatio > UnityEngine.Random.value) 
    {
        spd = 1;
        crw = true;
    }
    else 
    {
        crw = false;
    }
    tgTf = GameManager.human[UnityEngine.Random.Range(0, GameManager.human.Length)];
    // The draw is retried once per frame until the chosen slot holds a live Transform.
    while (!tgTf) 
    {
        yield return null;
        tgTf = GameManager.human[UnityEngine.Random.Range(0, GameManager.human.Length)];
    }
    // The agent is assigned only after a target exists, and Update returns while it is null.
    agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
    walkAnims = new string[] { "Walk_1", "Walk_2", "Walk_3", "Walk_5" };
    atkAnims = new string[] { "Attack_1", "Attack_2", "Attack_3" };
    texNum = UnityEngine.Random.Range(0, tex.Length);
    skin.renderer.material.mainTexture = tex[texNum];
    if (crw) 
    {
        CapsuleCollider col = (CapsuleCollider)GetComponent(typeof(CapsuleCollider));
        // The collider is laid along z for the crawling pose; Restart uses the same values.
        col.center = new Vector3(-0.03f, 0.23f, 0.27f);
        col.height = 1.6f;
        col.direction = 2;
    }
    while (true) 
    {
        audio.PlayOneShot(shoutSfx[UnityEngine.Random.Range(0, shoutSfx.Length)], 0.5f);
        yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 6f));
    }
}

public virtual void Update()
{
    if (isDead || !agent) 
    {
        return;
    }
    Vector3 tgPos = tgTf.position;
    Vector3 pos = tf.position;
    agent.SetDestination(tgPos);
    // atkAnimCount paces sound and animation (every atkAnimRate seconds), and atkCount paces
    // damage (every atkRate seconds). Both start at 0 and fire only below 0, so the first strike
    // comes one frame after entering range.
    if (Vector3.Distance(tgPos, pos) < 3.5f) 
    {
        isAtk = true;
        Vector3 lookAngle = Quaternion.LookRotation(tgPos - pos).eulerAngles;
        lookAngle.x = 0;
        lookAngle.z = 0;
        tf.rotation = Quaternion.Slerp(tf.rotation, Quaternion.Euler(lookAngle), Time.deltaTime * 1.5f);
        if (atkAnimCount < 0) 
        {
            Attack();
            atkAnimCount = atkAnimRate;
        }
        if (atkCount < 0) 
        {
            // A hit lands only if the zombie's yaw is within 20 degrees of facing the target.
            if (20 > Mathf.Abs(Mathf.DeltaAngle(tf.eulerAngles.y, lookAngle.y))) 
            {
                tgTf.SendMessage("ApplyDamage", dmg);
            }
            atkCount = atkRate;
        }
        atkAnimCount -= Time.deltaTime;
        atkCount -= Time.deltaTime;
    }
    else 
    {
        isAtk = false;
        atkAnimCount = 0;
        atkCount = 0;
    }
    // The agent halts while any attack clip plays.
    if (animation["Attack_1"].enabled || animation["Attack_2"].enabled || animation["Attack_3"].enabled || animation["Crawling_Attack"].enabled) 
    {
        agent.speed = 0;
    }
    else 
    {
        agent.speed = spd * 1.8f;
    }
}

/// <summary>
/// dmgInf[0] is the damage and dmgInf[1] its multiplier, which also picks the hit zone. dmgInf[3]
/// and dmgInf[4] are the source's x and z.
/// </summary>
public virtual IEnumerator ApplyDamage(float[] dmgInf)
{
    // Only hp below zero counts as dead, so a zombie at exactly 0 can still be hit.
    if (hp < 0) 
    {
        yield break;
    }
    hp -= dmgInf[0] * dmgInf[1];
    if (hp < 0) 
    {
        GameManager.deadZomCount++;
        // An equality test, so WaveEnd runs once, when the count reaches the limit.
        if (GameManager.zomDeadLmt == GameManager.deadZomCount) 
        {
            GameManager.WaveEnd();
        }
        isDead = true;
        Vector3 velocity = agent.velocity;
        agent.Stop(true);
        string playing = null;
        // If several states are enabled, the last one in the loop wins.
        foreach (AnimationState s in animation)
            if (s.enabled) 
            {
                playing = s.name;
            }
        GameObject doll = null;
        // The ragdoll is created on the first death and repositioned on later ones.
        if (!myRagDoll) 
        {
            doll = (GameObject)Instantiate(ragDoll, tf.position, tf.rotation);
            doll.SendMessage("DeadFX_1", texNum);
            myRagDoll = doll;
        }
        else 
        {
            doll = myRagDoll;
            doll.transform.position = tf.position;
            doll.transform.rotation = tf.rotation;
        }
        doll.active = true;
        doll.SendMessage("DeadFX_0", velocity);
        doll.animation.enabled = true;
        // The doll plays the same clip at the same time for one frame, then its animation is
        // disabled, freezing that pose.
        doll.animation.Play(playing);
        doll.animation[playing].time = animation[playing].time;
        yield return null;
        doll.animation.enabled = false;
        int dmgPos = 0;
        int head = 1;
        // The multiplier picks the zone: 1.0 gives 2, 4.0 gives 1, and 5.0 gives 0 with head set
        // to 2.
        if (0 <= dmgInf[1]) 
        {
            dmgPos = 2;
        }
        if (3.5f <= dmgInf[1]) 
        {
            dmgPos = 1;
        }
        if (4.9f <= dmgInf[1]) 
        {
            dmgPos = 0;
            head = 2;
        }
        // Reward is the rounded speed times 40, e.g. spd 2.6 pays 120.
        GameManager.AddCash(Mathf.RoundToInt(spd) * 40, head);
        Vector2 dmgVec = new Vector2(tf.position.x - dmgInf[3], tf.position.z - dmgInf[4]);
        Vector2 dmgVecNormal;
        // The larger component becomes ±1 and the other keeps its ratio, e.g. (4, -2) becomes (1,
        // -0.5).
        if (Mathf.Abs(dmgVec.x) > Mathf.Abs(dmgVec.y)) 
        {
            dmgVecNormal = new Vector2(Mathf.Sign(dmgVec.x), Mathf.Abs(dmgVec.y / dmgVec.x) * Mathf.Sign(dmgVec.y));
        }
        else 
        {
            dmgVecNormal = new Vector2(Mathf.Abs(dmgVec.x / dmgVec.y) * Mathf.Sign(dmgVec.x), Mathf.Sign(dmgVec.y));
        }
        float[] deadInf = { dmgPos, dmgInf[0], dmgVecNormal.x, dmgVecNormal.y };
        doll.SendMessage("DeadFX_2", deadInf);
        gameObject.active = false;
    }
}

/// <summary>
/// Target, texture and ragdoll are kept; only the stats and the collider shape are re-rolled.
/// </summary>
public virtual void Restart()
{
    hp = 100 * (GameManager.wave * 0.4f);
    dmg = Mathf.Clamp(6 * (GameManager.wave * 0.35f), 4f, 16f);
    isDead = false;
    // Resumes the agent that was stopped on death.
    agent.Stop(false);
    spd = UnityEngine.Random.Range(GameManager.zomSkillMin, GameManager.zomSkillMax);
    atkRate = Mathf.Clamp(1.5f - spd * 0.1f, 0.5f, 1.5f);
    CapsuleCollider col = (CapsuleCollider)GetComponent(typeof(CapsuleCollider));
    if (GameManager.zomCrwRatio > UnityEngine.Random.value) 
    {
        crw = true;
        spd = 1;
        col.center = new Vector3(-0.03f, 0.23f, 0.27f);
        col.height = 1.6f;
        col.direction = 2;
    }
    else 
    {
        crw = false;
        col.center = new Vector3(0f, 0.87f, 0f);
        col.height = 1.7f;
        col.direction = 1;
    }
}

public virtual void SetMoveAnim()
{
    if (isAtk || isDead) 
    {
        return;
    }
    if (!crw) 
    {
        // Gaits by speed: spd 0.8 picks a random walk, 2 gives Run_2, and 5 gives Run_2 at 1.25
        // times speed.
        if (spd < 1) 
        {
            animation.CrossFade(walkAnims[UnityEngine.Random.Range(0, 4)]);
        }
        else if (spd < 1.5f) 
        {
            animation.CrossFade("Walk_4");
        }
        else if (spd < 3) 
        {
            animation.CrossFade("Run_2");
        }
        else if (spd < 4) 
        {
            animation.CrossFade("Run_1");
        }
        else 
        {
            animation.CrossFade("Run_2");
            animation["Run_2"].speed = spd / 4;
        }
    }
    else 
    {
        animation.CrossFade("Crawling");
    }
}

public virtual void Attack()
{
    audio.PlayOneShot(atkSfx[UnityEngine.Random.Range(0, atkSfx.Length)], 0.5f);
    if (!crw) 
    {
        int animNum = UnityEngine.Random.Range(0, atkAnims.Length);
        // Attack clips play at spd/3, clamped to 1..2.33, e.g. spd 6 plays at 2.
        animation[atkAnims[animNum]].speed = Mathf.Clamp(spd / 3, 1f, 2.3333333f);
        animation.CrossFade(atkAnims[animNum]);
    }
    else 
    {
        animation.CrossFade("Crawling_Attack");
    }
}

   public virtual void Main()
   {
   	InvokeRepeating("SetMoveAnim", 0, 2);
   }
}
