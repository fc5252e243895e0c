using UnityEngine;
using Photon.Pun;

public class Projectile : MonoBehaviour
{
    //DAMAGE
    public int damage = 25;
    public GameObject projectile;

    public GameObject effect;

    //PROIJECT SPEED
    public float speed;

    //REFREENCES
    private Rigidbody2D rb;
    private Collider2D collider;
    private float timer;

    //METHODS
    //START GETS THE COLLIDER AND THE RIGIDBODY
    private void Start()
    {
        collider = GetComponent<Collider2D>();
        rb = GetComponent<Rigidbody2D>();
    }

    //PROJECTILE MOVMENT
    private void Update()
    {
        // Velocity is reset each frame along the object's right axis, so the spawn rotation from
        // weapon_Transform sets the flight direction.
        rb.velocity = transform.right * speed;
    }

    //ON TRIGGER ENTER ALSO SPAWNED A EFFECT. IF PLAYER COLLIDER AND THE VIEW IS MINE RUN THE METHOD THAT DECREASE THE HP.
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Instantiate(effect, collision.transform.position, Quaternion.identity);
        if (collision.tag == "Player" )
        {
            // Only the client owning the hit player applies damage, so each hit counts once across
            // the room.
            if (collision.GetComponent<PhotonView>().IsMine)
            {
                collision.GetComponent<PlayerStats>().TakeDamage(damage);
            }
        }
        // The projectile is destroyed on any trigger contact, whether or not it hit a player.
        Destroy(this.gameObject);
    }
}
