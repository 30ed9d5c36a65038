/*
 * Keeps the player's coins and unlocked cars in PlayerPrefs behind a single persistent instance.
 * Awake seeds defaults so that car 0 starts unlocked. Coin reads and writes storage on every
 * access, and AddCarId and GetCarKeys share the "Car0" to "Car2" keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 存储用户信息
/// </summary>
public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance;
    [SerializeField]
    private int initCoin;

    private int coin;
    public int Coin
    {
        get
        {
            // Reread on every get, so the field only mirrors the last value; initCoin applies
            // while the key is absent.
            coin = PlayerPrefs.GetInt("Coin", initCoin);
            return coin;
        }
        set
        {
            coin = value;
            PlayerPrefs.SetInt("Coin", coin);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Held only in memory, unlike coins and unlocks.
    /// </summary>
    public int CarId
    {
        get;
        set;
    }
    
    //标明已解锁车辆
    public void AddCarId(int id)
    {
        if (id < 0 || id >= 3) return;
        PlayerPrefs.SetInt("Car" + id,1);
        PlayerPrefs.Save();
    }

    //获取已解锁的车辆
    public List<int> GetCarKeys()
    {
        List<int> list = new List<int>();
        for(int i = 0;i < 3;i++)
        {
            list.Add(PlayerPrefs.GetInt("Car" + i, 0));
        }
        return list;
    }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
        DefaultSet();
    }
    //初始化
    private void DefaultSet()
    {
        if (!PlayerPrefs.HasKey("Coin")) PlayerPrefs.SetInt("Coin", initCoin);
        if (!PlayerPrefs.HasKey("Car0")) PlayerPrefs.SetInt("Car0", 1);
    }
}
