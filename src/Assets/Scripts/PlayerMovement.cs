using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Drives the local character from input and mirrors remote copies from the position stream.
/// Flipping and shooting go through RPCs so every client applies them.
/// </summary>
public class PlayerMovement : MonoBehaviour, IPunObservable
{
    //MOVEMENT
    public float speed = 10f;
    public float jumpForce = 10f;

    //COLLISION
    public Transform feetPos;
    public float checkRadius;
    public LayerMask groundLayer;

    //JUMP
    public float jumpTimeCounter;

    //OBJECT REFRENCE
    private Rigidbody2D rb;
    private Animator anim;

    //FACING DIREACTIONS OF THE CHARACTER
    private float horizontal;
    private float smoothing = 10; // used in UpdateData to smooth the movement
    public bool isFacingRight;

    //BOOLS
    public UIWeapon uIWeapon;
    public bool isGrounded;
    private float jumpTime;
    private bool canJump;
    public bool isAlive;

    //PLAYER GRAPHICS - ROTATED WHEN THE PLAYER FLIPS
    public Transform PlayerGraphics;
    

    //CAMERA REFERENCE
    public GameObject cam;

    //NICKNAME REFERENCE
    public Canvas NickNameUI;

    //MENU SETTINGS
    private MenuScript menu;

    //RECEIVED POSITION AND ROTATION FOR SMOOTHING THE MOVEMENT
    private Vector3 position;
    private Quaternion rotation;

    //WEAPON
    [Header("Weapon")]
    public Transform weapon_Transform;
    public Transform weaponGraphic;
    public SpriteRenderer Weaponsprite;
    public GameObject projectile;
    public int ammo;
    public bool hasWeapon;
    private bool fire; //MOUSE0 DOWN SINCE THE LAST FIXED STEP

    private PhotonView view;
    //WE NEED TO AWAKEN THE PHOTONVIEW.ISMINE.
    private void Awake()
    {
        view = GetComponent<PhotonView>();
        // Only the owner spawns a camera and binds the weapon UI. Remote copies instead start the
        // coroutine that eases toward received positions.
        if (view.IsMine)
        {
            Instantiate(cam, Vector3.zero, Quaternion.identity);
            uIWeapon = FindObjectOfType<UIWeapon>();
        }
        else
        {
            StartCoroutine(UpdateData());
        }

        //SET YOUR PLAYER NICKNAME
        NickNameUI.renderMode = RenderMode.WorldSpace;
        // Needs a CameraScript in the scene by this point, so the camera prefab instantiated above
        // must carry one.
        NickNameUI.worldCamera = FindObjectOfType<CameraScript>().GetComponent<Camera>();
        NickNameUI.GetComponentInChildren<Text>().text = view.Owner.NickName;

        //IN AWAKE WE GET CACHING FOR RIGIDBODY, BOOLEAN AND ANIMATOR. AND INSTANTIATE THE CAMERA.
        jumpTime = jumpTimeCounter;
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        //MENU SETTINGS
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        menu = FindObjectOfType<MenuScript>();
    }

    //WE NEED IT LIKE THIS FOR PHYSICS ENGINE
    private void FixedUpdate()
    {
        ControllMenu();

        // The win check runs only with more than one player in the room, so a solo room never
        // shows the win effect.
        if (PhotonNetwork.PlayerList.Length > 1)
        {

            var alive = FindObjectsOfType<PlayerMovement>().Where(x => x.isAlive); //  LINQ expression 

            if (alive.Any())
            {
                // Only the client owning the first living player checks. With exactly one
                // survivor, that is the winner, and ShowEffect advances its fade each fixed step.
                if (alive.FirstOrDefault().view.IsMine)
                {
                    //WINN
                    if (alive.Count() == 1)
                    {
                        FindObjectOfType<CameraScript>().SetWinImage();
                    }
                }
            }
        }

        if (isAlive)
        {
            //IF WE PRESS LEFT OR RIFHT FOR MOVEMENT, IT WILL BE AUTOMATIC
            if (view.IsMine)
            {
                rb.interpolation = RigidbodyInterpolation2D.None;

                Movement();
                Jump();
            }

            // Shoot is called on every copy but does nothing unless this client owns the player.
            Shoot();
        }
        // fire is cleared after each fixed step, so a click collected in Update fires at most
        // once.
        fire = false;
    }

    //KEY-DOWN IS READ EACH FRAME
    private void Update()
    {
        // GetKeyDown is true only in the frame of the press. OR-ing it in keeps a click that lands
        // between fixed steps.
        fire |= Input.GetKeyDown(KeyCode.Mouse0);
    }
  
  //WEAPONS METHOD NECESARRY INFO
    public void SetWeapon(GameObject Projectile, Sprite Sprite, int Ammo)
    {
        projectile = Projectile;
        Weaponsprite.sprite = Sprite;
        ammo = Ammo;
    }

    //REMOVE WENAPON
    public void RemoveWeapon()
    {
        projectile = null;
        Weaponsprite.sprite = null;
    }

    //CONTROLLS THE KEY WHO OPENS THE MENU
    public void ControllMenu()
    {
        // GetKey is used, not GetKeyDown, so ShowMenu repeats every fixed step while Escape is
        // held.
        if (Input.GetKey(KeyCode.Escape))
        {
            menu.ShowMenu();
        }
    }

