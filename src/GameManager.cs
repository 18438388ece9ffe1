/*
 * Runs a two-language clicker game where each frame applies automatic power to the current stage,
 * checks whether the stage is done, refreshes the texts, recomputes powers from the helpers and
 * resizes the progress bars. A normal stage counts crtValue up from 0 to crtGoal, while every
 * fifth stage is a boss whose crtValue counts down from GoalForLevel to 0. Each cleared stage pays
 * money, and after five normal stages or one boss crtLevel advances once a short pause ends.
 * Helper objects read money and the language flag here and spend money through Buy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each member is an index into statsValues and into both label lists, so the order must match the
/// labels built in Start.
/// </summary>
internal enum Stats { NbClicks, MoneyEarn, MoneySpend, UpgradesPurchased, BossBeaten, MadeupTies};

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private Text moneyText, clickPowerText, autoPowerText, levelProgressText, currentProgressText, currentLevelText;
    [SerializeField]
    private Image buttonCentral;
    [SerializeField]
    private GameObject prefabHelper;
    [SerializeField]
    private Transform helpersPanel;
    [SerializeField]
    private Image background;
    [SerializeField]
    private List<Sprite> bosseSprites, helperSprites, officeSprites;
    [SerializeField]
    private List<string> helperNameFr, helperNameEn;
    [SerializeField]
    private List<long> helperBasePowers, helperBasePrices;
    [SerializeField]
    private Sprite necktieSprite;
    [SerializeField]
    private Image progressBarImage;
    [SerializeField]
    private RectTransform progressBarRectTransform;
    [SerializeField]
    private Text StatsText;
    [SerializeField]
    private Animator explosion;
    [SerializeField]
    private AudioSource explosionAudio;
    [SerializeField]
    private RectTransform levelProgressBar;
    [SerializeField]
    private Button flagFR, flagEN;
    [SerializeField]
    private GameObject intro, textLove;
    private List<string> statsLabelsEn;
    private List<string> statsLabelsFr;
    private List<long> statsValues;
    /// <summary>
    /// clickPower and autoPower are rebuilt from the helpers every frame by UpdatePowers.
    /// </summary>
    private long clickPower = 1, money, autoPower;
    private bool isBoss = false;
    private int levelProgress, crtLevel = 1;
    /// <summary>
    /// On a normal stage crtValue climbs toward crtGoal; on a boss crtGoal is 0 and crtValue falls
    /// toward it.
    /// </summary>
    private long crtGoal = 1, crtValue;
    /// <summary>
    /// waitingAuto holds the fraction of automatic power not yet applied, carried to the next
    /// frame.
    /// </summary>
    private double waitingAuto = 0.0, textLoveRemaining = 0.0;
    List<Helper> helpers;
    List<GameObject> helpersGameObject;
    /// <summary>
    /// finished starts the pause between stages, finishedSince times it, and changeLevel marks that
    /// the pause should end by moving to the next level.
    /// </summary>
    bool finished = false;
    double finishedSince = 0.0;
    private bool changeLevel = false, currentFR = true;

    // Start is called before the first frame update
    void Start()
    {
        statsLabelsEn = new List<string>{ "Number of clicks", "Money earned", "Money spent", "Upgrades purchased", "Boss beaten", "Made-up ties" };
        statsLabelsFr = new List<string> { "Nombre de clics", "Argent gagné", "Argent dépensé", "Améliorations achetées", "Boss batus", "Cravates conféctionnées" };
        statsValues = new List<long>(new long[6]);

        flagFR.onClick.AddListener(SetFr);
        flagEN.onClick.AddListener(SetEn);

        // Random sort keys shuffle the boss and office sprite orders once per run.
        System.Random rnd = new System.Random();
        bosseSprites = bosseSprites.OrderBy(item => rnd.Next()).ToList();
        officeSprites = officeSprites.OrderBy(item => rnd.Next()).ToList();

        helpers = new List<Helper>();
        helpersGameObject = new List<GameObject>();

        // The first helper is the only click helper and is visible from the start, with its own
        // price and power growth factors.
        GameObject go = Instantiate(prefabHelper, helpersPanel);
        Helper helper = go.GetComponent<Helper>();
        helper.SetInfo(true, helperNameFr[0], helperNameEn[0], helperBasePrices[0], helperBasePowers[0], 1.4, 1.6, helperSprites[0], 0);
        helpers.Add(helper);
        helpersGameObject.Add(go);
        
        // helperSprites.Count sets how many helpers exist, so the name, price and power lists need
        // at least that many entries.
        for (int i = 1; i < helperSprites.Count; i++)
        {
            go = Instantiate(prefabHelper, helpersPanel);
            RectTransform rt = go.GetComponent<RectTransform>();
            // Each extra helper is placed i steps below the first one.
            rt.position = rt.position - new Vector3(0f, i * 175f / 108f, 0f);

            helper = go.GetComponent<Helper>();
            helper.SetInfo(false, helperNameFr[i], helperNameEn[i], helperBasePrices[i], helperBasePowers[i], 1.5, 1.4, helperSprites[i], i);
            helpers.Add(helper);
            helpersGameObject.Add(go);

            // Extra helpers stay hidden until Buy reveals them one by one, each after the helper
            // before it is bought.
            go.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        AutoOnCenterElem();
        CheckIfFinish();
        UpdateText();
        // Powers are recomputed after AutoOnCenterElem, so a purchase changes automatic progress
        // from the next frame on.
        UpdatePowers();
        SetProgressBar();
    }


    public void UpdatePowers()
    {
        // Click power is 1 plus every click helper's power, and auto power is the sum of the
        // others; a click helper at 3 gives clickPower 4.
        clickPower = 1;
        autoPower = 0;

        foreach(Helper h in helpers)
        {
            if(h.isClic())
            {
                clickPower += h.getPower();
            } else
            {
                autoPower += h.getPower();
            }
        }
    }

    public void ClickOnCenterElem()
    {
        // The click is counted even when the stage value is already at its goal.
        statsValues[(int)Stats.NbClicks]++;

        // A boss loses clickPower per click and a normal stage gains it, clamped so the value
        // never passes crtGoal.
        if (isBoss)
        {
            if (crtValue > crtGoal)
            {
                crtValue -= clickPower;

                if(crtValue < crtGoal)
                {
                    crtValue = crtGoal;
                }
            } 
        }
        else
        {
            if (crtValue < crtGoal)
            {
                crtValue += clickPower;

                if(crtValue > crtGoal)
                {
                    crtValue = crtGoal;
                }
            }
        }
    }

    private void AutoOnCenterElem()
    {
        double newValue = autoPower * Time.deltaTime + waitingAuto;
        // Convert.ToInt32 rounds to nearest, so waitingAuto can go negative: with 0.64 pending,
        // val is 1 and -0.36 carries over.
        int val = Convert.ToInt32(newValue);
        waitingAuto = newValue - val;

        if(isBoss)
        { 
            if (crtValue > crtGoal)
            {
                crtValue -= val;

                if (crtValue < crtGoal)
                {
                    crtValue = crtGoal;
                }
            }
        }
        else
        {
            if (crtValue < crtGoal)
            {
                crtValue += val;

                if (crtValue > crtGoal)
                {
                    crtValue = crtGoal;
                }
            }
        }
    }

    private void SetFr()
    {
        currentFR = true;
    }

    private void SetEn()
    {
        currentFR = false;
    }

    private void UpdateText()
    {
        // The flag of the language already shown is disabled.
        flagFR.interactable = !currentFR;
        flagEN.interactable = currentFR;

        moneyText.text = ShowValue.FormatValue(money) + "$";
        clickPowerText.text = ShowValue.FormatValue(clickPower);
        autoPowerText.text = ShowValue.FormatValue(autoPower);
        levelProgressText.text = levelProgress.ToString() + " / " + (isBoss ? "1" : "5");
        currentProgressText.text = ShowValue.FormatValue(crtValue) + (isBoss ? "" : " / " + ShowValue.FormatValue(crtGoal));

        // crtLevel 7 shows 2-2 and crtLevel 10 shows 2-Boss, since levels come in groups of five.
        currentLevelText.text = (currentFR ? "Niveau en cours" : "Current level") + ": " + ((crtLevel - 1) / 5 + 1).ToString() + "-" + (crtLevel % 5 == 0 ? "Boss" : (crtLevel % 5).ToString());

        string s = "";
        for (int i = 0; i < statsValues.Count; i++)
        {
            s += (currentFR ? statsLabelsFr[i] : statsLabelsEn[i]) + ": " + ShowValue.FormatValue(statsValues[i]) + ((i == (int)Stats.MoneyEarn || i == (int)Stats.MoneySpend) ? "$" : "") + "\n";
        }
        StatsText.text = s;

        // textLove stays shown while its timer runs and is hidden on every frame after it expires.
        if (textLoveRemaining > 0.0)
        {
            textLoveRemaining -= Time.deltaTime;
            return;
        }

        textLove.SetActive(false);

    }

    /// <summary>
    /// Uses the isBoss field, not the level, so callers set isBoss first. Level 10 as a boss gives
    /// round(1.4^9)=21 times round(1.4^1)=1 times 5, which is 105.
    /// </summary>
    private long GoalForLevel(int level)
    {
        return Convert.ToInt64(Math.Pow(1.4, level - 1)) * Convert.ToInt64(Math.Pow(1.4, (level - 1) / 5)) * (isBoss ? 5 : 1);
    }

    /// <summary>
    /// Both powers are rounded apart before multiplying; level 6 gives round(1.3^5)=4 times 2^1=2,
    /// which is 8, and a boss multiplies by 4.
    /// </summary>
    private long MoneyForLevel(int level)
    {
        return Convert.ToInt64(Math.Pow(1.3, level - 1)) * Convert.ToInt64(Math.Pow(2, (level - 1) / 5)) * (isBoss ? 4 : 1);
    }

    private void CheckIfFinish()
    {
        if(finished)
        {
            finishedSince += Time.deltaTime;

            // The pause lasts 0.25 s after a normal stage and 1.5 s after a boss.
            if((finishedSince > 0.25 && !isBoss) || (finishedSince > 1.5 && isBoss))
            {
                // Without changeLevel the same level restarts with a fresh goal, and levelProgress
                // keeps counting.
                if(changeLevel)
                {
                    levelProgress = 0;
                    crtLevel++;
                }

                // isBoss must be set before the goal calls below, because GoalForLevel reads it.
                isBoss = (crtLevel % 5 == 0);                 
                crtGoal = (isBoss ? 0 : GoalForLevel(crtLevel));
                crtValue = (isBoss ? GoalForLevel(crtLevel) : 0);

                // One office sprite per group of five stages, starting over when officeSprites runs
                // out.
                background.sprite = officeSprites[(crtLevel - 1) / 5 % officeSprites.Count];

                // Boss stages are multiples of 5, so crtLevel/5 - 1 picks boss 0, 1, 2 and so on,
                // starting over when bosseSprites runs out.
                buttonCentral.sprite = (isBoss ? bosseSprites[(crtLevel/5 - 1) % bosseSprites.Count] : necktieSprite);

                finishedSince = 0.0;
                finished = false;
                changeLevel = false;
            }
        }
        else
        {
            // Clearing a stage pays and counts once; finished then blocks this branch until the
            // pause ends and the stage is reset.
            if (isBoss)
            {
                if (crtValue <= crtGoal)
                {
                    levelProgress++;
                    money += MoneyForLevel(crtLevel);
                    statsValues[(int)Stats.BossBeaten]++;
                    statsValues[(int)Stats.MoneyEarn] += MoneyForLevel(crtLevel);
                    finished = true;

                    explosion.SetTrigger("explosion");
                    explosionAudio.Play();
                }
            }
            else
            {
                if (crtValue >= crtGoal)
                {
                    levelProgress++;
                    money += MoneyForLevel(crtLevel);
                    statsValues[(int)Stats.MadeupTies]++;
                    statsValues[(int)Stats.MoneyEarn] += MoneyForLevel(crtLevel);
                    finished = true;
                }
            }

            // The target is 1 for a boss and 5 otherwise, matching the counter text and the level
            // bar.
            if(levelProgress >= (isBoss ? 1 : 5))
            {
                changeLevel = true;
            }
        }
    }

    public long getMoney()
    {
        return money;
    }

    public bool getLangFr()
    {
        return currentFR;
    }

    public bool Buy(long amount, int index)
    {
        // Nothing changes when the money is too low, and the caller sees false.
        if (money < amount)
            return false;

        statsValues[(int)Stats.UpgradesPurchased]++;
        money -= amount;
        statsValues[(int)Stats.MoneySpend] += amount;

        // Buying helper index reveals helper index + 1, and the last helper has none to reveal.
        if (index + 1 < helpersGameObject.Count)
        {
            helpersGameObject[index + 1].SetActive(true);
        }

        // Every purchase of helper 2 shows textLove for 2 seconds.
        if(index == 2)
        {
            textLove.SetActive(true);
            textLoveRemaining = 2.0;
        }

        return true;
    }

    public void SetProgressBar()
    {
        progressBarImage.color = (isBoss ? new Color(1, 0.362f, 0.3066038f, 0.7843137f) : new Color(0, 1, 0.007030964f, 0.7843137f));
        
        progressBarRectTransform.offsetMin = new Vector2(0f, 0);
        // The bar's right edge runs from -720 when empty to 0 when full, so crtValue 3 of goal 6
        // gives -360; a boss bar starts full and shrinks.
        progressBarRectTransform.offsetMax = new Vector2(-720 + 720 * (1.0f * crtValue / GoalForLevel(crtLevel)), 0);

        levelProgressBar.offsetMin = new Vector2(0f, 0);
        // The level bar fills by fifths on normal stages and fills at once on a boss.
        levelProgressBar.offsetMax = new Vector2(-720 + 720 * (1.0f * levelProgress / (isBoss ? 1 : 5)), 0);
    }

    public void HideIntro()
    {
        intro.SetActive(false);
    }
}
