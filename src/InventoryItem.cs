/*
 * Holds one inventory entry (name, category, unlock flag, count and a list of gun ids) and
 * converts it to and from a colon-separated key:value string. Encode writes the keys in a fixed
 * order, and Decode reads any of them back by key.
 */
using System;
using System.Collections.Generic;

public class InventoryItem
{
    public string name;
    public string category;
    public bool unlocked;
    public int count;
    public List<int> gunID;

    public InventoryItem(string aName)
    {
        name = aName;
        category = "default";
        unlocked = false;
        count = 0;
        gunID = new List<int>();
    }

    public InventoryItem()
    {
        name = "default";
        category = "default";
        unlocked = false;
        count = 0;
        gunID = new List<int>();
    }

    public string Encode()
    {
        // Unlocked is written as 1 or 0, and gun ids follow as comma-separated values, so ids 3
        // and 7 give "...:gunIDs:3,7,". Values must not contain ':' or the key/value pairs shift.
        string theData = "name:" + name + ":category:" + category + ":unlocked:" + (unlocked ? "1" : "0") + ":count:" + count + ":gunIDs:";
        for (int i = 0; i < gunID.Count; i++)
        {
            theData += gunID[i] + ",";
        }
        theData.Remove(theData.Length - 1, 1);

        return theData;
    }

    public void Decode(string aData)
    {
        string[] tempArray = aData.Split(':');

        // Tokens are read in key/value pairs: an odd trailing token is ignored and unknown keys
        // are skipped.
        for (int i = 0; i + 1 < tempArray.Length; i += 2)
        {
            if (tempArray[i] == "name")
                name = tempArray[i + 1];
            else if (tempArray[i] == "category")
                category = tempArray[i + 1];
            else if (tempArray[i] == "unlocked")
                unlocked = tempArray[i + 1] == "1" ? true : false;
            else if (tempArray[i] == "count")
                count = int.Parse(tempArray[i + 1]);
            else if (tempArray[i] == "gunIDs")
            {
                string[] gunIDs = tempArray[i + 1].Split(',');
                for (int j = 0; j < gunIDs.Length; j++)
                {
                    // Empty pieces, such as the one after the trailing comma, are skipped, and ids
                    // are appended to whatever gunID already holds.
                    if (gunIDs[j] != string.Empty)
                        gunID.Add(int.Parse(gunIDs[j]));
                }
            }
        }
    }
}
