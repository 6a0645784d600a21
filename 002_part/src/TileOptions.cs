/*
 * Holds inspector-editable settings exposed through BrameroBehaviour<TileOptions>: tile colour and
 * special-tile flags, grid size, movement speeds, effect and destruction delays, timing values and
 * coin-drop values. The class has no logic of its own.
 */
using UnityEngine;

public class TileOptions : BrameroBehaviour<TileOptions>
{
    public bool Blue;
    public bool Orange;
    public bool Red;
    public bool Violet;
    public bool Yellow;
    public bool Green;
    public  bool Blocker;
    public  bool Underlay;
    public  bool Key;
    public  bool DestroyNeiborBlockers;
    public  bool ModeBonusInNextM3;
    public float Speed = 0.05f;
    public float SpeedDown = 0.2f;
    public int Height = 5;
    /// <summary>
    /// The name is spelled Widgth, and code that reads it must use that spelling.
    /// </summary>
    public int Widgth = 6;
    /// <summary>
    /// Starts at -1, which lies outside any non-negative index.
    /// </summary>
    public int NumberMatch3Location = -1;
    public float CoefScaleCheck = 1.1f;
    public float ScaleCheckX = 0.6f;
    public float ScaleCheckY = 1f;
    public int ProcUnderlay = 10;
    public float DestroUnderlayDelay = 0.3f;
    public float DestroyTileDelay = 0.003f;
    public float FXHorAndVertDelay = 0.8f;
    public float FXColorBombDelay = 0.8f;
    public float FXUniversalDelay = 0.8f;
    public float FXBombDelay = 0.8f;
    public float HelpTime = 3;
    public float PinPongCoef = 0.3f;
    public float PinPongSteep = 0.05f;
    public float SpeedHeroBullit = 10;
    public float RealTimeStepPoint = 1;
    public float TimeCombination = 2;
    public float SpeedCoins = 2;
    /// <summary>
    /// Stored as an integer, unlike the float speeds and delays around it.
    /// </summary>
    public int ChanceDropCoins = 100;
    public float SpeedIco = 5f;
    public float SpeedIcoBack = 1f;
}
