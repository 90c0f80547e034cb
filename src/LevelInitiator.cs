/*
 * Starts a level scene: it sets the level number and mode, the chess timer, the level timer and
 * the game UI, then decides which intro movie or tutorial to keep. Start calls Init. Init ends in
 * ShowMovieIfItNecessary, which may start a movie and hold the UI back. The set_ui flag links the
 * parts: Update shows the UI once with a 0.4 delay while the flag is true. Static wrappers route
 * outside calls to the last constructed instance and do nothing when there is none.
 */
using UnityEngine;
using System;

public class LevelInitiator : MonoBehaviour
{
	public static LevelInitiator instance;
	public int level_number;
	public string sound = SoundManager.NATURE_BIRDS;
	public Level.LevelMode mode;
	GameObject _gui;
	bool first_time = true;
    bool set_ui = true;
  
    public static bool firsAdd = true;
	static Camera camera;
	bool inited
	{
		set
		{
			_inited = value;
		}
		get
		{
			return _inited;
		}
	}
	bool _inited;
	/// <summary>
	/// Assigns the static instance on construction, so static calls reach the most recently created
	/// component.
	/// </summary>
	public LevelInitiator()
	{
		instance = this;
		inited = false;
	}

	public static bool show_movie = true;
	static bool _startNormal = true;
    public static void InitLevel()
    {
        if (instance != null)
        {
			instance.Init();
		}
    }

    public static void InitLevelAfterMovie()
    {
        if (instance != null)
        {
			instance.InitAfterMovie();
		}
    }

    public static void InitLevelWithoutMovie()
    {
        if (instance != null)
        {
			instance.InitWithoutMovie();
		}
    }

	void OnDestroy()
	{
		DomeInfoHolder.ResetDomeHolder();
		set_ui = true;
		if (instance == null)
			return;
		instance._gui = null;
	}

    public float timeScale = 1;
    bool skip = false;
    public static void SkipMovie()
    {
        if (instance != null)
        {
			instance.skip = true;
		}
    }
    /// <summary>
    /// When true, the next Init writes the inspector mode into storage. When false, Init reads the
    /// mode back from storage.
    /// </summary>
    public static void StartNormal(bool val)
    {
		_startNormal = val;
	}
	/// <summary>
	/// Makes the next Init reuse the stored mode and drop the standard movie.
	/// </summary>
	public static void ResetGUI()
	{
		show_movie = false;
		_startNormal = false;
	}
	void Init()
	{
		DomeBehaviourScript.domes = null;
	    LevelData.Init();
		// Takes the third underscore-separated part of the scene name; for example, "A_B_7" gives
		// 7. A name with fewer parts, or a non-numeric part, throws.
		level_number = Convert.ToInt32(Application.loadedLevelName.Split('_')[2]);

		// A positive level number in CurrentLevelData takes priority over the scene name.
		if(CurrentLevelData.current != null && CurrentLevelData.current.level_number > 0)
		{
			LocationMapManager.current_level = CurrentLevelData.current.level_number;
			level_number = CurrentLevelData.current.level_number;
		}
        else if (level_number != 0)
        {
            LocationMapManager.current_level = level_number;
        }
		if(_startNormal)
			UserDataStorage.mode = mode;
		else
			mode = UserDataStorage.mode;
		if(UserDataStorage.mode != Level.LevelMode.CHESS)
		{
            // Non-chess modes remove the timer component; chess mode adds it if it is missing.
            ChessModeTimer inst = gameObject.GetComponent<ChessModeTimer>();
            GameObject.Destroy(inst);
		}
		else
		{
            ChessModeTimer inst = gameObject.GetComponent<ChessModeTimer>();
            if (inst == null)
            {
                inst = gameObject.AddComponent<ChessModeTimer>();
            }
            ChessModeTimer.need_mode = true;
		}

        LevelTimer.Reset();
        LevelTimer.GoForward();

		// Colonization runs the timer backwards from the level's start time.
		if(mode == Level.LevelMode.COLONIZATION)
		{
			LevelTimer.GoBack();
			LevelTimer.StartWithTime(LevelData.GetColonizationStartTimeByLevel(level_number));

		}

		if(!UIGameBS.added)
			UIGameBS.AddUI(instance.transform);
		
		inited = true;
		ShowMovieIfItNecessary();
	}	
	public void InitLevelBeforeMovie()
	{
		
	}
	public void InitWithoutMovie()
	{
		if(!UIGameBS.added)
			UIGameBS.AddUI(instance.transform);
		
        set_ui = true;
	}
	public void InitAfterMovie()
	{
		DestroyMovie();
		show_movie = false;
        set_ui = false;
	}
	void ShowMovieIfItNecessary()
	{
		// The number is re-read from the scene name, so movie lookups use the scene's number even
		// when Init took another one from CurrentLevelData.
		level_number = Convert.ToInt32(Application.loadedLevelName.Split('_')[2]);

        Movie current = Movie.GetMovie(level_number + "Movie");
        StandartMovie standart_movie = (StandartMovie)Movie.GetMovie("StandartMovie");

        // The level movie is discarded once it is shown or once its movie or tutorial is complete,
        // and the UI may then be shown.
        if (current != null && current.IsShown || UserDataStorage.IsMovieComplete(level_number) || UserDataStorage.IsTutorialComplete(level_number))
        {
			Movie.DestroyMovie(level_number + "Movie");
            set_ui = true;
		}

        if (UserDataStorage.IsTutorialComplete(level_number))
		{
			DestroyTutorial();
			TutorialScript.Complete = true;
			Movie.DestroyMovie(level_number + "Movie");
		}

        current = Movie.GetMovie(level_number + "Movie");
        // The level movie plays only in DEFAULT mode and only if none of the completion checks
        // passed. The standard movie is then removed, and the method returns with the UI still
        // hidden.
        if (current != null && !current.IsShown && !UserDataStorage.IsMovieComplete(level_number) && !UserDataStorage.IsTutorialComplete(level_number) && UserDataStorage.mode == Level.LevelMode.DEFAULT)
        {
            DestroyStandartMovie();
            set_ui = false;
            Movie.StartMovie(level_number + "Movie");
            return;
        }
        else if (UserDataStorage.mode != Level.LevelMode.DEFAULT)
        {
            Movie.DestroyMovie(level_number + "Movie");
            DestroyTutorial();
            TutorialScript.Complete = true;
            TutorialScript.allow = true;
        }
		if(!show_movie)
		{
			Movie.DestroyMovie("StandartMovie");
			return;
		}

		// The standard movie replaces the level movie and keeps the UI hidden until it ends.
		if(standart_movie != null)
		{
			Movie.DestroyMovie(level_number + "Movie");

			standart_movie.StartMovie();
			set_ui = false;
		}

    }

