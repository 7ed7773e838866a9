using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public GameObject[] ammoIcons;
    public Image necroBar;
    private float necroRefillTime;

    void Update()
    {
        // The necro bar refills from empty to full over necroRefillTime seconds.
        if (necroBar.fillAmount < 1f)
        {
            necroBar.fillAmount = Mathf.Clamp(necroBar.fillAmount + Time.deltaTime / necroRefillTime, 0f, 1f);
        }
    }

    /// <summary>
    /// Shows one icon for each shot left in the clip.
    /// </summary>
    public void UpdateAmmoUI(int ammo)
    {
        for (int i = 0; i < ammoIcons.Length; i++)
        {
            ammoIcons[i].SetActive(i < ammo);
        }
    }

    public void UpdateNecroBar(float seconds)
    {
        necroRefillTime = seconds;
        necroBar.fillAmount = 0f;
    }
}
