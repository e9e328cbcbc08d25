/*
 * Holds inspector-edited unit stats. Only the type and the border flag can be changed at runtime;
 * the other stats are read-only through their properties.
 */
using UnityEngine;
using System;

[Serializable]
public class UnitData
{
    [SerializeField] protected bool isBorder;
    [SerializeField]
    private float damage;
    [SerializeField]
    private float healing;
    [SerializeField]
    protected eUNIT_TYPE type = eUNIT_TYPE.NEGATIVE;


    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private float score = 1;
    [SerializeField]
    private float startingDistance = 15;

    public eUNIT_TYPE Type
    {
        get { return type; }
        set { type = value; }
    }

    public bool IsBorder
    { 
        get { return isBorder;} 
        set { isBorder = value;} 
    }

    public float Speed
    {
        get { return speed; }
    }

    public float Damage
    {
        get { return damage; }
    }

    public float Healing
    {
        get { return healing; }
    }

    public float Score
    {
        get { return score; }
    }

    public float StartingDistance
    {
        get { return startingDistance; }
    }
}
