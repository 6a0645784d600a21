using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary> Камера для города </summary>
public class CityCamera : BrameroBehaviour<CityCamera>
{
    /// <summary> Типы поведения камеры </summary>
    public enum ModeType
    {
        /// <summary> Ничего не делаем </summary>
        None,

        /// <summary> Управление кнопками вертикали и горизонтали клавиатуры </summary>
        Buttons,

        /// <summary> Позиционирование камеры на конкретную точку </summary>
        Point,

        /// <summary> Простановка на точку относительно объекта </summary>
        Target,

        /// <summary> Управление мышкой </summary>
        Mouse,

        /// <summary> Затухание инерционное мышкой </summary>
        Inertia,

        /// <summary> Позиционирование камеры относительно скринборда </summary>
        BoardScreen
    }

    /// <summary> Текущий режим </summary>
    ModeType CameraMode;

    /// <summary> Цель (таргет) </summary>
    Transform Target;

    /// <summary> Точка на которую необходимо позиционировать камеру </summary>
    Vector3 TargetPoint;

    /// <summary> Только для фокусировки игровой камеры. Запрещает двигать основную камеру </summary>
    bool GameControlOnly;

    /// <summary> Смещение камеры относительно точки </summary>
    public Vector3 offsetCamera;

    /// <summary> Отложеное событие типа смещения </summary>
    CameraTask camTask;

    /// <summary> Используется при инерции и управлении мышкой для получения "прошлых" позиций камеры </summary>
    Vector3 startPosition;

    /// <summary> Время удержания кнопки мышки </summary>
    float TimePressDown;

    /// <summary> Значение затухания инерции. Чем больше значение тем быстрее затухание </summary>
    float SensetivityInertia = 0.15f;

    /// <summary> Выход камеры за границы экрана </summary>
    float pixBoardScreen = 10;

    /// <summary> Закешированный флаг говорящий о том что нажали какую либо кнопку на интерфейсе </summary>
    private bool guiPressed = false;

    /// <summary> Триггер нажатой кнопки интерфейса, первый фрейм после нажатия кнопки возвращаем false что бы не сбрасывать камеру в начальное положение, второй фрейм - true. Для того что бы камера при нажати любой кнопки на интрефейсе не следвоала на указанный объект.</summary>
    public bool isGuiPressed
    {
        // Setting true resets the mode to None before the flag is stored, so the next LateUpdate
        // only clears the flag and skips one frame of camera control.
        get { return this.guiPressed; }
        set
        {
            if (value)
                this.Init(ModeType.None);

            this.guiPressed = value;
        }
    }

    void Start()
    {
    }

    /// <summary> Обновление режима простоновки </summary>
    /// <param name="gameControlOnly">True - режим сфокусированности на главном герое</param>
    public void UpdateGameControl(bool gameControlOnly)
    {
    }

    /// <summary> Обновить состояние камеры (смещения, таргеты) </summary>
    /// <param name="mode">Режим простановки</param>
    /// <param name="targetPoint">Точка на которую позиционируется</param>
    /// <param name="target">Объект с которым работаем</param>
    /// <param name="teleport">Телепортировать на нужную точку</param>
    /// <param name="inNextFrame">Действия выполнить на следующем кадре</param>
    public void Init(ModeType mode, Vector3? targetPoint = null, Transform target = null, bool teleport = false, bool inNextFrame = false)
    {
        // In debug mode every mode except Buttons is ignored, so only keyboard panning can move
        // the camera there.
        if (BrameroDebug.DebugMode && mode != ModeType.Buttons)
            return;

        // A deferred call keeps only the latest request: a second call before the routine runs
        // overwrites camTask, and both coroutines then apply that one task.
        if (inNextFrame)
        {
            camTask = new CameraTask(mode, targetPoint, target, teleport);
            StartCoroutine(CamTaskRoutine());
            return;
        }

        // A null point keeps the previous TargetPoint, so Point mode reuses the last point it was
        // given.
        if (targetPoint != null)
            TargetPoint = targetPoint.Value;
        this.Target = target;

        // Teleport for any mode other than Point or Target leaves next at zero, which moves the
        // camera to the world origin without clamping.
        if (teleport)
        {
            Vector3 next = Vector3.zero;

            switch (mode)
            {
                case ModeType.Point:
                    next = BoardCamera(TargetPoint + offsetCamera);
                    break;
                case ModeType.Target:
                    // This value is overwritten on the next line; only the clamped position ahead
                    // of the target counts.
                    next = Target.position + offsetCamera;
                    // Aims three units along the target's forward direction plus five on Z, so the
                    // target sits lower in the view. Target must not be null here.
                    next = BoardCamera(Target.position + Target.forward * 3 + offsetCamera + new Vector3(0, 0, 5));
                    break;
            }

            transform.position = next;
        }

        CameraMode = mode;
    }

