/*
 * Runs an in-scene level editor: it builds a scrollable palette of placeable prefabs, lets the
 * user place, select, transform, delete and restore objects under
 * LocationManager.Instance.Location with mouse and keyboard, and saves or loads locations as
 * binary .dat files. Init must be called first, because it starts the Ini coroutine that fills the
 * palette from EditorGame.Instance and creates the layer 9 back collider that every placement
 * raycast needs. Update handles all input each frame, and OnGUI draws the IMGUI panel while the
 * menu is open. The selected object is marked by an instance of instSelected parented under it, so
 * Selected.parent is always the object being edited. Deleted objects are parked in a bounded undo
 * list instead of being destroyed at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour: Awake stores the latest instance in Instance, and the editor's state
/// lives in the fields below, shared by Update, OnGUI and the menu callbacks.
/// </summary>
public class LocationEditor : MonoBehaviour
{
    /// <summary>
    /// Pixel step between palette buttons, used both across columns and down rows. Ini sizes
    /// Content to maxCount * Otstup high and 4 * Otstup + 30 wide; with the default 70 and a
    /// longest column of 10 items that is 700 by 310.
    /// </summary>
    public float Otstup = 70;
    /// <summary>
    /// World units per second for WASD panning, scaled by Time.deltaTime; at 20 and 60 frames per
    /// second that is about 0.33 units per frame.
    /// </summary>
    public float CameraSpeed = 20;
    /// <summary>
    /// Arrow-key move step used only for objects on layer 12; objects on any other layer move by 1,
    /// and LeftShift multiplies either step by 5 (0.2 becomes 1, 1 becomes 5).
    /// </summary>
    public float StepRunSelected = 0.2f;
    /// <summary>
    /// Fractional scale change per F12/F11 press: 0.05 multiplies scale by 1.05 or 0.95, and with
    /// LeftShift by 1.25 or 0.75. Repeated presses compound, so two F12 presses give 1.1025, not
    /// 1.1.
    /// </summary>
    public float StepScaleSelected = 0.05f;

    /// <summary>
    /// Huge invisible box collider on layer 9 created in Init and removed in OnDestroy. Update only
    /// treats a left press as a placement when the mouse ray hits layer 9, so without it nothing
    /// can be placed.
    /// </summary>
    GameObject backCollider;
    /// <summary>
    /// True: F10/F9 rotate and F8/F7 flip only the selected object. False: the same keys randomize
    /// rotation or mirror scale for every object sharing its name. The OnGUI Mode button toggles
    /// it.
    /// </summary>
    private bool ModeOne = true;
    #region Lists
    /// <summary>
    /// Objects created by the latest CapsLock rectangle fill; CapsLock plus right mouse destroys
    /// them all at once, and a new rectangle start forgets them.
    /// </summary>
    List<GameObject> lstLastRectObjects = new List<GameObject>();
    /// <summary>
    /// Names that allow rectangle fill. Init puts one entry in it, and Update only checks that this
    /// list holds that entry before starting a rectangle.
    /// </summary>
    List<String> lstCorrectRectObjects = new List<String>();
    #endregion

    #region gui
    /// <summary>
    /// Template palette button from EditorGame; Ini deactivates it and CreateButtons clones it once
    /// per palette entry.
    /// </summary>
    GameObject uiButton;
    /// <summary>
    /// Child "Spr" of the template, cloned once for each SpriteRenderer found on a palette prefab.
    /// </summary>
    GameObject sprButton;
    /// <summary>
    /// Scroll content that parents every palette button and whose size Ini sets.
    /// </summary>
    RectTransform Content;
    #endregion

    #region Logic

    /// <summary>
    /// Shared result for every raycast in Update. Because &amp;&amp; short-circuits, the Shift and
    /// Alt object raycasts are skipped when those keys are up, so placement code still reads the
    /// layer 9 hit point.
    /// </summary>
    private RaycastHit hit;
    #endregion

    #region TrashOperation
    /// <summary>
    /// Parent for deleted objects, which are kept inactive there so LeftControl+Delete can restore
    /// them.
    /// </summary>
    public Transform Garbage;
    /// <summary>
    /// Undo stack of deleted objects, newest last. DeleteCheck destroys the oldest once 20 are
    /// held, so at most 20 deletions can be undone.
    /// </summary>
    List<GameObject> lstGarbage = new List<GameObject>();
    /// <summary>
    /// Seconds the right button must stay down after its press before held-delete mode starts.
    /// </summary>
    public float TimeChangeDestroyOptions = 0.5f;

    #endregion

    #region gui

    private string NumLevelMatch3 = string.Empty;//ХРАНИТ НОМЕР КАРТЫ НА КОТОРУЮ ВЕДЕТ МАТЧ3ДВЕРЬ
    /// <summary>
    /// Each OnGUI pass compares the text field with its last value, so the component is written
    /// only after the text actually changes, not on every repaint.
    /// </summary>
    private string lastLevelMatch3 = string.Empty;//ХРАНИТ ОСТАВРИЙ РЕДАКТИРОВАННЫЙ

    private string NumLevelLoc = string.Empty;//ХРАНИТ НОМЕР КАРТЫ НА КОТОРУЮ ВЕДЕТ ЛЕСТНИЦА
    /// <summary>
    /// Same change detection for the stairs or secret entrance target, which is stored as text
    /// without conversion.
    /// </summary>
    private string lastLevelLoc = string.Empty;//ХРАНИТ ОСТАВРИЙ РЕДАКТИРОВАННЫЙ

    private string NumPointForFinish = string.Empty;//ХРАНИТ КОЛЛИЧЕСТВО ОЧКОВ ДЛЯ ФИНИША
    /// <summary>
    /// Same change detection for the Debry1 finish points field.
    /// </summary>
    private string lastCountPointForFinish = string.Empty;//ХРАНИТ ОСТАВРИЙ РЕДАКТИРОВАННЫЙ
    #endregion
    /// <summary>
    /// Set in Awake; if several editors exist, the last one to wake wins.
    /// </summary>
    public static LocationEditor Instance { get; private set; }
    /// <summary>
    /// World point where a CapsLock rectangle started; null means no rectangle is in progress.
    /// Releasing the left mouse button resets it.
    /// </summary>
    private Vector3? pressPosition;
    /// <summary>
    /// Prefab for the selection marker that the Selected getter instantiates when none exists.
    /// </summary>
    public GameObject instSelected;
    /// <summary>
    /// Marker instance whose parent is the object being edited. Update tests this field directly,
    /// so selection controls stay off until something has been selected, while the Selected
    /// property creates a marker on demand.
    /// </summary>
    public Transform selected;

    /// <summary>
    /// Label showing the selected object's name, or "None".
    /// </summary>
    public Text tmSelectedobject;
    /// <summary>
    /// True while the right button has been held past TimeChangeDestroyOptions; each frame in that
    /// mode deletes whatever is under the cursor.
    /// </summary>
    private bool DestroyAll;
    /// <summary>
    /// Time.time of the latest right button press, used to measure the hold.
    /// </summary>
    private float TimePressDestroy;

    /// <summary>
    /// Static, so every editor instance shares it. Update and OnGUI skip editing until a Space
    /// release sets it.
    /// </summary>
    private static bool enableRedactor;
    public static bool EnableRedactor
    {
        get { return enableRedactor; }
        set { enableRedactor = value; }
    }
    /// <summary>
    /// Sets the singleton and restores the load-list scroll position saved under "slVal" when the
    /// left button is released in the load view.
    /// </summary>
    void Awake()
    {
        Instance = this;
        vSliderValue = PlayerPrefs.GetInt("slVal");
    }
    /// <summary>
    /// Waits three ends of frame before reading EditorGame.Instance, which must be set by then, and
    /// then builds the four palette columns.
    /// </summary>
    private IEnumerator Ini()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        uiButton = EditorGame.Instance.uiButton;
        sprButton = uiButton.transform.FindChild("Spr").gameObject;
        Content = EditorGame.Instance.Content.GetComponent<RectTransform>();
        // The template stays inactive; CreateButtons activates each clone.
        uiButton.SetActive(false);   // делаем кнопку неактивной
        //Считаем колличество активных обьектов
        int maxCount = LocationManager.Instance.lstActive.Count;
        // maxCount ends up as the largest of the four list counts, so the content is tall enough
        // for the longest column; counts 12, 30, 8 and 5 give 30 * 70 = 2100 pixels.
        if (LocationManager.Instance.lstCave.Count > maxCount)
        {
            maxCount = LocationManager.Instance.lstCave.Count;
        }
        if (LocationManager.Instance.lstFree.Count > maxCount)
        {
            maxCount = LocationManager.Instance.lstFree.Count;
        }

        if (LocationManager.Instance.lstCave2.Count > maxCount)
        {
            maxCount = LocationManager.Instance.lstCave2.Count;
        }

        // This is the same RectTransform as Content.
        RectTransform rt = Content.GetComponent<RectTransform>();
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, maxCount * Otstup);
        // Room for four columns of Otstup plus a 30 pixel margin.
        float width = 4 * Otstup + 30;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        // Pins the widened content to the parent's left edge.
        rt.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, width);

        //Пробегаемся по активным обьектам

        int StartNumber = 0;
        // instObjects is read as four consecutive slices sized by the four lists. Counts 3, 5, 2
        // and 4 give index ranges [0,3), [3,8), [8,10) and [10,14) for columns 1 to 4.
        int FinishNumber = LocationManager.Instance.lstActive.Count;
        CreateButtons(StartNumber, FinishNumber, 1);

        StartNumber = FinishNumber;
        FinishNumber = FinishNumber + LocationManager.Instance.lstCave.Count;
        CreateButtons(StartNumber, FinishNumber, 2);

        StartNumber = FinishNumber;
        FinishNumber = FinishNumber + LocationManager.Instance.lstFree.Count;
        CreateButtons(StartNumber, FinishNumber, 3);

        StartNumber = FinishNumber;
        FinishNumber = FinishNumber + LocationManager.Instance.lstCave2.Count;
        CreateButtons(StartNumber, FinishNumber, 4);
        //End Пробегаемся по активным обьектам

        Open = false;
        // The CurrentObject setter activates TmCurElement and writes "None", so the next line
        // hides it again after the menu is built.
        CurrentObject = null;
        TmCurElement.gameObject.SetActive(false);

    }

    /// <summary>
    /// Palette button callback. Buttons are named after their prefab in CreateButtons, so the name
    /// finds the matching instObjects entry; the menu is then closed.
    /// </summary>
    public void PressMenuButton(string nameButton)
    {
        UpdateCurrentObjects(nameButton);
        Open = false;
    }

    /// <summary>
    /// Linear search that takes the first instObjects entry whose prefab name matches; if none
    /// matches, CurrentObject is left unchanged. With a clone from a Shift-click, the clone's
    /// rotation, scale and sprite color are copied into that entry first, so later placements reuse
    /// them.
    /// </summary>
    private void UpdateCurrentObjects(string nameButton, GameObject clone = null)
    {
        for (int i = 0, l = LocationManager.Instance.instObjects.Count; i < l; i++)
        {
            if (LocationManager.Instance.instObjects[i].inst.name == nameButton)
            {
                if (clone != null)
                {
                    LocationManager.Instance.instObjects[i].localEuler = clone.transform.localEulerAngles;
                    LocationManager.Instance.instObjects[i].localScale = clone.transform.localScale;
                    // Only objects with a child named "spr" carry a color to copy.
                    if (clone.transform.Find("spr") != null)
                    {
                        LocationManager.Instance.instObjects[i].color = clone.transform.Find("spr").GetComponent<SpriteRenderer>().color;
                    }
                }
                CurrentObject = LocationManager.Instance.instObjects[i];
                break;
            }
        }
    }

    /// <summary>
    /// Adds one button for each instObjects index in [NumderFirst, NumberFinish) to column
    /// numColumn, with one Image child per SpriteRenderer child. Entries without any sprite get no
    /// button and take no row.
    /// </summary>
    public void CreateButtons(int NumderFirst, int NumberFinish, int numColumn)
    {
        Vector3 Pos = Vector3.zero;
        // x starts half the content's xMax to the left, plus one Otstup per column; y starts half
        // a row below the top. With width 310 and a centred pivot, xMax is 155, so column 2 starts
        // at -77.5 + 70 = -7.5.
        Pos.x = -Content.GetComponent<RectTransform>().rect.xMax * 0.5f + (numColumn - 1) * Otstup;
        Pos.y = Content.GetComponent<RectTransform>().rect.yMax * 0.5f - Otstup * 0.5f;
        // бежим по активным обьектам по сути тупо их в список выводим
        for (int i = NumderFirst; i < NumberFinish; i++)
        {
            // One button per entry, created on the first sprite child found, so a prefab with
            // several sprites gets stacked images on a single button.
            GameObject goo = null;
            bool fnd = false;
            // внутри активного обьекта ищем все спрайты, их может быть больше 1
            for (int n = 0, l = LocationManager.Instance.instObjects[i].inst.transform.childCount; n < l; n++)
            {
                SpriteRenderer g = LocationManager.Instance.instObjects[i].inst.transform.GetChild(n).GetComponent<SpriteRenderer>();
                if (g != null)
                {
                    fnd = true;
                    // тупая проверка - если не созданна кнопка - мы ее создаем, на случай если будет больше 1 спрайта у выбранного обьекта
                    if (goo == null)
                    {
                        // Создание на GoO обьект UIButton
                        goo = Instantiate(uiButton);
                        goo.SetActive(true);
                        goo.transform.SetParent(Content);
                        goo.transform.localPosition = Pos;
                        // Удалить Инетовый Спрайт он будет добавлен дочерним только что созданной кнопке
                        UnityEngine.Object.Destroy(goo.transform.Find("Spr").gameObject);
                        //Параметры аттачим к объекту только создается 1 кнопка для 1 неактивного обьекта
                        Pos.y -= Otstup;
                        // The button name equals the prefab name; PressMenuButton relies on this
                        // to find the entry.
                        goo.name = LocationManager.Instance.instObjects[i].inst.name;
                        goo.transform.Find("tmButtonName").GetComponent<Text>().text = goo.name;
                    }
                    // Создание чилдов кнопки в виде спрайтов для нее
                    GameObject spr = Instantiate(sprButton);  //делает инстанс непосредственно спрайт на кнопке
                    // Every sprite image sits at the button centre, so several sprites overlap.
                    spr.SetActive(true);
                    spr.transform.SetParent(goo.transform);
                    spr.transform.localPosition = Vector3.zero;
                    // Изменяет дочерний спрайт переприсваивая ему необходимый
                    spr.GetComponent<Image>().sprite = g.sprite;
                    // The first sprite image becomes the button's target graphic for highlight
                    // states.
                    if (!goo.GetComponent<Button>().targetGraphic)
                    {
                        goo.GetComponent<Button>().targetGraphic = spr.GetComponent<Image>();
                    }
                }
            }
            // An entry without any SpriteRenderer child is only logged.
            if (!fnd)
            {
                Debug.LogError("Не отобразил элемент " + LocationManager.Instance.instObjects[i].inst.name + " в меню потому что среди его чилдов нет ни одного с компонентом SpriteRenderer");
            }
        }
    }

    /// <summary>
    /// Editor entry point, to be called before editing: registers the rectangle-fill name, starts
    /// Ini, and creates the back collider at z 0 on layer 9, 1,000,000 units wide in x and y and
    /// 0.1 thick, so every ray from the camera can hit it.
    /// </summary>
    public void Init()
    {
        lstCorrectRectObjects.Clear();
        lstCorrectRectObjects.Add("CaveDecor_m0");
        StartCoroutine(Ini());
        backCollider = new GameObject();
        backCollider.AddComponent<BoxCollider>();
        Vector3 zero = backCollider.transform.position;
        zero.z = 0;
        backCollider.transform.position = zero;
        backCollider.layer = 9;
        backCollider.transform.localScale = new Vector3(1000000, 1000000, 0.1f);
        backCollider.name = "BackColliderForEditor";
    }

    /// <summary>
    /// Removes the back collider that Init created.
    /// </summary>
    void OnDestroy()
    {
        if (backCollider != null)
        {
            UnityEngine.Object.Destroy(backCollider);
        }
    }

    /// <summary>
    /// Per-frame input, in an order that matters: rectangle undo, the enable and profile checks,
    /// restore, keyboard edits of the selection, camera pan, menu toggle, then mouse placement,
    /// deletion and zoom, which stop while the menu is open.
    /// </summary>
    void Update()
    {
        //если не открыто не активно ничего :[
        if (!EnableRedactor && Input.GetKeyUp(KeyCode.Space))
        {
            EnableRedactor = true;
        }
        // CapsLock + right mouse undoes the last rectangle fill. It runs before the EnableRedactor
        // check and returns, so nothing else happens that frame.
        if (Input.GetKey(KeyCode.CapsLock) && Input.GetKey(KeyCode.Mouse1))
        {
            for (int i = 0; i < lstLastRectObjects.Count; i++)
            {
                UnityEngine.Object.Destroy(lstLastRectObjects[i]);
            }
            lstLastRectObjects.Clear();

            return;
        }
        // Releasing the left button ends a rectangle, so the next CapsLock press sets a new
        // origin.
        if (Input.GetMouseButtonUp(0))
        {
            pressPosition = null;
        }
        if (!EnableRedactor)
        {
            return;
        }
        // When the active profile name differs from PlayerOptions' playerName, logs a warning and
        // destroys this object's parent; Unity destroys at the end of the frame, so the rest of
        // this Update still runs.
        if (PlayerManager.Instance.PlayerData.PlayerName != PlayerOptions.Instance.playerName.ToString())
        {
            Debug.LogWarning("Для редактирования - выберете профиль Editor в PlayerOptions");
            UnityEngine.Object.Destroy(transform.parent.gameObject);
        }
        // Ctrl+Delete restores the newest deleted object under Location if no collider with its
        // name already occupies that screen point, and destroys it otherwise; either way it leaves
        // the list. The return keeps the plain Delete branch below from also firing.
        if ((Input.GetKey(KeyCode.LeftControl) && (Input.GetKeyDown(KeyCode.Delete))))
        {
            if (lstGarbage.Count > 0)
            {
                if (GoodPosition(lstGarbage[lstGarbage.Count - 1].transform.position, lstGarbage[lstGarbage.Count - 1].name))
                {
                    lstGarbage[lstGarbage.Count - 1].SetActive(true);
                    lstGarbage[lstGarbage.Count - 1].transform.parent = LocationManager.Instance.Location;
                }
                else
                {
                    UnityEngine.Object.Destroy(lstGarbage[lstGarbage.Count - 1]);
                }
                lstGarbage.Remove(lstGarbage[lstGarbage.Count - 1]);
            }

	        return;
        }

        // Keyboard edits run only once a marker exists. Inside, the Selected property is used,
        // which also resets the marker's scale and refreshes the label on each read.
        if (selected != null)
        {
            // <------------------------------ SELECTED CONTROLS---------------->
            #region SELECTED_CONTROLS
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                // Moves the edited object, the marker's parent, to Garbage; the marker goes with
                // it as a child.
                if (Selected != null)
                {
                    if (Selected.parent != null)
                    {
                        DeleteCheck(Selected.parent.gameObject);
                    }
                }
            }
            // For blockers named by TileManager, Q gives the whole same-named group random
            // rotation on all axes. For others it randomizes the group's textures and z rotation,
            // then mirrors y or x; Range(1, 101) yields 1 to 100, so values 51 to 100 (half of
            // them) pick y.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                if (Selected.parent != null)
                {
                    if (TileManager.Instance.isBlocker(Selected.parent.name))
                    {
                        ChangeGroupRotation(false);
                    }
                    else
                    {
                        ChangeGroupTexture();
                        ChangeGroupRotation(true);
                        ChangeGroupScale(UnityEngine.Random.Range(1, 101) > 50);
                    }

                }
            }
            // E only re-rolls textures, and only for non-blockers.
            if (Input.GetKeyDown(KeyCode.E))
            {
                if (Selected.parent != null)
                {
                    if (!TileManager.Instance.isBlocker(Selected.parent.name))
                    {
                        ChangeGroupTexture();
                    }
                }
            }
            // F12 enlarges the selection and copies the new scale into CurrentObject, whatever
            // prefab that is, so later placements use it.
            if (Input.GetKeyDown(KeyCode.F12) && Selected.parent != null)
            {
                if (!Input.GetKey(KeyCode.LeftShift))
                {
                    Selected.parent.localScale *= 1 + StepScaleSelected;
                    if (CurrentObject != null)
                    {
                        CurrentObject.localScale = Selected.parent.localScale;
                    }
                }
                else
                {
                    Selected.parent.localScale *= 1 + StepScaleSelected * 5;
                    if (CurrentObject != null)
                    {
                        CurrentObject.localScale = Selected.parent.localScale;
                    }
                }
            }
            // F11 shrinks: scale 1 becomes 0.95, or 0.75 with LeftShift.
            if (Input.GetKeyDown(KeyCode.F11) && Selected.parent != null)
            {
                if (!Input.GetKey(KeyCode.LeftShift))
                {
                    Selected.parent.localScale *= 1 - StepScaleSelected;
                    if (CurrentObject != null)
                    {
                        CurrentObject.localScale = Selected.parent.localScale;
                    }
                }
                else
                {
                    Selected.parent.localScale *= 1 - StepScaleSelected * 5;
                    if (CurrentObject != null)
                    {
                        CurrentObject.localScale = Selected.parent.localScale;
                    }
                }
            }

            // F10 turns one object +90 degrees about z in single mode; in group mode it randomizes
            // rotation across the group, exactly as F9 does.
            if (Input.GetKeyDown(KeyCode.F10))
            {
                if (Selected.parent != null)
                {
                    if (ModeOne)
                    {
                        Selected.parent.Rotate(0, 0, 90);
                    }
                    else
                    {
                        ChangeGroupRotation(false);
                    }


                }
            }
            if (Input.GetKeyDown(KeyCode.F9))
            {
                if (Selected.parent != null)
                {
                    if (ModeOne)
                    {
                        Selected.parent.Rotate(0, 0, -90);
                    }
                    else
                    {
                        ChangeGroupRotation(false);
                    }
                }
            }

            // F8 mirrors vertically by negating the y scale, either on the selection alone or, in
            // group mode, on every object of the same name.
            if (Input.GetKeyDown(KeyCode.F8))
            {
                if (Selected.parent != null)
                {
                    if (ModeOne)
                    {
                        Vector3 zero = Selected.parent.localScale;
                        zero.y *= -1;
                        Selected.parent.localScale = zero;
                    }
                    else
                    {
                        ChangeGroupScale(true);
                    }
                }
            }

            // F7 does the same along x.
            if (Input.GetKeyDown(KeyCode.F7))
            {
                if (Selected.parent != null)
                {
                    if (ModeOne)
                    {
                        Vector3 zero1 = Selected.parent.localScale;
                        zero1.x *= -1;
                        Selected.parent.localScale = zero1;
                    }
                    else
                    {
                        ChangeGroupScale(false);
                    }
                }
            }

            // Only one direction survives per frame: each later arrow check replaces Translate, so
            // Down wins over Up and Right over Left.
            Vector3 Translate = Vector3.zero;
            float step = StepRunSelected;
            if (Selected != null)
            {
                if (Selected.parent != null)
                {
                    // Objects on any layer but 12 move by whole units, matching the integer
                    // snapping RoundVector3 gives layers 10 and 11.
                    if (Selected.parent.gameObject.layer != 12)
                    {
                        step = 1;
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                Translate = new Vector3(-step, 0, 0);
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                Translate = new Vector3(step, 0, 0);
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Translate = new Vector3(0, step, 0);
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Translate = new Vector3(0, -step, 0);
            }
            if (Input.GetKey(KeyCode.LeftShift))
            {
                Translate *= 5;
            }

            if (Selected != null)
            {
                if (Selected.parent != null)
                {
                    // World space, so a rotated or mirrored object still moves in the direction of
                    // the pressed arrow.
                    Selected.parent.Translate(Translate, Space.World);
                }
            }
            #endregion
            // <------------------------------ END SELECTED CONTROLS---------------->
        }
        // <------------------------------ СДВИГ КАМЕРЫ WSAD---------------->
        #region CAMERA_MOVE


        if (Input.GetKey(KeyCode.W))
        {
            // Transform.Translate defaults to the camera's own axes. Panning runs even with
            // nothing selected and while the menu is open, since it comes before the open check.
            Camera.main.transform.Translate(0, CameraSpeed*Time.deltaTime, 0);
        }
        if (Input.GetKey(KeyCode.A))
        {
            Camera.main.transform.Translate(-CameraSpeed*Time.deltaTime, 0, 0);
        }
        if (Input.GetKey(KeyCode.S))
        {
            Camera.main.transform.Translate(0, -CameraSpeed*Time.deltaTime, 0);
        }
        if (Input.GetKey(KeyCode.D))
        {
            Camera.main.transform.Translate(CameraSpeed*Time.deltaTime, 0, 0);
        }

        #endregion
        // <------------------------------ END СДВИГ КАМЕРЫ WSAD---------------->
        if (Input.GetKeyUp(KeyCode.Space))
        {
            // Each Space release, whether opening or closing, hides the hero and Pokemon and
            // disables camera control and arrows. The release that first sets EnableRedactor also
            // reaches here, so the menu opens in that same frame.
            HeroController.Instance.gameObject.SetActive(false);
            if (Pokemon.Instance != null)
            {
                Pokemon.Instance.gameObject.SetActive(false);
            }
            CameraControler.Instance.enabled = false;
            LocationManager.Instance.DisableArrows();
            Open = !Open;
            LoadLocation = false;
        }
        // While the menu is open, no placement, deletion or zoom happens.
        if (open)
        {
            return;
        }

        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);

        //если зажата левая кнопка мыши ставим определенный обьект
        if (Input.GetKey(KeyCode.Mouse0) && Physics.Raycast(r, out hit, float.MaxValue, (1 << 9)))
        {
            // щелчок по backCollider, если зажат shift берем обьект в качестве текущего
            if (Input.GetKey(KeyCode.LeftShift) && Physics.Raycast(r, out hit, float.MaxValue, ((1 << 10) | (1 << (11)) | (1 << (12)))))
            {
                // Shift-click takes a placed object as the current palette entry, copying its
                // rotation, scale and color.
                UpdateCurrentObjects(hit.transform.name, hit.collider.gameObject);
                return;
            }
            // если зажат alt выбираем обьект 
            if (Input.GetKey(KeyCode.LeftAlt) && Physics.Raycast(r, out hit, float.MaxValue, ((1 << 10) | (1 << (11)) | (1 << (12)))))
            {
                // Alt-click selects the hit object and loads its door, debris or stairs values
                // into the OnGUI text buffers.
                UpdateSelected(hit.transform);
                if (selected.parent.name == "DoorQuets" || selected.parent.name == "DoorQuetsWater")
                {
                    NumLevelMatch3 = selected.parent.GetComponent<Match3Activated>().NumberMatch3Location.ToString();
                }
                if(selected.parent.name == "Debry1")
                {
                    NumPointForFinish = selected.parent.GetComponent<Match3Activated>().CountPointForFinish.ToString();
                }
                if (selected.parent.name == "Stairs")
                {
                    string tempNumLoc = selected.parent.GetComponent<LocationActivated>().NumberLocation;
                    // A null NumberLocation is shown as "None".
                    NumLevelLoc = tempNumLoc != null ? tempNumLoc.ToString() : "None";
                }
                if (selected.parent.name == "Sectret_entrance1")
                {
                    string tempNumLoc = selected.parent.GetComponent<LocationActivated>().NumberLocation;
                    NumLevelLoc = tempNumLoc != null ? tempNumLoc.ToString() : "None";
                }
                return;
            }
            // A modifier held without an object under the cursor still never places anything.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftAlt))
            {
                return;
            }

            // Nothing is chosen in the palette, so there is nothing to place.
            if (CurrentObject == null || CurrentObject.inst == null)
            {
                // Не выбрали ничего в меню - и выделяем существующий
                return;
            }
            // Snaps the hit point according to the prefab's layer before the occupancy check.
            Vector3 pos = RoundVector3(hit.point, CurrentObject.inst.layer);
            // Проверяем позицию в которую будем устанавливать - может быть занята нужно проверять
            if (GoodPosition(pos, CurrentObject.inst.name))
            {
                #region Support for Rect ( ZoneCave nullify )
                // CapsLock on a free cell with no origin yet starts a rectangle there.
                if (pressPosition == null && Input.GetKey(KeyCode.CapsLock))
                {
                    if (lstCorrectRectObjects.Contains("CaveDecor_m0"))
                    {
                        pressPosition = pos;

                        // Only forgets the previous rectangle's objects, so this one becomes the
                        // undo target.
                        lstLastRectObjects.Clear();
                    }
                }

                // While an origin is set, every frame with the left button held fills the
                // rectangle between origin and cursor, skipping cells that already hold an object
                // of that name, so dragging grows the area without duplicates.
                if (pressPosition != null)
                {
                    // Casting to int truncates toward zero, and the swaps order the bounds. Origin
                    // (3, -2) and cursor (-1, 4) give x -1 to 3 and y -2 to 4: 5 * 7 = 35 cells.
                    int firstX = (int)((Vector3)pressPosition).x;
                    int lastX = (int)pos.x;
                    if (firstX > lastX)
                    {
                        int res = firstX;
                        firstX = lastX;
                        lastX = res;
                    }
                    int firstY = (int)((Vector3)pressPosition).y;
                    int lastY = (int)pos.y;
                    if (firstY > lastY)
                    {
                        int res = firstY;
                        firstY = lastY;
                        lastY = res;
                    }

                    for (int i = firstY; i < lastY + 1; i++)
                    {
                        for (int k = firstX; k < lastX + 1; k++)
                        {
                            // Cells lie on integer x and y, and take z from the snapped cursor
                            // point.
                            Vector3 temp = new Vector3(k, i, pos.z);
                            if (GoodPosition(temp, CurrentObject.inst.name))
                            {
                                lstLastRectObjects.Add(LocationManager.Instance.InitCheck(CurrentObject, temp));
                            }
                        }
                    }

                    // Rectangle fills never change the selection.
                    return;
                }
                #endregion
                // Single placement; InitCheck may return null, and only a created object becomes
                // the selection. Holding and dragging places one object per new free cell.
                GameObject instCheck = LocationManager.Instance.InitCheck(CurrentObject, pos);

                if (instCheck != null)
                {
                    UpdateSelected(instCheck.transform);
                }

            }
        }

        // A right tap deletes the object on layers 10 to 12 under the cursor. Holding past
        // TimeChangeDestroyOptions enters DestroyAll, which deletes under the cursor every frame
        // until release; a press at t = 5.0 with 0.5 switches on the first frame after 5.5.
        if (!DestroyAll)
        {

            // Если нажата правая кнопка мыши один раз 
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                TimePressDestroy = Time.time;
                // и есть чего проверять - проверяем и уделяем ,а быть может это заблокировано поэтому пишем нутри
                if (Physics.Raycast(r, out hit, float.MaxValue, ((1 << 10) | (1 << (11)) | (1 << (12)))))
                {
                    DeleteCheck(hit.collider.gameObject);

                }
            }
            // Если правая кнопка мыши зажата дольше заданного времени - удаляем все под курсором
            if (Input.GetKey(KeyCode.Mouse1) && TimePressDestroy + TimeChangeDestroyOptions < Time.time)
            {
                DestroyAll = true;
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.Mouse1))
            {
                if (Physics.Raycast(r, out hit, float.MaxValue, ((1 << 10) | (1 << (11)) | (1 << (12)))))
                {
                    DeleteCheck(hit.collider.gameObject);
                }
            }

            if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                DestroyAll = false;
            }
        }

        // Middle click resets the zoom to CameraOptions' MinZoomCamera.
        if (Input.GetMouseButtonDown(2))
        {
            Camera.main.orthographicSize = CameraOptions.Instance.MinZoomCamera;
        }

        // The wheel zooms in steps of 2. Zooming in only runs while the size is above 2, so a size
        // of 3 can reach 1; zooming out has no limit here.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f && Camera.main.orthographicSize > 2)
        {
            Camera.main.orthographicSize = Camera.main.orthographicSize - 2;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            Camera.main.orthographicSize = Camera.main.orthographicSize + 2;
        }
    }

    /// <summary>
    /// Projects the world point to the screen, casts through all colliders along that ray, and
    /// reports false if any collider's object has exactly this name, whatever its depth. Other
    /// names never block.
    /// </summary>
    bool GoodPosition(Vector3 vector3, string Name)
    {
        Ray r = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(vector3));
        RaycastHit[] rs = Physics.RaycastAll(r);
        for (int i = 0; i < rs.Length; i++)
        {
            if (rs[i].collider.name == Name)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Parks an object for undo: at 20 held, the oldest is destroyed first so the count stays at
    /// 20; then the object is reparented to Garbage and deactivated.
    /// </summary>
    void DeleteCheck(GameObject go)
    {
        if (lstGarbage.Count > 19)
        {
            UnityEngine.Object.Destroy(lstGarbage[0]);
            lstGarbage.Remove(lstGarbage[0]);
        }

        go.transform.parent = Garbage;
        go.SetActive(false);
        lstGarbage.Add(go);
    }



    /// <summary>
    /// Every get has side effects: it recreates the marker if gone, reactivates it, resets its
    /// local scale to one and refreshes the label. As a result the getter never returns null, and
    /// even a null check creates a marker.
    /// </summary>
    public Transform Selected
    {
        get
        {
            if (selected == null)
            {
                selected = Instantiate(instSelected).transform;
            }
            if (!selected.gameObject.activeSelf)
            {
                selected.gameObject.SetActive(true);
            }
            selected.transform.localScale = Vector3.one;
            tmSelectedobject.text = selected != null && selected.parent != null && selected.gameObject.activeSelf ? selected.parent.name : "None";
            return selected;
        }
        // Destroys the previous value before storing the new one and updating the label.
        set
        {
            if (selected != null)
            {
                UnityEngine.Object.Destroy(selected);
            }
            selected = value;
            tmSelectedobject.text = selected != null && selected.parent != null && selected.gameObject.activeSelf ? selected.parent.name : "None";
        }
    }

    /// <summary>
    /// Parents the marker to obj and puts it at local (0, 0, 1).
    /// </summary>
    void UpdateSelected(Transform obj)
    {
        Selected.parent = obj;
        Selected.transform.localPosition = new Vector3(0, 0, 1);
    }

    /// <summary>
    /// Layer 12 keeps free x and y at z -0.2; layer 11 rounds to whole units at z -0.1; layer 10
    /// rounds at z 0; other layers pass through. Math.Round rounds halves to even, so (2.5, -1.4)
    /// on layer 11 becomes (2, -1, -0.1) and 3.5 becomes 4.
    /// </summary>
    Vector3 RoundVector3(Vector3 pos, int Numlayer)
    {
        switch (Numlayer)
        {
            case 12:
                pos.z = -0.2f;
                break;
            case 11:
                pos.x = (float)Math.Round(pos.x, 0);
                pos.y = (float)Math.Round(pos.y, 0);
                pos.z = -0.1f;
                break;
            case 10:
                pos.x = (float)Math.Round(pos.x, 0);
                pos.y = (float)Math.Round(pos.y, 0);
                pos.z = 0;
                break;
        }
        return pos;
    }

    GameObject menu;
    /// <summary>
    /// Taken from EditorGame on first use when not set.
    /// </summary>
    public GameObject Menu
    {
        get
        {
            if (menu == null)
            {
                menu = EditorGame.Instance.Menu;
            }
            return menu;
        }
        set { menu = value; }
    }
    private bool open;
    /// <summary>
    /// Opening shows the menu, hides GUI_main and deactivates TileManager's object; closing
    /// reverses the menu and GUI_main but does not reactivate TileManager here.
    /// </summary>
    public bool Open
    {
        get { return open; }
        set
        {
            open = value;
            Menu.SetActive(open);
            Gui.SetActive(!open);

            if (open)
            {
                TileManager.Instance.gameObject.SetActive(false);
            }
        }
    }

    GameObject gui;
    /// <summary>
    /// Found by the name "GUI_main" on first use.
    /// </summary>
    public GameObject Gui
    {
        get
        {
            if (gui == null)
            {
                gui = GameObject.Find("GUI_main");
            }
            return gui;
        }
        set { gui = value; }
    }

    private Text tmCurElement;
    /// <summary>
    /// Taken from EditorGame on first use.
    /// </summary>
    public Text TmCurElement
    {
        get
        {
            if (tmCurElement == null)
            {
                tmCurElement = EditorGame.Instance.tmCurElement;
            }
            return tmCurElement;
        }
        set { tmCurElement = value; }
    }

    private InstObject currentObject;
    /// <summary>
    /// Every set, even to null, activates the label and writes the prefab name or "None".
    /// </summary>
    public InstObject CurrentObject
    {
        get
        {
            return currentObject;
        }
        set
        {
            currentObject = value;
            if (!TmCurElement.gameObject.activeSelf)
            {
                TmCurElement.gameObject.SetActive(true);
            }

            TmCurElement.text = currentObject != null ? currentObject.inst.name : "None";

        }
    }

    /// <summary>
    /// Private holder pairing a position, a name and a GameObject.
    /// </summary>
    private class Infoheck
    {
        public Vector3 Pos;
        public string Name;
        public GameObject Go;

        public Infoheck(Vector3 pos, string _Name, GameObject go)
        {
            this.Pos = pos;
            this.Name = _Name;
            this.Go = go;
        }

    }

    /// <summary>
    /// Draws only while editing is enabled and the menu is open: fields for the selected door,
    /// debris or stairs, the task editor, then either the save and location controls or the load
    /// list.
    /// </summary>
    void OnGUI()
    {
        if (!EnableRedactor)
        {
            return;
        }

        if (open)
        {

            if (Selected != null && Selected.parent != null)
            {
                if (Selected.parent.name == "DoorQuets" || Selected.parent.name == "DoorQuetsWater")
                {
                    GUI.Label(new Rect(Screen.width * 0.5f - 110, 42, 150, 25), "NumLevelMatch3");
                    NumLevelMatch3 = GUI.TextField(new Rect(Screen.width * 0.5f, 40, 40, 25), NumLevelMatch3, 25);
                    // Convert.ToInt16 throws on non-numeric text such as an empty field; the error
                    // is caught and logged. lastLevelMatch3 is updated first, so each bad value is
                    // logged once.
                    if (NumLevelMatch3 != lastLevelMatch3)
                    {
                        lastLevelMatch3 = NumLevelMatch3;
                        try
                        {
                            Selected.parent.GetComponent<Match3Activated>().NumberMatch3Location = Convert.ToInt16(NumLevelMatch3);
                        }
                        catch
                        {
                            Debug.LogError("Некорректное значение NumLevelMatch3 для  обекта DoorQuets или DoorQuetsWater !" + NumLevelMatch3 + "!");
                        }
                    }
                }

            }

            // Task editor. Values at zero or below collapse to -1, and stepping up from -1 skips 0
            // to 1, so these buttons never store 0: 3 with "<<" gives -1, and -1 with ">" gives 1
            // or with ">>" gives 4. Each change returns at once, ending this OnGUI pass.
            if (LocationManager.Instance.Task != null)
            {
                if (GUI.Button(new Rect(Screen.width - 400, 60, 250, 25), "ShowTask"))
                {
                    ShowTask = !ShowTask;
                }
                if (ShowTask)
                {
                    int inc = 0;
                    // Rows are 30 pixels apart, starting 90 pixels down.
                    foreach (var task in LocationManager.Instance.Task)
                    {
                        int i = inc * 30 + 90;
                        inc++;
                        if (GUI.Button(new Rect(Screen.width - 375, i, 25, 25), "<"))
                        {
                            int value = task.Value - 1;
                            if (value <= 0)
                            {
                                value = -1;
                            }
                            task.Value = value;
                            return;
                        }

                        if (GUI.Button(new Rect(Screen.width - 400, i, 25, 25), "<<"))
                        {
                            int value = task.Value - 5;
                            if (value <= 0)
                            {
                                value = -1;
                            }
                            task.Value = value;
                            return;
                        }

                        if (GUI.Button(new Rect(Screen.width - 200, i, 25, 25), ">"))
                        {
                            // Raising a task from -1 needs CorrectControl, which refuses when
                            // three tasks are already above -1.
                            if (task.Value > -1 || CorrectControl())
                            {
                                int value = task.Value + 1;
                                if (value == 0)
                                {
                                    value = 1;
                                }
                                task.Value = value;
                                return;
                            }
                        }

                        if (GUI.Button(new Rect(Screen.width - 175, i, 25, 25), ">>"))
                        {
                            if (task.Value > -1 || CorrectControl())
                            {
                                int value = task.Value + 5;
                                if (value == 0)
                                {
                                    value = 1;
                                }
                                task.Value = value;
                                return;
                            }
                        }

                        // The row label shows the key and value; clicking it only ends the pass.
                        if (GUI.Button(new Rect(Screen.width - 350, i, 150, 25), task.Key + " ! " + task.Value))
                        {
                            return;
                        }
                    }
                }
            }

            // Same text-field pattern for Debry1, writing CountPointForFinish.
            if (Selected != null && Selected.parent != null && Selected.parent.name == "Debry1")
            {
                GUI.Label(new Rect(Screen.width * 0.5f - 110, 42, 150, 25), "CountPointForFinish");
                NumPointForFinish = GUI.TextField(new Rect(Screen.width * 0.5f, 40, 40, 25), NumPointForFinish, 25);
                if (NumPointForFinish != lastCountPointForFinish)
                {
                    lastCountPointForFinish = NumPointForFinish;
                    try
                    {
                        Selected.parent.GetComponent<Match3Activated>().CountPointForFinish = Convert.ToInt16(NumPointForFinish);
                    }
                    catch
                    {
                        Debug.LogError("Некорректное значение NumLevelMatch3 для  обекта DoorQuets  или DoorQuetsWater!" + NumPointForFinish + "!");
                    }
                }
            }
            if (Selected != null && Selected.parent != null)
            {
                // Stairs and secret entrances store the text as is, so any text is accepted.
                if (Selected.parent.name == "Stairs" || Selected.parent.name == "Sectret_entrance1")
                {
                    GUI.Label(new Rect(Screen.width * 0.5f - 110, 42, 150, 25), "NumLevelLoc");
                    NumLevelLoc = GUI.TextField(new Rect(Screen.width * 0.5f, 40, 40, 25), NumLevelLoc, 25);
                    if (NumLevelLoc != lastLevelLoc)
                    {
                        lastLevelLoc = NumLevelLoc;
                        Selected.parent.GetComponent<LocationActivated>().NumberLocation = NumLevelLoc;
                    }
                }

            }


            // LoadLocation picks between the main panel and the location list.
            if (!LoadLocation)
            {

                // Saves and closes. The step buttons around it change MaxCountSteps by 1 or 5
                // without bounds.
                if (GUI.Button(new Rect(Screen.width * 0.5f - 75, 0, 150, 25), "Save all.Step: " + LocationManager.Instance.MaxCountSteps))
                {
                    Save();
                    Open = false;
                }

                if (GUI.Button(new Rect(Screen.width * 0.5f - 100, 0, 25, 25), "<"))
                {
                    LocationManager.Instance.MaxCountSteps--;
                }
                if (GUI.Button(new Rect(Screen.width * 0.5f - 150, 0, 50, 25), "<<"))
                {
                    LocationManager.Instance.MaxCountSteps -= 5;
                }
                if (GUI.Button(new Rect(Screen.width * 0.5f + 150 - 75, 0, 25, 25), ">"))
                {
                    LocationManager.Instance.MaxCountSteps++;

                }
                if (GUI.Button(new Rect(Screen.width * 0.5f + 100, 0, 50, 25), ">>"))
                {
                    LocationManager.Instance.MaxCountSteps += 5;

                }
                // Calls the same Save as the button above, labelled with the current location
                // number.
                if (GUI.Button(new Rect(Screen.width - 150, 0, 150, 25), "Save " + LocationManager.Instance.NumLocation))
                {
                    Save();
                    Open = false;
                }

                // Re-rolls textures for the selected group and closes the menu.
                if (GUI.Button(new Rect(Screen.width - 400, 0, 250, 25), "Поменять группу " + (selected != null && selected.parent != null && selected.gameObject.activeSelf ? selected.parent.name : "None")))
                {
                    ChangeGroupTexture();
                    Open = false;
                }

                if (GUI.Button(new Rect(Screen.width - 400, 30, 250, 25), "Mode " + (ModeOne ? "One" : "Group")))
                {
                    ModeOne = !ModeOne;
                }

                // Refreshes the file list and switches to the load view.
                if (GUI.Button(new Rect(Screen.width - 150, 30, 150, 25), "LoadLocation:"))
                {
                    UpdateLocationsNames();
                    LoadLocation = true;
                }
                // Numbers a new location one above the highest existing number and clears the
                // scene; nothing is written until Save. Files Location3 and Location7_2 give 8.
                if (GUI.Button(new Rect(Screen.width - 150, 60, 150, 25), "CreateLocation"))
                {
                    UpdateLocationsNames();
                    int maxNumber = getNextNumber();
                    LocationManager.Instance.NumLocation = (maxNumber + 1).ToString();
                    LocationManager.Instance.Clear();
                }

                // Saves the current location under its old number first, then renumbers while
                // keeping the scene, so the next Save writes a copy.
                if (GUI.Button(new Rect(Screen.width - 150, 90, 150, 25), "CloneLocation"))
                {
                    Save();
                    UpdateLocationsNames();
                    int maxNumber = getNextNumber();
                    LocationManager.Instance.NumLocation = (maxNumber + 1).ToString();

                }

                if (GUI.Button(new Rect(Screen.width - 150, 120, 150, 25), "ClearLocation"))
                {
                    LocationManager.Instance.Clear();

                }
            }
            else
            {
                if (GUI.Button(new Rect(Screen.width - 150, 30, 150, 25), "Back"))
                {
                    LoadLocation = false;
                }

                // The slider runs from lstNames.Count on its left to 0 on its right, and its value
                // is the first row index shown; the value is persisted when the left button is
                // released.
                vSliderValue = GUI.HorizontalSlider(new Rect(Screen.width - 150, 10, 150, 30), vSliderValue, lstNames.Count, 0.0F);
                if (Input.GetMouseButtonUp(0))
                {
                    PlayerPrefs.SetInt("slVal", (int)vSliderValue);
                }

                // Shows rows from the slider index on, 30 pixels each, starting 60 pixels down.
                for (int i = (int)vSliderValue; i < lstNames.Count; i++)
                {
                    if (GUI.Button(new Rect(Screen.width - 150, (i - (int)vSliderValue + 2) * 30, 150, 25), lstNames[i]))
                    {
                        // Drops the first 8 characters, the "Location" prefix SaveToFile writes,
                        // so "Location12_3" loads as "12_3".
                        string tempName = lstNames[i].Substring(8, lstNames[i].Length - 8);
                        LocationManager.Instance.Load(tempName);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Counts tasks above -1 and returns false, with an error, once there are three or more; the
    /// task buttons use it to cap raised tasks at three.
    /// </summary>
    private bool CorrectControl()
    {
        int inc = 0;
        foreach (var task in LocationManager.Instance.Task)
        {
            if (task.Value > -1)
            {
                inc++;
            }
        }

        if (inc >= 3)
        {
            Debug.LogError("недопустимо более трех заданий");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Highest location number among lstNames, reading the text before the first underscore, or 0
    /// for an empty list; "Location12_3" counts as 12. Convert.ToInt16 limits numbers to 32767.
    /// </summary>
    private int getNextNumber()
    {
        int MaxNumber = 0;
        for (int i = 0; i < lstNames.Count; i++)
        {
            string tempName = lstNames[i].Substring(8, lstNames[i].Length - 8);

            if (tempName.Contains("_"))
            {
                string tempTempName = string.Empty;
                for (int t = 0; t < tempName.Length; t++)
                {
                    if (tempName[t] != '_')
                    {
                        tempTempName += tempName[t];
                    }
                    else
                    {
                        break;
                    }
                }

                tempName = tempTempName;
            }

            int tempNumberLoc = Convert.ToInt16(tempName);

            if (tempNumberLoc > MaxNumber)
            {
                MaxNumber = tempNumberLoc;
            }
        }
        return MaxNumber;
    }

    /// <summary>
    /// Lists files in the base location folder matching "*dat" and insertion-sorts their names by
    /// location number, then part number. A name without a part keeps part -1 and sorts first: 10,
    /// 5_2, 5, 5_1 become 5, 5_1, 5_2, 10; equal keys keep folder order.
    /// </summary>
    private void UpdateLocationsNames()
    {
        List<String> _lstNames = new List<String>();
        DirectoryInfo dataDir = new DirectoryInfo(LocationManager.Instance.GetPathBaseLocation());
        foreach (FileInfo f in dataDir.GetFiles("*dat"))
        {
            // Drops the 4-character extension, then the 8-character prefix for parsing only; the
            // list keeps the prefix.
            string tempName = f.Name.Substring(0, f.Name.Length - 4);
            string _tempName = tempName.Substring(8, tempName.Length - 8);

            int tempNumberLoc = 0;
            int tempNumPart = -1;
            ConvertNameFile(_tempName, ref tempNumberLoc, ref tempNumPart);


            bool added = false;
            for (int i = 0; i < _lstNames.Count; i++)
            {
                int _tempNumberLoc = 0;
                int _tempNumPart = -1;
                ConvertNameFile(_lstNames[i].Substring(8, _lstNames[i].Length - 8), ref _tempNumberLoc, ref _tempNumPart);
                // если лст с которым мы сравниваем больше чем наш и НомерчастиМеньшеНашего или номер частиОдинаковыйИнашНомерчастиБольше то вставляем его передЕго индексом
                if ((_tempNumberLoc > tempNumberLoc) || ((_tempNumberLoc == tempNumberLoc) && (_tempNumPart > tempNumPart)))
                {
                    _lstNames.Insert(i, tempName);
                    added = true;
                    break;
                }
            }

            // иначе если не вставлялся то добавляем его в конец
            if (!added)
            {
                _lstNames.Add(tempName);
            }
        }

        lstNames = _lstNames;
    }

    /// <summary>
    /// Characters before the first underscore form numberLoc, and every non-underscore character
    /// after it forms numPart, so "7_12" gives 7 and 12, and "7_1_2" gives 7 and 12. On a parse
    /// failure, the values already set and the caller's defaults stay.
    /// </summary>
    private static void ConvertNameFile(string tempName, ref int numberLoc, ref int numPart)
    {
        try
        {
            if (tempName.Contains("_"))
            {
                string tempNumberLoc = string.Empty;
                string tempNumParts = string.Empty;
                bool _go = false;
                for (int t = 0; t < tempName.Length; t++)
                {
                    if (tempName[t] == '_')
                    {
                        _go = true;
                        continue;
                    }

                    if (!_go)
                    {
                        tempNumberLoc += tempName[t];
                    }
                    else
                    {
                        tempNumParts += tempName[t];
                    }
                }

                numberLoc = Convert.ToInt16(tempNumberLoc);
                numPart = Convert.ToInt16(tempNumParts);
            }
            else
            {
                numberLoc = Convert.ToInt16(tempName);
            }
        }
        catch
        {
            Debug.Log(tempName + "!" + numberLoc + "!" + numPart);
        }
    }

    /// <summary>
    /// Negates y or x scale of every direct child of Location named like the selection; deeper
    /// children are not searched.
    /// </summary>
    public void ChangeGroupScale(bool y)
    {
        if (Selected.parent != null)
        {
            string findName = Selected.parent.name;
            // Пробегаем по всем обьектам на сцене на манер сделать группу одинаковой у всех схожих
            for (int i = 0; i < LocationManager.Instance.Location.childCount; i++)
            {
                Transform curTr = LocationManager.Instance.Location.GetChild(i);
                // Если имя нашодного совпадает с тем что мы ищем делаем отражение скейля
                if (curTr.name == findName)
                {
                    Vector3 scale = curTr.localScale;
                    if (y)
                    {
                        scale.y *= -1;
                    }
                    else
                    {
                        scale.x *= -1;
                    }
                    curTr.localScale = scale;
                }
            }
        }
    }

    /// <summary>
    /// Each matching object gets its own random angles in multiples of 90 (Range(0, 4) yields 0 to
    /// 3): z only when zOnly, otherwise x, y and z independently.
    /// </summary>
    public void ChangeGroupRotation(bool zOnly = false)
    {
        if (Selected.parent != null)
        {
            string findName = Selected.parent.name;
            // Пробегаем по всем обьектам на сцене на манер сделать группу одинаковой у всех схожих
            for (int i = 0; i < LocationManager.Instance.Location.childCount; i++)
            {
                Transform curTr = LocationManager.Instance.Location.GetChild(i);
                // Если имя нашодного совпадает с тем что мы ищем делаем рандомное изменение поворота
                if (curTr.name == findName)
                {
                    if (!zOnly)
                    {
                        curTr.localEulerAngles = new Vector3(UnityEngine.Random.Range(0, 4) * 90, UnityEngine.Random.Range(0, 4) * 90, UnityEngine.Random.Range(0, 4) * 90);
                    }
                    else
                    {
                        curTr.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 4) * 90);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Needs a "spr" child with ChangeTexture on the selection; then calls UpdateRandomTextures on
    /// every same-named direct child of Location whose "spr" has that component. Each missing step
    /// is logged instead.
    /// </summary>
    public void ChangeGroupTexture()
    {
        if (Selected.parent != null)
        {
            if (Selected.parent.Find("spr") != null)
            {
                if (Selected.parent.Find("spr").GetComponent<ChangeTexture>() != null)
                {
                    string findName = Selected.parent.name;
                    // Пробегаем по всем обьектам на сцене на манер сделать группу одинаковой у всех схожих
                    for (int i = 0; i < LocationManager.Instance.Location.childCount; i++)
                    {
                        Transform curTr = LocationManager.Instance.Location.GetChild(i);
                        // Если имя нашодного совпадает с тем что мы ищем делаем рандомное изменение спрайта
                        if (curTr.name == findName)
                        {
                            Transform curSpr = curTr.Find("spr");
                            if (curSpr != null)
                            {
                                ChangeTexture cur = curSpr.GetComponent<ChangeTexture>();
                                if (cur != null)
                                {
                                    cur.UpdateRandomTextures();
                                }
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("У выделенного обьекта нет скрипта ChangeTexture на обьекте spr");
                }
            }
            else
            {
                Debug.LogError("У выделенного обьекта нет чилда с именем spr");
            }
        }
        else
        {
            Debug.LogError("Не выделенн никакой обьект");
        }
    }

    /// <summary>
    /// True shows the location list in OnGUI; each Space release resets it to the main panel.
    /// </summary>
    bool LoadLocation;
    bool ShowTask;
    /// <summary>
    /// Index of the first visible row in the load list, restored from PlayerPrefs in Awake.
    /// </summary>
    float vSliderValue = 0.0F;
    /// <summary>
    /// File names without extension, sorted by UpdateLocationsNames.
    /// </summary>
    List<string> lstNames = new List<string>();



    /// <summary>
    /// Reading Selected creates a marker if none exists, so this branch always runs; the marker is
    /// destroyed immediately rather than at frame end, before SaveToFile reads the scene.
    /// </summary>
    internal void Save()
    {
	    if (Selected != null)
	    {
            DestroyImmediate(Selected.gameObject);
	    }
	    SaveToFile();
    }

    /// <summary>
    /// Turns each direct child of Location into a CheckEntity with name, world position, local
    /// scale and rotation, sprite color (white without "spr"), sprite index (-1 if none), Match3
    /// values (-1 without the component) and target location (empty without it), then serializes
    /// them with MaxCountSteps and Task.
    /// </summary>
    public void SaveToFile()
    {
        List<CheckEntity> lst = new List<CheckEntity>();
        for (int i = 0; i < LocationManager.Instance.Location.childCount; i++)
        {
            GameObject tempGo = LocationManager.Instance.Location.GetChild(i).gameObject;

            Transform child = tempGo.transform.Find("spr");
            Color tempCol = Color.white;
            int index = -1;
            if (child != null)
            {
                SpriteRenderer spr = child.GetComponent<SpriteRenderer>();
                tempCol = spr.color;

                ChangeTexture texture = child.GetComponent<ChangeTexture>();
                if (texture != null)
                {
                    // The index is the first arSprites slot whose sprite name equals the shown
                    // one; null slots are skipped, and no match leaves -1.
                    string NameSprite = spr.sprite.name;
                    for (int k = 0; k < texture.arSprites.Length; k++)
                    {
                        if (texture.arSprites[k] == null)
                        {
                            continue;
                        }

                        if (texture.arSprites[k].name == NameSprite)
                        {
                            index = k;
                            break;
                        }
                    }
                }
            }

            int NumberMatch3 = -1;
            int CountForFinish = -1;
            if (tempGo.GetComponent<Match3Activated>() != null)
            {
                NumberMatch3 = tempGo.GetComponent<Match3Activated>().NumberMatch3Location;
                CountForFinish = tempGo.GetComponent<Match3Activated>().CountPointForFinish;
            }

            string NumberLocation = string.Empty;
            if (tempGo.GetComponent<LocationActivated>() != null)
            {
                NumberLocation = tempGo.GetComponent<LocationActivated>().NumberLocation;
            }

            CheckEntity sEn = new CheckEntity(tempGo.name, tempGo.transform.position, tempGo.transform.localScale, tempGo.transform.localEulerAngles, tempCol, index, NumberMatch3, NumberLocation, CountForFinish);
            lst.Add(sEn);
        }

        LocationEntity entity = new LocationEntity(lst, LocationManager.Instance.MaxCountSteps, LocationManager.Instance.Task);


        BinaryFormatter binf = new BinaryFormatter();
        // The path is the base folder plus "Location", the number and ".dat", the pattern
        // UpdateLocationsNames reads back.
        string nameLoc = LocationManager.Instance.GetPathBaseLocation() + "Location" + LocationManager.Instance.NumLocation + ".dat";
        // FileMode.Create overwrites an existing file, and the using block closes the stream even
        // if serialization throws.
        using (Stream ssaveFile = new FileStream(nameLoc, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            binf.Serialize(ssaveFile, entity);
        }
    }
}
