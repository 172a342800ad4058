/*
 * Cubic polynomial a + b·u + c·u² + d·u³ evaluated in Horner form; with a=1, b=2, c=0, d=1, u=2
 * gives 13.
 */
using UnityEngine;

public class Cubic
{
    private float a;
    private float b;
    private float c;
    private float d;



    public Cubic(float a, float b, float c, float d)
    {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
    }



    public float eval(float u) 
    {
        return (((d*u) + c)*u + b)*u + a;
    }
}