    //USING THIS METHOD WE CAN SMOOTH THE CAHRACTER MOVEMENT
    IEnumerator UpdateData()
    {
        // Runs for the object's lifetime on remote copies, closing a Time.deltaTime * smoothing
        // share of the gap each frame. At 60 fps that is about a sixth.
        while (true)
        {
            transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * smoothing);
            yield return null;
        }
    }
    
    //RPCES IT RESPONSIBLE (FORCE) FROM THE ENTERED SCRIPT 
    // RAN FLIP METHOD
    // RAN FIRE PROJECTILE METHOD

    //METHOD IT IS RESPONSIBLE FOR DATA TRANMISSION (SMOOTH MOVEMENT)
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting) //CAN BE reading = we get the data, writing = sending the data
        {
            // Write and read order must match: position first, then rotation.
            stream.SendNext(transform.position);//POSITION
            stream.SendNext(transform.rotation);//ROTATION

        }
        else
        {
            position = (Vector3)stream.ReceiveNext();
            rotation = (Quaternion)stream.ReceiveNext();

        }
    }

    //JUMP METHOD
    void Jump()
    {
        isGrounded = Physics2D.OverlapCircle(feetPos.position, checkRadius, groundLayer); //CHECKS IF THE FEET POSITION INETRACT TO THE COLLIDER AND RETURNS THE SPRITE
        anim.SetBool("isGrounded", isGrounded);

        //ONLY IF WE ARE GROUNDED WE SET THE JUMPTIMECOUNTER TO PASSED VALUE
        if (isGrounded)
        {
            // Landing refills the hold-to-jump budget.
            jumpTimeCounter = jumpTime;
            canJump = true;
        }

        //IF WE PRESS INPUT JUMPS AND JUMPT THE JUMP TIME COUNTER IS MORE THAN ZERO WE ADD A UP MOVEMENT
        if (Input.GetKey(KeyCode.Space))
        {
            // Holding Space keeps setting upward velocity until jumpTimeCounter runs out, so a
            // longer hold gives a higher jump.
            if (jumpTimeCounter > 0 && canJump)
            {
                rb.velocity = new Vector2(horizontal * speed, Vector2.up.y * jumpForce);
                jumpTimeCounter -= Time.deltaTime;
            }
        }
        else if (!isGrounded)
        {
            // Releasing Space in the air ends the jump until the player lands again.
            canJump = false;//IF THE JUMP IS FALSE WE DONT CONTINUE THE UP MOVEMENT
        }
    }

    //SHOOT METHOD (FOR PROJECTILE)
    void Shoot()
    {
        if (hasWeapon && view.IsMine)
        {
            //CHECKS WHEN SIMP IS EMPTY REMOVE THE WEAPON
            if (ammo == 0)
            {
                uIWeapon.RemoveWeaponUI();
                hasWeapon = false;
                RemoveWeapon();
            }

            if (fire && ammo > 0)
            {
                ammo--;

                uIWeapon.SetWeaponUI(ammo.ToString(), projectile.name, Weaponsprite.sprite);

                // RpcTarget.All also runs FireProjectile on this client, so the sender spawns its
                // own projectile through the same path.
                view.RPC("FireProjectile", RpcTarget.All); // WE DONT USE IT FORM HERE TO SERVER, WE LINK ALL COMMANDS TO SERVER USING A RPCS INPORTANT!!! SEE RPC METHOS TOGATHER.
            }
        }
    }

    //MOVEMENT METHOD RUNS EVERY FRAME IN FIXEDUPDATE
    void Movement()
    {
        horizontal = Input.GetAxisRaw("Horizontal");

        rb.velocity = new Vector2(horizontal * speed, rb.velocity.y);

        //CHECKS IF WE ON PLACE CLASIC WALK IMAGE ON IF WALK RUN THE WALK IMAGE
        if (horizontal != 0)
        {
            anim.SetBool("horizontal", true);
        }
        else
        {
            anim.SetBool("horizontal", false);
        }

        //CHECKS IF SIDE ISFACINGRIGHT IS TRUE AND  ADD ADD RIGHT MOVMNET FLIPS THE PLAYER.
        if (isFacingRight == true && horizontal > 0)
        {
            view.RPC("Flip", RpcTarget.All);
        }
        //CHECKS IF SIDE ISFACINGRIGHT IS FALSE AND  ADD ADD LEFT MOVMNET FLIPS THE PLAYER BACK.
        if (isFacingRight == false && horizontal < 0)
        {
            view.RPC("Flip", RpcTarget.All);
        }
    }

    //FLIP METHOD FLIPS THAT FACINGRIGHT CANT BE ZERO ELSE PLAYER WILL NEVER FLIP
    [PunRPC]
    private void Flip()
    {
        isFacingRight = !isFacingRight;  //ROTATE THE PLAYER 180 DEGREES
        // Rotates only the graphics child, leaving the root transform, whose rotation is streamed,
        // untouched.
        PlayerGraphics.Rotate(0f, 180f, 0f);
    }

    //FIRE PROJECTILE
    [PunRPC]
    private void FireProjectile()
    {
        //WE USE WEAPON TRANSFORM POSITION AND ROTATION
        Instantiate(projectile, weapon_Transform.position, weapon_Transform.rotation);
    }
}
