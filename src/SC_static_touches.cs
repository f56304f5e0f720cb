/*
 * Static table that maps each finger id to its index in Input.touches for the current frame.
 */
using UnityEngine;

public class SC_static_touches : MonoBehaviour
{
    public static int[] _Ai_touches_index = new int[15];

    public static int Get_touch(int fingerId){

        if(fingerId >= _Ai_touches_index.Length || fingerId < 0)
            return -1;

        return _Ai_touches_index[fingerId];

    }

    public static void Update_touches(){

        // -1 marks an unused finger, and Get_touch also returns -1 for ids outside 0 to 14.
        for(int i = 0;i < _Ai_touches_index.Length;i++)
            _Ai_touches_index[i] = -1;

        for(int i = 0;i < Input.touchCount;i++){
            _Ai_touches_index[Input.touches[i].fingerId] = i;
        }


    }
}
