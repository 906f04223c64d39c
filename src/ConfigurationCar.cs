using System;

/// <summary>
/// Car data kept in the car prefab. velocityInfo holds, for each engine upgrade level, the speed
/// level the garage bar draws, on the scale of CarController.Engine.getMaxLevel. rimsFront holds, for
/// each car type, the scale of each rim.
/// </summary>
[Serializable]
public class ConfigurationCar
{
    [Serializable]
    public class RimsCar
    {
        public ePlayerCarType carType;
        public float[] radius;
    }

    public float[] velocityInfo;
    public RimsCar[] rimsFront;

    public float getVelocityInfo(int pLevel)
    {
        return velocityInfo[pLevel];
    }

    public float getRimRadiusFront(ePlayerCarType pCarType, int pRim)
    {
        foreach (RimsCar rims in rimsFront)
        {
            if (rims.carType == pCarType)
            {
                return rims.radius[pRim];
            }
        }
        return 1.0f;
    }
}
