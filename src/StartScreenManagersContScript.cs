/*
 * Keeps one manager container alive across scene loads and reachable through a static accessor.
 * Awake records the instance and keeps it from being destroyed on scene load. Start then destroys
 * this object's GameObject when more than one object tagged "manager_container" is found. The
 * accessor searches the scene only when no instance has been recorded.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class StartScreenManagersContScript : MonoBehaviour
{
    public bool isAmazon;
    public bool isTequila;
    public bool isGold;
    public bool isIOs;

    private static StartScreenManagersContScript _instance;

    public static StartScreenManagersContScript instance
    {
        get
        {
            if ( _instance == null )
            {
                // Lazy fallback for callers that run before any Awake has set the field; returns
                // null if no such component exists in the scene.
                _instance = ( StartScreenManagersContScript )FindObjectOfType( typeof( StartScreenManagersContScript ) );
            }

            return _instance;
        }
    }

    private void Awake()
    {		
        _instance = this;
        DontDestroyOnLoad( this );
    }

    private void Start()
    {		
        GameObject[] objs = GameObject.FindGameObjectsWithTag( "manager_container" );
        // A count above one means a container from an earlier scene survived the load, so this
        // copy removes its own GameObject.
        if ( objs.Length > 1 )
        {
            Destroy( this.gameObject );
        }
        _instance = this;
    }

    public enum PlatformType
    {
        /// <summary>
        /// Values start at 1, so default(PlatformType), which is 0, matches no member or case.
        /// </summary>
        IOS = 1,
        AMAZON = 2,
        TEQUILA = 3,
        GOOGLE_PLAY = 4,
    } 

    public static void InitBuildPlatform( PlatformType platform )
    {
        switch ( platform )
        {
            case PlatformType.IOS:
             break;

            case PlatformType.AMAZON:
             break;

            case PlatformType.TEQUILA:
             break;

            case PlatformType.GOOGLE_PLAY:
             break;
        }
    }
}
