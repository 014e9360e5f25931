/*
 * Fills a score-summary window's TextMesh rows (a count, an "x coef =" multiplier and a score) for
 * flies, fishes, bonuses and collections, plus a total. The rows are filled from one of two
 * sources. MakeGui copies preformatted strings from a GuiTotalWindowInfo. AfterStart, when
 * useNotFromGuiController is set, reads the Inventory directly: it always fills the bonus and
 * collection rows, and fills the fly and fish rows according to myTypeOfWindow. AfterStart writes
 * the total from the inventory whether or not the flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigTotalScore : TotalScore {
    
    public GameObject flyCoef;
	public GameObject flyScore;

	public GameObject fishCount;
	public GameObject fishCoef;
	public GameObject fishScore;

    public GameObject bonusCount;
    public GameObject bonusCoef;
    public GameObject bonusScore;

    public GameObject collectionsCount;
    public GameObject collectionsCoef;
    public GameObject collectionsScore;

	public GameObject total;
    
    /// <summary>
    /// Parallel per-fly-type rows used only by DefferentBees. The length of flyesCount drives its
    /// loop, so flyesCoef, flyesTotal, inventory.flyCounts and inventory.flyScoreCoef need at least
    /// as many entries.
    /// </summary>
    public List<GameObject> flyesCount;
    public List<GameObject> flyesCoef;
    public List<GameObject> flyesTotal;
	/// <summary>
	/// Chooses which fly and fish rows AfterStart fills. The bonus and collection rows are filled
	/// for every value.
	/// </summary>
	public enum typeOfWindow{
		beesAndFishes,justBees,defferentTypesofbees
	}
    /// <summary>
    /// When false, AfterStart fills only the total, and the other rows keep whatever MakeGui or the
    /// scene set.
    /// </summary>
    public bool useNotFromGuiController;
    public Inventory inventory;
	public typeOfWindow myTypeOfWindow;
    /// <summary>
    /// Copies the strings as given, except that each coefficient is wrapped as "x N =". For
    /// example, fishCountCoef "2" shows "x 2 =". The fly coefficient row is cleared instead.
    /// </summary>
    public void MakeGui(GuiStructures.GuiTotalWindowInfo information){
		flyCount.GetComponent<TextMesh>().text = information.deadCount;
		flyCoef.GetComponent<TextMesh>().text = string.Empty;
		flyScore.GetComponent<TextMesh>().text = information.scoreDead;

		fishCount.GetComponent<TextMesh>().text = information.fishCount;
		fishCoef.GetComponent<TextMesh>().text = "x " + information.fishCountCoef + " =";
		fishScore.GetComponent<TextMesh>().text = information.scoreFish;
        
        bonusCount.GetComponent<TextMesh>().text = information.bonusCount;
        bonusCoef.GetComponent<TextMesh>().text = "x " + information.bonusCountCoef + " =";
        bonusScore.GetComponent<TextMesh>().text = information.scoreBonus;

        collectionsCount.GetComponent<TextMesh>().text = information.collectionCount;
        collectionsCoef.GetComponent<TextMesh>().text = "x "+information.collectionCountCoef + " =";
        collectionsScore.GetComponent<TextMesh>().text = information.scoreCollection;

		total.GetComponent<TextMesh>().text = information.totalScore;
	}

    protected override void AfterStart() {

        if (useNotFromGuiController) {
            BonusesAndCollections();
            switch (myTypeOfWindow) {
                case typeOfWindow.beesAndFishes:
                    {
                        Bees();
                        Fishes();
                        break;
                    }
                case typeOfWindow.justBees:
                    {
                        Bees();
                        break;
                    }
                case typeOfWindow.defferentTypesofbees:
                    {
                        DefferentBees();
                        break;
                    }
            }
        }
        // Runs regardless of useNotFromGuiController, so the total shown after start always comes
        // from inventory.getTotalScores().
        total.GetComponent<TextMesh>().text = inventory.getTotalScores().ToString();
    }

    public void BonusesAndCollections() {
        bonusCount.GetComponent<TextMesh>().text = inventory.bonusesCollectCountStr;
        bonusCoef.GetComponent<TextMesh>().text = "x " + inventory.bonusScoreCoef.ToString() + " =";
        bonusScore.GetComponent<TextMesh>().text = inventory.bonusesScoreStr;

        collectionsCount.GetComponent<TextMesh>().text = inventory.rewardCollectCountStr;
        collectionsCoef.GetComponent<TextMesh>().text = "x " + inventory.rewardScoreCoef.ToString() + " =";
        collectionsScore.GetComponent<TextMesh>().text = inventory.rewardScoreStr;
    }
    /// <summary>
    /// Uses only the first coefficient, flyScoreCoef[0], so every fly counts at one rate here.
    /// </summary>
    public void Bees() {
        flyCount.GetComponent<TextMesh>().text = inventory.flyEatedStr;
        flyCoef.GetComponent<TextMesh>().text = "x " + inventory.flyScoreCoef[0].ToString() + " =";
        flyScore.GetComponent<TextMesh>().text = inventory.flyScoreStr;
    }
    public void DefferentBees() {
        // Index 0 is skipped, so the first row of each list is never written here. Each score is
        // computed as coef times count rather than read from a prepared string.
        for (int a = 0; a < flyesCount.Count; a++) {
            if (a != 0) {
                // The count slot shows the count and the coef slot the coefficient, as in Bees();
                // e.g. count 4 and coef 3 show "4", "x 3 =", "12".
                flyesCount[a].GetComponent<TextMesh>().text = inventory.flyCounts[a].ToString();
                flyesCoef[a].GetComponent<TextMesh>().text = "x " + inventory.flyScoreCoef[a].ToString() + " =";
                flyesTotal[a].GetComponent<TextMesh>().text = (inventory.flyScoreCoef[a] * inventory.flyCounts[a]).ToString();
            }
        }
    }
    /// <summary>
    /// The count comes from the number fishEated, while the score is taken from the prepared string
    /// fishScoreStr.
    /// </summary>
    public void Fishes() {
        fishCount.GetComponent<TextMesh>().text = inventory.fishEated.ToString();
        fishCoef.GetComponent<TextMesh>().text = "x " + inventory.fishScoreCoef.ToString() + " =";
        fishScore.GetComponent<TextMesh>().text = inventory.fishScoreStr;
    }
}
