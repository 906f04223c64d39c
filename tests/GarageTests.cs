/*
 * Drives the car selection scene through the host's taps and drags, then checks scene objects,
 * store state and saved PlayerPrefs. Most tests start from Garage, which boots to the main menu
 * and credits coins before the garage loads, so the scene opens with that balance already in
 * place. Shown reads the car type back from the object tagged PlayerCar. Every test ends with
 * H.NoErrors, so an engine error fails a test even when its asserts pass.
 */
using Host;
using UnityEngine;
using Xunit;

/// <summary>The garage: car and rim arrows, buying through the confirm popup, panels, plate view and dragging.</summary>
public class GarageTests
{
    /// <summary>
    /// Coins are credited before the scene loads, so price labels and buy buttons work from this
    /// balance as soon as the garage opens.
    /// </summary>
    static void Garage(int coins = 0)
    {
        H.Boot();
        H.GiveCoins(coins);
        H.Load("3_CarSelection");
    }

    static ePlayerCarType Shown()
    {
        return GameObject.FindWithTag("PlayerCar").GetComponent<CarController>().getCarType();
    }

    [Fact]
    public void CarArrowsWrapBothWays()
    {
        Garage();
        // The garage opens on Car4L. Left from the first car wraps to CarMcLaren, and each right
        // tap alternates between the two, giving CarMcLaren, Car4L, CarMcLaren, Car4L.
        Assert.Equal(ePlayerCarType.Car4L, Shown());
        Assert.True(Commands.Tap("btn_left"));
        Assert.Equal(ePlayerCarType.CarMcLaren, Shown());
        Assert.True(Commands.Tap("btn_right"));
        Assert.Equal(ePlayerCarType.Car4L, Shown());
        Assert.True(Commands.Tap("btn_right"));
        Assert.Equal(ePlayerCarType.CarMcLaren, Shown());
        Assert.True(Commands.Tap("btn_right"));
        Assert.Equal(ePlayerCarType.Car4L, Shown());
        // Switching cars replaces the shown car instead of adding a second one.
        Assert.Single(GameObject.FindGameObjectsWithTag("PlayerCar"));
        H.NoErrors();
    }

    [Fact]
    public void RimArrowsWrapBothWaysAndReplaceTheRims()
    {
        Garage();
        // The rim index starts at 0, steps to 1 and 2, then wraps to 0. One previous tap from 0
        // wraps back to 2.
        foreach (int rim in new[] { 1, 2, 0 })
        {
            Assert.True(Commands.Tap("btn_NextRin"));
            Assert.Equal(rim, PlayerPrefs.GetInt("PlayerSelectRin"));
        }
        Assert.True(Commands.Tap("btn_PrevRin"));
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerSelectRin"));
        GameObject[] rims = GameObject.FindGameObjectsWithTag("PlayerCarRin");
        // Index 2 puts four rims on the car, all named Rim3(Clone), so the earlier rims have been
        // removed.
        Assert.Equal(4, rims.Length);
        Assert.All(rims, r => Assert.Equal("Rim3(Clone)", r.name));
        H.NoErrors();
    }

    [Fact]
    public void BuyButtonNeedsCoinsAndConfirmNoBuysNothing()
    {
        Garage();
        // With no coins, the locked car's price label shows but the buy tap is expected to fail.
        // After 60000 is credited, two right taps wrap back to CarMcLaren, whose price is exactly
        // 60000.
        Assert.True(Commands.Tap("btn_right"));
        Assert.True(H.Exists("LabelCarPrice"));
        Assert.False(Commands.Tap("btn_buy"));
        H.GiveCoins(60000);
        Assert.True(Commands.Tap("btn_right"));
        Assert.True(Commands.Tap("btn_right"));
        Assert.True(Commands.Tap("btn_buy"));
        Assert.True(H.Exists("GuiConfirm(Clone)"));
        // Declining closes the popup without charging and without granting the car.
        Assert.True(Commands.Tap("btn_confirm_no"));
        Assert.False(H.Exists("GuiConfirm(Clone)"));
        Assert.Equal(60000, H.Coins);
        Assert.Equal(0, Market.Store.Instance.FindCarTicket(ePlayerCarType.CarMcLaren).Quantity);
        H.NoErrors();
    }

    [Fact]
    public void UpgradeButtonHiddenAtLevelThreeOrWhenUnaffordable()
    {
        H.Boot();
        Market.TicketCarUpgrade engine = Market.Store.Instance.FindUpgradeTicket(ePlayerCarType.Car4L, eUpgradeType.Engine);
        H.GiveCoins(40000);
        // Three engine levels cost 35000 (5000, 10000 and 20000, the same steps StoreTests shows
        // for brakes). That leaves 5000, so the single brake purchase below brings the balance to
        // exactly 0.
        for (int i = 0; i < 3; i++) Market.Store.Instance.buyCarUpgrade(engine);
        H.Load("3_CarSelection");
        Assert.False(H.Exists("UpgradeEngine"));
        Assert.Equal("", H.Text("LabelUpgradeEnginePrice"));
        Assert.Equal(5000.ToString("n0"), H.Text("LabelUpgradeBrakePrice"));
        Assert.True(Commands.Tap("btn_buyupgradeBrake"));
        Assert.True(Commands.Tap("btn_confirm_yes"));
        Assert.Equal(0, H.Coins);
        // The brake label moves on to the next level's 10000. At 0 coins the brake and handling
        // buttons are hidden, yet handling still shows its first price.
        Assert.Equal(10000.ToString("n0"), H.Text("LabelUpgradeBrakePrice"));
        Assert.False(H.Exists("UpgradeBrake"));
        Assert.False(H.Exists("UpgradeHandling"));
        Assert.Equal(5000.ToString("n0"), H.Text("LabelUpgradeHandlingPrice"));
        H.NoErrors();
    }

