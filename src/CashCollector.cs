/*
 * Keeps the player's balance. Once a second it adds each Planet-tagged object's earnings to the
 * balance and shows the rounded total and the income per second. Every ten seconds it hands itself
 * to SaveSystem to store the balance. Start loads any saved balance before the timers begin, so
 * the first tick adds to it.
 */
using System;
using UnityEngine;
using TMPro;

public class CashCollector : MonoBehaviour
{

    [SerializeField]
    public double moneyInBank;

    [SerializeField]
    private TextMeshProUGUI MoneyCount;

    [SerializeField]
    private TextMeshProUGUI MoneyIncome;
    float tempTime;
    private float updateRate = 1.0f;

    void Start()
    {   
        loadMoney();
        // Both timers first fire after one second and then every second. Each tick searches the
        // Planet tag again, so planets spawned or merged since the last tick count from the next
        // one.
        InvokeRepeating("updateCash", updateRate, updateRate);
        InvokeRepeating("updateEarnings", updateRate, updateRate);
        InvokeRepeating("saveCash", 10, 10);
    }

    public void loadMoney()
    {   
        gameData Data = null;
        // An unreadable save file is logged and the balance keeps its default, so the timers still start.
        try {
            Data = SaveSystem.LoadMoney();
        } catch (System.Runtime.Serialization.SerializationException e) {
            Debug.Log(e.Message);
        }
        if (Data != null) {
            moneyInBank = Data.moneyInBank;
        }
    }

    private void updateCash()
    {
        var tagObjects = GameObject.FindGameObjectsWithTag("Planet");
        Planet tempPlanet;
        foreach (var tagObject  in tagObjects)
        {
            tempPlanet = tagObject.GetComponent<Planet>();
            moneyInBank = moneyInBank + tempPlanet.getEarnings();
        }
        MoneyCount.text = "$ " + Math.Round(moneyInBank,0);
    }

    private void updateEarnings()
    {
        var tagObjects = GameObject.FindGameObjectsWithTag("Planet");
        Planet tempPlanet;
        double tempMoney = 0;
        foreach (var tagObject  in tagObjects)
        {
            tempPlanet = tagObject.GetComponent<Planet>();
            tempMoney += tempPlanet.getEarnings();
        }
        MoneyIncome.text = Math.Round(tempMoney,0) + " p/sec";
    }

    private void saveCash()
    {
        SaveSystem.SaveMoney(this);
    }

    public bool spend(double amount)
    {
        // An equal amount succeeds: with 50 in the bank, spend(50) leaves 0 and returns true.
        if (moneyInBank >= amount)
        {
            moneyInBank = moneyInBank - amount;
            return true;
        }
        return false;
    }
}
