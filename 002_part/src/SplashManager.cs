/*
 * Shows splash images from two StreamingAssets folders one after another, fading each in, holding
 * it and fading it out. Awake loads png and jpg files into sprites, and Init starts SplashRoutine.
 * A click can start a fade-out early. After the last image, BlackRoutine fades the background and
 * destroys the splash hierarchy. Only the first instance is kept, and it survives scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour {
    // Singleton
    private static bool firstLoad = true;
    public static SplashManager Instance { get; private set; }

    private Image sprR;
    public List<Sprite> lstTextures;
    private readonly string[] ar = { "*.png", "*.jpg" };

    // State
    private bool HideOn = false;
    private int Index = 0;
    private bool AddAlfa = true;
    private float Step = 0.015f;
    float timeFrame = 0.01f;
    Color NextColor;

    // Init
    private Image srBlack;
    private bool isInit;

    private void Awake() {
        // firstLoad is static, so any later copy destroys its own parent while the first, kept by
        // DontDestroyOnLoad, stays as Instance.
        if (firstLoad) {
            firstLoad = false;
            Instance = this;
            lstTextures = new List<Sprite>();
            this.InitSplashes();
            this.Init();
            DontDestroyOnLoad(transform.parent.gameObject);
        }
        else {
            Destroy(transform.parent.gameObject);
        }
    }

    private void InitSplashes() {
        List<string> lstNames = new List<string>();
        string path = Application.streamingAssetsPath + "/Splash/";

        var item = this.InitNames(lstNames, path);

        // Only the first folder's names are sorted; second-folder images follow in GetFiles order,
        // png before jpg.
        lstNames.Sort();
        this.LoadSplashes(lstNames, path);
        lstNames.Clear();

        path = Application.streamingAssetsPath + "/BribefenAssets/LocResources/Splash/";
        item = this.InitNames(lstNames, path);

        this.LoadSplashes(lstNames, path);
    }

    void LoadSplashes(List<string> lstNames, string path) {
        for (int i = 0; i < lstNames.Count; i++) {
            Stream file = new FileStream(path + lstNames[i], FileMode.Open, FileAccess.Read);

            byte[] binaryData = new byte[file.Length];
            file.Read(binaryData, 0, (int)file.Length);
            file.Close();

            Texture2D texture = new Texture2D(1, 1);
            // LoadImage resizes the 1x1 placeholder to the decoded image, so the rect covers the
            // whole picture, pivoted at its centre.
            texture.LoadImage(binaryData);

            lstTextures.Add(Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
    }

    DirectoryInfo InitNames(List<string> lstNames, string path) {
        var directoryInfo = new DirectoryInfo(path);

        for (int i = 0; i < this.ar.Length; i++) {
            var files = directoryInfo.GetFiles(this.ar[i]);

            foreach (var item in files) {
                lstNames.Add(item.Name);
            }
        }

        return directoryInfo;
    }

    void Update() {
        // Skips a splash only once it is over 30% visible and the final fade has not begun; the
        // name-based stop works because the routine is started by name.
        if (Input.GetMouseButtonDown(0) && NextColor.a > 0.3f && !HideOn) {
            AddAlfa = false;
            StopCoroutine("SplashRoutine");
            StartCoroutine("SplashRoutine");
        }
    }

    public void Init() {
        // With no images no coroutine starts, so the splash is not hidden here.
        if (this.lstTextures.Count > 0) {
            this.StartInit();
            this.SetBlackColor(1);

            this.HideOn = false;
            this.Index = 0;
            this.AddAlfa = true;
            this.NextColor.a = 0;

            this.sprR.sprite = this.lstTextures[0];

            StartCoroutine("SplashRoutine");
        }
    }

    private void StartInit() {
        if (!this.isInit) {
            this.sprR = this.transform.FindChild("Image").GetComponent<Image>();
            this.srBlack = this.transform.FindChild("Background").GetComponent<Image>();

            this.isInit = true;
            this.NextColor = this.sprR.color;
        }
    }

    IEnumerator SplashRoutine() {
        while (true) {
            if (HideOn)
                yield break;

            // At 0.015 per 0.01 s tick a fade-in takes about 67 ticks; at full alpha it eases back
            // to 0.95, holds 1.5 s, then fades out, and at zero it moves to the next image.
            NextColor.a += AddAlfa ? Step : -Step;
            sprR.color = NextColor;

            if (NextColor.a <= 0) {
                UpdateIndex();
                AddAlfa = true;
            }
            else if (NextColor.a >= 1) {
                while (NextColor.a > 0.95f) {
                    NextColor.a -= Step * 1f;
                    sprR.color = NextColor;

                    yield return new WaitForSeconds(timeFrame);
                }

                yield return new WaitForSeconds(1.5f);

                AddAlfa = false;
            }

            yield return new WaitForSeconds(timeFrame);
        }
    }

    private IEnumerator BlackRoutine() {
        if (this.srBlack != null) {
            while (NextColor.a > 0) {
                // Starts from the alpha of 1 set in UpdateIndex, so the background fades in 20
                // steps of 0.05, about 0.4 s, before Hide.
                this.SetBlackColor((NextColor.a -= 0.05f));
                yield return new WaitForSeconds(0.02f);
            }
        }
        this.Hide();
    }

    private void SetBlackColor(float alfa) {
        if (this.srBlack != null) {
            var c = this.srBlack.color;
            c.a = alfa;
            this.srBlack.color = c;
        }
    }

    void UpdateIndex() {
        Index++;

        if (Index < lstTextures.Count) {
            sprR.sprite = lstTextures[Index];
        }
        else {
            NextColor.a = 1;
            StopCoroutine("SplashRoutine");
            StartCoroutine(BlackRoutine());

            // Blocks clicks and makes any running SplashRoutine step end at its next check.
            HideOn = true;
        }
    }

    public void Hide() {
        Destroy(transform.parent.gameObject);
    }
}
