/*
 * Base behaviour for a wandering pet. Start caches the Rigidbody2D and Animator, resolves the
 * upgrade flag (Presto can veto it), and starts ChangedMovement. ChangedMovement picks a new
 * random direction every timeChangedVelocity seconds and mirrors the sprite. FixedUpdate calls
 * Movement, which turns that direction into velocity. Subclasses override these steps and the
 * parameter accessors.
 */
using System.Collections;
using UnityEngine;

public class Pet_Fish : MonoBehaviour
{
    [SerializeField] protected PetName petName;
    public float speed;
    protected Vector3 FishMovement;
    public float timeChangedVelocity;
    protected Animator myAni;
    protected Rigidbody2D myBody;
    protected bool isUpgraded;

    public virtual void Start()
    {
        myBody = GetComponent<Rigidbody2D>();
        myAni = GetComponent<Animator>();
        isUpgraded = GameData.playerData.upgradePet[(int)petName];
        if (isUpgraded)
        {
            Presto presto = GamePlayController.Instance._Pets.GetComponentInChildren<Presto>();
            if (presto != null)
            {
                isUpgraded = presto.IsUpgradeable(gameObject);
            }
        }

        StartCoroutine(ChangedMovement(timeChangedVelocity));
    }
    public virtual void _UpdateScale(float tempX)
    {
        // A product of zero or less means the horizontal direction changed sign or one side is
        // zero. For example, old 0.5 and new -0.3 give -0.15, so the sprite is flipped. Moving
        // right gives a negative scale.x and moving left a positive one.
        if (tempX * FishMovement.x <= 0)
        {
            Vector3 temp = transform.localScale;
            if (FishMovement.x > 0) { temp.x = -Mathf.Abs(temp.x); }
            if (FishMovement.x < 0) { temp.x = Mathf.Abs(temp.x); }
            myAni.SetTrigger("Rotate");
            transform.localScale = temp;
        }
    }
    public virtual IEnumerator ChangedMovement(float time)
    {
        float tempX = FishMovement.x;
        FishMovement.x = UnityEngine.Random.Range(-1f, 1f);
        FishMovement.y = UnityEngine.Random.Range(-1f, 1f);
        _UpdateScale(tempX);
        yield return new WaitForSeconds(time);
        // Each pass starts a fresh coroutine instead of looping, passing the same interval on.
        StartCoroutine(ChangedMovement(time));
    }
    public virtual void Movement()
    {
        // The direction is not normalized, so the speed ranges from 0 up to about speed × 1.41 on
        // a diagonal.
        myBody.velocity = new Vector2(FishMovement.x, FishMovement.y) * speed;
    }
    protected virtual void ResetInitPet()
    {

    }
    private void FixedUpdate()
    {
        Movement();
    }

    public virtual float[] GetParameter()
    {
        // The base pet has no tunable values; subclasses return theirs in a fixed order that
        // SetParameter mirrors.
        return null;
    }
    public virtual void SetParameter(float[] newValue)
    {
    }
}
