/*
 * Lays out level marks evenly from the local origin to the "right" child. A shop item gets
 * maxLevel marks, each drawn from the pool by a checksum of its title, so one item always gets the
 * same arrangement. The chest gets keysForChest.Length - 2 marks in pool order. Marks up to the
 * current level are stamped as acquired, and unused pool objects are parked off-screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShowLevels : ShopItemPart {
    float leftmost;
    float rightmost;
    public GameObject[] allLevels;
    List<GameObject> allLevelsL;
    public bool isChest = false;
    void Awake()
    {
        leftmost = 0;
        rightmost = transform.Find("right").localPosition.x;
        if (isChest)
        {
            Master.caller.Listen("updateUpgradeChest", updateChest);
        }
    }

    void OnEnable()
    {
        if (isChest)
        {
            updateChest();
        }
    }

    public override void UpdateMe()
    {
        if (isChest)
        {
            updateChest();
        }
        allLevelsL =  new List<GameObject>(allLevels);

        // Mark i, counted from 0, sits at the centre of its slot; a span of 300 over 3 levels
        // gives centres at 50, 150 and 250.
        var levelMarkSpan = (rightmost - leftmost) / (this.item.maxLevel);
        var i = this.item.maxLevel;
        int sum = this.item.curTitle.Length;
        while (i-- > 0)
        {
            var posToPlace = leftmost + levelMarkSpan * (i + 0.5f);
            // sum mixes title character codes modulo 10. ind indexes the shrinking list, so each
            // pooled object is used once, and allLevels must hold at least maxLevel objects.
            sum += this.item.curTitle[Mathf.Min(i, this.item.curTitle.Length - 1)];
            sum %= 10;
            int ind = ((sum * i) % allLevelsL.Count);
            GameObject toPlace = allLevelsL[ind];
            allLevelsL.RemoveAt(ind);
            toPlace.transform.localPosition = new Vector3(posToPlace, 0, -1);
            // Shows number i + 1, acquired while i < level, so level 2 stamps marks 1 and 2.
            toPlace.GetComponent<ShowLevelsPart>().start(levelMarkSpan, i + 1, i < this.item.level);
        }
        i = allLevelsL.Count;
        while (i-- > 0)
        {
            // Parked by world position, so they leave the view whatever their parent is.
            allLevelsL[i].transform.position = new Vector3(-1000, -1000, -1000); ;
        }
        base.UpdateMe();
    }

    private void updateChest()
    {
        allLevelsL = new List<GameObject>(allLevels);

        var levelMarkSpan = (rightmost - leftmost) / ((ShopStats.keysForChest.Length - 2));
        var i = (ShopStats.keysForChest.Length - 2);
        while (i-- > 0)
        {
            var posToPlace = leftmost + levelMarkSpan * (i + 0.5f);
            int ind = 0;
            GameObject toPlace = allLevelsL[ind];
            allLevelsL.RemoveAt(ind);
            toPlace.transform.localPosition = new Vector3(posToPlace, 0, -1);
            // Acquired while i < chestLevel - 1, so chestLevel 3 stamps marks 1 and 2.
            toPlace.GetComponent<ShowLevelsPart>().start(levelMarkSpan, i + 1, i < SaveObject.Get<Progress>().chestLevel - 1);
        }
        i = allLevelsL.Count;
        while (i-- > 0)
        {
            allLevelsL[i].transform.position = new Vector3(-1000, -1000, -1000); ;
        }
    }
}
