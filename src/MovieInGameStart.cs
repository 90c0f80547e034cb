/*
 * Shows the opening slideshow of sprite frames with captions, then loads a level. ShowStartMovie
 * instantiates the UI prefab, hides every frame and the caption, and starts ShowNextFrame.
 * ShowNextFrame fades out the previous frame and caption, sets the next caption and fades in the
 * new frame. Each fade-in's completion advances curFrame and restarts the coroutine after
 * FrameShowTime. Clicks hurry the sequence, and once every frame has been shown, EndMovie sets the
 * default mode, marks the movie as watched and loads level 31.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;


// Класс демонстрационного видео
public class MovieInGameStart : MonoBehaviour
{
    private const string PREFAB_PATH = "";
    
    public List<UISprite> MovieFrames;
    public UILabel MovieText;  
    public int curFrame;
    public EaseType FrameEaseType;
    public float FrameFadeTime = 1f;
    public float FrameShowTime = 3f;
    private bool skipClicked;
    
    public static MovieInGameStart _instance;
    public static MovieInGameStart instance
    {
        get
        {
            // Falls back to finding the object named StartGameMovie when Start has not yet
            // registered an instance.
            if (_instance == null) _instance = GameObject.Find("StartGameMovie").GetComponent<MovieInGameStart>();
            return _instance;
        }
    }
    
    // Авторегистрация
    void Start()
    {
        _instance = this;
        skipClicked = false;
        MovieText.text = string.Empty;
    }
    
    private float clickTime;
    private bool CanClick
    {
        get
        {
            // A click is accepted only more than two seconds after the last accepted one.
            // clickTime starts at 0, so clicks in the first two seconds of game time are ignored
            // too.
            return Time.time - clickTime > 2;
        }
    }
    
    // Показ демо-видео
    private static void InstantiateMovie()
    {
        GameObject movie = Instantiate(Resources.Load("NewGameMovieUI")) as GameObject;
        movie.name = "NewGameMovieUI";
    }
    
    public static void ShowStartMovie()
    {
        InstantiateMovie();
        instance.InitFrames();
        instance.curFrame = 0;
        instance.StartCoroutine("ShowNextFrame", 0.8f);
    }

    private void EndMovie()
    {
        UserDataStorage.mode = Level.LevelMode.DEFAULT;
        UserDataStorage.WatchedStartMovie = true;
        CurrentLevelData.LoadLevel(31);
    }
    
    IEnumerator ShowNextFrame(float time)
    {
        if (curFrame >= MovieFrames.Count)
        {
            yield return new WaitForSeconds(time);
            // A pending click adds one more wait of the same length and clears the flag. With a
            // zero delay the check is skipped and the flag stays set.
            if (time > 0 && skipClicked)
            {
                skipClicked = false;
                yield return new WaitForSeconds(time);
            }
            EndMovie();
        } 
        else
        {
            Debug.Log("ShowNextFrame curFrame < MovieFrames.Count");    
            yield return new WaitForSeconds(time);
            if (time > 0 && skipClicked)
            {
                skipClicked = false;
                yield return new WaitForSeconds(time);
            }
            
            // The first frame has no predecessor to fade out, so its caption and picture fade
            // straight in; the else branch below then tweens the same frame in again and advances.
            if (curFrame == 0)
            {
                Debug.Log("ShowNextFrame curFrame ============0");    
                SetFrameText(curFrame);
                HOTween.To(MovieText, FrameFadeTime,
                    new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(FrameEaseType));
                HOTween.To(MovieFrames[curFrame], FrameFadeTime,
                    new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(FrameEaseType));
            }
            
            if (curFrame > 0 && curFrame < MovieFrames.Count)
            {   
                Debug.Log("ShowNextFrame curFrame > 0");    
                // The caption and the previous frame fade out together. Only when that frame's
                // fade ends does the new caption appear and the next frame fade in.
                HOTween.To(MovieText, FrameFadeTime,
                    new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(FrameEaseType));
                HOTween.To(MovieFrames[curFrame - 1], FrameFadeTime,
                    new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(FrameEaseType)
                        .OnComplete(() =>
                    {
                        SetFrameText(curFrame);
                        HOTween.To(MovieText, FrameFadeTime,
                            new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(FrameEaseType));
                        HOTween.To(MovieFrames[curFrame], FrameFadeTime,
                            new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(FrameEaseType)
                                .OnComplete(() =>
                        {
                            // curFrame advances only once a fade-in finishes, and the next step
                            // then waits FrameShowTime.
                            curFrame++;
                            instance.StartCoroutine("ShowNextFrame", FrameShowTime);
                        }));
                    }));
            }
            else
            {
                Debug.Log("ShowNextFrame curFrame xxxxxxxxxxxxxx");    
                HOTween.To(MovieFrames[curFrame], FrameFadeTime,
                    new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(FrameEaseType)
                        .OnComplete(() =>
                    {
                        curFrame++;
                        instance.StartCoroutine("ShowNextFrame", FrameShowTime);
                    }));
            }
        }
    }
    
    private void InitFrames()
    {
        for(int i = 0; i < instance.MovieFrames.Count; i++)
        {
            MovieFrames[i].color = new Color(1, 1, 1, 0);
        }
        MovieText.color = new Color(1, 1, 1, 0);
    }
    
    private void SetFrameText(int frame) 
    {
        // Frame 0 uses key #MovieIntro_1, frame 1 uses #MovieIntro_2, and so on.
        MovieText.text = Localization.instance.Get( "#MovieIntro_" + (frame + 1) );
        Debug.Log(MovieText.text);
    }
    
    private void OnClick()
    {
        if (!CanClick)
            return;
        clickTime = Time.time;
        // Stopping the coroutines cancels any pending wait, so a click cuts the current frame's
        // display time short.
        instance.StopAllCoroutines();
        // A fade that is completed goes on to the next frame by itself.
        if (HOTween.Complete() == 0)
            instance.StartCoroutine("ShowNextFrame", 0);
        // Example with FrameShowTime 3: if the click completes a fade-in, the next step waits 3
        // seconds, finds this flag set, and waits 3 more.
        skipClicked = true;
    }
}
