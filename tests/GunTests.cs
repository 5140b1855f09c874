using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GunTests : EngineTest
{
    private static GameObject Player => GameObject.Find("Player");

    private static GunInventory Inventory => Player.GetComponent<GunInventory>();

    /// <summary>
    /// Counts live objects of type T; destroyed objects no longer appear, so this tracks expiry.
    /// </summary>
    private static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    /// <summary>
    /// Presses for the given time, then runs one more frame after release so the release is
    /// processed before the caller asserts.
    /// </summary>
    private static void Hold(string button, float seconds)
    {
        Input.SetButton(button, true);
        Host.Run(seconds, Boot.Frame);
        Input.SetButton(button, false);
        Host.RunFrame(Boot.Frame);
    }

    /// <summary>
    /// Unlike Hold, no frame runs after the axis returns to zero; the next run picks up the zero.
    /// </summary>
    private static void Move(float horizontal, float seconds)
    {
        Input.SetAxis("Horizontal", horizontal);
        Host.Run(seconds, Boot.Frame);
        Input.SetAxis("Horizontal", 0f);
    }

    [Fact]
    public void ShootingSendsBulletsThatHurtAPlayerAndPushACrate()
    {
        Load("Guns");
        var target = Object.FindObjectOfType<PlayerVariables>();
        var crates = Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.CompareTag(Tags.Crate)).ToArray();

        // A 0.4 s burst toward the target; the extra 0.3 s lets the last bullets land before
        // health is checked.
        Hold("Fire1", 0.4f);
        Host.Run(0.3f, Boot.Frame);
        Assert.Equal(8, target.Health);
        Assert.All(crates, c => Assert.Equal(0f, c.velocity.x));

        // Turning left aims the next burst at the crates, so health must stay at 8 and some crate
        // must be pushed left.
        Move(-1f, 0.1f);
        Hold("Fire1", 0.3f);
        Assert.Equal(8, target.Health);
        Assert.Contains(crates, c => c.velocity.x < 0f);

        Input.SetKey(KeyCode.R, true);
        Host.Run(0.1f, Boot.Frame);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AGunFiresAtMostOneBulletPerFireInterval()
    {
        Load("Guns");
        var gun = Inventory.GetSelectedGun().GetComponent<GunController>();

        // Two calls in one frame still give one bullet because of the fire interval; the argument
        // sets the bullet's facing.
        gun.Shoot(true);
        gun.Shoot(true);
        var bullet = Object.FindObjectOfType<Bullet>();
        Assert.Equal(1, Count<Bullet>());
        Assert.True(bullet.facingRight);
        Assert.Same(Player, bullet.originEntity);
        Assert.Equal(new Vector3(0.6f, 0.5f, 0f), bullet.transform.position);

        // Still 0.1 s short of the interval, so this shot is refused; the next 0.15 s carries past
        // it.
        Host.Run(gun.fireInterval - 0.1f, Boot.Frame);
        gun.Shoot(false);
        Assert.Equal(1, Count<Bullet>());

        Host.Run(0.15f, Boot.Frame);
        gun.Shoot(false);
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => !b.facingRight);
    }

    [Fact]
    public void NextAndPreviousGunSwitchBothWaysAndWrapAround()
    {
        Load("Guns");
        var pistol = Inventory.GetSelectedGun();
        Assert.Equal("Pistol", pistol.name);

        Hold("NextGun", Boot.Frame);
        var machineGun = Inventory.GetSelectedGun();
        Assert.Equal("MachineGun", machineGun.name);
        Assert.True(machineGun.activeSelf);
        Assert.False(pistol.activeSelf);

        Hold("NextGun", Boot.Frame);
        Assert.Same(pistol, Inventory.GetSelectedGun());
        Assert.False(machineGun.activeSelf);

        Hold("PreviousGun", Boot.Frame);
        Assert.Same(machineGun, Inventory.GetSelectedGun());
        Hold("PreviousGun", Boot.Frame);
        Assert.Same(pistol, Inventory.GetSelectedGun());

        // A two-frame hold advances by one gun only, so switching reacts to the press, not to the
        // held button.
        Hold("NextGun", 2 * Boot.Frame);
        Assert.Same(machineGun, Inventory.GetSelectedGun());
    }

    [Fact]
    public void BulletsExpireAfterTheirTimeAndDecalsSoonAfterAHit()
    {
        Load("Guns");
        var gun = Inventory.GetSelectedGun().GetComponent<GunController>();
        gun.Shoot(true);
        Host.Run(0.4f, Boot.Frame);
        Assert.Equal(0, Count<Bullet>());
        Assert.Equal(1, Count<Decal>());
        Host.Run(0.3f, Boot.Frame);
        Assert.Equal(0, Count<Decal>());

        var body = Player.GetComponent<Rigidbody2D>();
        Hold("Jump", 0.3f);
        Assert.Equal(4f, body.velocity.y, 3);
        Hold("Jump", 0.1f);
        Assert.Equal(4f, body.velocity.y, 3);

        // This bullet hits nothing: it still exists at 2.9 s, is gone by 3.1 s and leaves no
        // decal.
        gun.Shoot(true);
        Host.Run(2.9f, Boot.Frame);
        Assert.Equal(1, Count<Bullet>());
        Host.Run(0.2f, Boot.Frame);
        Assert.Equal(0, Count<Bullet>());
        Assert.Equal(0, Count<Decal>());
        Assert.Equal(9, Object.FindObjectOfType<PlayerVariables>().Health);
    }

    [Fact]
    public void MovementFlipsThePlayerAndItsGunsButNotWhileShooting()
    {
        Load("Guns");
        var controls = Player.GetComponent<Controls>();

        // Holding Fire1 locks the facing, so moving left changes neither the facing nor the scale.
        Input.SetButton("Fire1", true);
        Move(-1f, 0.1f);
        Assert.True(controls.facingRight);
        Assert.Equal(1f, Player.transform.localScale.x);

        Input.SetButton("Fire1", false);
        Move(-1f, 0.1f);
        Assert.False(controls.facingRight);
        Assert.Equal(-1f, Player.transform.localScale.x);
        Assert.Equal(-1f, Inventory.GetSelectedGun().transform.localScale.x);
        // Facing left mirrors the gun to 0.6 units left of the player, matching the 0.6 offset of
        // a right-facing shot.
        Assert.Equal(Player.transform.position.x - 0.6f, Inventory.GetSelectedGun().transform.position.x, 3);

        // A gun selected after the flip already carries the mirrored scale.
        Hold("NextGun", Boot.Frame);
        Assert.Equal(-1f, Inventory.GetSelectedGun().transform.localScale.x);

        Move(1f, 0.1f);
        Assert.True(controls.facingRight);
        Assert.Equal(1f, Inventory.GetSelectedGun().transform.localScale.x);
    }

    [Fact]
    public void TheCameraFollowsThePlayerAheadOfItsFacing()
    {
        Load("Guns");
        var camera = Object.FindObjectOfType<CameraConrol>().transform;
        // The camera leads 4 units ahead of the facing at z -10; after turning it settles on the
        // left side within the given range.
        Assert.Equal(4f, camera.position.x - Player.transform.position.x, 0.1f);
        Assert.Equal(-10f, camera.position.z);

        Move(-1f, 0.1f);
        Host.Run(2f, Boot.Frame);
        Assert.InRange(camera.position.x - Player.transform.position.x, -4.1f, -2f);
    }
}