    /// <summary> Отложеная установка камеры </summary>
    IEnumerator CamTaskRoutine()
    {
        // Waits two end-of-frame points so the task is applied after the following frame's
        // LateUpdate has run.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (camTask != null)
        {
            Init(camTask.Mode, camTask.TargetPoint, camTask.Target, camTask.Teleport);
            camTask = null;
        }
    }

    /// <summary> Использйте только в LateUpdate (для позиционирования) </summary>
    void LateUpdate()
    {
        if (isGuiPressed)
        {
            isGuiPressed = false;
            return;
        }

        // The player gets free camera control only when no task is running, the heroine has no
        // route left and the quest group is above 10. Otherwise only the scripted modes move the
        // camera.
        if (QuestManager.Instance != null && QuestManager.Instance.TaskInProcess == 0 && CityGirlHero.Instance != null && CityGirlHero.Instance.moveControler != null && CityGirlHero.Instance.moveControler.Route.Count == 0 && QuestManager.Instance.Group > 10)
            GameControlOnly = false;
        else
            GameControlOnly = true;

        switch (CameraMode)
        {
            case ModeType.None:
                if (GameControlOnly)
                    return;

                if (MouseControl())
                    break;

                if (ButtonsControl())
                    break;

                if (BoardScreenControl())
                    break;

                break;
            case ModeType.BoardScreen:
                if (GameControlOnly)
                    return;

                if (ButtonsControl())
                    break;

                Vector3 boardPos = BoardScreen();
                Rect rect = new Rect(0, 0, Screen.width, Screen.height);
                // Edge scrolling stops once the clamped position no longer changes, such as at a
                // map border, or when the pointer leaves the window.
                if (boardPos != transform.position && rect.Contains(Input.mousePosition))
                    transform.position = boardPos;
                else
                    Init(ModeType.None);

                break;
            case ModeType.Buttons:
                if (GameControlOnly)
                    return;

                if (MouseControl())
                    break;

                Vector3 nextPos = UpdatePosButtons();

                if (nextPos != transform.position)
                    transform.position = UpdatePosButtons();
                else
                    Init(ModeType.None);

                break;
            case ModeType.Point:
                if (!GameControlOnly)
                {
                    if (BoardScreenControl())
                        break;

                    if (ButtonsControl())
                        break;

                    if (MouseControl())
                        break;
                }

                // Плавное смещение на нужную позицию
                Vector3 poinTarget = TargetPoint + offsetCamera;

                // Lerp by deltaTime times speed only approaches the point. The 0.3 unit dead zone
                // stops endless tiny moves. Point mode never switches back to None on its own.
                if ((poinTarget - transform.position).magnitude > 0.3f)
                    transform.position = Vector3.Lerp(transform.position, poinTarget, Time.deltaTime * CityCameraOptions.Instance.SpeedToPoint);
                break;
            case ModeType.Target:
                if (!GameControlOnly)
                {
                    if (ButtonsControl())
                        break;

                    if (MouseControl())
                        break;
                }

                Vector3 target = BoardCamera(Target.position + Target.forward * 3 + offsetCamera + new Vector3(0, 0, 5));

                // Target follow is not clamped here beyond BoardCamera and stops inside one unit
                // of distance. Slerp by deltaTime gives a slow ease-in.
                if ((target - transform.position).magnitude > 1)
                    transform.position = Vector3.Slerp(transform.position, target, Time.deltaTime);
                break;
            case ModeType.Mouse:
                if (GameControlOnly)
                    return;

                if (ButtonsControl())
                    break;

                if (TargetPoint != Input.mousePosition)
                {
                    // A screen-space drag is mapped to the ground plane: screen Y becomes world Z
                    // and height stays fixed. Dragging left moves the camera right, because the
                    // point is subtracted.
                    Vector3 pointer = TargetPoint - Input.mousePosition;
                    pointer.z = pointer.y;
                    pointer.y = 0;

                    if (Input.GetMouseButtonUp(0)) // Отпуск кнопки
                    {
                        Init(ModeType.Buttons);

                        // A release within TimeControlInertia seconds of the press (0.4 by
                        // default) starts inertia. The push equals the held time times the
                        // distance already dragged, along the drag direction. Example: 0.2 s held
                        // after 5 units dragged gives a 1 unit push.
                        if (TimePressDown + CityCameraOptions.Instance.TimeControlInertia > Time.time)
                        {
                            Vector3 next = pointer.normalized;
                            next.x *= (Time.time - TimePressDown) * Vector3.Distance(transform.position, startPosition);
                            next.z *= (Time.time - TimePressDown) * Vector3.Distance(transform.position, startPosition);
                            Init(ModeType.Inertia, transform.position + next);
                        }
                        else
                            Init(ModeType.None);
                        break;
                    }

                    if (Input.GetMouseButton(0))
                    {
                        // The offset is applied from the position at press time, not accumulated
                        // per frame. The 0.1 factor scales pixels down to world units, for example
                        // 100 px × 0.8 × 0.1 = 8 units.
                        pointer = BoardCamera(startPosition + (pointer * CityCameraOptions.Instance.MouseSensetivity) * 0.1f);
                        transform.position = pointer;
                    }
                    else
                        TargetPoint = Input.mousePosition;
                }
                break;
            case ModeType.Inertia:
                if (!GameControlOnly)
                {
                    if (BoardScreenControl())
                        break;

                    if (ButtonsControl())
                        break;

                    if (MouseControl())
                        break;
                }

                // Step = gap × 0.15 × gap length, so it shrinks with the square of the gap. A
                // large gap (about 6.7 units or more) overshoots. Ends below 0.01 unit or when
                // clamping stops movement.
                Vector3 nextMove = (TargetPoint - transform.position) * SensetivityInertia * Vector3.Distance(transform.position, TargetPoint);
                nextMove = BoardCamera(transform.position + nextMove);
                if ((transform.position - nextMove).magnitude > 0.01f)
                    transform.position = nextMove;
                else
                    Init(ModeType.None);
                break;
        }
    }

