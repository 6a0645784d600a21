using UnityEngine;

/// <summary>
/// Fixed map spots used for scripted hero moves, dialogs and quests. Values are stored as x and
/// depth and are turned into 3D by addYPosition.
/// </summary>
public class HoldPositions : BrameroBehaviour<HoldPositions> {

    public Vector3[] DialogWindowPosition;
    public Vector3[] DialogArrowOffset;

    //позиция героя при входе в игру((НА 1 СЦЕНЕ INTRO))
    //новый интро ролик
    public Vector2 StartGame = new Vector3(30, 16);

    //позиция героя в сцене интро ролика с заметкой и панелью дилога
    public Vector2 FirstDialogHeroPosition = new Vector3(36, 19.5F);
    //позиция героя после чтения записки, кради!
    public Vector2 DoorDialogPosition = new Vector3(39, 17.5f);

    //после чтения записки
    public Vector2 DialogHeroPositionAfterDoor = new Vector3(39, 17.5f);

    //после включения факела показывает стрелочки 
    public Vector2 SearchFakel = new Vector3(25, 16.5f);
    //позиция героя в пещере, где проходит диалог с кирам
    public Vector2 CavePosition = new Vector3(39, 17.5f);

    //куда направляется кирам после диалога
    public Vector2 InWall = new Vector3(46.5F, 30F);


    public Vector2 Q17Walk = new Vector3(45.5F, 34F);
    //позиция героя где появляется таблица указатель на 17ый квест
    public Vector2 Q17Walk2 = new Vector3(48.5F, 41.5F);
    public Vector2 Q17Walk3 = new Vector3(52.5F, 41.5F);
    //позиция кузнеца 
    public Vector2 Blacksmith = new Vector3(54F, 59F);


    //позиция героя при диалога с TomCat1 на 17 квесте
    public Vector2 TomCat1 = new Vector3(60F, 57F);
    //позиция TomCat2 на 17 квесте
    public Vector2 TomCat2 = new Vector3(71F, 53F);
    //позиция TomCat3 на 17 квесте
    public Vector2 TomCat3 = new Vector3(65F, 48F);
    public Vector2 BoardLocation = new Vector3(54F, 59F);

    //позиция хлопьев пола для кота TomCat3 на 17 квесте
    public Vector2 CerealFloor = new Vector3(64F, 46F);

    //позиция 6 поля
    public Vector2 Field6 = new Vector3(63.5f, 36);
    //позиция 7 поля
    public Vector2 Field7 = new Vector3(62.5f, 39F);

    public Vector2 GateOpen = new Vector3(40F, 24F);

    //позиция кузнеца после диалога
    public Vector2 BlackSmithDownPosition = new Vector3(46.5F, 39F);

    /*
     * STONE COAL
    */
    //позиция цветника 46,53,43,49 - (51 ЦВЕТОК ЕСТЬ ЗДЕСЬ)
    public Vector2 FlowerBed = new Vector3(53.5f, 34.5f);
    //палаток первой медпомощи 52,51,56,53 - (57 ЕСТЬ ЗДЕСЬ)
    public Vector2 FirstAidTent = new Vector3(53.5f, 34.5f);
    //ШАХТ У ГНОМОВ 48,53,44,49 - (50 еСТЬ ЗДЕСЬ)
    public Vector2 Mine = new Vector3(53.5f, 34.5f);

    /*
     * WATER SYSTEM
    */
    //позиция 13 квестового места
    public Vector2 Quest_flowerbed5 = new Vector3(73.5f, 42.5f);

    //позиция 12 квестового места
    public Vector2 Quest_flowerbed12Water = new Vector3(77.5f, 34.5f);

    //позиция 12 квестового места
    public Vector2 Quest_flowerbed12 = new Vector3(77.5f, 38.5f);

    //позиция кормушки
    public Vector2 WaterFeed = new Vector3(72, 51);

    public Vector2 BeeQuest = new Vector3(53, 61);

    /// <summary>
    /// Turns a map spot into a world position: x stays, y becomes the height 0.1, and the second
    /// value goes into z. Example: (30,16) becomes (30,0.1,16).
    /// </summary>
    public static Vector3 addYPosition(Vector2 pos)
    {
        return new Vector3(pos.x, 0.1f, pos.y);
    }
}
