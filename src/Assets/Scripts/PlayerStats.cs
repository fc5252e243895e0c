using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using System.Linq;
using Random = UnityEngine.Random;

/// <summary>
/// Health and death for one player. Damage is applied only on the client owning the player (see
/// Projectile).
/// </summary>
public class PlayerStats : MonoBehaviour
{
    //HP DECREASE IF YOU HRT BY PROJECTILE
    public int maxHealth;
    public int currentHealth;
    public HealthBar healthBar;
    public int healthlevel = 10;

    //REFERENCES
    public SpriteRenderer playerGraphics;
    public Material dissolveMaterial;

    //CAMERA CODE THAT RECOVERS THE NOT DEAD PLAYER IT NEW TARGET
    private CameraScript cam;

    //PLAYER CODE
    private PlayerMovement player;

    //DEAD TEXT UI
    private Text deadText;

    //BOX COLLIDER THIS IS FOR RUNNING DIE METHOD - WHEN PLAYER DIE AND FALL TO WATER
    private BoxCollider2D box;

    //DISSOLVE EFFECT
    private float fade = 1; //FADE IS REQUIRED TO CONTROLL THE SHADER

    //WE USE PHOTONVIEW TO ACTIVATE COMMANDS CONNECTED TO VIEW.
    private PhotonView view;

    //GET INFO FOR THE SCRIPTS ABOVE
    void Start()
    {
        deadText = GameObject.Find("DeadText").GetComponent<Text>();
        cam = FindObjectOfType<CameraScript>();
        view = GetComponent<PhotonView>();
        box = GetComponent<BoxCollider2D>();
        player = GetComponent<PlayerMovement>();
        healthBar = FindObjectOfType<HealthBar>();
        maxHealth = SetMaxHealthFromHealthLevel();
        currentHealth = maxHealth;
        healthBar.SetMaxHealth(maxHealth);
    }

    private int SetMaxHealthFromHealthLevel()
    {
        // With healthlevel 10, maxHealth is 100, so four 25-damage projectiles kill.
        maxHealth = healthlevel * 10;
        return maxHealth;
    }

    //IF THE PLAYER IS FALL OR THE PLAYER HEALTH IS 0 OR LESS IT WILL RUN THE KILLPLAYER METHOD AND TURN OFF THE CHARACTER CONTROLL.
    private void Update()
    {
        // The fall check is limited to the owner, so each client decides its own fall death.
        if ((transform.position.y < -10 && view.IsMine) || currentHealth <= 0)
        {
            KillPlayer();
        }
    }

    //HP FUNCTION
    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        healthBar.SetCurrentHealth(currentHealth);
    }

    //KILL PLAYER METHOD
    private void KillPlayer()
    {
        FindOtherPlayerCam();
        currentHealth = 0;
        player.isAlive = false;
        healthBar.SetCurrentHealth(currentHealth);
        deadText.enabled = true;

        //REFERENCE FOR THE ANIMATION RENDEDER
        var render = view.GetComponentInChildren<Animator>().GetComponent<SpriteRenderer>();
        DissolveEffect(render);

        //IF YOU DEAD YOU NEED TO DISABLE THE CONTROLS FOR ALL
        view.RPC("Death", RpcTarget.All);
    }

    //METHOD THAT FIND NOT DEAD PLAYER TO FOLLOW BY THE CAMERA
    private void FindOtherPlayerCam()
    {
        // CREATE LIST AND EDIT THE WHERE CLAUSE BY CHECK THE HP, IF NOT 0 IT ADDS TO THE LIST
        var alive = FindObjectsOfType<PlayerStats>().Where(x => x.currentHealth > 0).ToList(); //LINQ EXPRESSION


        //CHECK IF AT LEAST 1
        if (alive.Count >= 1)
        {
            //CREATING A CAMERA REFERENCE, 
            PlayerMovement newTarget = alive[Random.Range(0, alive.Count)].GetComponent<PlayerMovement>();
            cam.target = newTarget.transform;
            cam.FollowPlayerWhenDead();
        }
    }

    private void DissolveEffect(SpriteRenderer spriteRenderer)
    {
        spriteRenderer.material = dissolveMaterial;
        // Each call lowers fade by half the frame time from its last value, clamped at 0. The
        // shader reads it as _Fade.
        fade -= Time.deltaTime / 2f;

        if (fade <= 0)
        {
            fade = 0;
        }

        spriteRenderer.material.SetFloat("_Fade", fade);
    }
    //RPC METHOD, RUNS ON ALL CLIENTS
    [PunRPC]
    public void Death()
    {
        // Runs on every client, so each copy stops its physics and disables its collider, leaving
        // nothing to hit or push.
        player.isAlive = false;
        DissolveEffect(playerGraphics);
        DissolveEffect(playerGraphics.GetComponentInParent<PlayerMovement>().Weaponsprite);
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        player.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        box.enabled = false;

    }
}
