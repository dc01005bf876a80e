/*
 * Turns a skin index into its colour name: 0 pink, 1 green, 2 yellow, 3 blue.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class BikeSkin
{
    public static string PINK = "Pink";
    public static string GREEN = "Green";
    public static string YELLOW = "Yellow";
    public static string BLUE = "Blue";
    public static string IndexToString(int index)
    {
        switch (index)
        {
            case 0:
                {
                    return PINK;
                }
            case 1:
                {
                    return GREEN;
                }
            case 2:
                {
                    return YELLOW;
                }
            case 3:
                {
                    return BLUE;
                }
            // Any other index, negative or above 3, falls back to blue, the same as 3.
            default:
                {
                    return BLUE;
                }
        }
    }
}
