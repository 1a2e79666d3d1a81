/*
 * Moves an object back and forth along X, or along Y when Yhoukou is set, within Kadouiki units of
 * where it started, at Speed units per second. Houkou flips only after the object passes a bound,
 * so it can overshoot by up to one frame's step. With Kadouiki 2 from x 0, it reverses just past x
 * 2 and again just past x -2.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    [SerializeField] private float Speed;
    [SerializeField] private int Houkou = 1;
    [SerializeField] float Kadouiki;
    [SerializeField] bool Yhoukou;
    Vector3 StartPos;

    void Start()
    {
        StartPos = transform.position;
    }

    void Update()
    {
        if(Yhoukou)
        {
            if(transform.position.y > StartPos.y + Kadouiki)
            {
                Houkou = -1;
            }
            if (transform.position.y < StartPos.y - Kadouiki)
            {
                Houkou = 1;
            }
            transform.Translate(0, Speed * Time.deltaTime * Houkou, 0);
        }
        else
        {
            if (transform.position.x > StartPos.x + Kadouiki)
            {
                Houkou = -1;
            }
            if (transform.position.x < StartPos.x - Kadouiki)
            {
                Houkou = 1;
            }
            transform.Translate(Speed * Time.deltaTime * Houkou, 0, 0);
        }
        
       
    }
}
