using UnityEngine;

public class CityParent : BrameroBehaviour<CityParent>
{
    //Сожержит все объекты не связанные с городом
    [HideInInspector]
    public Transform MainLocationObjects;

    //все объекты которые будем подгружать будуп загружены 
    public Sprite[] arSprites;

    /// <summary>
    /// ЭссенцияФХ - Обьект который перемещается в верх у жителей
    /// </summary>
    public GameObject Essence;
}
