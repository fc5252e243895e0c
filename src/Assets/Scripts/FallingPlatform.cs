using UnityEngine;

public class FallingPlatform : MonoBehaviour
{
    //REFRENCES
    private Rigidbody2D rb2d;

    //GETTING THE RB IN START AND RUN THE METHOD FOR FALLING THE PLATFORM
    private void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        // The platform is held kinematic so gravity ignores it until FallPlatform runs, 30 seconds
        // after Start.
        rb2d.isKinematic = true;
        Invoke("FallPlatform", 30f);

    }

    //TURN OFF THE FUNCTIONS OF ISKINACMATIC 
    private void FallPlatform()
    {
        rb2d.isKinematic = false;
    }
}
