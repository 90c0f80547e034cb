/*
 * Plays the level-up reward window. On Show it clears what the last showing left behind, launches
 * six fireworks 0.4 s apart and starts the base show with the gold, crystal and icon objects. When
 * the show animation ends, a chain of callbacks reveals the content in turn: level number,
 * available title, queued upgrade icons, achievement title, then the gold and crystal amounts with
 * sparks. Upgrades are queued beforehand with AddNewAvailable and consumed by one showing. OK
 * removes the fireworks and sparks, hides the window and removes it from the WindowManager queue.
 */
using UnityEngine;
using System.Collections;

public class LevelUpWindowScript : BaseWindowScript
{
    #region заданное перед запуском
    public GameObject salutePrefab;
    public GameObject sparkPrefab;
    /// <summary>
    /// Index of the next salute slot to fill; each NShowSalute coroutine advances it.
    /// </summary>
    private int curr;
    private GameObject[] salutes;
    private Vector3 salutePos;
    //уровень который изучен > того что был
    public int level;
    public string window_title;
    public string available_title;
    public string achieve_title;
    public string button_title;
    public int gold_value;
    public int kristall_value;
    #endregion
    /// <summary>
    /// Upgrades queued by AddNewAvailable for the next showing; set to null once they have been
    /// shown.
    /// </summary>
    private NewAvailable[] navailable;

    /// <summary>
    /// Instances made for the current showing; curr_icon is the index of the next one to reveal.
    /// </summary>
    private GameObject[] icons;
    private int curr_icon;

    /// <summary>
    /// Saved by ShowNewAvailable and called when the last icon has appeared.
    /// </summary>
    private TextAppearanceScript.OnCompleteDelegate _callBackAvailable;


    void Start() {
        salutePos = this.transform.position;
        Init();
        AddFuncToButton(GetChild("OkBtn"), OnOkBtnClicked);
        AddFuncToButton(GetChild("BtnTwitter"), OnTwitterBtnClicked);
        AddFuncToButton(GetChild("BtnFaceBook"), OnFaceBookBtnClicked);
        // Deactivated right after setup; Show activates it again.
        Util.DeactivateObject(gameObject);
    }
    void OnOkBtnClicked() {
        DestroySalute();
        Hide();
        WindowManager.DeleteWindowFromQueue(this.name);
    }

    void OnTwitterBtnClicked() { }

    void OnFaceBookBtnClicked() { }

    void DestroyEffects() {
        TextAppearanceScript.DestroyEffect(GetChild("levelTF"));
        TextAppearanceScript.DestroyEffect(GetChild("availableTF"));
        TextAppearanceScript.DestroyEffect(GetChild("achieveTF"));
        TextAppearanceScript.DestroyEffect(GetChild("goldTF"));
        TextAppearanceScript.DestroyEffect(GetChild("kristallTF"));
    }

    //показать 
    public override void Show() {
        gameObject.active = true;
        // Runs after activation: it turns off children from the previous showing, empties their
        // labels and destroys old icon instances.
        ClearData();
        ShowSalute();
        DestroyEffects();
        transform.Find("titleTF").gameObject.GetComponent<UILabel>().text = window_title;
        transform.Find("OkBtn").transform.Find("Label").gameObject.GetComponent<UILabel>().text = button_title;

        base.Show(
            1.5f, new GameObject[] {
            GetChild("gold"),
            GetChild("kristall"),
            GetChild("icon1"),
            GetChild("icon2"),
            GetChild("icon3") }
        );
    }
    //после появдения
    protected override void OnCompleteWindowShow() {
        ShowTextsAndAchieves();
    }

