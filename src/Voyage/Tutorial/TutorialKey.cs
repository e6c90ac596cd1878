/*
 * Holds a fixed set of string keys for the tutorial, each value spelled exactly like its field
 * name, so callers can refer to a key through a field instead of repeating a raw string literal.
 */
using UnityEngine;

namespace Voyage.Tutorial
{
    /// <summary>
    /// Fields are static readonly rather than const, so other assemblies read the values at run
    /// time instead of copying them in at compile time.
    /// </summary>
    public static class TutorialKey
    {
        /// <summary>
        /// Editing a value changes what every use of the field compares or looks up, while renaming
        /// the field keeps the same text.
        /// </summary>
        public static readonly string SailToLisboa = "SailToLisboa";
        public static readonly string TapScreen = "TapScreen";
        public static readonly string ToLisboa = "ToLisboa";
        public static readonly string CollectCoin = "CollectCoin";
        public static readonly string Invest = "Invest";
        public static readonly string InvestItem = "InvestItem";
        public static readonly string Explore = "Explore";
        public static readonly string DoExplore = "DoExplore";
        public static readonly string Exploring = "Exploring";
        public static readonly string ExploreTreasure = "ExploreTreasure";
        public static readonly string Treasure = "Treasure";
        public static readonly string InvestAgain = "InvestAgain";
        public static readonly string InvestItemAgain = "InvestItemAgain";
        public static readonly string Sailing = "Sailing";
        public static readonly string ChooseRacing = "ChooseRacing";
        public static readonly string Racing = "Racing";
        public static readonly string FinishRacing = "FinishRacing";
        public static readonly string RacingSuccess = "RacingSuccess";
        public static readonly string RacingFailed = "RacingFailed";
        /// <summary>
        /// Values must stay distinct: two fields with the same string could not be told apart
        /// wherever keys are compared by value.
        /// </summary>
        public static readonly string ShipGroup = "ShipGroup";
        public static readonly string MakeShip = "MakeShip";
        public static readonly string FinishShip = "FinishShip";
        public static readonly string GroupSail = "GroupSail";
        public static readonly string ShowSailor = "ShowSailor";
        public static readonly string HireSailor = "HireSailor";
        public static readonly string AfterHire = "AfterHire";
        public static readonly string Pirate = "Pirate";
        public static readonly string Task = "Task";
        public static readonly string DoTask = "DoTask";
        public static readonly string DoubleIncome = "DoubleIncome";
        public static readonly string DoDoubleIncome = "DoDoubleIncome";
        public static readonly string CloseDoubleIncome = "CloseDoubleIncome";
        public static readonly string Storm = "Storm";
        public static readonly string Skill = "Skill";
        public static readonly string TreasureList = "TreasureList";
        public static readonly string Port = "Port";
        public static readonly string CloseAreaPort = "CloseAreaPort";
        public static readonly string FacebookForSailor = "FacebookForSailor";
        public static readonly string FacebookForDiamond = "FacebookForDiamond";
        /// <summary>
        /// A new key follows the same pattern: a public static readonly string whose value matches
        /// its field name.
        /// </summary>
        public static readonly string FacebookAward = "FacebookAward";
    }
}
