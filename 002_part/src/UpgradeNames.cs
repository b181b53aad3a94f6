/*
 * Display names for the five upgrade slots, assigned to garage panels by index.
 */
using UnityEngine;

public class UpgradeNames {

    public const string UPGRADE1 = "Upgrade 1";
    public const string UPGRADE2 = "Upgrade 2";
    public const string UPGRADE3 = "Upgrade 3";
    public const string UPGRADE4 = "Upgrade 4";
    public const string UPGRADE5 = "Upgrade 5";
}