	void DestroyMovie()
	{
		// Destroy takes effect at the end of the frame, so the object can still be found and
		// deactivated at once.
		if(GameObject.Find(level_number + "Movie") != null)
			Destroy(GameObject.Find(level_number + "Movie"));
		
		Util.DeactivateObject(GameObject.Find(level_number + "Movie"));
	}
    void DestroyStandartMovie()
    {
        if (GameObject.Find("StandartMovie") != null)
            Destroy(GameObject.Find("StandartMovie"));

        Util.DeactivateObject(GameObject.Find("StandartMovie"));
        StandartMovie.instance = null;
    }
    void DestroyTutorial()
    {
        if (GameObject.Find("TutorialGUI") != null)
            Destroy(GameObject.Find("TutorialGUI"));

        if (GameObject.Find("Tutorial") != null)
            Destroy(GameObject.Find("Tutorial"));

        if (GameObject.Find("TutorialPanel") != null)
            Destroy(GameObject.Find("TutorialPanel"));

		TutorialScript.not_show = true;
    }
	public static Camera GetUICamera()
	{
		return camera;
	}

	public static bool Inited()
	{
		// Returns false when no instance exists.
		if(instance == null)
			return false;
		
		return instance.inited;
	}

	void Start()
	{
		SoundManager.Play(sound, 50, true, SoundManager.music_volume);
		Init();
        NAIManager.Init();
	}

    void Update()
    {

		if(NAIManager.instance != null && !NAIManager.instance.inited)
		{
			NAIManager.Init();
		}
        // Repeats Init when the component is not initialised and the loader reports ready.
        if (!inited && LoadLevelScript.isReady)
        {
			Init();
			inited = true;
		}
        // Shows the game UI once per raise of set_ui, and waits until the UI instance exists.
        if(set_ui && UIGameBS.Instance != null)
        {
            set_ui = false;
            UIGameBS.Instance.ShowUI(0.4f);
        }
    }


}
