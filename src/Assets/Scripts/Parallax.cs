using UnityEngine;

public class Parallax : MonoBehaviour
{
    //BACKGROUND LENGHT
    private float length;
    private float startpos;

    //REFRENCES OF THE CAMERA
    private GameObject cam;
    public float parallaxEffect;

    //IN START WE SET WHAT WE NEED
    void Start()
    {
        //TAKE THE REFERENCE OF THE CAMERA
        cam = GetComponentInParent<Camera>().gameObject;
        //TAKE THE INFO OF THE SPRITE LENGHT 
        startpos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    private void FixedUpdate()
    {
        //BACKGROUND MOVEMENT DEPENDS ON THE CAMERA MOVEMENT
        float dist = (cam.transform.position.x * parallaxEffect);
        // Worked example: with parallaxEffect 0.3 and camera x 20, the layer shifts by 6 and
        // movement is 14.
        float movement = (cam.transform.position.x * (1 - parallaxEffect));

        //SET THE DEFAULT POSITION BUT MOVING IT (IN TEMP)
        transform.position = new Vector3(startpos + dist, transform.position.y, transform.position.z);

        //WHEN WE FINISH IT - SET THE NEW POSITION - MOVE FORWARD A LITTLE BIT
        if (movement > startpos + length)
        {
            startpos += length;
        }//AFTER MOVEMENT WE WANT TO CHECK IF WE REACH THE OTHER SIDE OF THE SPRIRE, IF YES -  SET THE BACKGROUND BACK
        else if (movement < startpos - length)
        {
            startpos -= length;
        }
    }
}
