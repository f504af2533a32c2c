/*
 * Moves this object along world X by speed units per second each frame.
 */
using BattleRoyale.Management;
using UnityEngine;

public class CargoPlane : GameManager
{
    public float speed = 10f;

    private AudioClip r_PlaneSFX { get { return GetComponent<AudioClip>(); } }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
    }
}
