/*
 * Tints dome and arrow objects by swapping renderer materials, picking a colour from a matchup
 * rule between a player squad type and a tower squad type. Init loads the materials once into
 * static fields, and every public highlight method calls it first; ChangeDomeMat and ClearDome use
 * whatever material the caller passes. Dome highlights replace the single material. Arrow
 * highlights add a second material slot after the base one, and Clear strips the renderer back to
 * that base slot.
 */
using UnityEngine;

public class HilightDomeScript : MonoBehaviour {

    static Material green_mat = null;
    static Material red_mat = null;
    static Material blue_mat = null;
    static Material white_mat = null;

    static Material green_mat_arrow = null;
    static Material red_mat_arrow = null;
    /// <summary>
    /// Set on the first Init call, so later calls skip the resource loads.
    /// </summary>
    static bool inited = false;

    static void Init(){
        if(inited){
            return;
        }

        inited = true;

        green_mat = Resources.Load("Glass_1", typeof(Material)) as Material;
        red_mat = Resources.Load("Glass_2", typeof(Material)) as Material;
        white_mat = Resources.Load("Glass_3", typeof(Material)) as Material;

        green_mat_arrow = Resources.Load("Arrow_1", typeof(Material)) as Material;
        red_mat_arrow = Resources.Load("Arrow_2", typeof(Material)) as Material;
    }

    /// <summary>
    /// Keeps the renderer's first material and puts mat in a second slot. Assigning the new array
    /// replaces all slots, so repeated calls stay at two materials instead of growing.
    /// </summary>
    static void Change(GameObject body, Material mat){

        Material[] mats = {body.transform.renderer.materials[0], mat};

        body.transform.renderer.materials = mats;        
    }

    public static void ChangeDomeMat(GameObject body, Material mat){

        body.transform.renderer.material = mat;


    }

    public static void ClearDome(GameObject body, Material material_){
        body.transform.renderer.material = material_;
    }

    /// <summary>
    /// Keeps only the first material slot, which undoes Change: [base, arrow] becomes [base]. A
    /// null body is ignored.
    /// </summary>
    public static void Clear(GameObject body, Material material_ = null){

        if(body == null){
            return;
        }

        Renderer rend = body.transform.renderer;

        Material[] mats = {rend.materials[0]};
        rend.materials = mats;
    }

    public static void HilightByType(SquadData.SquadType player_type, SquadData.SquadType tower_type, GameObject body){
        Init();

        if(GetPriority(player_type, tower_type) == 1){
            ChangeDomeMat(body, green_mat);
        }else{
            ChangeDomeMat(body, white_mat);
        }

    }


    public static void HilightByOwner(GameObject body){

        Init();
        ChangeDomeMat(body, white_mat);
    }

    public static void HilightArrowByType(SquadData.SquadType player_type, SquadData.SquadType tower_type, GameObject body){
        
        Init();

        // Example: player SHOOTING against tower AIR gives green. Player AIR against tower
        // SHOOTING fails the first check, but the swapped check GetPriority(SHOOTING, AIR) returns
        // 1, so the arrow turns red. Equal types match neither and fall through to Clear.
        if(GetPriority(player_type, tower_type) == 1){
            Change(body, green_mat_arrow);
        }else 
            if(GetPriority(tower_type, player_type) == 1){
            Change(body, red_mat_arrow);
        }else{
            Clear(body, white_mat);
        }

        
    }

    public static void HilightArrowRed(GameObject body){
        Init();
        Change(body, red_mat_arrow);
    }

    public static void HilightArrowWhite(GameObject body){
        Init();
        Clear(body, white_mat);
    }
    

    /// <summary>
    /// Returns 1 only when the first type beats the second in the cycle AIR over MELEE, SHOOTING
    /// over AIR, MELEE over SHOOTING; any other pair, including two equal types, gives 0.
    /// </summary>
    static int GetPriority(SquadData.SquadType player_type, SquadData.SquadType tower_type){

        if( player_type == SquadData.SquadType.AIR
            && tower_type == SquadData.SquadType.MELEE){
            return 1;
        }

        if( player_type == SquadData.SquadType.SHOOTING
            && tower_type == SquadData.SquadType.AIR){
                return 1;
        }

        if( player_type == SquadData.SquadType.MELEE
            && tower_type == SquadData.SquadType.SHOOTING){
                return 1;
        }

        return 0;

    }
}
