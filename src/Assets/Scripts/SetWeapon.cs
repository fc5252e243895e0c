using UnityEngine;

public class SetWeapon : MonoBehaviour
{
    //REFRENCES WHAT WEAPON WE ARE SETTING
    public GameObject projectile;
    public Sprite gunGraphic;

    //AMMO COUNT
    public int ammo;

    //WHEN PLAYER TOUCHES WEAPON WE CHANGE ITS PROPERTIES (REFRENCES, SPREITES AND AMMO)
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            //SIMP GUN
            if (collision.collider.GetComponent<Photon.Pun.PhotonView>().IsMine)
            {

                collision.collider.GetComponent<PlayerMovement>().uIWeapon.SetWeaponUI(ammo.ToString(), projectile.name, gunGraphic); //THIS IS UI 
                collision.collider.GetComponent<PlayerMovement>().hasWeapon = true;
            }

            collision.collider.GetComponent<PlayerMovement>().SetWeapon(projectile, gunGraphic, ammo);
            Destroy(this.gameObject);
        }
    }
}
