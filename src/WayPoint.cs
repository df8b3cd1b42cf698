using UnityEngine;

public class WayPoint : MonoBehaviour {

    [SerializeField]
    private int stepToInitiate;

	// Use this for initialization
	void Start () {
		
	}

    private void OnTriggerEnter(Collider col)
    {
        // Only colliders tagged Player count.
        if (col.transform.gameObject.tag == "Player")
        {
            // Step 0 triggers nothing, and neither does any value other than 3. The waypoint is
            // still destroyed.
            if(stepToInitiate == 0)
            {

            }
            else if (stepToInitiate == 3)
            {
                /* Start the third step on the tutorial script two levels up in the hierarchy. */
                transform.parent.parent.GetComponent<FirstLevelTutorial>().StartThirdStep();
            }

            //Destroy self.
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
