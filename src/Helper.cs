/*
 * Drives one upgrade entry in the helper list. GameManager calls SetInfo right after creating it,
 * and Start then uses those values to work out the first price and gain. Each press of the button
 * asks GameManager.Buy to take the price. On success the level rises, power grows by the
 * precomputed gain, and the next gain and price are worked out again. Every frame GameManager
 * reads getPower and isClic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Helper : MonoBehaviour
{
    [SerializeField]
    private Button nextLevelBt;
    private Text nextLevelBtText;
    [SerializeField]
    private Text infoText;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text nameText;
    private int lvl = 0;
    private bool clic = false;
    private long power = 0;
    private long basePrice;
    private long basePower;
    private double priceFactor;
    private double powerFactor;

    private long priceToNextLevel;
    private long gainInNextLevel;
    private string nameFr = "", nameEn = "";

    private int index;

    private GameManager gm;

    /// <summary>
    /// Price grows geometrically with level: base 10 at factor 1.4 and level 2 gives 19.6, rounded
    /// to 20.
    /// </summary>
    private long GetNextPrice(int lvl)
    {
        return Convert.ToInt64(basePrice * Math.Pow(priceFactor, lvl));
    }

    /// <summary>
    /// This is the power added by the next purchase, not the running total.
    /// </summary>
    private long GetNextPower(int lvl)
    {
        return Convert.ToInt64(basePower * Math.Pow(powerFactor, lvl));
    }

    public void SetInfo(bool clic, string nameFr, string nameEn, long basePrice, long basePower, double priceFactor, double powerFactor, Sprite sprite, int index)
    {
        this.clic = clic;
        this.basePrice = basePrice;
        this.basePower = basePower;
        this.priceFactor = priceFactor;
        this.powerFactor = powerFactor;
        this.index = index;
        this.nameEn = nameEn;
        this.nameFr = nameFr;
        icon.sprite = sprite;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named exactly "GameManager".
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        nextLevelBtText = nextLevelBt.GetComponentInChildren<Text>();
        nextLevelBt.onClick.AddListener(IncLevel);
        gainInNextLevel = GetNextPower(lvl);
        priceToNextLevel = GetNextPrice(lvl);
    }

    void IncLevel()
    {
        // Buy takes the money and reveals the next helper, so only the local level, power, gain
        // and price are updated here.
        if (gm.Buy(priceToNextLevel, index))
        {
            lvl++;
            power += gainInNextLevel;
            gainInNextLevel = GetNextPower(lvl);
            priceToNextLevel = GetNextPrice(lvl);
        }
    }

    void Update()
    {
        bool isFr = gm.getLangFr();
        // The button is enabled only while the money covers the next price.
        nextLevelBt.interactable = (gm.getMoney() >= priceToNextLevel);
        nextLevelBtText.text = (isFr ? "Prochain niveau" : "Next level") + "\n" + ShowValue.FormatValue(priceToNextLevel) + " $";
        infoText.text = "Lvl " + lvl.ToString() + "\n" + (isFr ? (clic ? "Puissance clic: " : "Puissance/s:") : (clic ? "Click power: " : "Power/s:")) + ShowValue.FormatValue(power) + "\n" + (isFr ? "Prochain niveau: " : "Next level: ") + ShowValue.FormatValue(gainInNextLevel);
        nameText.text = (isFr ? nameFr : nameEn);
    }

    public long getPower()
    {
        return power;
    }

    public bool isClic()
    {
        return this.clic;
    }
}
