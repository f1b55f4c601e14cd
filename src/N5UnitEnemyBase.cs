/*
 * A collision with a N5UnitMyBase deals that unit's level as damage, updates the HP text and bar,
 * and shows a floating number. Health reaching zero requests the DEAD state. Awake caches scales
 * and effects and clones the damage text. OnEnable resets tweens, layer, scale and HP bar, goes to
 * READY and subscribes to events, and OnDisable unsubscribes. DEAD_CAMERA waits until the
 * end-of-camera event moves it on to DEAD.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shared enemy behaviour: health with HP text and bar, two damage numbers, hit squash, effects,
/// and state coroutines named after the State values.
/// </summary>
public class N5UnitEnemyBase : N5Unit<N5UnitEnemyBase.State>
{
    public enum Type
    {
        NORMAL,
        LEADER,
        BOSS,
        END
    }

    public enum DamagedBy
    {
        NORMAL,
        THUNDER,        
        FIREBALL,        
        END
    }

    public enum State
    {
        READY,                  
        ALIVE,                
        DEAD_CAMERA,
        DEAD,                
        END
    }

    /// <summary>
    /// Width of the shared window in which only one squash tween and hit sound may start; it is
    /// also the squash duration.
    /// </summary>
    const float constDamageSkipTime = 0.1f;

    public Type typeMob;

    [HideInInspector]
    public int tileX;
    [HideInInspector]
    public int tileZ;

    public UnityEngine.UI.Text textHP;
    public UnityEngine.UI.Text textDamage;
    public UnityEngine.UI.Image imageHP;

    public GameObject graphicRoot;

    [HideInInspector]
    public Vector3 impactVector;

    public int sizeOfTileX = 1;
    public int sizeOfTileY = 1;

    public N5UIDamageDigit[] arrayDamageDigit;

    private Vector3 scaleBackup;
    private Vector3 scaleBackupGraphic;

    /// <summary>
    /// Static, so the window is shared by all enemies: a hit on one enemy suppresses the squash and
    /// sound for a hit on any other enemy within 0.1 s.
    /// </summary>
    static float prevDamageTime = 0;

    protected Animator animatorControl;
    protected Vector3 eulerAngleBackup;
    protected N5FxControl[] arrayFx;
    
    protected GameObject recentCollideObject;
    protected DamagedBy damagedBy;

    private int level;

    //---------------------------------------------------------------------
    protected void Awake()
    {
        base.Awake();

        scaleBackup = this.transform.localScale;
        scaleBackupGraphic = graphicRoot.transform.localScale;
        eulerAngleBackup = transformCache.eulerAngles;

        arrayFx = this.GetComponentsInChildren<N5FxControl>();
        animatorControl = this.GetComponentInChildren<Animator>();

        // A second copy of the damage text lets two numbers show at once; the clone starts hidden.
        UnityEngine.UI.Text clone = GameObject.Instantiate<UnityEngine.UI.Text>(textDamage);
        clone.transform.SetParent(textDamage.transform.parent, false);
        clone.enabled = false;

        // Replaces any array assigned in the inspector with the original text and its clone.
        arrayDamageDigit = new N5UIDamageDigit[2];
        arrayDamageDigit[0] = textDamage.gameObject.AddComponent<N5UIDamageDigit>();
        arrayDamageDigit[1] = clone.gameObject.AddComponent<N5UIDamageDigit>();

        var rb = this.gameObject.GetComponent<Rigidbody>();
        // Removes the Rigidbody after N5Unit.Awake has already looked it up into rigidBodyCache.
        Destroy(rb);
    }

    protected void OnEnable()
    {
        base.OnEnable();

        textHP.enabled = true;

        // Clears tweens left from a previous life before the scale and HP bar are reset.
        LsUtiliTween.RemoveTweenRecursive(this.gameObject);
        LsUtil.SetLayerReculsively(this.gameObject, LayerMask.NameToLayer("enemy"));

        this.transform.localScale = scaleBackup;
        imageHP.fillAmount = 1f;

        // Every enable restarts the state flow at READY.
        Goto(State.READY);

        // Subscribes for the end of the dead camera, handled by the method of that name; OnDisable
        // unsubscribes.
        LsEventListener.AddListener("EVENT_END_OF_DEAD_CAMERA", this);
    }

    protected void OnDisable()
    {
        LsUtiliTween.RemoveTweenRecursive(this.gameObject);

        iTween.Stop(graphicRoot);
        LsEventListener.RemoveListener(this);
    }

    // Use this for initialization
    protected void Start()
    { }

    protected void OnDestroy()
    {
    }

    protected void OnCollisionEnter(Collision inCollider)
    {
        recentCollideObject = inCollider.gameObject;

        N5UnitMyBase component = recentCollideObject.GetComponent<N5UnitMyBase>();
        if (component)
        {
            // The damage dealt equals the colliding unit's level.
            Damage(component.GetLevel(), DamagedBy.NORMAL);

            impactVector = inCollider.relativeVelocity.normalized;
            
            if (inCollider.contacts.Length > 0)
            {
                // Uses the first idle digit; if both are still active, no number is shown for this
                // hit.
                foreach (N5UIDamageDigit digit in arrayDamageDigit)
                {
                    if (!digit.onActive)
                    {
                        // The HP text's world y is added as a height offset, so the number appears
                        // above the enemy.
                        digit.PlayTween(component.GetLevel(), transform.position + Vector3.up * textHP.transform.position.y);
                        break;
                    }
                }
            }
        }
    }

    //---------------------------------------------------------------------
    protected void AdjustAngleFromTileX()
    {
    }

    IEnumerator CoroutineDamageDigit()
    {
        yield return null;
    }

    //---------------------------------------------------------------------
    protected void EVENT_END_OF_DEAD_CAMERA()
    {
        // Ignored unless the state is DEAD_CAMERA, so a late event cannot send a living enemy to
        // DEAD.
        if (m_State == State.DEAD_CAMERA)
        {
            SetNextState(State.DEAD);
        }
    }
    //---------------------------------------------------------------------
    public void Damage(int inDamage, DamagedBy inBy = DamagedBy.NORMAL)
    {
        damagedBy = inBy;
        health -= inDamage;

        // Health is clamped at 0; for example, 3 health hit for 5 becomes 0, hides the HP text and
        // requests DEAD, and the rest of the method still runs.
        if (health < 1)
        {
            health = 0;

            textHP.enabled = false;
            SetNextState(State.DEAD);
        }

        // Squashes from 92.5% back to full scale over 0.1 s with a bounce and plays the hit sound,
        // but only once the shared window has passed.
        if (Time.realtimeSinceStartup - prevDamageTime > constDamageSkipTime)
        {
            TweenScale tween = TweenScale.Begin(graphicRoot, constDamageSkipTime, scaleBackupGraphic);
            tween.from = scaleBackupGraphic * 0.925f;
            tween.method = UITweener.Method.BounceOut;
            
            LsEventListener.Broadcast("EVENT_PLAY_SOUND_FX", SOUND_FX.HIT);
            prevDamageTime = Time.realtimeSinceStartup;
        }

        // The animator trigger and HP display update on every hit, whether or not the squash was
        // throttled.
        animatorControl.SetTrigger("damage");

        textHP.text = "" + health;
        // Fraction of the stored maximum; for example, 30 of 120 gives a fill of 0.25.
        imageHP.fillAmount = (float)health / healthBackup;
    }

    public void SetHealth(int inHealth)
    {
        health = inHealth;
        textHP.text = "" + inHealth;
        // Unlike Damage, this neither clamps the value nor checks for death.
        imageHP.fillAmount = (float)inHealth / healthBackup;
    }

    public void SetLevel(int inLevel)
    {
        level = inLevel;
    }

    public int GetLevel()
    {
        return level;
    }

    //---------------------------------------------------------------------
    public void PlayFx(N5FxControl.Type inType, N5FxControl.delegateFxControlEnd inDelegate = null)
    {
        // Only the first effect of the matching type is played.
        foreach (N5FxControl one in arrayFx)
        {
            if (one.typeEffect == inType)
            {
                one.Play(inDelegate);
                break;
            }
        }
    }

    public void StopFx(N5FxControl.Type inType)
    {
        foreach (N5FxControl one in arrayFx)
        {
            if (one.typeEffect == inType)
            {
                one.Stop();
                break;
            }
        }
    }

    //---------------------------------------------------------------------
    protected IEnumerator DEAD_CAMERA_STATE()
    {
        // Null if nothing has collided yet; receivers get that transform, this transform and the
        // damage source.
        Transform collideTransform = recentCollideObject ? recentCollideObject.transform : null;
        LsEventListener.Broadcast("EVENT_ACTION_DEAD_CAMERA", collideTransform, this.transform, damagedBy);
        while (m_State == State.DEAD_CAMERA)
        {
            yield return null;
        }

        NextState();
    }
}
