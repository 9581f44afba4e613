/*
 * Grid algorithms for a level whose cells are indexed [x, y]: a breadth-first wave search that
 * finds a shortest four-way path between two cells around walls and grown enemies, and a flood
 * fill that collects connected same-kind enemy groups touching the player. FindPath and Match
 * first turn the live s_Block and s_Enemy grids into integer code maps (PrepareMapForAlg,
 * PrepareMapForMatch), then spread wave by wave with two lists, the current frontier and the next
 * one, stepping through the four offsets of F.dir. Match reports its groups as lists of
 * TEnemyForDestroy entries, which GetPointsListFrom flattens to points and GetEnemiesCount counts
 * against the level. Both searches write only to their own code maps, never back to the grids.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One matched cell: its grid coordinates and the enemy kind of the group it was matched in.
/// </summary>
public struct TEnemyForDestroy
{
    public int pX, pY;
    public int kind;

    public TEnemyForDestroy(int iX, int iY, int iKind)
    {
        pX = iX; pY = iY; kind = iKind;
    }
}

/// <summary>
/// One connected group found by Match; Match always creates it with wasChecked false.
/// </summary>
public struct TEnemiesMatchedGroups
{
    public bool wasChecked;
    public List<TEnemyForDestroy> group;

    public TEnemiesMatchedGroups(bool iWasChecked)
    {
        wasChecked = iWasChecked;
        group = new List<TEnemyForDestroy>();
        group.Clear();
    }
}

public struct TAlgResult
{
    public bool PathWasFound;
    public List<TPoint> Path;
}

public struct TMatchResult
{
    public bool matchWasDone;
    public List<TEnemiesMatchedGroups> enemiesGroups;
}

public class s_Algorithms : MonoBehaviour 
{
    /// <summary>
    /// Поиск пути от стартовой до конечной точки.
    /// </summary>
    /// <param name="iMap">Карта.</param>
    /// <param name="iStart">Стартовая точка.</param>
    /// <param name="iFinish">Конечная точка.</param>
    public static TAlgResult FindPath(s_Block[,] iMap, s_Enemy[,] iEnemies, TPoint iStart, TPoint iFinish)
    {
        // cBuffer is the current wave front and nBuffer collects the next one; the search starts
        // from the single start cell.
        List<TPoint> cBuffer = new List<TPoint>();
        cBuffer.Add(iStart);

        List<TPoint> nBuffer = new List<TPoint>();
        int[,] fieldState = PrepareMapForAlg(iMap, iEnemies, iFinish);
        // The start is marked 0 so the backtrack below knows where to stop. If start equals
        // finish, this overwrites the finish mark, no cell is ever seen as the finish, and the
        // search ends with PathWasFound false.
        fieldState[iStart.X, iStart.Y] = 0;

        TAlgResult result;
        result.PathWasFound = false;//Индикатор того нашли ли мы путь или нет.
        result.Path = new List<TPoint>();

        int k = 0;
        int w = iMap.GetLength(0);
        int h = iMap.GetLength(1);
        // Caps the number of waves at the cell count. When the frontier runs dry the loop keeps
        // spinning with empty lists, and this cap is what ends it.
        int maxIt = w * h;//если делаем бесконечный цикл - останавливаем его.
        bool Found = false;
        int StepIndex = 1;
        while (!Found)
        {
            if (k > maxIt)
            {
                result.PathWasFound = false;
                return result;
            }
            k++;
            // The front is read from its end and each cell is removed after its four neighbours
            // are tried. Neighbours are indexed without bounds checks; this holds because border
            // cells are 777 and are never queued, so the start must lie inside the border.
            for (int i = cBuffer.Count - 1; i >= 0; i--)
            {
                for (int d = 0; d <= 3; d++)
                {
                    // A free cell (-1), or a cell coded -1000-d when it is entered through
                    // direction d, gets the number of the current wave and joins the next front.
                    // Numbered cells no longer match, so each cell is reached only once, by its
                    // shortest wave.
                    if (fieldState[cBuffer[i].X + F.dir[d].X, cBuffer[i].Y + F.dir[d].Y] == -1 ||
                        fieldState[cBuffer[i].X + F.dir[d].X, cBuffer[i].Y + F.dir[d].Y] == -1000 - d)
                    {
                        fieldState[cBuffer[i].X + F.dir[d].X, cBuffer[i].Y + F.dir[d].Y] = StepIndex;
                        nBuffer.Add(cBuffer[i] + F.dir[d]);
                    }
                    else if (fieldState[cBuffer[i].X + F.dir[d].X, cBuffer[i].Y + F.dir[d].Y] == -999 ||
                        fieldState[cBuffer[i].X + F.dir[d].X, cBuffer[i].Y + F.dir[d].Y] == -1100 - d)
                    {
                        // The finish is the -999 cell, or a cell coded -1100-d when entered
                        // through direction d. It touches a cell of wave StepIndex-1, so the path
                        // is rebuilt by walking from the finish down through wave numbers
                        // StepIndex-1, StepIndex-2, ... 0.
                        Found = true;
                        int tX = iFinish.X;
                        int tY = iFinish.Y;
                        result.Path.Clear();
                        result.Path.Add(F.Point(tX, tY));

                        // c is the preferred backtrack direction. It starts at 1 and is kept while
                        // it still leads to the next lower wave number, so among equal-length
                        // paths a straighter one is chosen.
                        int a, c = 1;
                        while (fieldState[tX, tY] != 0)
                        {
                            // Each successful step lowers StepIndex by one and appends the cell.
                            // For example, with a finish found during wave 3, the walk goes
                            // finish, a 2 cell, a 1 cell and the start, giving four points.
                            if (!CheckBackStep(fieldState, ref tX, ref tY, w, h, c, ref StepIndex, ref result))
                            {
                                for (a = 0; a <= 3; a++)
                                {
                                    if (a != c)
                                    {
                                        if (CheckBackStep(fieldState, ref tX, ref tY, w, h, a, ref StepIndex, ref result))
                                        {
                                            c = a;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Points were collected from the finish back to the start; reversing gives
                        // start first and finish last, e.g. [start, finish] when they are
                        // neighbours.
                        result.Path.Reverse();
                        result.PathWasFound = true;
                        return result;
                    }
                }
                // Once the whole front is handled, the next front becomes current and StepIndex
                // rises. The break returns to the while loop so the cap check runs once per wave.
                cBuffer.RemoveAt(cBuffer.Count - 1);
                if (cBuffer.Count <= 0)
                {
                    StepIndex++;
                    for (int x = 0; x < nBuffer.Count; x++)
                    {
                        cBuffer.Add(nBuffer[x]);
                    }
                    nBuffer.Clear();
                    break;
                }
            }
        }
        result.Path.Add(F.Point(0, 0));
        return result;
    }

    //
    // Data: 
    //  777: wall or enemy
    //   -1: walkable
    // -999: finish
    //
    private static int[,] PrepareMapForAlg(s_Block[,] iMap, s_Enemy[,] iEnemies, TPoint iFinish)
    {
        int width = iMap.GetLength(0);
        int height = iMap.GetLength(1);
        int[,] result = new int[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // The outer ring of the grid is always a wall, whatever it holds.
                if (i == 0 || i == width - 1 || j == 0 || j == height - 1)
                {
                    // стена
                    result[i, j] = 777;
                }
                else
                {
                    // свободный блок
                    result[i, j] = -1;
                    // Only an active enemy whose size is not Small blocks the path; small or
                    // inactive enemies can be walked through.
                    if (iEnemies[i, j] != null && 
                        iEnemies[i, j].gameObject.activeSelf &&
                        iEnemies[i, j].sizeStatus != TSizeStatus.Small)
                    {
                        result[i, j] = 777;
                    }
                }
            }
        }
        // Written last, so the finish counts as the target even if an enemy stands on it.
        result[iFinish.X, iFinish.Y] = -999;
        return result;
    }

    /// <summary>
    /// Tries one backtrack step in direction iDir. It succeeds only when that neighbour is inside
    /// the grid and holds exactly StepIndex-1, and on success it moves (tX, tY) there, decrements
    /// StepIndex and appends the cell to the path. On failure nothing changes.
    /// </summary>
    private static bool CheckBackStep(int[,] iMap, ref int tX, ref int tY, 
        int w, int h, int iDir, ref int StepIndex, ref TAlgResult result)
    {
        if (tX + F.dir[iDir].X >= 1 && tX + F.dir[iDir].X < w &&
            tY + F.dir[iDir].Y >= 1 && tY + F.dir[iDir].Y < h &&
            iMap[tX + F.dir[iDir].X, tY + F.dir[iDir].Y] == StepIndex - 1 && StepIndex != 0)
        {
            StepIndex = StepIndex - 1;
            tX = tX + F.dir[iDir].X;
            tY = tY + F.dir[iDir].Y;
            result.Path.Add(F.Point(tX, tY));
            return true;
        }
        return false;
    }

    //
    // Это самая важная часть! Считаем матч.
    // Перебираем группы одинаковых вражин вокруг игрока:
    // Если группа состоит из 3 и более врагов - добавляем её в результат
    //
    public static TMatchResult Match(TPoint playerPosition, s_Block[,] iMap, s_Enemy[,] iEnemies)
    {
        s_Level lev = s_Level.GetInstance();
        int w = lev.width;
        int h = lev.height;

        TMatchResult result;
        result.matchWasDone = false;
        result.enemiesGroups = new List<TEnemiesMatchedGroups>();

        int[,] mapForMatch;
        mapForMatch = PrepareMapForMatch(iMap, iEnemies);

        //точки для проверки - сверху, снизу, справа, слева
        for (int d = 0; d <= 3; d++)
        {
            // Each of the four cells next to the player can start a group. A cell already taken
            // into an earlier group is -1 by then, so a group touching the player on several sides
            // is reported once.
            int x = playerPosition.X + F.dir[d].X;
            int y = playerPosition.Y + F.dir[d].Y;

            // Only a cell holding a real enemy kind (0 to enemiesKinds-1) or the 99 mark can start
            // a group.
            if ((mapForMatch[x, y] >= 0 && mapForMatch[x, y] < s_Const.enemiesKinds) || mapForMatch[x, y] == 99)
            {
                // ++++ Обход по группе одного цветового кода (вся группа)
                List<TPoint> checkArray = new List<TPoint>();
                checkArray.Add(F.Point(x, y));

                List<TPoint> checkArrayNext = new List<TPoint>();

                List<TPoint> matchedPoints = new List<TPoint>();
                matchedPoints.Add(F.Point(x, y));

                int currentKind = mapForMatch[x, y];
                int matchedPointsCount = 1;
                // Visited cells are set to -1 so the flood never counts them twice.
                mapForMatch[x, y] = -1;

                bool doBreak = false;
                // The player's own cell is re-marked 99 before each group, so each group may
                // absorb it and use it as a bridge. For example, two same-kind enemies on opposite
                // sides of the player plus the player cell make a group of 3.
                mapForMatch[playerPosition.X, playerPosition.Y] = 99;
                while (!doBreak)
                {
                    // This runs the same two-list wave as FindPath. A neighbour joins when it has
                    // the group's kind or is the player's 99 cell, and it then takes the group's
                    // kind in the result. Neighbours are read without bounds checks, so matchable
                    // cells and the player must not sit on the outer ring.
                    for (int i = checkArray.Count - 1; i >= 0; i--)
                    {
                        for (int da = 0; da <= 3; da++)
                        {
                            if (currentKind >= 0 && currentKind < s_Const.enemiesKinds || currentKind == 99)
                            {
                                if (mapForMatch[checkArray[i].X + F.dir[da].X, checkArray[i].Y + F.dir[da].Y] == currentKind ||
                                    mapForMatch[checkArray[i].X + F.dir[da].X, checkArray[i].Y + F.dir[da].Y] == 99)
                                {
                                    mapForMatch[checkArray[i].X + F.dir[da].X, checkArray[i].Y + F.dir[da].Y] = -1;
                                    checkArrayNext.Add(checkArray[i] + F.dir[da]);
                                    matchedPoints.Add(checkArray[i] + F.dir[da]);
                                    matchedPointsCount++;
                                }
                            }
                        }
                        checkArray.RemoveAt(checkArray.Count - 1);
                        // The flood ends when both the current and the next list are empty. When
                        // only the current list is empty, the next list becomes current and the
                        // for loop restarts over it.
                        if (checkArray.Count <= 0 && checkArrayNext.Count <= 0)
                        {
                            doBreak = true;
                            break;
                        }
                        else
                        {
                            int c = checkArrayNext.Count;
                            if (checkArray.Count <= 0)
                            {
                                for (int x1 = 0; x1 < c; x1++)
                                {
                                    checkArray.Add(checkArrayNext[x1]);
                                }
                                checkArrayNext.Clear();
                                break;
                            }
                        }
                    }
                }

                // The count includes the player cell whenever the flood reached it, so two enemies
                // plus the player already reach 3. Each matched point is stored with currentKind,
                // the player point included.
                if (matchedPointsCount >= 3)
                {
                    result.enemiesGroups.Add(new TEnemiesMatchedGroups(false));
                    result.enemiesGroups[result.enemiesGroups.Count - 1].group.Clear();
                    for (int a = 0; a < matchedPointsCount; a++)
                    {
                        result.enemiesGroups[result.enemiesGroups.Count - 1].group.Add(
                            new TEnemyForDestroy(matchedPoints[a].X, matchedPoints[a].Y, currentKind));
                    }
                    result.matchWasDone = true;
                }

                // ---- Обход по группе одного цветового кода (вся группа)
            }
        }
        return result;
    }
    

    /// <summary>
    /// Builds the code map for Match: -1 for no match, otherwise the enemy's kind.
    /// </summary>
    private static int[,] PrepareMapForMatch(s_Block[,] iMap, s_Enemy[,] iEnemies)
    {
        int width = iMap.GetLength(0);
        int height = iMap.GetLength(1);
        int[,] result = new int[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                result[i, j] = -1;
                s_Enemy enemy = iEnemies[i, j];
                if (enemy != null && 
                    enemy.gameObject.activeSelf &&
                    enemy.sizeStatus != TSizeStatus.None)
                {
                    // Counts an enemy that is not Small, or a Small one that is currently growing;
                    // enemies with size None were already skipped.
                    if (enemy.sizeStatus != TSizeStatus.Small ||
                        (enemy.isGrowing == true && enemy.sizeStatus == TSizeStatus.Small))
                        result[i, j] = enemy.kind;
                }
            }
        }
        return result;
    }

    private static TEnemiesMatchedGroups emptyTEnemyMatchedGroups()
    {
        TEnemiesMatchedGroups res;
        res.wasChecked = false;
        res.group = new List<TEnemyForDestroy>();
        res.group.Clear();
        return res;
    }

    /// <summary>
    /// Flattens all groups into one point list in group order. A cell appears once per group that
    /// holds it.
    /// </summary>
    public static List<TPoint> GetPointsListFrom(List<TEnemiesMatchedGroups> iGroups)
    {
        List<TPoint> result = new List<TPoint>();
        for (int i = 0; i < iGroups.Count; i++)
        {
            for (int j = 0; j < iGroups[i].group.Count; j++)
            {
                int x = iGroups[i].group[j].pX;
                int y = iGroups[i].group[j].pY;
                result.Add(new TPoint(x, y));
            }
        }
        return result;
    }

    /// <summary>
    /// Counts the group cells that the level reports as holding a created, visible enemy, skipping
    /// the exclude point. Since Match can put the player cell into a group, passing that cell here
    /// leaves it out of the count.
    /// </summary>
    public static int GetEnemiesCount(List<TEnemiesMatchedGroups> iGroups, TPoint exclude)
    {
        s_Level sLevel = s_Level.GetInstance();
        int count = 0;
        for (int i = 0; i < iGroups.Count; i++)
        {
            for (int j = 0; j < iGroups[i].group.Count; j++)
            {
                int x = iGroups[i].group[j].pX;
                int y = iGroups[i].group[j].pY;
                if (x != exclude.X || y != exclude.Y)
                {
                    if (sLevel.EnemyCreatedAndVisible(x, y)) count++;
                }
            }
        }
        return count;
    }
}
