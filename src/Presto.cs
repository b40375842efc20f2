/*
 * Presto can take the form of another pet. TransformPet locks the shop button and runs
 * PrestoTransform, which plays animations, spawns the chosen pet through GamePlayController.AddPet
 * and remembers it as transformedPet. While swimming is false, Movement pins Presto's own position
 * to that pet. Turning back into Presto destroys the pet and resumes swimming. The button is
 * unlocked after disableButtonTime. Other pets ask IsUpgradeable during their Start, so Presto's
 * upgrade state decides whether its transformed form gets its upgrade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Presto : Pet_Fish
{
    Button prestoButton;
    GameObject transformedPet;

    [SerializeField] private float disableButtonTime;

    Transform prestoBody;
    PetName currentForm;
    [SerializeField] private AudioClip transformClip;
    Animator prestoTextAni;
    public override void Start()
    {
        // The scene must contain an object named ShopItemPanel whose first child carries a Button.
        // That button is the one locked and unlocked around each transform.
        prestoButton = GameObject.Find("ShopItemPanel").transform.GetChild(0).GetComponent<Button>();
        prestoButton.gameObject.SetActive(true);
        currentForm = PetName.Presto;

        // Child 0 is the visible body with its own Animator, and child 1 holds the countdown text.
        // Start does not call base.Start, so these are cached here.
        prestoBody = transform.GetChild(0);
        prestoTextAni = transform.GetChild(1).GetComponent<Animator>();

        myBody = GetComponent<Rigidbody2D>();
        myAni = transform.GetChild(0).GetComponent<Animator>();
        isUpgraded = GameData.playerData.upgradePet[(int)petName];

        StartCoroutine(ChangedMovement(timeChangedVelocity));

    }
    /// <summary>
    /// Only prestoBody is mirrored, so the countdown text on the other child is never flipped.
    /// </summary>
    public override void _UpdateScale(float tempX)
    {
        if (tempX * FishMovement.x <= 0)
        {
            Vector3 temp = prestoBody.localScale;
            if (FishMovement.x > 0) { temp.x = -Mathf.Abs(temp.x); }
            if (FishMovement.x < 0) { temp.x = Mathf.Abs(temp.x); }
            myAni.SetTrigger("Rotate");
            prestoBody.localScale = temp;
        }
    }
    public bool IsUpgradeable(GameObject pet)
    {
        // This returns false only for the pet currently standing in as Presto's form while Presto
        // itself is not upgraded. Every other pet gets true.
        if (pet == transformedPet && !isUpgraded)
        {
            return false;
        }
        return true;
    }
    public void TransformPet(PetName newForm)
    {
        // Asking for the current form does nothing. Otherwise the button and its first child are
        // disabled until PrestoTransform finishes, which blocks overlapping transforms.
        if (newForm != currentForm)
        {
            prestoButton.transform.GetChild(0).gameObject.SetActive(false);
            prestoButton.interactable = false;
            StartCoroutine(PrestoTransform(newForm));
        }
    }
    IEnumerator PrestoTransform(PetName newForm)
    {
        // While swimming is false, Movement stops steering and follows transformedPet instead.
        swimming = false;

        GameManager.SoundAudio.PlayOneShot(transformClip);
        prestoTextAni.SetTrigger("Countdown");

        // There are three paths: from another form back to Presto, from one form to another, or
        // from Presto into a form.
        if (currentForm != PetName.Presto)
        {
            if (newForm == PetName.Presto)
            {
                myAni.SetTrigger("UndoTransform");
                // The 0.7 s wait lets the undo animation play before the form pet is removed.
                // Swimming resumes 0.3 s after that, and the text goes back to the body's sorting
                // layer.
                yield return new WaitForSeconds(.7f);
                Destroy(transformedPet);
                yield return new WaitForSeconds(.3f);
                swimming = true;
                prestoTextAni.gameObject.GetComponent<SpriteRenderer>().sortingLayerID = prestoBody.GetComponent<SpriteRenderer>().sortingLayerID;


            }
            else
            {
                myAni.SetTrigger("Transform");


                yield return new WaitForSeconds(.2f);
                Destroy(transformedPet);

                transformedPet = GamePlayController.Instance.AddPet(newForm, transform.position);
                if (newForm == PetName.Guppy || newForm == PetName.Rufus || newForm == PetName.Rhubarb || newForm == PetName.Niko)
                {
                    myBody.velocity = Vector2.zero;
                    // Guppy, Rufus, Rhubarb and Niko forms are sent down to tank_minY, with Niko 1
                    // unit higher. The tween time is the height fraction: with minY -4, maxY 4 and
                    // y 2, it takes 6 / 8 = 0.75 s.
                    transformedPet.transform.DOMoveY(GamePlayController.Instance.tank_minY + (newForm == PetName.Niko ? 1 : 0), (transform.position.y - GamePlayController.Instance.tank_minY) / (GamePlayController.Instance.tank_maxY - GamePlayController.Instance.tank_minY) * 1f);
                }
                // The countdown text takes the new pet's sorting layer so it draws alongside it.
                prestoTextAni.gameObject.GetComponent<SpriteRenderer>().sortingLayerID = transformedPet.GetComponent<SpriteRenderer>().sortingLayerID;

            }
        }
        else
        {
            myAni.SetTrigger("Transform");

            // When leaving Presto form, Presto itself also sinks, including for Nimbus. After 0.2
            // s, DOKill stops that tween and the pet spawns wherever Presto has reached.
            if (newForm == PetName.Guppy || newForm == PetName.Rufus || newForm == PetName.Rhubarb || newForm == PetName.Niko || newForm == PetName.Nimbus)
            {
                myBody.velocity = Vector2.zero;
                transform.DOMoveY(GamePlayController.Instance.tank_minY + (newForm == PetName.Niko ? 1 : 0), (transform.position.y - GamePlayController.Instance.tank_minY) / (GamePlayController.Instance.tank_maxY - GamePlayController.Instance.tank_minY) * 1f);
            }
            yield return new WaitForSeconds(.2f);
            transform.DOKill();

            transformedPet = GamePlayController.Instance.AddPet(newForm, transform.position);
            if (newForm == PetName.Guppy || newForm == PetName.Rufus || newForm == PetName.Rhubarb || newForm == PetName.Niko)
            {
                myBody.velocity = Vector2.zero;
                transformedPet.transform.DOMoveY(GamePlayController.Instance.tank_minY + (newForm == PetName.Niko ? 1 : 0), (transform.position.y - GamePlayController.Instance.tank_minY) / (GamePlayController.Instance.tank_maxY - GamePlayController.Instance.tank_minY) * 1f);
            }
            prestoTextAni.gameObject.GetComponent<SpriteRenderer>().sortingLayerID = transformedPet.GetComponent<SpriteRenderer>().sortingLayerID;



        }
        // currentForm changes only after the new pet exists, and the button stays locked for
        // another disableButtonTime seconds.
        currentForm = newForm;

        yield return new WaitForSeconds(disableButtonTime);
        prestoButton.interactable = true;
        prestoButton.transform.GetChild(0).gameObject.SetActive(true);

    }
    bool swimming = true;
    public override void Movement()
    {
        if (swimming)
        {
            base.Movement();
        }
        else
        {
            // If the form pet is gone, Presto just stops instead of following it.
            if (transformedPet != null)
            {
                transform.position = transformedPet.transform.position;
            }
            else myBody.velocity = Vector2.zero;
        }
    }

    public override float[] GetParameter()
    {
        float[] tempArray = new float[2];
        tempArray[0] = speed;
        tempArray[1] = disableButtonTime;

        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        // Entries follow GetParameter's order: speed, then disableButtonTime.
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) disableButtonTime = newValue[1];
    }
}
