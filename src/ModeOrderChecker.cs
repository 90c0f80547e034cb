/*
 * Decides whether a level mode is locked and builds the message that explains why. Modes are
 * ranked in four groups. The old rule locks a mode while the nearest earlier group that has modes
 * on the level still has uncompleted ones. The new rule locks a mode while the level it depends on
 * is still locked. All state is static: InitUserModes must run for a level before OldIsLockedMode
 * or GetLockString, because it builds groups and loads the completed modes they read.
 */
using UnityEngine;
using System.Collections;

public class ModeOrderChecker{
	
	public static Level.LevelMode[] first_group = new Level.LevelMode[1]{Level.LevelMode.DEFAULT};
	public static Level.LevelMode[] second_group = new Level.LevelMode[5]{Level.LevelMode.ATTACK, Level.LevelMode.DEFENCE, Level.LevelMode.KING_OF_THE_HILL, Level.LevelMode.CHESS, Level.LevelMode.PAZZLE};
	public static Level.LevelMode[] third_group = new Level.LevelMode[4]{Level.LevelMode.NEED_FOR_SPEED, Level.LevelMode.ABLEPSIA, Level.LevelMode.COLONIZATION, Level.LevelMode.KILL_THE_BOSS};
	public static Level.LevelMode[] fourth_group = new Level.LevelMode[3]{Level.LevelMode.HELL, Level.LevelMode.BOBBY_FISHER_MODE, Level.LevelMode.NOT_ONE_STEP_BACK};
	public static ArrayList groups = new ArrayList();
   
	/// <summary>
	/// Index into groups of the last group, in order, that has at least one mode on the level and
	/// all of those completed. It is -1 when none qualifies, and an earlier incomplete group does
	/// not stop a later one from counting.
	/// </summary>
	public static int last_completed_group = -1;
   
	static ArrayList completed_modes = new ArrayList();

   static bool inited = false;
   
   static void Init()
   {
	  // Guard so groups gets its four entries only once; repeated calls would otherwise append
	  // duplicates that every search would walk again.
	  if(inited)
		  return;
	  inited = true;
		
	  groups.Add(first_group);
	  groups.Add(second_group);
	  groups.Add(third_group);
	  groups.Add(fourth_group);   	 
   }
   
   public static void InitUserModes(int level_number, Level.LevelMode[] modes_on_level)
   {
      Init();
	  
      completed_modes = NUserData.GetInstance().CompletedLevelModes(level_number);
	  
      last_completed_group = -1;
      int group_index = 0;
      foreach(Level.LevelMode[] modes in groups)
      {
         
         bool all_completed = true;
         int count = 0;
         foreach(Level.LevelMode m in modes)
         {
            bool contains_mode = false;
            foreach(Level.LevelMode lm in modes_on_level)
               if(lm == m)
               {
                  contains_mode = true;
                  break;
               }
            
            // Modes that are not on this level never count against a group. For example, with
            // DEFAULT and ATTACK on the level and only DEFAULT completed, group 0 is complete,
            // group 1 is not, and group 2 is skipped with count 0, so last_completed_group becomes
            // 0.
            if(completed_modes.IndexOf(m) == -1 && contains_mode)
               all_completed = false;
            
            count = count + (contains_mode ? 1 : 0);
         }
         if(all_completed && count > 0)
            last_completed_group = group_index;
         
         group_index++;
      }
   }
	
   /// <summary>
   /// DEFAULT is never locked. For any other mode the lock depends only on whether the gating
   /// level reported by LevelData is itself locked.
   /// </summary>
   public static bool NewIsLockedMode(int level_num, Level.LevelMode mode)
   {
      if(mode == Level.LevelMode.DEFAULT)
         return false;
      
      int lock_on_level = LevelData.GetLockLevelForMode(level_num, mode);
      Level l = LocationMapManager.GetLevel(lock_on_level);

      return l != null && l.State == Level.StateType.LOCKED;
   }

