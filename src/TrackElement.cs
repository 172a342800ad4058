/*
 * Plain data record holding an index, order, material index, width, a StartKP to EndKP range, a
 * width-function code and a type string. The constructor sets them all once, and nothing here
 * interprets them.
 */
using UnityEngine;

public class TrackElement {
    public int Index = 0;
    public int Order = 0;
    public int MaterialIndex = 0;
    public float Width;
    public float StartKP;
    public float EndKP;
    public string Type;

    public int WidthFunction = 0;

    public TrackElement(int aIndex, int aOrder, int aMaterialIndex, float aWidth, float aStartKP, float aEndKP,
        int aWidthFunction, string aType)
    {
        Index = aIndex;
        Order = aOrder;
        MaterialIndex = aMaterialIndex;
        Width = aWidth;
        StartKP = aStartKP;
        EndKP = aEndKP;
        WidthFunction = aWidthFunction;
        Type = aType;
    }

}