    /// <summary> Дартс позиции камеры к границам экрана </summary>
    bool BoardScreenControl()
    {
        Vector3 mp = Input.mousePosition;

        // The edge band is pixBoardScreen (10) pixels wide on each side of the window.
        if (mp.x < pixBoardScreen || mp.x > Screen.width - pixBoardScreen ||
            mp.y < pixBoardScreen || mp.y > Screen.height - pixBoardScreen)
        {
            Init(ModeType.BoardScreen);
            return true;
        }
        return false;
    }

    /// <summary> Следование камеры за границами экрана </summary>
    Vector3 BoardScreen()
    {
        Vector3 mp = Input.mousePosition;
        Vector3 next = transform.position;

        if (mp.x < pixBoardScreen)
            next = Left(next);
        if (mp.x > Screen.width - pixBoardScreen)
            next = Right(next);
        if (mp.y < pixBoardScreen)
            next = Down(next);
        if (mp.y > Screen.height - pixBoardScreen)
            next = Up(next);

        return BoardCamera(next);
    }

    /// <summary> Кнопочное управление камерой </summary>
    bool ButtonsControl()
    {
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.A) ||
            Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) ||
            Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            Init(ModeType.Buttons);
            return true;
        }
        return false;
    }

    /// <summary> Управление камерой мышкой </summary>
    bool MouseControl()
    {
        if (Input.GetMouseButtonDown(0)) // Нажатие кнопки
        {
            TimePressDown = Time.time;
            startPosition = transform.position;
            Init(ModeType.Mouse, Input.mousePosition);
            return true;
        }
        return false;
    }

    /// <summary> Обновление позиции камеры с кнопки </summary>
    Vector3 UpdatePosButtons()
    {
        Vector3 next = transform.position;

        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            next = Up(next);

        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            next = Down(next);

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            next = Left(next);

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            next = Right(next);

        if (!BrameroDebug.DebugMode)
            next = BoardCamera(next);

        return next;
    }

    /// <summary> Двигать камеру вправо </summary>
    Vector3 Right(Vector3 next)
    {
        next.x += CityCameraOptions.Instance.SpeedButtons * Time.deltaTime;
        return next;
    }

    /// <summary> Двигать камеру влево </summary>
    Vector3 Left(Vector3 next)
    {
        next.x -= CityCameraOptions.Instance.SpeedButtons * Time.deltaTime;
        return next;
    }

    /// <summary> Двигать камеру вниз </summary>
    Vector3 Down(Vector3 next)
    {
        next.z -= CityCameraOptions.Instance.SpeedButtons * Time.deltaTime;
        return next;
    }

    /// <summary> Двигать камеру вверх </summary>
    Vector3 Up(Vector3 next)
    {
        next.z += CityCameraOptions.Instance.SpeedButtons * Time.deltaTime;
        return next;
    }

    /// <summary> Ограничение позиции камеры по границам сцены </summary>
    Vector3 BoardCamera(Vector3 next)
    {
        // Clamps only X and Z, while Y is kept. With the defaults X stays in -1605..-1570 and Z in
        // -25..11.
        if (next.x < CityCameraOptions.Instance.MinX)
            next.x = CityCameraOptions.Instance.MinX;
        if (next.x > CityCameraOptions.Instance.MaxX)
            next.x = CityCameraOptions.Instance.MaxX;
        if (next.z > CityCameraOptions.Instance.MaxZ)
            next.z = CityCameraOptions.Instance.MaxZ;
        if (next.z < CityCameraOptions.Instance.MinZ)
            next.z = CityCameraOptions.Instance.MinZ;
        return next;
    }

    /// <summary> Отложеная задача для этой камеры. Для того что бы нужные позиции просчитывались в позднем апдэйте нужно до 1 кадра задержать запуск таких событий </summary>
    public class CameraTask
    {
        public ModeType Mode;
        public Vector3? TargetPoint;
        public Transform Target;
        public bool Teleport;

        /// <summary>
        /// Stores the arguments of Init. The inNextFrame flag is dropped, so replaying the task
        /// never defers again.
        /// </summary>
        public CameraTask(ModeType mode, Vector3? targetPoint = null, Transform target = null, bool teleport = false)
        {
            Mode = mode;
            TargetPoint = targetPoint;
            Target = target;
            Teleport = teleport;
        }
    }
}

/// <summary> Настройки поведения камеры </summary>
public class CityCameraOptions : BrameroBehaviour<CityCameraOptions>
{
    /// <summary> Скорость перемещения на кнопки </summary>
    public float SpeedButtons = 20;

    /// <summary> Скорость перемещения если необходимо показать точку </summary>
    public float SpeedToPoint = 20;

    /// <summary> Границы карты </summary>
    public float MinX = -1605;
    /// <summary>
    /// These bounds are in world units and are used by BoardCamera to clamp X and Z.
    /// </summary>
    public float MaxX = -1570;
    public float MinZ = -25;
    public float MaxZ = 11;

    /// <summary> Чувствительность при управлении мышкой </summary>
    public float MouseSensetivity = 0.8f;

    /// <summary> Время после которого затухает инерция камеры при звпуске кнопки мыши </summary>
    public float TimeControlInertia = 0.4f;
}