    /// <summary>
    /// Each step's completion callback starts the next one. The delegates are defined inside-out,
    /// but they run in this order: level, available title, icons, achievement title, gold, crystal.
    /// </summary>
    private void ShowTextsAndAchieves() {
        //after5
        TextAppearanceScript.OnCompleteDelegate after5 = () => {
            //after6
            TextAppearanceScript.OnCompleteDelegate after6 = () => {
                //after7
                TextAppearanceScript.OnCompleteDelegate after7 = () => {
                    //after8
                    TextAppearanceScript.OnCompleteDelegate after8 = () => {
                        TextAppearanceScript.OnCompleteDelegate after10 = () => {
                            GetChild("kristall").active = true;
                            EffectsScript.ShowSparksText(
                                GetChild("kristallTF"),
                                sparkPrefab,
                                "" + kristall_value
                            );
                        };
                        //after9
                        TextAppearanceScript.OnCompleteDelegate after9 = () => {
                            EffectsScript.ShowSparksText(
                                GetChild("goldTF"),
                                sparkPrefab,
                                "" + gold_value,
                                after10
                            );
                        };
                        // The gold object is activated before its sparks text, and the crystal
                        // object only after the gold text completes.
                        GetChild("gold").active = true;
                        after9();
                    };
                    EffectsScript.WriteTextInFieldWithEffect(
                        GetChild("achieveTF"),
                        achieve_title,
                        after8
                    );
                };
                ShowNewAvailable(after7);
            };
            EffectsScript.WriteTextInFieldWithEffect(
                GetChild("availableTF"),
                available_title,
                after6
            );
        };
        EffectsScript.ShowTextScale(
            GetChild("levelTF"),
            "" + level,
            after5
        );
    }
    private void ShowNewAvailable(TextAppearanceScript.OnCompleteDelegate callBack) {
        // With nothing queued, the callback is called at once so the chain goes on.
        if (navailable == null || navailable.Length == 0) {
            callBack();
            return;
        }
        _callBackAvailable = callBack;
        GameObject availablePos = this.GetChild("availablePos");
        Vector3 pos = availablePos.transform.position;
        UISprite firstIconSpr = navailable[0].iconPrefab.transform.Find("Sprite").GetComponent<UISprite>();
        float iconWidth = firstIconSpr.cachedTransform.localScale.x;
        // With icon width w and anchor x, one icon sits at x; two start at x-w/2 with a step of
        // 2w; more than two start at x-w with a step of 1.5w. For w=100 and x=0, two icons land at
        // -50 and 150, and three land at -100, 50 and 200.
        float iconFirstPosX = navailable.Length == 1 ? pos.x : navailable.Length == 2 ? pos.x - iconWidth / 2 : pos.x - iconWidth;
        float iconDeltaPosX = navailable.Length == 1 ? 0 : navailable.Length == 2 ? iconWidth : iconWidth / 2;

        icons = new GameObject[navailable.Length];
        for (int i = 0; i < navailable.Length; i++) {
            icons[i] = (GameObject)UnityEngine.Object.Instantiate(navailable[i].iconPrefab);
            icons[i].active = false;
            Vector3 availablePosI = pos;
            availablePosI.x = iconFirstPosX + i * (iconDeltaPosX + iconWidth);
            icons[i].transform.position = availablePosI;
            // Named icon1, icon2 and so on, so the next showing's ClearData finds and destroys
            // them.
            icons[i].name = "icon" + (i + 1);
            icons[i].transform.parent = this.transform;

        }

        curr_icon = 0;
        for (int i = 0; i < navailable.Length; i++) {

            // One coroutine per icon, delayed 0, 0.5, 1.0 s and so on. Each reveals
            // icons[curr_icon], not its own index, so the icons appear in array order.
            StartCoroutine("ShowNextIcon", i * 0.5f);
        }
        // The upgrades are shown: the next showing lists only those added for it.
        navailable = null;
    }
    IEnumerator ShowNextIcon(float time) {
        yield return new WaitForSeconds(time);
        EffectsScript.ShowScaleAppearance(icons[curr_icon]);
        curr_icon++;
        // True after the final icon; with three icons that is when curr_icon reaches 3.
        if (curr_icon > icons.Length - 1) {
            _callBackAvailable();
        }
    }
    private void ClearData() {
        // Any child whose name contains "icon" is destroyed, including the instances made by
        // ShowNewAvailable.
        foreach (Transform child in this.transform) {
            child.gameObject.active = false;
            UILabel label = child.gameObject.GetComponent<UILabel>();
            if (label != null)
                label.text = string.Empty;
            if (child.name.IndexOf("icon") > -1) {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
    private void ShowSalute() {
        salutes = new GameObject[6];
        curr = 0;
        // Set on the prefab before instancing, so each salute copy carries layer 8.
        salutePrefab.layer = 8;
        for (int i = 0; i < salutes.Length; i++) {
            StartCoroutine("NShowSalute", 0.4f * i);
        }
    }
    //начать салют
    IEnumerator NShowSalute(float time) {
        yield return new WaitForSeconds(time);
        if (curr < salutes.Length) {
            salutes[curr] = (GameObject)UnityEngine.Object.Instantiate(salutePrefab);
            // The integer Random.Range excludes its maximum, so the offset is -100..99
            // horizontally and -90..89 vertically around the window position, with z pushed by 10.
            Vector3 newPos = salutePos + new Vector3(Random.Range(-100, 100), Random.Range(-90, 90), 10);
            salutes[curr].transform.position = newPos;
            salutes[curr].transform.Rotate(new Vector3(0f, 180f, 0f));
            curr++;
        }
    }
    //убрать салют
    private void DestroySalute() {
        if (salutes != null) {
            for (int i = 0; i < salutes.Length; i++) {
                UnityEngine.Object.Destroy(salutes[i]);
            }
        }
        salutes = null;
        // Also removes any child named spark left by the sparks text effects.
        foreach (Transform child in this.transform) {
            if (child.gameObject.name == "spark") {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
    }
    /// <summary>
    /// структура нового доступного апгрейда.
    /// </summary>
    private struct NewAvailable
    {
        public GameObject iconPrefab;
    }

    public void AddNewAvailable(GameObject iconPrefab) {
        // Keeps at most three queued upgrades: adding a fourth to a list of three discards the
        // list, so adding A, B, C, D leaves only D.
        if (navailable != null && navailable.Length > 2) //если заменяется на новый показ окна - навайлабле пустой, тогда будет все равно меньше 3
        {
            navailable = null;
        }

        // Grows the array by one, copies the existing entries and puts the new prefab last.
        NewAvailable[] newArray = new NewAvailable[navailable != null ? navailable.Length + 1 : 1];
        if (navailable != null)
            for (int i = 0; i < navailable.Length; i++) {
                newArray[i] = navailable[i];
            }

        newArray[newArray.Length - 1].iconPrefab = iconPrefab;

        navailable = newArray;
    }
}
