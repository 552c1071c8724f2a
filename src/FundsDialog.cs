/*
 * Both recognised buttons, matched case-insensitively, run fundsCallback first and then destroy
 * the dialog; "confirm" also spawns the shop in between. Any other button string does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FundsDialog : MonoBehaviour
{
    public FundsCallback fundsCallback;

    [SerializeField]
    GameObject shop;

    public delegate void FundsCallback();

    static Dictionary<string, int> gp;

    public void OnClick(string button)
    {
        switch (button.ToLower())
        {
            case "confirm":
                fundsCallback();
                Instantiate(shop);
                Destroy(this.gameObject);
                break;

            case "cancel":
                fundsCallback();
                Destroy(this.gameObject);
                break;
        }
    }
}
