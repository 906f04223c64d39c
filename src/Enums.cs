/// <summary>
/// Stored as ints in PlayerPrefs, so the order of the values must not change. Turn modes come first
/// (the stored default is 0) and acceleration modes after (the stored default is 3).
/// </summary>
public enum eInputMode
{
    turnAccelerometer = 0,
    turnTouchButton = 1,
    turnTouchArea = 2,
    accelerateTouchArea = 3,
    accelerateTouchButton = 4,
    accelerateAutomatic = 5
};

/// <summary>
/// MaxCars is no car: it closes the list.
/// </summary>
public enum ePlayerCarType
{
    Car4L = 0,
    CarMcLaren = 1,
    MaxCars = 2
};

public enum eGameState
{
    begin = 0,
    play = 1,
    pause = 2,
    end = 3
};

public enum eRoadType
{
    RoadField = 0,
    RoadFieldEnd = 1,
    RoadConstruction = 2,
    RoadBridge = 3,
    RoadBridgeEnd = 4,
    RoadCity = 5,
    RoadPort = 6
};

/// <summary>
/// MaxCamaras is no preset: it closes the list.
/// </summary>
public enum eCamara
{
    Camara1 = 0,
    Camara2 = 1,
    MaxCamaras = 2
};

public enum eUpgradeType
{
    Engine = 0,
    Brake = 1,
    Handling = 2
};
