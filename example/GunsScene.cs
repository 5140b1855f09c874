/*
 * Builds a small shooting range: a ground strip, two loose crates, a target with 10 health, a
 * player carrying two guns, and a camera. Gun builds a decal prefab and a bullet prefab for each
 * gun and returns the controller placed beside the player. Only the pistol starts active.
 */
using UnityEngine;

public static class GunsScene
{
    public static void Build()
    {
        // The 60 by 1 ground centred at y = -0.5 has its top at y = 0, so the unit crates centred
        // at y = 0.5 start resting on it.
        Make.Box("Ground", null, new Vector3(0f, -0.5f, 0f), new Vector2(60f, 1f), Layers.Ground).tag = Tags.Ground;
        foreach (var x in new[] { -5f, -8f })
        {
            var crate = Make.Box("Crate", null, new Vector3(x, 0.5f, 0f), Vector2.one);
            crate.tag = Tags.Crate;
            crate.AddComponent<Rigidbody2D>();
        }
        var target = Make.Add<PlayerVariables>("Target", null, new Vector3(6f, 0f, 0f));
        target.Health = 10;
        Make.Box("TargetBody", target.transform, new Vector3(0f, 0.5f, 0f), Vector2.one).tag = Tags.Player;

        var player = Make.Object("Player", null, new Vector3(0f, 0.5f, 0f));
        // The check sits 0.6 below the player's centre at y = 0.5, at world y = -0.1, just inside
        // the ground slab.
        Make.Object("groundCheck", player.transform, new Vector3(0f, -0.6f, 0f));
        Gun("Pistol", player.transform, 0.25f, 0.5f);
        Gun("MachineGun", player.transform, 0.05f, 0.4f).gameObject.SetActive(false);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>().clip = Make.Clip("Jump");
        player.AddComponent<GunInventory>();
        player.AddComponent<Controls>();

        var camera = Make.Object("Main Camera", null, new Vector3(0f, 0f, -10f));
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraConrol>();
    }

    private static GunController Gun(string name, Transform player, float fireInterval, float bulletSpeed)
    {
        var decal = Host.CreatePrefab(name + "Decal");
        decal.AddComponent<Decal>();
        var bullet = Host.CreatePrefab(name + "Bullet");
        // Bullets are kinematic with a 0.1-radius trigger, so they register overlaps without being
        // pushed by physics.
        bullet.AddComponent<Rigidbody2D>().isKinematic = true;
        var shape = bullet.AddComponent<CircleCollider2D>();
        shape.radius = 0.1f;
        shape.isTrigger = true;
        var script = bullet.AddComponent<Bullet>();
        script.decal = decal;
        script.speed = bulletSpeed;
        var gun = Make.Add<GunController>(name, player, new Vector3(0.6f, 0f, 0f));
        gun.bulletPrefab = bullet;
        gun.fireInterval = fireInterval;
        return gun;
    }
}
