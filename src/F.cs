/*
 * Static helpers used across the game: grid points and neighbour offsets, in-place shuffles and a
 * paired sort, parsing of dash-separated numbers and XML attributes with fallbacks, quadratic
 * Bézier points, interval mapping, array growth, price and time formatting, and camera edge
 * lookups. Every method is static and keeps no state between calls, so the members can be called
 * in any order. The class derives from MonoBehaviour but uses none of its callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using System.Xml;
using System.IO;

public class F : MonoBehaviour
{
    /// <summary>
    /// Wraps the TPoint constructor so the direction tables and callers can build grid points
    /// inline.
    /// </summary>
    public static TPoint Point(int iX, int iY)
    {       
		return new TPoint(iX, iY);
    }
	public static TPoint3 Point3(int iX, int iY, int iZ)
    {
        return new TPoint3 { X = iX, Y = iY, Z = iZ };
    }
	public static TPointF PointF(float iX, float iY)
    {
        return new TPointF { X = iX, Y = iY };
    }
    /// <summary>
    /// The four side neighbours as offsets (0,-1), (1,0), (0,1), (-1,0); each entry is a quarter
    /// turn from the one before, so index + 1 and index + 3 modulo 4 give the two perpendicular
    /// directions.
    /// </summary>
    public static TPoint[] dir = { Point(0, -1), Point(1, 0), Point(0, 1), Point(-1, 0) };
    /// <summary>
    /// The eight cells around a cell, walked as a ring that starts at the corner (-1,-1), so
    /// consecutive entries are always adjacent cells.
    /// </summary>
    public static TPoint[] dir8 = { Point(-1, -1), Point(0, -1), Point(1, -1), Point(1, 0), Point(1, 1), Point(0, 1), Point(-1, 1), Point(-1, 0) };
    /// <summary>
    /// The twelve cells at distance 2 on the 5x5 ring, leaving out its four corners, in ring order
    /// from (-1,-2).
    /// </summary>
    public static TPoint[] dir12 = { Point(-1, -2), Point(0, -2), Point(1, -2), Point(2, -1), Point(2, 0), Point(2, 1), Point(1, 2), Point(0, 2), Point(-1, 2), Point(-2, 1), Point(-2, 0), Point(-2, -1), };
    /// <summary>
    /// The full ring of sixteen cells at distance 2, corners included, in ring order from the
    /// corner (-2,-2).
    /// </summary>
    public static TPoint[] dir16 = { Point(-2, -2), Point(-1, -2), Point(0, -2), Point(1, -2), Point(2, -2), Point(2, -1), Point(2, 0), Point(2, 1), Point(2, 2), Point(1, 2), Point(0, 2), Point(-1, 2), Point(-2, 2), Point(-2, 1), Point(-2, 0), Point(-2, -1) };
    /// <summary>
    /// Fisher–Yates shuffle in place: walking n down from the end, each slot swaps with a random
    /// slot in 0..n, so every ordering is equally likely; lists of 0 or 1 items are left as they
    /// are. Random.Range with int bounds excludes its maximum, hence n + 1.
    /// </summary>
    public static void Shuffle(ref List<TPoint> mass)
    {
        
        int n = mass.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            TPoint value = mass[k];
            mass[k] = mass[n];
            mass[n] = value;

        }
    }
    /// <summary>
    /// Same shuffle for arrays, drawing from a System.Random made on each call instead of
    /// UnityEngine.Random; rng.Next(n + 1) also yields 0..n.
    /// </summary>
    public static void Shuffle(ref TPoint[] mass)
    {
        System.Random rng = new System.Random();
        int n = mass.Length;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            TPoint value = mass[k];
            mass[k] = mass[n];
            mass[n] = value;

        }
    }
    /// <summary>
    /// Shuffles two lists with the same swaps so that mass[i] and ints[i] stay paired: points [a,b]
    /// with values [1,2] may become [b,a] and [2,1], never [b,a] with [1,2]. Nothing happens when
    /// either list is null or their counts differ.
    /// </summary>
    public static void Shuffle(ref List<TPoint> mass, ref List<int> ints)
    {
        if (mass != null && ints != null)
        {
            if (mass.Count == ints.Count)
            {
                System.Random rng = new System.Random();
                int n = mass.Count;
                while (n > 1)
                {
                    n--;
                    int k = rng.Next(n + 1);
                    TPoint value = mass[k];
                    int int1 = ints[k];
                    mass[k] = mass[n];
                    ints[k] = ints[n];
                    mass[n] = value;
                    ints[n] = int1;
                    
                }
            }
        }
        
    }
    /// <summary>
    /// Fisher–Yates shuffle for int arrays, as for the TPoint array.
    /// </summary>
    public static void Shuffle(ref int[] mass)
    {
        System.Random rng = new System.Random();
        int n = mass.Length;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            int value = mass[k];
            mass[k] = mass[n];
            mass[n] = value;

        }
    }
    /// <summary>
    /// Splits on '-' and converts each piece, so "3-7-12" gives [3, 7, 12]. Because '-' is the
    /// separator, negative numbers cannot be written, and an empty piece, as in "3--7" or "", makes
    /// Convert.ToInt32 throw.
    /// </summary>
    public static int[] StrToArrayOfInteger(string value)
    {
        //Получить набор подстрок разделённых символом '-'
        string[] values = value.Split('-');

        int count = values.Length;
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            //Конвертирование числа из строки в int
            result[i] = System.Convert.ToInt32(values[i]);
        }

        return result;
    }
    /// <summary>
    /// Метод для получения возведения в квадрат переменной 
    /// </summary>
    /// <param name="x">Переменная, которую нужно возвести в квадрат</param>
    /// <returns>Результат</returns>
    public static float sqr(float x)
    {
        return x * x;
    }
    /// <summary>
    /// Метод для получения точки на кривой Безье 
    /// </summary>
    /// <param name="A">Точка</param>  
    /// <param name="B">Точка</param>
    /// <param name="C">Точка</param>
    /// <param name="t">Процент пути</param>
    /// <returns>Результат</returns>
    public static Vector3 AS_BezierCurve(Vector3 A, Vector3 B, Vector3 C, float t)
    {
        // Values of t outside 0..1 are clamped, so the point never leaves the curve segment
        // between A and C.
        if (t < 0)
        {
            t = 0;
        }
        else if (t > 1)
        {
            t = 1;
        }
        // Each of x and y is (1-t)²A + 2t(1-t)B + t²C, so t = 0.5 gives 0.25A + 0.5B + 0.25C; z is
        // not interpolated and always takes C.z.
        return new Vector3(
        sqr(1 - t) * A.x + 2 * t * (1 - t) * B.x + sqr(t) * C.x,
        sqr(1 - t) * A.y + 2 * t * (1 - t) * B.y + sqr(t) * C.y,
        C.z
        );
    }
    /// <summary>
    /// Метод для получения точки на кривой Безье 
    /// </summary>
    /// <param name="A">Точка</param>  
    /// <param name="B">Точка</param>
    /// <param name="C">Точка</param>
    /// <param name="t">Процент пути</param>
    /// <returns>Результат</returns>
    public static Vector2 AS_BezierCurve(Vector2 A, Vector2 B, Vector2 C, float t)
    {
        if (t < 0)
        {
            t = 0;
        }
        else if (t > 1)
        {
            t = 1;
        }
        // Same weights as the 3D overload; the curve passes through A at t = 0 and C at t = 1 but
        // in general not through B.
        return new Vector2(
        sqr(1 - t) * A.x + 2 * t * (1 - t) * B.x + sqr(t) * C.x,
        sqr(1 - t) * A.y + 2 * t * (1 - t) * B.y + sqr(t) * C.y
        );
    }
    /// <summary>
    /// Random.Range(0, iMax) draws 0..iMax-1 and the test uses &lt;=, so iProbability + 1 of the
    /// iMax values pass: with 30 and 100 the chance is 31 in 100. An iProbability of iMax - 1 or
    /// more always passes, and a negative one never does.
    /// </summary>
    public static bool GetRandomProbability(int iProbability, int iMax)
    {
        if (Random.Range(0, iMax) <= iProbability)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the attribute's text, or defVal when attr is null, which is what the attribute
    /// indexer of an XML node gives for a missing name.
    /// </summary>
    public static string TryParseString(XmlAttribute attr, string defVal)
    {
        try
        {
            return attr.Value;
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// int.Parse uses the current culture; a missing attribute, an empty value or text that is not
    /// an integer all fall back to defVal.
    /// </summary>
    public static int TryParseInt(XmlAttribute attr, int defVal)
    {
        try
        {
            return int.Parse(attr.Value);
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// Parses with the invariant culture so "1.5" reads the same on every system locale; a missing
    /// or malformed value returns defVal.
    /// </summary>
    public static float TryParseFloat(XmlAttribute attr, float defVal)
    {
        try
        {
            return float.Parse(attr.Value, CultureInfo.InvariantCulture);
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// Each coordinate falls back on its own, so a node with only X="2" and default (0,5) yields
    /// (2,5); the outer catch covers a null node or one without an attribute collection.
    /// </summary>
    public static Vector2 TryParseVector2(XmlNode iNode, Vector2 defVal)
    {
        try
        {
            return new Vector2(TryParseFloat(iNode.Attributes["X"], defVal.x), TryParseFloat(iNode.Attributes["Y"], defVal.y));
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// As the 2D version, with Z read the same way.
    /// </summary>
    public static Vector3 TryParseVector3(XmlNode iNode, Vector3 defVal)
    {
        try
        {
            return new Vector3(TryParseFloat(iNode.Attributes["X"], defVal.x), TryParseFloat(iNode.Attributes["Y"], defVal.y), TryParseFloat(iNode.Attributes["Z"], defVal.z));
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// bool.Parse accepts "true" or "false" in any letter case; anything else, or a missing
    /// attribute, returns defVal.
    /// </summary>
    public static bool TryParseBool(XmlAttribute attr, bool defVal)
    {
        try
        {
            return bool.Parse(attr.Value);
        }
        catch
        {
            return defVal;
        }
    }
    /// <summary>
    /// Keeps only the digits 0–9 and the '.' and ',' characters of text, then appends a space and
    /// currency: "$1,299.00" with "USD" gives "1,299.00 USD". If no character survives, the empty
    /// string is returned without the currency.
    /// </summary>
    public static string FormatPrice(string text, string currency)
    {
        string tmp_text = "";   
        
        for (int i = 0, nSize = text.Length; i < nSize; i++)
        {

            // Each test asks whether the character differs from one allowed symbol; only when it
            // differs from all twelve does continue skip it, otherwise control falls through to
            // the append below.
            if (text[i].ToString().CompareTo("0") != 0)
            {
                if (text[i].ToString().CompareTo("1") != 0)
                {
                    if (text[i].ToString().CompareTo("2") != 0)
                    {
                        if (text[i].ToString().CompareTo("3") != 0)
                        {
                            if (text[i].ToString().CompareTo("4") != 0)
                            {
                                if (text[i].ToString().CompareTo("5") != 0)
                                {
                                    if (text[i].ToString().CompareTo("6") != 0)
                                    {
                                        if (text[i].ToString().CompareTo("7") != 0)
                                        {
                                            if (text[i].ToString().CompareTo("8") != 0)
                                            {
                                                if (text[i].ToString().CompareTo("9") != 0)
                                                {
                                                    if (text[i].ToString().CompareTo(".") != 0)
                                                    {
                                                        if (text[i].ToString().CompareTo(",") != 0)
                                                        {

                                                            continue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            tmp_text += text[i].ToString();
        }        

        if (tmp_text != "")
        {
            tmp_text = tmp_text + " " + currency;
        }

        return tmp_text;
    }
    /// <summary>
    /// Formats a count of seconds as minutes and seconds, each padded to two digits: 125 gives
    /// "02:05". Minutes are not capped at 59, so 3700 gives "61:40".
    /// </summary>
    public static string ConvertSecondsToString(int value)
    {
        string text = "";
        if (value/60>=10)
        {
            text = text + (value/60).ToString()+":";
        }
        else
        {
            text = text + "0" + (value / 60).ToString() +":";
        }

        if ((value%60) >= 10)
        {
            text = text + (value%60).ToString();
        }
        else
        {
            text = text + "0" + (value%60).ToString();
        }

        return text;
    }
    /// <summary>
    /// Appends the interval from max to max + addValue and moves max to its end, so consecutive
    /// calls tile a line: starting at 0, adding 2 then 3 gives [0,2] and [2,5] with max = 5. When
    /// empty is true a zero-length (0,0) entry still takes an index, and max stays put.
    /// </summary>
    public static void AddIntervalF(ref List<TLineF> line, ref float max, float addValue, bool empty)
    {
        if (empty)
        {
            line.Add(new TLineF(0, 0));
            return;
        }

        line.Add(new TLineF(max, max+ addValue));
        max = max + addValue;
    }

    public static void AddIntervalF(ref List<TLineF> line, ref float max, float addValue)
    {
        AddIntervalF(ref line, ref max, addValue, false);
    }

    /// <summary>
    /// A null array counts as a length mismatch, so callers can test presence and size together.
    /// </summary>
    public static bool LengthCompare(int[] value, int iLength)
    {
        if (value==null)
        {
            return false;
        }
        return (value.Length == iLength);
    }
    public static bool LengthCompare(int[][] value, int iLength)
    {
        if (value == null)
        {
            return false;
        }
        return (value.Length == iLength);
    }
    public static bool LengthCompare(int[][][] value, int iLength)
    {
        if (value == null)
        {
            return false;
        }
        return (value.Length == iLength);
    }

    /// <summary>
    /// Maps value linearly from prevInterval onto newInterval: with value 5, prev (0,10) and new
    /// (100,200), koef is 10 and the result is 150. The value is returned unchanged when either
    /// interval starts below 0 or has B not greater than A, which also keeps the division away from
    /// zero. Values outside prevInterval are extrapolated, not clamped.
    /// </summary>
    public static float TranslatePointToInterval(float value, TLineF prevInterval, TLineF newInterval)
    {
        float result = value;

        if (prevInterval.A >= 0 && newInterval.A >= 0)
        {
            if ((prevInterval.B > prevInterval.A) && (newInterval.B > newInterval.A))
            {
                float prevIntervalCount = prevInterval.B - prevInterval.A;
                float koef = (newInterval.B - newInterval.A) / prevIntervalCount;


                result = (value - prevInterval.A) * koef + newInterval.A;
            }
        }

        return result;
    }
    /// <summary>
    /// Returns a new array holding mass followed by addValues; neither input is changed.
    /// </summary>
    public static int[] AddToArray(int[] mass, int[] addValues)
    {
        int lenMass = mass.Length;
        int lenAddValues = addValues.Length;

        int[] massTemp = new int[lenMass + lenAddValues];

        //Копируем начальную строку
        for (int i = 0; i < lenMass; i++)
        {
            massTemp[i] = mass[i];
        }
        for (int i = 0; i < lenAddValues; i++)
        {
            massTemp[lenMass + i] = addValues[i];
        }

        return massTemp;
    }
    /// <summary>
    /// Returns a copy of mass lengthened by valuesCount slots, which start at 0.
    /// </summary>
    public static int[] AddToArray(int[] mass, int valuesCount)
    {
        int lenMass = mass.Length;

        int[] massTemp = new int[lenMass + valuesCount];

        //Копируем начальную строку
        for (int i = 0; i < lenMass; i++)
        {
            massTemp[i] = mass[i];
        }

        return massTemp;
    }
    /// <summary>
    /// As above for bool; the new slots start false.
    /// </summary>
    public static bool[] AddToArray(bool[] mass, int valuesCount)
    {
        int lenMass = mass.Length;

        bool[] massTemp = new bool[lenMass + valuesCount];

        //Копируем начальную строку
        for (int i = 0; i < lenMass; i++)
        {
            massTemp[i] = mass[i];
        }

        return massTemp;
    }
    /// <summary>
    /// Grows only the outer array: the copied rows are the same inner arrays as in mass, and the
    /// new rows are null until assigned.
    /// </summary>
    public static int[][][] AddToArray(int[][][] mass, int valuesCount)
    {
        int lenMass = mass.Length;

        int[][][] massTemp = new int[lenMass + valuesCount][][];

        //Копируем начальную строку
        for (int i = 0; i < lenMass; i++)
        {
            massTemp[i] = mass[i];
        }

        return massTemp;
    }
	/// <summary>
	/// Creates the directory if needed, so Explorer has something to show, then starts explorer.exe
	/// with /select, which highlights the path inside its parent folder; this works only on
	/// Windows.
	/// </summary>
	public static void OpenFolderInWinExplorer(string iPath)
    {

        if (!Directory.Exists(iPath))
        {
            Directory.CreateDirectory(iPath);
        }

        iPath = iPath.Replace(@"/", @"\");   // explorer doesn't like front slashes
        System.Diagnostics.Process.Start("explorer.exe", "/select," + iPath);
    }
	/// <summary>
	/// The "n0" format groups thousands with the current culture's separator and shows no decimals,
	/// so 1234567 becomes "1,234,567" under an English culture.
	/// </summary>
	public static string GetFormatedLargeValue(int value)
    {
        return string.Format("{0:n0}", value);
    }
	/// <summary>
	/// Linear search comparing X and Y; returns the first match, or -1 when the list is null or
	/// holds no such point.
	/// </summary>
	public static int GetIndex(List<TPoint> list, TPoint iPoint)
    {
        if (list!=null)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                if (list[i].X == iPoint.X && list[i].Y == iPoint.Y)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns the world position of a screen corner or edge midpoint as seen through cam.
    /// Midpoints use integer division, so an odd screen width of 1081 gives x = 540. Screen points
    /// are passed with z = 0, and any unlisted enum value falls back to the top-left corner.
    /// </summary>
    public static Vector2 GetWorldCoordinates(Camera cam, TScreenCorner corner)
    {
        Vector2 leftTopPoint = new Vector3(0, Screen.height, 0);
        Vector2 rightTopPoint = new Vector3(Screen.width, Screen.height, 0);
        Vector2 leftBottomPoint = new Vector3(0, 0, 0);
        Vector2 rightBottomPoint = new Vector3(Screen.width, 0, 0);
        Vector2 topPoint = new Vector3(Screen.width / 2, Screen.height, 0);
        Vector2 bottomPoint = new Vector3(Screen.width / 2, 0, 0);
        Vector2 leftPoint = new Vector3(0, Screen.height / 2, 0);
        Vector2 rightPoint = new Vector3(Screen.width, Screen.height / 2, 0);

        switch (corner)
        {
            case TScreenCorner.TopLeft: return cam.ScreenToWorldPoint(leftTopPoint);
            case TScreenCorner.TopRight: return cam.ScreenToWorldPoint(rightTopPoint);
            case TScreenCorner.BottomLeft: return cam.ScreenToWorldPoint(leftBottomPoint);
            case TScreenCorner.BottomRight: return cam.ScreenToWorldPoint(rightBottomPoint);
            case TScreenCorner.Top: return cam.ScreenToWorldPoint(topPoint);
            case TScreenCorner.Bottom: return cam.ScreenToWorldPoint(bottomPoint);
            case TScreenCorner.Left: return cam.ScreenToWorldPoint(leftPoint);
            case TScreenCorner.Right: return cam.ScreenToWorldPoint(rightPoint);
            default: return cam.ScreenToWorldPoint(leftTopPoint);
        }
    }
    /// <summary>
    /// Возвращает значение на единицу меньше c, при этом значение не может быть равно exclude
    /// </summary>
    /// <param name="c"> Максимальное значение на единицу больше запрашиваемого. Например: c = 4, значит макс. значение = 3</param>
    /// <param name="exclude">Исключить это значение</param>
    /// <returns></returns>
    public static int GetNewRandomInt(int c, int exclude)
    {
        System.Random rand = new System.Random();
        int value = rand.Next(c);

        // With c of 2 or more, draws again until the value differs from exclude; with c = 1 the
        // only value is 0 and it is returned even when exclude is 0. An exclude outside 0..c-1
        // never matches, so one draw is enough.
        if (c > 1)
        {
            while (value == exclude)
            {
                value = rand.Next(c);
            }
        }
        
        return value;
    }
    public static int GetRandomSign()
    {
        // Random.Range with float bounds spans -1 to 1, so each sign comes out about half the
        // time.
        if (Random.Range(-1f, 1f) < 0)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
    public static int Sum(int[] val)
    {
        int result = 0;
        // A null array sums to 0.
        if (val!=null)
        {
            foreach (int value in val)
            {
                result = result + value;
            }
        }
        

        return result;
    }
    /// <summary>
    /// Sorts ind ascending by comparing each position with every later one and swapping, moving
    /// mass in the same steps so each point keeps its index value; this takes O(n²) comparisons.
    /// Nothing changes when either list is null or the counts differ.
    /// </summary>
    public static void Sort(ref List<TPoint> mass, List<int> ind)
    {
        if (mass != null && ind != null)
        {
            if (mass.Count == ind.Count)
            {
                int tempInt;
                TPoint tempPoint;
                int n = ind.Count;
                for (int i = 0; i < n; i++)
                {
                    for (int j = i+1; j < n; j++)
                    {
                        if (ind[i]>ind[j])
                        {
                            tempInt = ind[i];
                            tempPoint = mass[i];
                            ind[i] = ind[j];
                            mass[i] = mass[j];
                            ind[j] = tempInt;
                            mass[j] = tempPoint;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the digit at iIndex counted from the left of the decimal text, so for 4071 index 1
    /// gives 0 and index 2 gives 7; an index at or past the length gives 0. For a negative value
    /// index 0 reaches the minus sign, which int.Parse rejects with an exception.
    /// </summary>
    public static int GetIntegerDigitAt(int value, int iIndex)
    {
        string tempStr = value.ToString();
        int count = tempStr.Length;
        if (iIndex < count)
        {
            return int.Parse(tempStr[iIndex].ToString());
        }
        return 0;
    }
}
