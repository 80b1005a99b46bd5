/*
 * Fires bullets from a gun object in a loop: each cycle spawns a bullet as a child, leaves it
 * loaded for delay seconds, then gives it bulletSpeed and calls its ShootGun.shoot. Start begins
 * the loop. Pause and Unpause stop or restart it and destroy any bullet still loaded. With homing
 * on, FixedUpdate turns the gun toward the object tagged Player, and LateUpdate destroys bullets
 * that leave the bounds rectangle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunController : MonoBehaviour
{
    public GameObject bullet;
    public float delay;
    public float bulletSpeed;

    public float leftBound;
    public float rightBound;
    public float bottomBound;
    public float topBound;

    private Transform target;
    private Rigidbody2D rb;
    public float rotateSpeed;
    public bool homing;
    /// <summary>
    /// Every spawned bullet still tracked; LateUpdate prunes the destroyed ones.
    /// </summary>
    private List<GameObject> bullets = new List<GameObject>();
    private GameObject loadedBullet;
    /// <summary>
    /// Starts true, so homing holds still until Unpause even though Start already begins firing.
    /// </summary>
    private bool pause = true;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        // Stopping first keeps only a single shooting loop running.
        StopAllCoroutines();
        StartCoroutine("StartShootingGun");
    }

    public void Unpause()
    {
        pause = false;
        if (loadedBullet != null)
        {
            Destroy(loadedBullet);
        }
        StopAllCoroutines();
        StartCoroutine("StartShootingGun");
    }

    public void Pause()
    {
        pause = true;
        if (loadedBullet != null)
        {
            Destroy(loadedBullet);
        }
        StopAllCoroutines();
    }

    void FixedUpdate()
    {
        if (homing)
        {
            if (pause)
            {
                rb.angularVelocity = 0f;
                return;
            }

            if (target == null)
            {
                target = GameObject.FindWithTag("Player")?.transform;
            }

            if (target == null)
            {
                return;
            }

            // The z of the cross product tells which side the target is on: facing right with the
            // target straight above gives -1, so rotateTo is below the current rotation and the
            // gun turns counter-clockwise at the fixed rotateSpeed.
            var direction = (Vector2) target.position - rb.position;
            var rotateAmount = Vector3.Cross(direction, transform.right).z;
            var rotateTo = rb.rotation + rotateAmount;
            if (rb.rotation > rotateTo)
            {
                rb.angularVelocity = rotateSpeed;
            }
            else
            {
                rb.angularVelocity = -rotateSpeed;
            }
        }
    }

    IEnumerator StartShootingGun()
    {
        while (true)
        {
            GameObject bulletClone = Instantiate(bullet, transform);
            loadedBullet = bulletClone;
            bullets.Add(bulletClone);
            yield return new WaitForSeconds(delay);
            // Cleared once the bullet is fired, so Pause no longer destroys it.
            loadedBullet = null;
            ShootGun shootGun = bulletClone.GetComponent<ShootGun>();
            shootGun.gunSpeed = bulletSpeed;
            shootGun.shoot();
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Dead entries are collected and removed after the loop, because changing a List while
    /// enumerating it throws. A bullet destroyed here reads as null on a later frame and is removed
    /// then. A bullet without a Rigidbody2D stops being tracked but is not destroyed.
    /// </summary>
    private void LateUpdate()
    {
        var deleted = new List<GameObject>();
        foreach (var bullet in bullets)
        {
            if (bullet == null)
            {
                deleted.Add(bullet);
                continue;
            }

            if (bullet.GetComponent<Rigidbody2D>() == null)
            {
                deleted.Add(bullet);
                continue;
            }

            if (isOutOfBound(bullet.transform.position))
            {
                Destroy(bullet);
            }
        }

        foreach (var delete in deleted)
        {
            bullets.Remove(delete);
        }
    }

    /// <summary>
    /// The comparisons are strict, so a bullet exactly on a bound still counts as inside.
    /// </summary>
    private bool isOutOfBound(Vector3 position)
    {
        if (position.x > rightBound)
        {
            return true;
        }

        if (position.x < leftBound)
        {
            return true;
        }

        if (position.y > topBound)
        {
            return true;
        }

        if (position.y < bottomBound)
        {
            return true;
        }

        return false;
    }
}
