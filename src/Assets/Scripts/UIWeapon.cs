using UnityEngine;
using UnityEngine.UI;


//THIS IS RESPONSIBLE FOR WEAPON (SETTING OR DESTROYING THE GRAPHIC, AMMO COUNT AND WEAPON NAME)
public class UIWeapon : MonoBehaviour
{
    //REFERENCES THAT NECESSARRY
    public Text ammo;
    public Text weaponName;
    public Image weaponUI;
    public void SetWeaponUI(string Ammo, string WeaponName, Sprite WeaponSprite)
    {
        var imageRect = weaponUI.GetComponent<RectTransform>(); //RECT TRANSFORM FOR DIFRENCE SCALE SIZES FOR DIFRENCE WEAPONS
        // Matched against the projectile prefab name the callers pass in. Only this name gets the
        // threefold scale.
        if (WeaponName == "Simp Cannon")
        {
            imageRect.localScale = new Vector3(3,3,1);
        }
        else
        {
            imageRect.localScale = Vector3.one;
        }
        ammo.text = "X" + Ammo;
        weaponName.text = WeaponName;
        Color temp = weaponUI.color;
        // Alpha is toggled instead of disabling the Image. RemoveWeaponUI hides it and this shows
        // it again.
        temp.a = 1;
        weaponUI.color = temp;
        weaponUI.sprite = WeaponSprite;
    }

    public void RemoveWeaponUI()
    {
        weaponName.text = string.Empty;
        ammo.text = string.Empty;
        Color temp = weaponUI.color;
        temp.a = 0;
        weaponUI.color = temp;
    }
}
