/*
 * Escape and taps on objects named CloseIAPPanel or IAPButton show and hide two panels; Escape
 * opens Blank only when neither panel is showing, otherwise it closes whichever is open, Blank
 * first.
 */
using UnityEngine;

public class IAPController : MonoBehaviour
{
    public GameObject IapItems;
    public GameObject Blank;
   
    void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Escape) && !Blank.activeInHierarchy && !IapItems.activeInHierarchy)
        {
            Blank.SetActive(true);
        }
        else if(Input.GetKeyDown(KeyCode.Escape) && Blank.activeInHierarchy)
        {
            Blank.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && IapItems.activeInHierarchy)
        {
            IapItems.SetActive(false);
        }
    }

    private void OnMouseDown()
    {
        string ObjNm = gameObject.name;

        // Behaviour depends on the GameObject name, so one script serves both buttons.
        switch (ObjNm)
        {
            case "CloseIAPPanel":
                IapItems.SetActive(false);
                break;
            case "IAPButton":
                IapItems.SetActive(true);
                break;
        }
    }
}
