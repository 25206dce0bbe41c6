/*
 * Extends Buyable with integer Diamonds and Chips amounts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Business : Buyable
{
    public int Diamonds;

    public int Chips;
}
