/*
 * Gathers every camera except the one named "StartCamera" and switches them on or off around the
 * start screen. Start runs StartLocation at once when OnLoadStartScreen.loaded is set, and
 * otherwise keeps the cameras off until StartLocation is called. StartLocation plays TRACK3 at the
 * music volume, turns the cameras back on and shows the intro movie if it has not been watched.
 * LoadStartScreen clears the flag, loads the "startScreen" scene and turns the cameras off. The
 * static method reads cameras through _instance, so Start must have run on some instance first.
 * The Flurry session ends on pause and quit and restarts on resume.
 */
using UnityEngine;
using System.Collections;
using System;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class StartlocationScript : MonoBehaviour
{
    public GameObject startScreenGO;

    public System.Collections.ArrayList cameras = new System.Collections.ArrayList();

    public static StartlocationScript _instance;

    public static bool LOADING_AFTER_LEVEL = false;

    void OnApplicationQuit( ) 
    {
        FlurryAndroid.onEndSession( );
    }

    void OnApplicationPause( bool pause )
    {
        if ( pause )
        {
            // app paused
            FlurryAndroid.onEndSession( );
        }
        else
        {
            // app unpased
            FlurryAndroid.onStartSession( "YOUR_FLURRY_API_KEY", true, FlurryAndroid.useTestAds);
        }
    }

    void Start()  
    {
	    _instance = this;

	    foreach( Camera tempCam in Camera.allCameras ) 
	    {
		    // The IndexOf check keeps each camera in the list only once.
		    if( tempCam.name != "StartCamera" && cameras.IndexOf( tempCam ) < 0 ) 
		    {
			    cameras.Add( tempCam );
		    }
	    }

        if ( OnLoadStartScreen.loaded )
        {
            StartLocation();
        }
        else
        {
            foreach ( Camera c in cameras )
            {
                c.gameObject.active = false;
            }
        }
    }

    public void StartLocation() 
    {
        SoundManager.Play( SoundManager.TRACK3, 0, true, SoundManager.music_volume, null );

        // cam != null also skips cameras destroyed since they were gathered, because destroyed
        // Unity objects compare equal to null.
        for ( int i = 0; i < _instance.cameras.Count; i++ )
        {
            Camera cam = ( _instance.cameras[ i] as Camera );
            if ( cam != null && cam.gameObject != null )
            {
                cam.gameObject.active = true;
            }
        }

        // The movie is shown only while the stored flag says it has not been watched.
        if ( !UserDataStorage.WatchedStartMovie )
        {
            MovieInGameStart.ShowStartMovie();
        }
    }

    public static void LoadStartScreen( ) 
    {
        // Clearing the flag makes Start on the next StartlocationScript leave its cameras off
        // until StartLocation is called.
        OnLoadStartScreen.loaded = false;
        Application.LoadLevel( "startScreen" );

        for ( int i = 0; i < _instance.cameras.Count; i++ )
        {
            Camera cam = ( _instance.cameras[ i] as Camera );
            if ( cam != null && cam.gameObject != null )
            {
                cam.gameObject.active = false;
            }
        }
    }

}
