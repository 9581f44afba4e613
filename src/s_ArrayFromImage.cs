using UnityEngine;
using System.Collections.Generic;

public class s_ArrayFromImage : MonoBehaviour {

    public Texture2D texture;
    private int width;
    private int height;
    [HideInInspector]
    public List<TPoint> list = new List<TPoint>();
    public int[][] map;
    private int count;
    public int Count
    {
        get
        {
            return count;
        }
    }


    /// <summary>
    /// Builds per-row lists of x positions of non-black pixels; the texture must be readable for
    /// GetPixel. Calling again keeps adding to list because it is never cleared.
    /// </summary>
    public void Initialize()
    {
        count = 0;
        width = texture.width;
        height = texture.height;
        map = new int[height][];

        //Получаем количество нечерных пикселей в строке
        for (int i = 0; i < height; i++)
        {
            //Находим количество нечерных пикселей в строке
            int value = 0;
            for (int j = 0; j < width; j++)
            {
                if (texture.GetPixel(j, i)!=Color.black)
                {
                    value++;
                }
            }//for j < width

            //Кладём в карту полученное кол-во пикселей
            map[i] = new int[value];

            //Ищем нечерные пиксели
            int valueIndex = 0;
            for (int j = 0; j < width; j++)
            {
                if (texture.GetPixel(j, i) != Color.black)
                {
                    //Кладём найденный пиксель в список пикселей
                    map[i][valueIndex] = j;
                    list.Add(F.Point(j,i));
                    valueIndex++;
                }
            }//for j < width
            // Counts rows, not pixels, so Count ends equal to the texture height.
            count++;
        }//for i < height


    }
}
