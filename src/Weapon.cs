/*
 * A weapon that copies its holder's transform while held, returns to physics when dropped, can be
 * thrown, and damages a player it strikes while airborne. Pickup disables the collider and makes
 * the body kinematic; Throw and the drop branch in Update undo this. isHeldBySomeone remembers
 * that the weapon was held, so Update handles a drop only once.
 */
using UnityEngine;


public class Weapon : MonoBehaviour
{
    bool onGround = false;
    public Transform heldBy; 

    bool isHeldBySomeone;

    public bool isHeld()
    {
        return heldBy != null;
    }

    public bool canBePickedUp;

    public Collider collisions;
    public Rigidbody rigidbody;


    public void Pickup(Transform heldBy)
    {
        this.heldBy = heldBy;
        onGround = false;
        canBePickedUp = false; 
        collisions.enabled = false;
        rigidbody.isKinematic = true;
        isHeldBySomeone = true;
    }

    private void Update()
    {
        if (isHeld())
       {
            transform.position = heldBy.position;
            transform.rotation = heldBy.rotation;



        }
        else if (!isHeld() && isHeldBySomeone)
        {
            isHeldBySomeone = false;

             onGround = true;

            canBePickedUp = true;

            rigidbody.isKinematic = false;
            collisions.enabled = true;      
        }

        // onGround is set only by a drop or by hitting a player, so a thrown weapon must do one of
        // these before this check can pass.
        if (canBePickedUp && onGround && PlayerManager.Player.GetButtonDown("Use"))
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterActionController>().Pickup(this);
        }
    }
    public void Throw(Vector3 direction)
    {
        isHeldBySomeone = false;
        heldBy = null;

        rigidbody.isKinematic = false;
        collisions.enabled = true;
        onGround = false;
        // For direction (1,0,0) the velocity is (30,3,0), a slight upward arc.
        rigidbody.velocity = direction * 30 + Vector3.up * 3;
        transform.up = direction;
    }

    private void OnTriggerEnter(Collider col)
    {
        if(col.tag == "Player")
        {
            canBePickedUp = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if(col.tag == "Player")
        {
            canBePickedUp = false;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if(!onGround)
        {
            if (col.collider.tag == "Player")
            {
                // Only impacts above 0.3 deal damage, and setting onGround stops repeat hits.
                if (col.impulse.magnitude > 0.3f)
                {
                    col.collider.GetComponent<CharacterActionController>().TakeDamage(transform.position);
                    onGround = true;
                }
            }
        }

        
    }


}
