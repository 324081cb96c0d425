/*
 * Picks weighted random drops. Each Loot entry carries an integer weight, and LootTable turns the
 * weights into running totals on its first GetLoot call, then picks entries by rolling against
 * them. LootHolder pairs a table with minimum and maximum drop counts.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Items;
using System;
using AssemblyCSharp;

[Serializable]
public class Loot{

	public GameObject item;
	public Sprite thumbnail;
	public int probabillity = 1;
	public int quanity = 1;
	public int value = 1;
}

[Serializable]
public class LootTable{
	public bool debug = false;
	public List <Loot> possibleDrops;
	private int maxProbabillity = -1;
	public List<int> lootProbabbillities = new List<int>();
	public List<Loot> GetLoot(int numDrops, bool allowDuplicates = true){
		List<Loot> loot = new List<Loot> ();
		// Totals are cached after the first call, so entries added or reweighted later are not
		// seen while the total stays positive.
		if (maxProbabillity <= 0) {
			maxProbabillity = CalculateMaxProbabillity();
					}
		
		for (int i = 0; i < numDrops; i ++) {
			// Rolls 0..total-1 and takes the first entry whose running total exceeds it; weights 1
			// and 3 give totals 1 and 4, so roll 0 picks the first.
			int rdm = Mathf.FloorToInt( UnityEngine.Random.value * maxProbabillity);
			// Stays 0 when no total exceeds the roll, which Random.value returning exactly 1 can
			// cause, so the first entry is the fallback; an empty possibleDrops throws on the Add
			// below.
			int lootIndex = 0;
			if(debug)Debug.Log("rdm : " +rdm);
			for(int e = 0; e < lootProbabbillities.Count; e ++){

				if(rdm < lootProbabbillities[e]){
					if(debug)Debug.Log("adding "+possibleDrops[e].item.name);
					lootIndex = e;
					break; 
				}
			}
			loot.Add(possibleDrops[lootIndex]);
		}
		return loot;
	}
	private int CalculateMaxProbabillity(){
		if(debug)Debug.Log("probabillity table \n----------------");
		maxProbabillity = 0;
		for(int i = 0; i < possibleDrops.Count; i ++){
			
			maxProbabillity += possibleDrops[i].probabillity;
			lootProbabbillities.Add(maxProbabillity);
			if(debug)Debug.Log(possibleDrops[i].item.name + "   " + maxProbabillity);
		}
		if(debug)Debug.Log("---------\nmaxprobababillity: " + maxProbabillity);
		return maxProbabillity;
	}
}


public class LootHolder : ManlyBehaviour{

    public int minDrops = 1;
    public int maxDrops = 1;
    public LootTable lootTable;
}
