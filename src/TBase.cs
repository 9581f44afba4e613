/*
 * Small serializable value holders for integer and float pairs, an integer triple and a float
 * min/max range. Their operators work component by component and return a new instance, leaving
 * both operands unchanged. TPoint also has value equality and four unit direction helpers, with Y
 * growing downward since top() is (0, -1).
 */
using System;
using UnityEngine;


[Serializable]
public class TPoint
{
    public int X;
    public int Y;


    public TPoint(int iX, int iY)
    {
        X = iX;
        Y = iY;
    }

    /// <summary>
    /// Adds component-wise: (2, 3) + (1, -1) gives (3, 2).
    /// </summary>
    public static TPoint operator +(TPoint a, TPoint b)
    {
        TPoint p = new TPoint(0, 0);
        p.X = a.X + b.X;
        p.Y = a.Y + b.Y;

        return p;
    }
    /// <summary>
    /// Multiplies component by component, not as a dot product: (2, 3) * (4, 5) gives (8, 15).
    /// </summary>
    public static TPoint operator *(TPoint a, TPoint b)
    {
        TPoint p = new TPoint(0, 0);

        p.X = a.X * b.X;
        p.Y = a.Y * b.Y;

        return p;
    }
    public static TPoint operator *(TPoint a, int b)
    {
        TPoint p = new TPoint(0, 0);

        p.X = a.X * b;
        p.Y = a.Y * b;

        return p;
    }

    /// <summary>
    /// Casting to object compares references, so this check does not call the operator again; two
    /// nulls are equal, and one null is not.
    /// </summary>
    public static bool operator ==(TPoint a, TPoint b)
    {
        if ((object)a == null || (object)b == null)
            return (object)a == (object)b;

        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(TPoint a, TPoint b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return (X == ((TPoint)obj).X) && (Y == ((TPoint)obj).Y);
    }

    public static TPoint top()
    {
        return new TPoint(0, -1);
    }
    public static TPoint right()
    {
        return new TPoint(1, 0);
    }
    public static TPoint down()
    {
        return new TPoint(0, 1);
    }
    public static TPoint left()
    {
        return new TPoint(-1, 0);
    }

    /// <summary>
    /// Every point hashes to 0, so points that are equal by value always share a hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return 0;
    }
}
public class TPoint3
{
    public int X;
    public int Y;
    public int Z;
}

public class TPointF
{
    public float X;
    public float Y;

    public static TPointF operator +(TPointF a, TPointF b)
    {
        TPointF p = new TPointF();
        p.X = a.X + b.X;
        p.Y = a.Y + b.Y;

        return p;
    }
}



[Serializable]
public class TLine
{
    public int A;
    public int B;

    public TLine(int iA, int iB)
    {
        A = iA;
        B = iB;
    }

    public static TLine operator +(TLine a, TLine b)
    {
        TLine p = new TLine(0, 0);
        p.A = a.A + b.A;
        p.B = a.B + b.B;

        return p;
    }
}

[Serializable]
public class TLineF
{
    public float A;
    public float B;

    public TLineF(float iA, float iB)
    {
        A = iA;
        B = iB;
    }

    public static TLineF operator +(TLineF a, TLineF b)
    {
        TLineF p = new TLineF(0, 0);
        p.A = a.A + b.A;
        p.B = a.B + b.B;

        return p;
    }
}

[Serializable]
public class TRange
{
    public float Min;
    public float Max;

    public TRange(float min, float max)
    {
        Min = min;
        Max = max;
    }
    /// <summary>
    /// Shifts both ends: (1, 2) + (0.5, 0.5) gives (1.5, 2.5).
    /// </summary>
    public static TRange operator +(TRange a, TRange b)
    {
        TRange p = new TRange(0f, 0f);
        p.Min = a.Min + b.Min;
        p.Max = a.Max + b.Max;

        return p;
    }
}
