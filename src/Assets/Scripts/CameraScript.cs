using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;

/// <summary>
/// Follows the local player's character. After death, PlayerStats retargets it to another living
/// player and switches it to the SmoothDamp path.
/// </summary>
public class CameraScript : MonoBehaviour
{
    //CHARECTER'S REFRENCE
    public Transform target;
    private PhotonView[] views;
    private PlayerMovement player; //charector movement Script

    //OFFSET VECTOR IN Z, FOR THE CAMERA WHO CAPTURE ONLY 2D
    public Vector3 offset = new Vector3(0f, 0.7f, -10f);

    //SMOOTH CAMERA
    [Range(1, 10)]
    public float smoothFactor = 10;
    public float dampper;
    private Vector3 velocity = Vector3.zero;

    //BOOL who TELLS US IT is WORKING
    private bool normalCam = true;

    //SHADER MATERIAL
    public Material material;
    public Image img;
    private float fade = 0;

    //TAKES THE PERSON WHO's photonview.mine is true
    void Start()
    {
        // Every PhotonView is scanned, and only the one owned by this client and tagged "Player"
        // becomes the target. If several match, the last one found wins.
        views = FindObjectsOfType<PhotonView>();
        foreach (PhotonView view in views)
        {
            if (view.IsMine && view.gameObject.tag == "Player")
            {
                target = view.transform;
                player = view.GetComponent<PlayerMovement>();
            }
        }
    }

    //in fixedupdate RUN the Follow FUNCTION.
    private void FixedUpdate()
    {
        Follow();
    }

    //METHOD WHO is TARGETING ON THE NOT DEAD Player and IT RUNS IN PLAYERSTATS SCRIPT
    public void FollowPlayerWhenDead()
    {
        // Clearing normalCam stops Follow in FixedUpdate, so the two movement paths never drive
        // the camera at once.
        normalCam = false;
        Vector3 targetPosition = target.position + offset;
        Vector3 smoothPosition = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, dampper);
        transform.position = smoothPosition;
    }

    //RUNS THIS METHOD FROM PLAYERMOVEMENT SCRIPT. AND IT RUNS ONLY WHEN THE PLAYER WINS
    public void SetWinImage()
    {
        ShowEffect();
    }

    //SHADER
    private void ShowEffect()
    {
        img.enabled = true;
        img.material = material;
        // Each call raises fade by half the frame time, so it reaches 1 after about two seconds of
        // calls and then stays clamped there.
        fade += Time.deltaTime / 2f;

        if (fade >= 1)
        {
            fade = 1;
        }

        img.material.SetFloat("_Fade", fade);
    }

    //THIS IS METHOD WHO's FOLLOWING THE "ORIGINAL PLAYER"
    private void Follow()
    {
        if (normalCam == true)
        {
            Vector3 targetPosition = target.position + offset;
            Vector3 smoothPosition = Vector3.Lerp(transform.position, targetPosition, smoothFactor);
            transform.position = smoothPosition;
        }
    }
}
