/*
 * Serializable achievement record: a name, generator and seller indices, a target value and type,
 * an active flag and an effect number.
 */
using System;
using UnityEngine;
[Serializable]
public class Achievement
{
    public enum TargetType
    {
        SPEED,
        CASH
    }

    public string Name;

    public int generatorIndex;

    public int sellerNumber;

    public float Value;

    public bool Active;

    public Achievement.TargetType Target;

    public int effect;
}
