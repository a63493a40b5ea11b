/*
 * Initializes the GameAnalytics SDK when this component's object wakes.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class GA_Init : MonoBehaviour
{       
    void Awake()
    {
        GameAnalytics.Initialize();
    }
    
}
