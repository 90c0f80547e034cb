/*
 * Base component for cutscene objects, which are looked up by GameObject name. The static helpers
 * find, start or destroy a cutscene, subclasses extend StartMovie and call EndPlay to set IsShown.
 */
using UnityEngine;

using System.Xml.Serialization;

public class Movie : MonoBehaviour {
	bool shown = false;
   protected bool started = false;
	public void Init()
	{	
	}

   public bool IsShown {
      get {
         return shown;
      }
   }

   protected void EndPlay()
   {
      shown = true;
   }

   public virtual void StartMovie()
   {
      started = true;
   }

   /// <summary>
   /// Returns false when no object has that name or it has no Movie component.
   /// </summary>
   public static bool StartMovie(string name)
   {
      GameObject go = GameObject.Find(name);

      if(go != null)
      {
         Movie movie = go.GetComponent<Movie>();
         if(movie != null)
         {
            movie.StartMovie();
            return true;
         }
      }
      return false;
   }

   public static Movie GetMovie(string name)
   {
      GameObject go = GameObject.Find(name);

      if(go != null)
      {
         return go.GetComponent<Movie>();
      }
      return null;
   }

   public static void DestroyMovie(string name)
   {
      GameObject go = GameObject.Find(name);
      GameObject.Destroy(go);
   }
}
