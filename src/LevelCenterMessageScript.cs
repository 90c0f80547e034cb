using UnityEngine;

/// <summary>
/// Level center message script.
/// </summary>
public class LevelCenterMessageScript : MonoBehaviour
{
    public static bool isShown = false;
    private static LevelCenterMessageScript _instance;
    UILabel _messageTF;

    //при старте
    void Start() {
        _instance = this;
        checkIfShouldShowMessage();
    }
    //если режим не тутор, вызывается инфо об уровне
    public static void checkIfShouldShowMessage() {
        if (shouldShowMessage) {
            string message_key = "#tutorial_level_mode_" + UserDataStorage.mode;
            setMessageActive(true, message_key);
        }
        else {
            setMessageActive(false);
        }
    }
    //показать если _active true
    public static void setMessageActive(bool _active, string message_key = "") {
        instance.messageTF.text = Localization.instance.Get(message_key);
        instance.gameObject.SetActiveRecursively(_active);
        isShown = _active;
    }
    /// <summary>
    /// Sets the fade active. not used
    /// </summary>
    /// <param name="_active">Active.</param>
    void setFadeActive(bool _active) {
        GameObject fade = transform.parent.FindChild("Fade").gameObject;
        UISprite fadeSprite = fade.GetComponent<UISprite>();
        fadeSprite.alpha = _active ? 0.4f : 1f;
        fade.active = _active;
    }

    //получить этот класс
    public static LevelCenterMessageScript instance {
        get {
            if (_instance == null) {
                _instance = GameObject.Find("LevelCenterMessage").GetComponent<LevelCenterMessageScript>();
            }
            return _instance;
        }
    }

    ///получить UILabel с текстом в centerMessage.
    public UILabel messageTF {
        get {
            if (_messageTF == null) {
                _messageTF = this.gameObject.GetComponent<UILabel>();
            }
            return _messageTF;
        }
    }

    public static bool _shouldShowMessage = false;
    //если не режим тутор и на сцене есть объект StandartMovie
    private static bool shouldShowMessage {
        get {
            return TutorialScript.Complete
				&& GameObject.Find("StandartMovie") != null;
        }
    }

    //если клик на уровне, то исчезает, для среднего сообщения
    void Update() {
        if (isShown && Input.GetMouseButtonUp(0)) {
            setMessageActive(false);
        }

    }
}
