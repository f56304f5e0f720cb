using UnityEngine;

public class SC_test_random : MonoBehaviour {

	// Use this for initialization
	void Start ( ) 
    {
        // Timers in ten-thousandths of a second: 1.23456 s logs 12345.
        Debug.Log ( Mathf.FloorToInt ( Time.realtimeSinceStartup * 10000f ) );
        Debug.Log ( Mathf.FloorToInt ( Time.timeSinceLevelLoad * 10000f ) );
        SC_Random.Set ( );
	}
	
	// Update is called once per frame
	void Update ( ) 
    {
        // Logs one value every frame.
        Debug.Log ( SC_Random.My_Random ( ) );
	}
}
