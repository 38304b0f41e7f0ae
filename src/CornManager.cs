/*
 * Scatters four objects, one per quadrant, to random spots each time ResetCornPosition is called.
 */
using UnityEngine;

public class CornManager : MonoBehaviour
{
    public GameObject topLeftCorn;
    public GameObject topRightCorn;
    public GameObject botLeftCorn;
    public GameObject botRightCorn;
    
    public void ResetCornPosition()
    {
        float x;
        float y;
        
        // Float Random.Range includes both ends. The top objects get y from 1 to 4 and the bottom
        // ones from -3.5 to -0.5, while x stays 1 to 4 away from the centre on each side.
        x = Random.Range(-4.0f, -1.0f);
        y = Random.Range(1.0f, 4.0f);
        topLeftCorn.transform.localPosition = new Vector2(x, y);

        x = Random.Range(1.0f, 4.0f);
        y = Random.Range(1.0f, 4.0f);
        topRightCorn.transform.localPosition = new Vector2(x, y);

        x = Random.Range(-4.0f, -1.0f);
        y = Random.Range(-3.5f, -0.5f);
        botLeftCorn.transform.localPosition = new Vector2(x, y);

        x = Random.Range(1.0f, 4.0f);
        y = Random.Range(-3.5f, -0.5f);
        botRightCorn.transform.localPosition = new Vector2(x, y);
    }

}
