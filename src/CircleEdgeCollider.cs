using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(EdgeCollider2D))]
public class CircleEdgeCollider : MonoBehaviour
{
    public float Radius = 1f; 
    public int NumPoints = 32; 

    EdgeCollider2D EdgeCollider;
    float CurrentRadius;

    // Use this for initialization
    void Start()
    {
	
        CreateCircle();

    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilds the collider whenever the inspector values change, including in edit mode.
        if (NumPoints != EdgeCollider.pointCount || CurrentRadius != Radius)
        {		
            CreateCircle();
        }
	
    }

    void CreateCircle() 
    {	
        // One extra point repeats the first, which closes the circle.
        Vector2[] points = new Vector2[NumPoints + 1];
        EdgeCollider = GetComponent<EdgeCollider2D>();
		
        for (int i = 0; i <= NumPoints; i ++)
        {
            // With 32 points each step is 11.25 degrees; NumPoints 0 would divide by zero.
            float angle = ((float)360 / NumPoints) * i * Mathf.Deg2Rad;		
            points[i] = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * Radius;
        }
		
        EdgeCollider.points = points;
		
        //cache the current radius to see if it has changed so that we can update the collider only when it has to be adjusted.
        CurrentRadius = Radius;
		
    }
}
