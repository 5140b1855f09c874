/*
 * Keeps one gun at a time active among this object's child GunControllers. Awake gathers them,
 * inactive ones included, and selects the first that was active, or else the first gun. NextGun
 * and PreviousGun step through them with wrap-around. Each switch carries the horizontal facing of
 * the gun being left over to the new one.
 */
using UnityEngine;

public class GunInventory : MonoBehaviour
{
    private GunController[] guns;
    private int selectedIndex;

    private void Awake()
    {
        guns = GetComponentsInChildren<GunController>(true);

        for (var i = 0; i < guns.Length; i++)
        {
            if (guns[i].gameObject.activeSelf)
            {
                selectedIndex = i;
                break;
            }
        }

        SelectGun(selectedIndex);
    }

    public void NextGun()
    {
        SelectGun(selectedIndex + 1);
    }

    public void PreviousGun()
    {
        SelectGun(selectedIndex - 1);
    }

    public GameObject GetSelectedGun()
    {
        return guns[selectedIndex].gameObject;
    }

    private void SelectGun(int index)
    {
        if (guns.Length == 0)
        {
            return;
        }

        var facing = Mathf.Sign(guns[selectedIndex].transform.localScale.x);
        // Wraps both ways: with 3 guns, index -1 gives (-1 % 3 + 3) % 3 = 2, and index 3 gives 0.
        selectedIndex = (index % guns.Length + guns.Length) % guns.Length;

        for (var i = 0; i < guns.Length; i++)
        {
            guns[i].gameObject.SetActive(i == selectedIndex);
        }

        var scale = guns[selectedIndex].transform.localScale;
        scale.x = facing * Mathf.Abs(scale.x);
        guns[selectedIndex].transform.localScale = scale;
    }
}