   public static string NewGetLockString(int level_num, Level.LevelMode mode)
   {
      int lock_on_level = LevelData.GetLockLevelForMode(level_num, mode);
      Level l = LocationMapManager.GetLevel(lock_on_level);
	   // When no gating level exists, a fixed key string is returned instead of a localized
	   // message.
	   if (l == null)
		     return "not_locked_by_level";
      string level_name = Localization.instance.Get("#name_level_" + l.number);
      return Localization.instance.Get("#need_to_compl_level")+": "+ level_name;
   }
   
   /// <summary>
   /// Walks the groups in order and remembers the uncompleted on-level modes of the latest group
   /// that had any modes on the level. For example, with DEFAULT, ATTACK and HELL on the level,
   /// DEFAULT completed and mode HELL, the result is empty after group 0, becomes [ATTACK] at
   /// group 1, is unchanged at group 2, and the walk stops at group 3, so HELL is locked.
   /// </summary>
   public static bool OldIsLockedMode(Level.LevelMode mode, Level.LevelMode[] modes_on_level)
   {
      ArrayList temp_list = new ArrayList();
      ArrayList result_list = new ArrayList();
      ArrayList modes_on_level_list = new ArrayList();
      
      foreach(Level.LevelMode m in modes_on_level)
         modes_on_level_list.Add(m);
      
      bool searching_is_end = false;
      int contains_count = 0;
      foreach(Level.LevelMode[] group in groups)
      {
         temp_list = new ArrayList();
         contains_count = 0;
         foreach(Level.LevelMode m in group)
         {
            if(modes_on_level_list.IndexOf(m)>-1)
            {
               contains_count++;
               if(completed_modes.IndexOf(m)==-1)
                  temp_list.Add(m);
            }
            if(mode == m)
            {
               searching_is_end = true;
            }
         }
         
         // The walk stops before the mode's own group is stored, so only earlier groups can lock
         // it, and modes in the first group are never locked.
         if(searching_is_end)
            break;
         
         // Groups with no modes on the level are skipped, so they cannot clear a lock set by an
         // earlier group.
         if(contains_count>0)
            result_list = temp_list;
      }
      
      return result_list.Count>0;
   }
   
   /// <summary>
   /// Repeats the OldIsLockedMode search, then lists the titles of the blocking modes.
   /// </summary>
   public static string GetLockString(Level.LevelMode mode, Level.LevelMode[] modes_on_level)
   {
      ArrayList temp_list = new ArrayList();
      ArrayList result_list = new ArrayList();
      ArrayList modes_on_level_list = new ArrayList();
      
      foreach(Level.LevelMode m in modes_on_level)
         modes_on_level_list.Add(m);
      
      bool searching_is_end = false;
      int contains_count = 0;
      foreach(Level.LevelMode[] group in groups)
      {
         temp_list = new ArrayList();
         contains_count = 0;
         foreach(Level.LevelMode m in group)
         {
            if(modes_on_level_list.IndexOf(m)>-1)
            {
               contains_count++;
               if(completed_modes.IndexOf(m)==-1)
                  temp_list.Add(m);
            }
            if(mode == m)
            {
               searching_is_end = true;
            }
         }
         
         if(searching_is_end)
            break;
         
         if(contains_count>0)
            result_list = temp_list;
      }
      
      Localization loc = Localization.instance;
      // Returns an empty string when nothing blocks the mode. Otherwise the prefix's trailing
      // space plus the first separator put two spaces before the first title, and later titles are
      // joined with ", ".
      string result_string = result_list.Count>0 ? loc.Get("#need_complete_mode") + " " : "";
      bool first_iteration = true;
      foreach(Level.LevelMode m in result_list)
      {
         result_string += first_iteration ? " " : ", ";
         result_string += loc.Get(IconModeData.GetKey(m,"title"));
         first_iteration = false;
      }
      
      return result_string;
   }
}