    [Fact]
    public void PlateViewHidesArrowsAndBackReturnsThenLeaves()
    {
        Garage();
        Assert.True(Commands.Tap("btn_Patente"));
        Assert.False(H.Exists("btn_right"));
        // The plate view moves the main camera onto Matricula and hides the arrows. The first back
        // only restores InitialPosCam and the arrows within the same scene, and a second back
        // leaves for 2_MainMenu.
        Assert.Equal(GameObject.Find("Matricula").transform.position, GameObject.Find("Main Camera").transform.position);
        Assert.True(Commands.Tap("btn_back"));
        Assert.Equal("3_CarSelection", Application.loadedLevelName);
        Assert.True(H.Exists("btn_right"));
        Assert.Equal(GameObject.Find("InitialPosCam").transform.position, GameObject.Find("Main Camera").transform.position);
        Assert.True(Commands.Tap("btn_back"));
        Assert.Equal("2_MainMenu", Application.loadedLevelName);
        H.NoErrors();
    }

    [Fact]
    public void RewardAdInGarageGivesCoinsAndRefreshesLabel()
    {
        Garage();
        // The garage's reward popup credits 1500 and refreshes the money label in place.
        Assert.True(Commands.Tap("btn_Rewards"));
        Assert.True(Commands.Tap("btn_accept"));
        Assert.Equal(1500, H.Coins);
        Assert.Equal(1500.ToString("n0"), H.Text("LabelMoney"));
        H.NoErrors();
    }

    [Fact]
    public void NeonButtonTurnsUnderglowOffAndOnAndSavesIt()
    {
        Garage();
        Assert.True(H.Exists("NeonL"));
        // Each tap flips the saved WithNeon flag between 0 and 1, swaps the button sprite, and
        // removes or restores the NeonL object.
        Assert.True(Commands.Tap("Btn_WithNeon"));
        Assert.Equal(0, PlayerPrefs.GetInt("WithNeon"));
        Assert.Equal("without neon", H.Sprite("Btn_WithNeon"));
        Assert.False(H.Exists("NeonL"));
        Assert.True(Commands.Tap("Btn_WithNeon"));
        Assert.Equal(1, PlayerPrefs.GetInt("WithNeon"));
        Assert.True(H.Exists("NeonL"));
        H.NoErrors();
    }

    [Fact]
    public void NeonSliderSavesUnderglowColour()
    {
        Garage();
        Assert.True(Commands.Drag("SelectorGreenNeon", 120));
        Assert.True(PlayerPrefs.GetFloat("PlayerNeonColorG") > 0.3f);
        // With a default of -1, this check fails if the red key was never written, so red must be
        // saved as 0 when only green is dragged.
        Assert.Equal(0f, PlayerPrefs.GetFloat("PlayerNeonColorR", -1));
        H.NoErrors();
    }

    [Fact]
    public void PaintAndNeonPanelsExcludeEachOther()
    {
        Garage();
        Animator paint = GameObject.Find("RGBBar").GetComponent<Animator>();
        Animator neon = GameObject.Find("RGBNeon").GetComponent<Animator>();
        Light spot = GameObject.Find("SpotLight0").GetComponent<Light>();
        // Showing the neon panel sends the paint panel to its hide state and turns SpotLight0 off.
        // Changing car hides the neon panel and turns the light back on.
        Assert.True(Commands.Tap("btn_color"));
        Assert.Equal("RGBPaintShow", Engine.AnimatorState(paint));
        Assert.True(Commands.Tap("btn_Neon"));
        Assert.Equal("RGBPaintHide", Engine.AnimatorState(paint));
        Assert.Equal("RGBNeonShow", Engine.AnimatorState(neon));
        Assert.False(spot.enabled);
        Assert.True(Commands.Tap("btn_right"));
        Assert.Equal("RGBNeonHide", Engine.AnimatorState(neon));
        Assert.True(spot.enabled);
        H.NoErrors();
    }

    [Fact]
    public void EachDragTurnsCarHalfADegreePerPixel()
    {
        Garage();
        Transform pedestal = GameObject.Find("Base").transform;
        // Drags add up: -100 pixels turns Base by about 50 degrees, a second -100 brings it to
        // about 100, and the car's yaw matches the pedestal to two decimals.
        Assert.True(Commands.Drag("area_rotation", -100));
        Assert.InRange(pedestal.eulerAngles.y, 49f, 51f);
        Assert.True(Commands.Drag("area_rotation", -100));
        Assert.InRange(pedestal.eulerAngles.y, 99f, 101f);
        Assert.Equal(pedestal.eulerAngles.y, GameObject.FindWithTag("PlayerCar").transform.eulerAngles.y, 2);
        H.NoErrors();
    }
}
