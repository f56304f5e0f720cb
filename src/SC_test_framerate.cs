/*
 * After a 0.7 second delay, measures the average frame rate over about one second, one time only.
 * Below 35 fps it lowers the quality level once and sets the manager's _b_video_low flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SC_test_framerate : MonoBehaviour
{
    SC_potatoy_main_manager     _sc_manager;
    /// <summary>
    /// This object is activated at the moment the measurement starts.
    /// </summary>
    [SerializeField] GameObject _GO;
    bool _b_enable;
    float timeleft = 1.0f; 
    float accum = 0;
    int frames = 0;

    // Use this for initialization
    IEnumerator Start()
    {   
        _sc_manager = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
        yield return new WaitForSeconds(0.7f);
        _GO.SetActive(true);
        _b_enable = true;
    }

    void Update()
    {
        if(_b_enable){
            // Update timeleft
            timeleft -= Time.deltaTime;
            // Adds an instant fps value for each frame. For example, 60 frames at deltaTime 1/60
            // with timeScale 1 give accum 3600, so fps is 3600/60 = 60.
            accum += Time.timeScale/Time.deltaTime;
            ++frames;

            if( timeleft <= 0.0 )
            {
                // Clearing the flag stops any further sampling, so quality can drop only one step.
                _b_enable = false; 
                float fps = accum/frames;
                if(fps < 35){

                    Debug.Log("Decrease_quality : " + fps.ToString());
                    QualitySettings.DecreaseLevel();
                    _sc_manager._b_video_low = true;

                }else if(QualitySettings.GetQualityLevel() == 0){

                     Debug.Log("Quality already decreased : " + fps.ToString());
                     _sc_manager._b_video_low = true;

                }else{
                    Debug.Log("Quality conserved : " + fps.ToString());
                }
            } 
        }
    }
}
