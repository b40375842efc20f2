/*
 * Seymour wanders using only the base pet behaviour. When destroyed, and exactly one Seymour is
 * found under _Pets, it tells every dead fish and every coin and special money object to stop the
 * Seymour effect. speedChange is only read and written through the parameter methods.
 */
using UnityEngine;

public class Seymour : Pet_Fish
{
    public float speedChange;

    private void OnDestroy()
    {
        // With two or more Seymours found, nothing is stopped.
        if (GamePlayController.Instance._Pets.GetComponentsInChildren<Seymour>().Length == 1)
        {
            foreach (Fish fish in GamePlayController.Instance._DeadFishes.GetComponentsInChildren<Fish>())
            {
                fish.StopSeymourPower();
            }
            foreach (Money money in GamePlayController.Instance._Coins.GetComponentsInChildren<Money>())
            {
                money.StopSeymourPower();
            }
            foreach (Money money in GamePlayController.Instance._SpecialMoney.GetComponentsInChildren<Money>())
            {
                money.StopSeymourPower();
            }
        }
    }

    public override float[] GetParameter()
    {
        float[] tempArray = new float[2];
        tempArray[0] = speed;
        tempArray[1] = speedChange;
        return tempArray;
    }
    public override void SetParameter(float[] newValue)
    {
        if (!float.IsNegativeInfinity(newValue[0])) speed = newValue[0];
        if (!float.IsNegativeInfinity(newValue[1])) speedChange = newValue[1];

    }
}
