/*
 * Holds point values for tiles, location elements, doors and debris, plus combination group tables
 * and their coefficients, as a shared singleton.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Score : BrameroBehaviour<Score>
{
    public int Tile = 10;
    public int AnyElementLocation = 500;
    public int Door = 600;
    public int Debry = 600;
    public int[] CombinationGroup = new int[0];
    public int[] CoefCombinationGroup = new int[0];
}
