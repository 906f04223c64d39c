/*
 * These tests start a race with H.Race, place the player or pool cars by hand, advance time with
 * Commands.Wait, and then read counters on Game and state on IACarController. Car takes a free car
 * from the pool with getIACar, places it, activates it and sets its lane before calling
 * setVelocity. Each test ends with H.NoErrors.
 */
using UnityEngine;
using Xunit;
using Host;

/// <summary>Traffic: spawning ahead, lanes and their speeds, overtakes, crashes, the horn and recycling.</summary>
public class TrafficTests
{
    static readonly float[] LaneCentres = { 2.5f, 7.5f, 12.5f, 17.5f };

    /// <summary>A free pool car put on a lane at the given place.</summary>
    static IACarController Car(Game game, int lane, Vector3 at)
    {
        IACarController car = game.getIACar().GetComponent<IACarController>();
        car.transform.position = at;
        car.setIsActive(true);
        car.setNumeroCarril(lane);
        // setVelocity runs after setNumeroCarril because the expected target speed and direction
        // depend on the lane, as the lane theory checks.
        car.setVelocity();
        return car;
    }

    static Transform Player(Game game)
    {
        return game.getPlayerCar().transform;
    }

    [Fact]
    public void PassingSpawnerFillsRoadAheadOnLaneCentres()
    {
        Game game = H.Race();
        Assert.Equal(0, game.getIACarsActive());
        // At z 97 the player reaches the spawner. After three waits the test expects six active
        // cars between z 215 and 1000, and the spawner moved to z 1050.
        Player(game).position = new Vector3(10, 0.5f, 97);
        Commands.Wait(3);
        Assert.Equal(6, game.getIACarsActive());
        foreach (GameObject car in GameObject.FindGameObjectsWithTag("IACar"))
        {
            // Pooled cars that are not active carry the same tag, so they are skipped.
            if (!car.GetComponent<IACarController>().getIsActive()) continue;
            float x = car.transform.position.x;
            Assert.Contains(LaneCentres, c => Mathf.Abs(c - x) < 0.2f);
            Assert.InRange(car.transform.position.z, 215f, 1000f);
        }
        Assert.Equal(1050f, GameObject.Find("IACarSpawner").transform.position.z);
        H.NoErrors();
    }

    [Theory]
    [InlineData(eGameMode.OneWay, 1, 40f, true)]
    [InlineData(eGameMode.OneWay, 2, 50f, true)]
    [InlineData(eGameMode.OneWay, 3, 60f, true)]
    [InlineData(eGameMode.OneWay, 4, 45f, true)]
    [InlineData(eGameMode.TwoWay, 2, -25f, false)]
    [InlineData(eGameMode.TwoWay, 3, 60f, true)]
    public void LaneSetsCentreSpeedAndDirection(eGameMode mode, int lane, float speed, bool forward)
    {
        Game game = H.Race(mode);
        // For lane 3 the centre is 12.5. The car starts 1 unit off centre, so after the wait the x
        // check shows that it steered back.
        float centre = 5 * lane - 2.5f;
        IACarController car = Car(game, lane, new Vector3(centre + 1, 0.1f, 3000));
        Assert.Equal(speed, car.getTargetVelocity());
        Assert.Equal(forward, car.getForward());
        Commands.Wait(60);
        Assert.Equal(centre, car.transform.position.x, 2);
        // In two-way mode lane 2 has speed −25 and forward false, so the car must finish behind z
        // 3000.
        Assert.Equal(forward, car.transform.position.z > 3000);
        H.NoErrors();
    }

    [Theory]
    [InlineData(60f, 1)]
    [InlineData(30f, 0)]
    public void PassingTrafficAboveOvertakeSpeedCountsOvertake(float speed, int overtakes)
    {
        Game game = H.Race();
        Transform player = Player(game);
        IACarController car = Car(game, 3, new Vector3(12.5f, 0.1f, player.position.z + 10));
        // A stopped car 10 ahead makes sure the player passes it. Passing at 60 counts as an
        // overtake and passing at 30 does not.
        car.setTargetVelocity(0);
        player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
        Commands.Wait(40);
        Assert.True(player.position.z > car.transform.position.z);
        Assert.Equal(overtakes, game.getOverTakes());
        // One overtake adds 100 to the score on top of the distance.
        Assert.Equal(game.getDistance() + 100 * overtakes, game.getScore(), 1);
        H.NoErrors();
    }

    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void CrashCostsHealthOnceAndSpinsTheOtherCar(bool vibrate, int vibrations)
    {
        Game game = H.Race();
        // changeVibrate switches vibration off, so the crash is expected to vibrate zero times.
        if (!vibrate) Configuration.Instance.changeVibrate();
        Transform player = Player(game);
        player.position = new Vector3(12.5f, 0.5f, player.position.z);
        player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 40);
        // Waiting one step lets the player move before the car is placed 7 ahead in the same lane.
        Commands.Wait(1);
        IACarController car = Car(game, 3, new Vector3(12.5f, 0.1f, player.position.z + 7));
        Commands.Wait(10);
        Assert.True(car.getCollision());
        Assert.Equal(92f, game.getHealth(), 1);
        Assert.Equal(vibrations, Engine.Vibrations);
        Assert.NotEqual(0f, car.GetComponent<Rigidbody>().angularVelocity.y);
        // Pushing the player back and waiting again checks that further contact with the same car
        // leaves health at 92.
        player.position -= new Vector3(0, 0, 4);
        Commands.Wait(20);
        Assert.True(player.position.z > car.transform.position.z - 4.5f);
        Assert.Equal(92f, game.getHealth(), 1);
        H.NoErrors();
    }

    [Fact]
    public void HornMakesCarAheadChangeLane()
    {
        Game game = H.Race();
        Transform player = Player(game);
        player.position = new Vector3(12.5f, 0.5f, player.position.z);
        Commands.Wait(1);
        // Sixteen ahead gives the car room to change lane after the horn without a collision.
        IACarController car = Car(game, 3, new Vector3(12.5f, 0.1f, player.position.z + 16));
        Commands.Wait(10);
        Assert.Equal(12.5f, car.transform.position.x, 2);
        Assert.True(Commands.Tap("btn_horn"));
        Commands.Wait(45);
        Assert.True(car.transform.position.x > 12.7f);
        Assert.False(car.getCollision());
        H.NoErrors();
    }

    [Fact]
    public void CarLeftBehindIsRecycled()
    {
        Game game = H.Race();
        // A car 30 behind the player is expected to return to the pool within two waits: inactive,
        // at the origin, and no longer counted as active.
        IACarController car = Car(game, 4, new Vector3(17.5f, 0.1f, Player(game).position.z - 30));
        Assert.True(car.getIsActive());
        Commands.Wait(2);
        Assert.False(car.getIsActive());
        Assert.Equal(Vector3.zero, car.transform.position);
        Assert.Equal(0, game.getIACarsActive());
        H.NoErrors();
    }
}
