/*
 * Serializable snapshot of the CashCollector balance, stored in money.bin.
 */
using UnityEngine;

[System.Serializable]
public class gameData
{
    public double moneyInBank;

    public gameData (CashCollector cashCollector)
    {
        moneyInBank = cashCollector.moneyInBank;
    }
}
