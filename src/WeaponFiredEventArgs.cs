/*
 * Carries the world position and rotation a weapon had when it fired; both are set once in the
 * constructor and exposed read-only.
 */
using System;
using UnityEngine;

public class WeaponFiredEventArgs: EventArgs 
{
    private Vector3 _position;
    private Quaternion _rotation;

    public WeaponFiredEventArgs(Vector3 position, Quaternion rotation) {
        _position = position;
        _rotation = rotation;
    }

    public Vector3 Position 
    {
        get { return _position; }
    }

    public Quaternion Rotation 
    {
        get { return _rotation; }
    }
}
