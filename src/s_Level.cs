/*
 * Builds and runs a grid-based level. Binary level data is deserialized from a Resources or
 * TextAsset source into lData, and InitializeLevel then instantiates blocks, enemies, objects, an
 * optional boss and the player into three parallel width-by-height arrays that share [x, y]
 * indexing, with render sorting orders derived from grid position. During play the same instance
 * matches and kills enemies, spawns new enemies and objects on free cells in proportion to how
 * empty the board is, grows, calms or angers them, and raises spawn rates as the player's move
 * count climbs. A load must come before InitializeLevel, and InitializeLevel must finish with
 * sPlayer assigned before the generation and query methods run, because nearly all of them read
 * sPlayer.pX and sPlayer.pY.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Scene component reached through a static instance; it owns the level grids and every operation
/// that creates, queries or removes actors on them.
/// </summary>
public class s_Level : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, or earlier by GetInstance's scene search when another script asks for the
    /// level before Start has run.
    /// </summary>
    public static s_Level instance;
    /// <summary>
    /// Sorting offset that puts actors above every block of their cell (the +1000 used for enemies,
    /// objects and the player).
    /// </summary>
    public static int sortingDefaultValue = 1000;

    /// <summary>
    /// After a successful load from Resources this holds only the last path segment, e.g.
    /// "Locations/Location_2_mobile/5" becomes "5"; loading from a TextAsset leaves it unchanged.
    /// </summary>
    public string fileName = "";
    /// <summary>
    /// Size of Map, Enemies and Objects. The lData grids must be at least this large, since
    /// InitializeLevel reads lData.Map[i, j] for every cell. The outer ring is deactivated, so the
    /// defaults give a 7 by 8 playable area.
    /// </summary>
    public int width = 9;
    public int height = 10;

    [HideInInspector]
    public int lastMatchSfx = -1;

    /// <summary>
    /// Deserialized level description. InitializeDifficulty and DoHarder write its spawn rates in
    /// place, so during play they drift away from the values stored in the file.
    /// </summary>
    public s_levelData lData;
    public TTaskIcon taskIcons;   

    /// <summary>
    /// Parent transform for every block, enemy, object, boss and player created here.
    /// </summary>
    public Transform objectsGroup;

    /// <summary>
    /// Recomputed by each CreateBlock as ((height * (width - 1)) + width) * 2; the defaults give
    /// (10 * 8 + 9) * 2 = 178.
    /// </summary>
    public int maxMapSort;

    /// <summary>
    /// World position CreateBlock adds to every cell's computed offset; with x = 1 and y = 0 in
    /// either layout the block lands exactly here.
    /// </summary>
    public Vector3 offSet = new Vector3(-3.35f, 2, 0f);

    /// <summary>
    /// Spacing between neighbouring cells in world units. The standalone layout uses accuracy.y
    /// along world x and accuracy.x along world y; the mobile layout uses them the other way round.
    /// </summary>
    public Vector3 accuracy = new Vector3(0.67f, 0.67f, 0f);

    public s_Player      sPlayer;
    public s_Boss        sBoss;
    /// <summary>
    /// Changed only through ChangeEnemiesGrowingCount.
    /// </summary>
    private int growingEnemiesCount;

    [HideInInspector]
    public int expCoroutineObjects;
    [HideInInspector]
    public int flyingCandles;
    [HideInInspector]
    public int flyingDynamites;
    [HideInInspector]
    public int flyingFiredrops;
    [HideInInspector]
    public int flyingFirebullets;
    [HideInInspector]
    public int flyingMagnetBullets;
    [HideInInspector]
    public int movingObjects;
    [HideInInspector]
    public List<TPoint> movedObjectsCoords = new List<TPoint>(); // приложение рисует объекты поверх др. объектов, но баг, если объект двигается сразу на двух клеток, поэтому нужно запомнить координаты, чтобы дорисовать его без этого бага

    /// <summary>
    /// After InitializeLevel every cell holds a block, border cells included, and many loops below
    /// dereference Map[i, j] with no null check because of that.
    /// </summary>
    public s_Block[,]   Map;
    /// <summary>
    /// Empty cells are null. A slot can also still reference a destroyed or deactivated actor,
    /// which is why EnemyCreatedAndVisible and ObjectCreatedAndVisible test both the reference and
    /// activeSelf.
    /// </summary>
    public s_Enemy[,]   Enemies;
    public s_Object[,]  Objects;
    
    /// <summary>
    /// Null when the level names no start dialog; InitializeLevel uses that to decide whether the
    /// music starts at once.
    /// </summary>
    public s_Dialog     startDialog;
    public s_Dialog     finishDialog;

    //========================================================================================================

    //GET ==========================              

    public static s_Level GetInstance()
    {
        // Unity's overloaded null check also treats a destroyed instance as missing, in which case
        // the scene is searched again; the result is still null when the scene has no s_Level.
        if (instance != null)
        {
            return instance;
        }  

        instance = FindObjectOfType<s_Level>();

        return instance;
    }

    private void Start()
    {
        // Overwrites whatever GetInstance cached, so this component becomes the instance once it
        // starts.
        instance = this;
    }

    //------------------------------------------------------

    //LOAD LEVEL FROM ASSET ======================================

    public void LoadFromAsset(TextAsset iAsset)
    {
        // Any exception from Deserialize is caught and logged, and lData keeps its previous value,
        // so an InitializeLevel call afterwards builds from that older data, or fails if nothing
        // was loaded yet.
        Stream TestFileStream = new MemoryStream(iAsset.bytes);
        BinaryFormatter serializer = new BinaryFormatter();

        try
        {
            lData = (s_levelData)serializer.Deserialize(TestFileStream);
        }
        catch (System.Exception e)
        {
            Debug.Log("error loading:" + e.Message);
        }

        // Sits after the try/catch, so the stream is closed whether or not deserialization
        // succeeded.
        TestFileStream.Close();
    }

    //LOAD LEVEL FROM FILE ======================================

    public void LoadFromFile(int iLocation, int iLevel)
    {
        // Builds the Resources path from the location and level numbers, with separate mobile and
        // standalone folders; location 2, level 5 on mobile gives "Locations/Location_2_mobile/5".
        string filepath = "";
        if (s_Common.mobile)
        {
            filepath = string.Format("Locations/Location_{0}_mobile/{1}", iLocation, iLevel);
        }
        else
        {
            filepath = string.Format("Locations/Location_{0}_standalone/{1}", iLocation, iLevel);
        }
        // Resources.Load returns null for a missing path, and reading .bytes then throws before the
        // try block is reached.
        Stream TestFileStream = new MemoryStream (((TextAsset)Resources.Load   (filepath,    typeof(TextAsset))).bytes);
        BinaryFormatter serializer = new BinaryFormatter ();
        
        try
        {
            lData = (s_levelData)serializer.Deserialize (TestFileStream);
            // Runs only when deserialization succeeded, so a failed load keeps the previous name.
            fileName = Path.GetFileName(filepath);
        }
        catch (System.Exception e)
        {
            Debug.Log("error loading '" + filepath + "' " + e.Message);
        }
        
        TestFileStream.Close ();
    }

    /// <summary>
    /// Takes a complete Resources path, such as the one LoadLevel(int, int) builds, and otherwise
    /// behaves like the numbered overload.
    /// </summary>
    public void LoadFromFile(string fileName)
    {
        string filepath = string.Format(fileName);
        Stream TestFileStream = new MemoryStream(((TextAsset)Resources.Load(filepath, typeof(TextAsset))).bytes);
        BinaryFormatter serializer = new BinaryFormatter();

        try
        {
            lData = (s_levelData)serializer.Deserialize(TestFileStream);
            // The parameter shadows the field, so the field has to be written as this.fileName.
            this.fileName = Path.GetFileName(filepath);
        }
        catch (System.Exception e)
        {
            Debug.Log("error loading '" + filepath + "' " + e.Message);
        }

        TestFileStream.Close();
    }

    //=============
    public void LoadLevel(int iLocation, int iLevel)
    {
        // Same path rule as LoadFromFile(int, int). The string overload of LoadLevel then loads
        // the data and initializes the level, so this overload does both steps.
        string filepath = "";
        if (s_Common.mobile)
        {
            filepath = string.Format("Locations/Location_{0}_mobile/{1}", iLocation, iLevel);
        }
        else
        {
            filepath = string.Format("Locations/Location_{0}_standalone/{1}", iLocation, iLevel);
        }
        LoadLevel(filepath);
    }

    public void LoadLevel(string fileName)
    {
        // Loading has to finish before InitializeLevel, which reads lData throughout.
        LoadFromFile(fileName);

        InitializeLevel();
    }

    public void LoadLevel(TextAsset iAsset)
    {
        // Same sequence as the string overload, but reads the bytes from an asset already in
        // memory instead of from Resources.
        LoadFromAsset(iAsset);
        InitializeLevel();
    }

    //---------------------------------------

    private void InitializeLevel()
    {
        // Order below: location effects, dialogs, inventory, task, music, grids, boss, player,
        // difficulty, and player initialization last. The boss and player need Map filled first,
        // since both are placed at a block's world position.
        s_Location sLocation = s_Location.GetInstance();
        s_Game sGame = s_Game.GetInstance();
        s_Prefabs_game prefs = s_Prefabs_game.GetInstance();
        s_Prefabs_dialogs prefsD = s_Prefabs_dialogs.GetInstance();

        sLocation.SetLocationFx(lData.locationFx);

        //dialogs
        if (lData.startDialog != "")
        {
            // An empty name means the level has no opening dialog and startDialog stays
            // unassigned.
            startDialog = prefsD.GetDialogByName(lData.startDialog);
        }
        if (lData.finishDialog != null)
        {
            finishDialog = prefsD.GetDialogByName(lData.finishDialog);
        }

        // Player coordinates are read now but used only after the grids exist, because the player
        // is spawned at Map[iX, iY]'s position.
        int iX = lData.playerX;
        int iY = lData.playerY;       

        //Inventory
        int length = lData.inventory.Length;
        // Slot i is enabled exactly when its stored mana is positive; inventory {0, 3} gives slot
        // 0 disabled with mana 0 and slot 1 enabled with mana 3. The GUI must have at least
        // lData.inventory.Length slots.
        for (int i = 0; i < length; i++)
        {
            s_GUI_game.GetInstance().sInventory.slots[i].Enabled = (lData.inventory[i] > 0);
            s_GUI_game.GetInstance().sInventory.slots[i].mana = lData.inventory[i];

        }

        //задание
        s_GUI_game.GetInstance().InitializeTask();

        // под нужную музыку
        if (startDialog == null)
        {
            // With no start dialog the level track plays at once.
            sGame.PlayMusic(lData.musicIndex);
        }
        else
        {
            // With a start dialog, music and dialog start only when dialogs are switched on and
            // the editor is inactive; otherwise neither starts here.
            if (s_Common.showDialogs  &&  !s_editor.active)
            {
                // A dialog whose stopMusic is set keeps the level track from starting while it
                // shows.
                if (!startDialog.stopMusic)
                {
                    sGame.PlayMusic(lData.musicIndex);
                }
                s_Dialog.CreateDialog(startDialog.gameObject);
            }
        }

        // Карта /////
        Map       = new s_Block[width, height];
        // Fresh arrays replace the previous grids, so every cell starts null before the loop fills
        // it.
        Enemies   = new s_Enemy[width, height];
        Objects   = new s_Object[width, height];

        //[x, y]
        for (int j = 0; j < height; j++)
        {
            // Creation order does not affect drawing, because CreateBlock computes each sorting
            // order from the coordinates alone.
            for (int i = 0; i < width; i++)
            {
                TBlockSave bSave   = lData.Map    [i, j];
                TEnemySave eSave   = lData.Enemies[i, j];
                TObjectSave oSave  = lData.Objects[i, j];

                //blocks
                CreateBlock(i, j, bSave.blockKind, bSave.kind);

                // уменьшить край карты
                if (i == 0 || i == width - 1 || j == 0 || j == height - 1)
                {
                    // With the default 9 by 10 grid, columns 0 and 8 and rows 0 and 9 are hidden.
                    // Inactive blocks drop out of generation, cleanness and most neighbour
                    // queries, but they keep the array indices of interior neighbours in range.
                    Map[i, j].gameObject.SetActive(false);
                }

                //enemies
                if (eSave.enabled)
                {
                    // This check is separate from the border test above, so saved data can still
                    // place actors on hidden border cells.
                    CreateEnemy(i, j, eSave.kind, eSave.armor);
                }

                //objects
                if (oSave.enabled)
                {
                    CreateObject(i, j, oSave.kind, oSave.armor);
                }
            }
        }

        //boss
        if (lData.boss.enabled)
        {
            // The boss is placed from its own saved coordinates, after all blocks exist.
            CreateBoss(lData.boss.pX, lData.boss.pY);
        }

        //player
        GameObject playerObj = Instantiate(prefs.pPlayer.gameObject, Map[iX, iY].tr.position, Quaternion.identity);
        playerObj.transform.parent = objectsGroup;
        playerObj.transform.name = "Player";
        sPlayer                 = playerObj.GetComponent<s_Player>();
        // sortingDefaultValue puts actors above every block order in the grid, since maxMapSort
        // stays well below it.
        sPlayer.sortingGroup.sortingOrder = Map[iX, iY].sortingGroup.sortingOrder + sortingDefaultValue;  

        // Everything that excludes the player's cell reads these two fields, so generation and
        // queries are only valid after this point.
        sPlayer.pX              = iX;
        sPlayer.pY              = iY;

        sPlayer.SetNightLight(lData.nightLight);
        sPlayer.SetMistLight(lData.mistLight);

        if (!s_editor.active)
        {
            // Cursor light settings are applied outside the editor only, so the editor never
            // touches s_Cursor.instance here.
            s_Cursor.instance.SetNightLight(lData.nightCursor);
            s_Cursor.instance.SetMistLight (lData.mistCursor);
        }

        //player start animation
        Animator anim = sPlayer.idleObject.GetComponent<Animator>();
        // Prefabs without an Animator on the idle object skip the start animation.
        if (anim != null)
        {
            anim.Play("player_start_0");
        }
        if (!s_Common.mobile)
        {
            // On non-mobile builds this object's own transform is enlarged to 1.3 on x and y.
            transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        }

        // трудность уровня
        InitializeDifficulty();

        // Runs after InitializeDifficulty, so the player initializes with spawn rates that are
        // already scaled.
        sPlayer.Initialize();
    }

    //---------------------------------------

    private void InitializeDifficulty()
    {
        // Multiplies twelve spawn probabilities once by the player's common difficulty ratio;
        // armoredEnemies and angryEnemies are left alone. With a ratio of 1.5, boxes 0.2 becomes
        // 0.3. Nothing resets these fields except a new load, so calling this twice without
        // reloading applies the factor twice.
        float kef = sPlayer.GetDifficultyCommonRatio();

        lData.simpleEnemies     = lData.simpleEnemies    * kef;
        lData.boxes             = lData.boxes            * kef;
        lData.dishes            = lData.dishes           * kef;
        lData.actinies          = lData.actinies         * kef;
        lData.dynamites         = lData.dynamites        * kef;
        lData.boilers           = lData.boilers          * kef;
        lData.fireCrabs         = lData.fireCrabs        * kef;
        lData.fireArmoredCrabs  = lData.fireArmoredCrabs * kef;
        lData.robots            = lData.robots           * kef;
        lData.magnets           = lData.magnets          * kef;
        lData.candles           = lData.candles          * kef;
        lData.teleports         = lData.teleports        * kef;
    }

    //EDIT =========================== 
    #region EDIT ====================
    public void RecreateBlock(int iX, int iY, TBlockKind iBlockKind, int iKind)
    {
        // Does nothing if the cell has no block. Otherwise the old block's current position and
        // scale are kept, so a block that was moved or scaled after creation stays where it was
        // instead of snapping back to its computed grid spot.
        if (Map[iX, iY] != null)
        {
            Vector3 pos = Map[iX, iY].transform.position;
            Vector3 scale = Map[iX, iY].transform.localScale;

            // Unity destroys the object at the end of the frame, but CreateBlock overwrites the
            // Map slot right away, so queries see the new block at once. The new block is active
            // even on a border cell.
            Destroy(Map[iX, iY].gameObject);
            CreateBlock(iX, iY, iBlockKind, iKind);

            if (Map[iX, iY] != null)
            {
                Map[iX, iY].transform.position = pos;
                Map[iX, iY].transform.localScale = scale;
            }
        }
    }

    public void CreateBlock(int iX, int iY, TBlockKind iBlockKind, int iKind)
    {
        // maxGround is the number of ground templates in the level's current ground set, and it
        // bounds the random choice below.
        s_Location sLocation = s_Location.GetInstance();
        
        int maxGround = sLocation.ground[lData.ground].groundTemplate.Length;

        // A Ground request with kind -1 means pick one at random, but only outside the editor; in
        // the editor -1 is kept so the placeholder prefab is shown.
        int randomKind = iKind;
        if (!s_editor.active  &&  iBlockKind == TBlockKind.Ground  &&  iKind == -1)
        {
            // The integer Random.Range excludes its upper bound, so this yields 0 to maxGround -
            // 1.
            randomKind = Random.Range(0, maxGround);

            //шахматный порядок
            if (lData.groundSorting == TGroundSortKind.Chess)
            {
                // Chess ordering replaces the random pick with alternating kinds: (3, 4) gives 1
                // and (3, 5) gives 0, so the ground set needs at least two templates.
                randomKind = (iX + iY) % 2;
            }
        }

        int localX = iX;
        int localY = iY;

        // In the standalone layout grid y runs along world x and grid x runs down world y. With
        // the defaults, cell (2, 3) lands at (3 * 0.67, -1 * 0.67) + (-3.35, 2) = (-1.34, 1.33).
        Vector3 localOffSet = new Vector3(localY * accuracy.y, -(localX - 1) * accuracy.x, 0f) + offSet;

        if (s_Common.mobile)
        {
            // In the mobile layout grid x runs along world x and grid y runs down; the same cell
            // (2, 3) lands at (0.67, -2.01) + (-3.35, 2) = (-2.68, -0.01).
            localOffSet = new Vector3((localX - 1) * accuracy.x, -localY * accuracy.y, 0f) + offSet;
        }

        GameObject block = null;

        // A -1 that was not replaced above (editor mode, or any block kind other than Ground)
        // selects the editor placeholder prefab.
        if (randomKind == -1)
        {
            block = Instantiate(sLocation.groundRandom_forEditor, localOffSet, Quaternion.identity);
        }
        else if (iBlockKind == TBlockKind.Trapdoor)
        {
            // Trapdoor, Obstacle, Fire, Mutation and Ice each index their own prefab array by
            // kind, so the kind must be in range for that array.
            block = Instantiate(sLocation.groundTrapdoors[randomKind], localOffSet, Quaternion.identity);
        }
        else if (iBlockKind == TBlockKind.Obstacle)
        {
            block = Instantiate(sLocation.Obstacles[randomKind], localOffSet, Quaternion.identity);
        }
        else if (iBlockKind == TBlockKind.Fire)
        {
            block = Instantiate(sLocation.groundBurning[randomKind], localOffSet, Quaternion.identity);
        }
        else if (iBlockKind == TBlockKind.Mutation)
        {
            block = Instantiate(sLocation.groundMutation[randomKind], localOffSet, Quaternion.identity);
        }
        else if (iBlockKind == TBlockKind.Ice)
        {
            block = Instantiate(sLocation.groundIce[randomKind], localOffSet, Quaternion.identity);
        }
        else
        {
            // Ground, and any block kind not listed above, uses a template from the level's ground
            // set.
            block = Instantiate(sLocation.ground[lData.ground].groundTemplate[randomKind], localOffSet, Quaternion.identity);
        }        
        block.transform.parent = objectsGroup;

        block.transform.name = string.Format("block_{0}_{1}", localX, localY);        

        // The prefab must carry an s_Block, since every following line dereferences it.
        Map[localX, localY]                     = block.GetComponent<s_Block>();
        // Mobile order: 10 + (y * (width - 1) + x) * 2, so lower rows draw over higher ones; with
        // width 9, cell (2, 3) gets 10 + 26 * 2 = 62. Orders step by 2.
        Map[localX, localY].sortingGroup.sortingOrder = 10 + (localY * (width - 1) + localX) * 2;

        if (!s_Common.mobile)
        {
            // Standalone replaces this with (x * (width - 1) + y) * 2, matching that layout's
            // rotated axes; cell (2, 3) gets (16 + 3) * 2 = 38.
            Map[localX, localY].sortingGroup.sortingOrder = (localX * (width - 1) + localY) * 2;
        }

        if (Map[localX, localY].additionalSortingGroup != null)
        {
            // The extra sorting group follows its block at a fixed per-prefab offset, so it moves
            // along with whichever layout order was chosen.
            Map[localX, localY].additionalSortingGroup.sortingOrder = Map[localX, localY].sortingGroup.sortingOrder + Map[localX, localY].additionalSortOffset;
        }

        maxMapSort = ((height * (width - 1)) + width) * 2;        
        // The light and tutorial renderers go one and two above maxMapSort, which with the default
        // size is above the largest block order of either layout (170 on mobile, 146 on
        // standalone).
        Map[localX, localY].lightRend.sortingOrder            = maxMapSort + 1;
        Map[localX, localY].tutRend.sortingOrder              = maxMapSort + 2;

        Map[localX, localY].pX                  = localX;
        Map[localX, localY].pY                  = localY;

        // Stores the kind actually chosen, so a random ground keeps its concrete template index
        // and not the -1 request.
        Map[localX, localY].kind                = randomKind;
    }

    #endregion

    //====================================================================
    //====================================================================
    #region ENEMITES ====================

    // СОЗДАТЬ ВРАГА
    private void CreateEnemy(int iX, int iY, int iKind, int iArmor)
    {
        // Any positive armor value is treated as crystal armor and reduced to 1 below; armor 3 is
        // first stored as 3 and then overwritten with 1.
        bool crystalArmor = iArmor > 0;

        // iKind indexes pEnemies and acts as the enemy's colour. The enemy appears at the block's
        // current world position, so the Map cell must already exist.
        GameObject enemy = Instantiate(s_Prefabs_game.GetInstance().pEnemies[iKind].gameObject, Map[iX, iY].transform.position, Quaternion.identity);

        Enemies[iX, iY]                     = enemy.GetComponent<s_Enemy>();

        // Assigning transform.parent keeps the world transform and adjusts localScale to
        // compensate for the parent; restoring the saved value keeps the prefab's own local scale
        // under objectsGroup.
        Vector3 localScale                  = Enemies[iX, iY].transform.localScale;
        Enemies[iX, iY].transform.parent    = objectsGroup;
        Enemies[iX, iY].transform.localScale = localScale;

        Enemies[iX, iY].transform.name      = string.Format("Enemy_{0}_{1}", iX, iY);        

        // Adding sortingDefaultValue to the block's order draws the enemy above all blocks while
        // it keeps the same relative ordering as the cells.
        Enemies[iX, iY].sortingGroup.sortingOrder     = Map[iX, iY].sortingGroup.sortingOrder + sortingDefaultValue;

        Enemies[iX, iY].kind                = iKind;

        Enemies[iX, iY].pX                  = iX;
        Enemies[iX, iY].pY                  = iY;

        // Loaded enemies start full-size. GenerateNewEnemies later sets freshly spawned ones to
        // None, which keeps them out of the Big-only counts.
        Enemies[iX, iY].sizeStatus          = TSizeStatus.Big;

        Enemies[iX, iY].Armor               = iArmor;

        if (crystalArmor)
        {
            Enemies[iX, iY].Armor = 1;
        }

        Enemies[iX, iY].AnimStatus          = TAnimStatus.Idle;
    }

    /// <summary>
    /// Any enemy already in the cell is destroyed first; the slot is overwritten at once even
    /// though Unity removes the old object only at the end of the frame.
    /// </summary>
    public void RecreateEnemy(int iX, int iY, int iKind, int iArmor)
    {
        if (Enemies[iX, iY] != null)
        {
            Destroy(Enemies[iX, iY].gameObject);
        }
        
        CreateEnemy(iX, iY, iKind, iArmor);
    }

    #endregion

    //====================================================================
    //====================================================================
    #region OBJECTS ====================
    public void CreateObject(int iX, int iY, int iKind, int iArmor)
    {
        // iKind indexes pObjects, and GenerateObject passes (int)TObjectKind, so the prefab array
        // has to follow the enum's order.
        GameObject obj = Instantiate(s_Prefabs_game.GetInstance().pObjects[iKind].gameObject, Map[iX, iY].transform.position, Quaternion.identity);        

        Objects[iX, iY] = obj.GetComponent<s_Object>();

        // Same scale save and restore as CreateEnemy, so reparenting keeps the prefab's local
        // scale.
        Vector3 localScale = Objects[iX, iY].transform.localScale;
        Objects[iX, iY].transform.parent = objectsGroup;
        Objects[iX, iY].transform.localScale = localScale;

        Objects[iX, iY].transform.name = string.Format("Object_{0}_{1}", iX, iY);

        Objects[iX, iY].sortingGroup.sortingOrder = Map[iX, iY].sortingGroup.sortingOrder + sortingDefaultValue;

        Objects[iX, iY].kind = iKind;

        Objects[iX, iY].pX = iX;
        Objects[iX, iY].pY = iY;

        Objects[iX, iY].sizeStatus = TSizeStatus.Big;

        // Armor is assigned only when positive; otherwise the prefab's own Armor value stays.
        if (iArmor > 0)
        {
            Objects[iX, iY].Armor = iArmor;
        }

        Objects[iX, iY].AnimStatus = TAnimStatus.Idle;

        // Prefabs flagged for it get their idle animation randomized.
        if (Objects[iX, iY].randomizeIdleAnim)
        {
            Objects[iX, iY].RandomizeAnimation(Objects[iX, iY].idleObject);
        }
    }

    //====================================================================

    public void CreateBoss(int iX, int iY)
    {
        // The prefab comes from lData.boss.skin, not from the coordinates passed in, and the boss
        // is placed at that block's world position.
        GameObject obj = Instantiate(s_Prefabs_game.GetInstance().pBoss[lData.boss.skin].gameObject, Map[iX, iY].transform.position, Quaternion.identity);
        
        sBoss = obj.GetComponent<s_Boss>();

        sBoss.transform.parent = objectsGroup;

        sBoss.transform.name = "Boss";        

        sBoss.pX = iX;
        sBoss.pY = iY;

        // The boss sets its own sorting order, unlike enemies and objects, whose order is computed
        // here.
        sBoss.UpdateSortingGroup();
    }

    //====================================================================

    public void RecreateObject(int iX, int iY, int iKind, int iArmor)
    {
        // Same replace-then-create pattern as RecreateEnemy.
        if (Objects[iX, iY] != null)
        {
            Destroy(Objects[iX, iY].gameObject);
        }
        
        CreateObject(iX, iY, iKind, iArmor);
    }
    #endregion

    //====================================================================
    //====================================================================
    #region KILL
    public void KillEnemies(List<TEnemiesMatchedGroups> iGroups, TPoint exclude)
    {
        // Kills every enemy in every matched group except the one at exclude, which Match sets to
        // the player's cell.
        int count = iGroups.Count;

        for (int i = 0; i < count; i++)
        {
            int subCount = iGroups[i].group.Count;

            for (int j = 0; j < subCount; j++)
            {
                int px = iGroups[i].group[j].pX;
                int py = iGroups[i].group[j].pY;

                if (px != exclude.X  ||  py != exclude.Y)
                {
                    if (EnemyCreatedAndVisible(px, py))
                    {
                        // Called with the arguments (false, true), the reverse of the (true,
                        // false) used by KillAtPoint.
                        Enemies[px, py].Kill(false, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The four orthogonal neighbours come from F.dir. ObjectCreatedAndVisible has no bounds check,
    /// so the cell must lie at least one step inside the array.
    /// </summary>
    public void KillSideObjects(int iX, int iY)
    {
        for (int i = 0; i < 4; i++)
        {
            int localX = iX + F.dir[i].X;
            int localY = iY + F.dir[i].Y;

            if (ObjectCreatedAndVisible(localX, localY))
            {
                // Small objects are ignored.
                if (Objects[localX, localY].sizeStatus != TSizeStatus.Small)
                {
                    // Dishes and fire crabs are always removed; actinias and robots only while
                    // calm; every other kind is left in place.
                    if (Objects[localX, localY].objectKind == TObjectKind.Dish    ||
                       (Objects[localX, localY].objectKind == TObjectKind.Actinia  && !Objects[localX, localY].Angry) ||
                        Objects[localX, localY].objectKind == TObjectKind.Firecrab ||
                       (Objects[localX, localY].objectKind == TObjectKind.Robot    && !Objects[localX, localY].Angry))
                    {
                        Objects[localX, localY].StartKillAnimation(-1, TMoveKind.Default);
                    }
                }                
            }
        }
    }

    #endregion

    //====================================================================
    //====================================================================
    #region ANIMATIONS

    public void SetEnemiesAnimStatus(List<TEnemiesMatchedGroups> iGroups, List<TPoint> excluded, TAnimStatus iAnimStatus)
    {
        // Sets the status on every visible enemy of the groups whose cell is not in excluded.
        int count = iGroups.Count;

        for (int i = 0; i < count; i++)
        {
            int subCount = iGroups[i].group.Count;            

            for (int j = 0; j < subCount; j++)
            {
                int px = iGroups[i].group[j].pX;
                int py = iGroups[i].group[j].pY;

                // F.GetIndex returns -1 when the point is not in the list, so canRun is true only
                // for cells that are not excluded.
                bool canRun = F.GetIndex(excluded, new TPoint(px, py)) == -1;

                if (canRun  &&  EnemyCreatedAndVisible(px, py))
                {
                    Enemies[px, py].AnimStatus = iAnimStatus;
                }
            }
        }
    }
    #endregion

    //====================================================================
    //====================================================================
    #region KILLING

    //убивает похожие рядом
    public bool Match(int iX, int iY)
    {
        // Match detection is left to s_Algorithms.Match on the grids. On a match the matched
        // enemies are killed, except any on the player's cell, and the result flag is returned to
        // the caller.
        TMatchResult mResult = default(TMatchResult);

        //CHECK MATCH
        mResult = s_Algorithms.Match(new TPoint(iX, iY), Map, Enemies);

        // найден мэтч
        if (mResult.matchWasDone)
        {
            //убить
            TPoint ourPos = new TPoint(sPlayer.pX, sPlayer.pY);

            KillEnemies(mResult.enemiesGroups, ourPos);
        }

        return mResult.matchWasDone;
    }

    #endregion

    //====================================================================
    //====================================================================
    #region GENERATE
    public void GenerateNewEnemiesAndObjects()
    {
        // создать врагов
        if (s_editor.active)
        {
            // No spawning happens while the level editor is active.
            return;
        }

        // Objects are generated before enemies, so enemies only get cells left free by new
        // objects. The new objects have size None, so they do not lower the cleanness used for the
        // enemy budget.
        GenerateNewObjects();
        GenerateNewEnemies();
    }

    /// <summary>
    /// The editor check is repeated so this method can also be called on its own.
    /// </summary>
    public void GenerateNewEnemies()
    {
        // создать врагов
        if (s_editor.active)
        {
            return;
        }

        // The budget is cleanness * 150 * simpleEnemies, truncated. With 56 active cells and 14
        // busy, cleanness is 0.75; a rate of 0.04 gives 4.5, so 4 enemies. A budget of zero or
        // less leaves count at or below zero and nothing spawns.
        int availableEnemiesCount = (int)(GetCleanness() * 150 * lData.simpleEnemies);

        s_Prefabs_game sPrefs = s_Prefabs_game.GetInstance();

        List<TPoint> coords = new List<TPoint>();

        //Разбросать монстров по карте        
        //Враг
        coords = GetAvailableMapCoords(TGenerateKind.Enemies, true);
        // Shuffling first makes the first count entries a random subset of the free cells.
        F.Shuffle(ref coords);
        
        int count = coords.Count;
        if (count > 0)
        {
            if (count > availableEnemiesCount)
            {
                count = availableEnemiesCount;
            }

            for (int i = 0; i < count; i++)
            {
                int armor = 0;
                // Each spawned enemy is armored with probability armoredEnemies; the float Range
                // includes 1, so a rate of 1 armors every one.
                if (Random.Range(0f, 1f) <= lData.armoredEnemies)
                {
                    armor = 1;
                }

                // The colour comes from the weighted pick in GetEnemyRandomColor. The chosen cells
                // hold no visible enemy, so RecreateEnemy's destroy step only clears a hidden or
                // stale one.
                RecreateEnemy(coords[i].X, coords[i].Y, GetEnemyRandomColor(), armor);

                if (Enemies[coords[i].X, coords[i].Y] != null)
                {
                    // A size of None keeps new spawns out of every Big-only check, including
                    // GetCleanness and the default coordinate lists.
                    Enemies[coords[i].X, coords[i].Y].sizeStatus = TSizeStatus.None;
                }
            }
        }
    }

    /// <summary>
    /// The editor check is repeated here as well so this method is safe to call directly.
    /// </summary>
    public void GenerateNewObjects()
    {
        if (s_editor.active)
        {
            return;
        }      

        // One pass per kind, in this order. Each pass recomputes the free cells, so earlier kinds
        // get first pick. Both fire-crab passes instantiate the same prefab, the second with armor
        // 1, so GetObjectsCount sees plain and armored crabs as one group when checking each
        // limit.
        GenerateObject(TObjectKind.Box      , 0, lData.boxes              , lData.boxes_limit);
        GenerateObject(TObjectKind.Dish     , 0, lData.dishes             , lData.dishes_limit);
        GenerateObject(TObjectKind.Actinia  , 0, lData.actinies           , lData.actinies_limit);
        GenerateObject(TObjectKind.Dynamite , 0, lData.dynamites          , lData.dynamites_limit);
        GenerateObject(TObjectKind.Boiler   , 0, lData.boilers            , lData.boilers_limit);
        GenerateObject(TObjectKind.Firecrab , 0, lData.fireCrabs          , lData.fireCrabs_limit);
        GenerateObject(TObjectKind.Firecrab , 1, lData.fireArmoredCrabs   , lData.fireArmoredCrabs_limit);
        GenerateObject(TObjectKind.Robot    , 0, lData.robots             , lData.robots_limit);
        GenerateObject(TObjectKind.Magnet   , 0, lData.magnets            , lData.magnets_limit);
        GenerateObject(TObjectKind.Candle   , 0, lData.candles            , lData.candles_limit);
        GenerateObject(TObjectKind.Teleport , 0, lData.teleports          , lData.teleports_limit);
    }

    /// <summary>
    /// The probability drives both the budget and the per-cell roll, and iLimit caps how many of
    /// this kind may exist at once.
    /// </summary>
    private void GenerateObject(TObjectKind iObjKind, int iArmor, float iProbability, int iLimit)
    {
        // Same budget formula as enemies: cleanness 0.8 and probability 0.1 give (int)12 = 12
        // candidate cells.
        int availableObjectsCount = (int)(GetCleanness() * 150 * iProbability);

        List<TPoint> coords = new List<TPoint>();        

        coords = GetAvailableMapCoords(TGenerateKind.Objects, true);
        F.Shuffle(ref coords);

        int count = coords.Count;
        if (count > 0)
        {
            if (count > availableObjectsCount)
            {
                count = availableObjectsCount;
            }

            for (int i = 0; i < count; i++)
            {
                // Each candidate is rolled again and the live count is checked again, so in the
                // example above about 1.2 objects spawn on average, and spawning stops as soon as
                // iLimit is reached.
                if (Random.Range(0f, 1f) <= iProbability  &&  GetObjectsCount(iObjKind) < iLimit)
                {
                    // The enum value is passed as the prefab index, and iArmor is passed through
                    // to CreateObject.
                    RecreateObject(coords[i].X, coords[i].Y, (int)iObjKind, iArmor);
                    if (Objects[coords[i].X, coords[i].Y] != null)
                    {
                        Objects[coords[i].X, coords[i].Y].sizeStatus = TSizeStatus.None;
                    }                    
                }                
            }
        }                
    }

    #endregion

    //====================================================================
    //====================================================================
    #region GROW UP

    public void GrowUpAllEnemiesAndObjects()
    {
        // Grows every visible enemy or object at any size. A cell holding both grows only the
        // enemy.
        bool atLeastOne = false;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (EnemyCreatedAndVisible(i, j))                
                {
                    Enemies[i, j].GrowUp();

                    atLeastOne = true;
                }
                else if (ObjectCreatedAndVisible(i, j))
                {
                    Objects[i, j].GrowUp();

                    atLeastOne = true;
                }
            }
        }

        // звук
        if (atLeastOne)
        {
            // One grow sound is played for the whole pass, chosen by the location's sound scheme;
            // nothing plays if no actor grew.
            if (s_Location.GetInstance().soundScheme == TSoundScheme.Stones)
            {
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_grow, s_Audio.instance.clips.clip_growStones);
            }
            else
            {
                s_Audio.instance.PlaySfx(s_Audio.instance.sfx.sfx_grow, s_Audio.instance.clips.clip_growVegs);
            }
        }
    }
    #endregion

    //====================================================================
    //====================================================================
    #region CALMDOWN and ANGRYFICATE

    public void CalmdownEnemies(bool withAnimation)
    {
        // Covers only full-size enemies, including those next to the player but not one on the
        // player's own cell.
        List<TPoint> coords = new List<TPoint>();
        coords = GetEnemiesCoords(false, true);

        int count = coords.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (Enemies[coords[i].X, coords[i].Y].Angry)
                {
                    // Without animation the flags are set directly. previousAngry = true makes the
                    // next AngryficateEnemies call skip this enemy, and that same call then clears
                    // the flag.
                    if (withAnimation)
                    {
                        Enemies[coords[i].X, coords[i].Y].Calmdown();
                    }
                    else
                    {
                        Enemies[coords[i].X, coords[i].Y].previousAngry = true;
                        Enemies[coords[i].X, coords[i].Y].Angry = false;
                    }
                }                
            }
        }
    }

    public void AngryficateEnemies()
    {
        List<TPoint> coords = new List<TPoint>();
        // besideCat is false, so full-size enemies in the player's eight neighbouring cells are
        // not processed; they never turn angry here and keep their previousAngry flag.
        coords = GetEnemiesCoords(false, false);

        int count = coords.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                // Each eligible enemy turns angry with probability angryEnemies, unless it was
                // calmed since the last call.
                if (Random.Range(0f, 1f) <= lData.angryEnemies  &&  !Enemies[coords[i].X, coords[i].Y].previousAngry)
                {
                    Enemies[coords[i].X, coords[i].Y].Angry = true;
                }

                // The flag is cleared for every processed enemy, so protection from being angered
                // lasts for one call.
                Enemies[coords[i].X, coords[i].Y].previousAngry = false;
            }
        }
    }

    public void UpdateObjectsCounter()
    {
        List<TPoint> coords = new List<TPoint>();
        // Counters are updated for full-size objects only, excluding any on the player's cell.
        coords = GetObjectsCoords(false);

        int count = coords.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Objects[coords[i].X, coords[i].Y].UpdateCounter();
            }
        }
    }

    #endregion

    //====================================================================
    //====================================================================
    #region FIND COORDS  

    public List<TPoint> GetAvailableMapCoords(TGenerateKind generateKind, bool besideCat)
    {
        // A cell qualifies when its block is active, allows this kind of generation, holds no
        // visible enemy or object, is outside the boss footprint, passes CanMoveAtBoss and is not
        // the player's cell. Hidden border cells are therefore never returned.
        List<TPoint> coords = new List<TPoint>();

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (Map[i, j].gameObject.activeSelf  &&  Map[i, j].CanGenerateOnThis(generateKind)  &&  !EnemyCreatedAndVisible(i, j)  &&  !ObjectCreatedAndVisible(i, j)  &&  !BossIsOnThisBlock(i, j, true)  &&  CanMoveAtBoss(i, j))
                {
                    // игрок
                    if (i != sPlayer.pX  ||  j != sPlayer.pY)
                    {
                        // With besideCat false, the player's eight neighbouring cells are excluded
                        // as well.
                        if (!PlayerBesideThisPoint(i, j)  ||  besideCat)
                        {
                            coords.Add(F.Point(i, j));
                        }
                    }
                }
            }
        }

        return coords;
    }

    public TPoint GetRandomMapCoord(TGenerateKind generateKind, bool besideCat)
    {
        // Returns a random qualifying cell, or null when there is none.
        List<TPoint> coords = GetAvailableMapCoords(generateKind, besideCat);

        F.Shuffle(ref coords);

        if (coords.Count > 0)
        {
            return coords[0];
        }

        return null;
    }
    public TPoint GetMassiveCoord(int iPrevX, int iPrevY, bool underBoss)
    {
        // Candidates are columns 2 to width - 3 and rows from 2 up. The previous cell, every cell
        // in the player's row or column, and cells where IsPlayerAtRadius2 holds are skipped; boss
        // cells are skipped unless underBoss is set.
        List<TPoint> coords = new List<TPoint>();
        List<int> enemiesCounts = new List<int>();
        for (int i = 2; i < width - 2; i++)
        {
            for (int j = 2; j < height; j++)
            {
                if (iPrevX != i  ||  iPrevY != j)
                {
                    if (Map[i, j].gameObject.activeSelf  &&  i != sPlayer.pX  &&  j != sPlayer.pY  &&  !IsPlayerAtRadius2(i, j))
                    {
                        if (underBoss  ||  !BossIsOnThisBlock(i, j, true))
                        {
                            // Each candidate is scored by EnemiesCountAtPoint, and the score stays
                            // at the same index as its cell.
                            enemiesCounts.Add(EnemiesCountAtPoint(i, j));
                            coords.Add(F.Point(i, j));
                        }
                    }
                }                
            }
        }

        // The two lists are shuffled in parallel so each score stays paired with its cell. After
        // F.Sort the last entry is returned, or null when no cell qualified.
        F.Shuffle(ref coords, ref enemiesCounts);
        F.Sort(ref coords, enemiesCounts);

        int count = coords.Count;
        if (count > 0)
        {
            return coords[count - 1];
        }

        return null;
    }

    //========
    private List<TPoint> GetEnemiesCoords(bool small, bool besideCat)
    {
        // A kind of -1 accepts every enemy kind.
        return GetEnemiesCoords(small, -1, besideCat);
    }

    /// <summary>
    /// small = true accepts enemies of any size, and false accepts only Big ones. The player's cell
    /// is always excluded, and with besideCat false so are its eight neighbours.
    /// </summary>
    private List<TPoint> GetEnemiesCoords(bool small, int iKind, bool besideCat)
    {
        List<TPoint> coords = new List<TPoint>();

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (Map[i, j].gameObject.activeSelf  &&  EnemyCreatedAndVisible(i, j))
                {
                    // игрок
                    if (i != sPlayer.pX  ||  j != sPlayer.pY)
                    {
                        if (!PlayerBesideThisPoint(i, j)  ||  besideCat)
                        {
                            if (small  ||  Enemies[i, j].sizeStatus == TSizeStatus.Big)
                            {
                                if (iKind == -1  ||  iKind == Enemies[i, j].kind)
                                {
                                    coords.Add(F.Point(i, j));
                                }
                            }
                        }
                    }
                }
            }
        }
        return coords;
    }

    //========
    private List<TPoint> GetObjectsCoords(bool small)
    {
        // Like GetEnemiesCoords but with no neighbour filter; only the player's own cell is
        // excluded.
        List<TPoint> coords = new List<TPoint>();

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (Map[i, j].gameObject.activeSelf  &&  ObjectCreatedAndVisible(i, j))
                {                    
                    // игрок
                    if (i != sPlayer.pX  ||  j != sPlayer.pY)
                    {
                        if (small  ||  Objects[i, j].sizeStatus == TSizeStatus.Big)
                        {
                            coords.Add(F.Point(i, j));
                        }
                    }                    
                }
            }
        }
        return coords;
    }

    //================================================
    public TPoint GetRandomEnemy(bool small, int iKind)
    {
        // Neighbours of the player are allowed; returns a random match, or null when none exists.
        List<TPoint> coords = GetEnemiesCoords(small, iKind, true);

        if (coords.Count > 0)
        {
            F.Shuffle(ref coords);
            return coords[0];
        }

        return null;
    }

    /// <summary>
    /// Counts visible enemies by kind over ten slots, so a kind of 10 or more would overflow the
    /// array.
    /// </summary>
    public int GetPrevailingEnemyKind(bool small)
    {
        int kindsCount = 10;
        int[] kinds = new int[kindsCount];

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (BlockCreatedAndVisible(i, j)  &&  EnemyCreatedAndVisible(i, j))
                {
                    // игрок
                    if (i != sPlayer.pX  ||  j != sPlayer.pY)
                    {
                        if (small  ||  Enemies[i, j].sizeStatus == TSizeStatus.Big)
                        {
                            int kind = Enemies[i, j].kind;
                            kinds[kind]++;
                        }
                    }
                }
            }
        }

        int max = -1;
        int index = 0;
        // Strict > keeps the lowest index on ties, so counts {0, 3, 3, ...} give 1. With no
        // enemies all counts are 0, max starts at -1, and 0 is returned.
        for(int i = 0; i < kindsCount; i++)
        {
            if (kinds[i] > max)
            {
                max = kinds[i];
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Counts visible objects of one kind at any size, including one on the player's cell.
    /// </summary>
    public int GetObjectsCount(TObjectKind objKind)
    {
        int count = 0;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (Map[i, j].gameObject.activeSelf  &&  ObjectCreatedAndVisible(i, j))
                {
                    if (Objects[i, j].objectKind == objKind)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }
    #endregion

    //====================================================================
    //====================================================================
    #region MAP

    public float GetCleanness()
    {
        // Returns the share of active cells not taken by a full-size enemy, a full-size object or
        // the boss. With 56 active cells, 10 big enemies, 4 big objects and the boss, that is 1 -
        // 15/56, about 0.73.
        int busyBlocksCount = 0;
        int totalBlocksCount = 0;

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (Map[i, j].gameObject.activeSelf)
                {
                    totalBlocksCount++;

                    if (EnemyCreatedAndVisible(i, j)  &&  Enemies[i, j].sizeStatus == TSizeStatus.Big)
                    {
                        busyBlocksCount++;
                    }

                    if (ObjectCreatedAndVisible(i, j)  &&  Objects[i, j].sizeStatus == TSizeStatus.Big)
                    {
                        busyBlocksCount++;
                    }

                    // Only the boss's anchor cell counts here, not the extra cells in its
                    // footprint. A cell holding both a big enemy and a big object counts twice.
                    if (BossCreatedAndVisible(i, j))
                    {
                        busyBlocksCount++;
                    }
                }
            }
        }

        float busyKef = (float)busyBlocksCount / (float)totalBlocksCount;
        float cleanKef = 1f - busyKef;

        return cleanKef;
    }

    #endregion

    //====================================================================
    //====================================================================
    #region BOSS

    public void ChangeEnemiesGrowingCount(int value)
    {
        // The clamp below applies only while the player is not moving; during a move the counter
        // may stay negative.
        growingEnemiesCount += value;

        // фикс бага, когда счетчик зашел в минус, кот не двигается, а враги не растут
        if (growingEnemiesCount <= 0  &&  !sPlayer.isMoving)
        {
            growingEnemiesCount = 0;
        }
    }

    #endregion

    //====================================================================
    //====================================================================
    #region CHECKS
    public bool BlockIsEmpty(TPoint point)
    {
        // A missing or hidden block counts as empty.
        if (Map[point.X, point.Y] != null  &&  Map[point.X, point.Y].gameObject.activeSelf)
        {
            // враги
            if (EnemyCreatedAndVisible(point.X, point.Y))
            {
                // A full-size enemy, or a small one that is still growing, blocks the cell.
                if (Enemies[point.X, point.Y].sizeStatus == TSizeStatus.Big  ||  (Enemies[point.X, point.Y].isGrowing  &&  Enemies[point.X, point.Y].sizeStatus == TSizeStatus.Small))
                {
                    return false;
                }
            }

            // объекты
            if (ObjectCreatedAndVisible(point.X, point.Y))
            {
                // small objects are not important
                if (Objects[point.X, point.Y].sizeStatus == TSizeStatus.Big  ||  (Objects[point.X, point.Y].isGrowing && Objects[point.X, point.Y].sizeStatus == TSizeStatus.Small))
                {
                    // efects
                    if (Objects[point.X, point.Y].objectKind == TObjectKind.Dish    ||
                        Objects[point.X, point.Y].objectKind == TObjectKind.Actinia ||
                        Objects[point.X, point.Y].objectKind == TObjectKind.Firecrab ||
                        Objects[point.X, point.Y].objectKind == TObjectKind.Robot)
                    {
                        // Only dishes, actinias, fire crabs and robots block the cell, and only
                        // when full-size or growing; other object kinds leave it empty.
                        return false;
                    }
                }
            }

            // кот
            if (point.X == sPlayer.pX  &&  point.Y == sPlayer.pY)
            {
                // The player's own cell is never empty; the boss is not checked by this method.
                return false;
            }
        }

        return true;     
    }

    public bool CanMoveAt(TPoint point)
    {
        // The block's own CanMoveThere decides; a missing block is not walkable.
        if (Map[point.X, point.Y] != null  &&  Map[point.X, point.Y].CanMoveThere())
        {
            return true;
        }

        return false;
    }

    //==============================================

    public bool BlockCreatedAndVisible(int iX, int iY)
    {
        // The bounds check makes negative indices and positions past the far edge return false, so
        // neighbour loops can call this on any offset. Row and column 0 return false here too,
        // which matches their hidden blocks.
        if (iX >= 1 && iX < width  &&  iY >= 1  &&  iY < height)
        {
            if (Map[iX, iY] != null && Map[iX, iY].gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    public bool EnemyCreatedAndVisible(int iX, int iY)
    {
        // No bounds check: the indices must be inside the array. Unity's overloaded == makes a
        // destroyed enemy count as null.
        if (Enemies[iX, iY] != null  &&  Enemies[iX, iY].gameObject != null  &&  Enemies[iX, iY].gameObject.activeSelf)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts visible enemies on the cell and its eight neighbours, up to 9. If the player stands
    /// on any neighbour the result is -1, which ranks the cell lowest in GetMassiveCoord; the
    /// player on the cell itself is not checked.
    /// </summary>
    public int EnemiesCountAtPoint(int iX, int iY)
    {
        int count = 0;

        // этот блок
        if (EnemyCreatedAndVisible(iX, iY))
        {
            count++;
        }

        // блоки вокруг
        for (int i = 0; i < 8; i++)
        {
            int posX = iX + F.dir8[i].X;
            int posY = iY + F.dir8[i].Y;

            if (posX == sPlayer.pX  &&  posY == sPlayer.pY)
            {
                return -1;
            }

            if (EnemyCreatedAndVisible(posX, posY))
            {
                count++;
            }
        }

        return count;
    }

    //===

    public bool ObjectCreatedAndVisible(int iX, int iY)
    {
        // Same rules as EnemyCreatedAndVisible: indices must be in range, and destroyed or
        // inactive objects count as absent.
        if (Objects[iX, iY] != null  &&  Objects[iX, iY].gameObject != null  &&  Objects[iX, iY].gameObject.activeSelf)
        {
            return true;
        }

        return false;
    }

    //===

    public bool BossCreatedAndVisible(int iX, int iY)
    {
        // Checks only the boss's anchor cell; use BossIsOnThisBlock for the full footprint.
        if (sBoss != null  &&  sBoss.pX == iX  &&  sBoss.pY == iY)
        {
            return true;
        }

        return false;
    }

    //=================================

    public bool CanMoveAfterBoss(int iX, int iY)
    {
        // Returns true only when the boss covers the cell and the task kind is 0, 1 or 4; false in
        // every other case, including when there is no boss.
        if (sBoss != null  &&  BossIsOnThisBlock(iX, iY, true))
        {
            // битва с боссом, нужно поймать удаляющегося босса на любом блоке
            if (lData.task.kind == 0)
            {
                return true;
            }
            // освободить народ
            else if (lData.task.kind == 1)
            {
                return true;
            }
            //собрать обыски
            else if (lData.task.kind == 4)
            {
                return true;
            }
        }

        return false;
    }

    public bool CanMoveAtBoss(int iX, int iY)
    {
        // A Cloud boss never blocks a cell; Candle and Mech bosses block their whole footprint;
        // any other boss kind, or no boss, blocks nothing here.
        if (sBoss != null)
        {
            if (sBoss.kind == BossKind.Cloud)
            {
                return true;
            }
            else if (sBoss.kind == BossKind.Candle)
            {
                return !BossIsOnThisBlock(iX, iY, true);
            }
            else if (sBoss.kind == BossKind.Mech)
            {
                return !BossIsOnThisBlock(iX, iY, true);
            }
        }

        return true;
    }

    public bool BossIsOnThisBlock(int iX, int iY, bool checkAir)
    {
        if (sBoss != null)
        {
            // air boss
            if (sBoss.kind == BossKind.Candle)  //шестилапый
            {
                // A Candle boss covers three cells in its column: pY - 1, pY and pY + 1.
                if (sBoss.pX == iX)
                {
                    if (sBoss.pY == iY  ||  sBoss.pY - 1 == iY  ||  sBoss.pY + 1 == iY)
                    {
                        return true;
                    }
                }
            }
            // air boss
            else if (sBoss.kind == BossKind.Mech)   // ржавый мех
            {
                // A Mech boss covers two cells: pY and pY + 1.
                if (sBoss.pX == iX)
                {
                    if (sBoss.pY == iY  ||  sBoss.pY + 1 == iY)
                    {
                        return true;
                    }
                }
            }
            // boss under sea
            else if (sBoss.kind == BossKind.Cloud)
            {
                // A Cloud boss covers the same three cells as a Candle boss, but counts only while
                // it is not in the air, unless checkAir is false.
                if (!sBoss.inAir  ||  !checkAir)
                {
                    if (sBoss.pX == iX)
                    {
                        if (sBoss.pY == iY  ||  sBoss.pY - 1 == iY  ||  sBoss.pY + 1 == iY)
                        {
                            return true;
                        }
                    }
                }
            }
            // земные боссы
            else
            {
                // Other bosses cover their anchor cell only. The non-short-circuit & gives the
                // same result as && here.
                return (sBoss.pX == iX & sBoss.pY == iY);
            }
        }

        return false;
    }

    /// <summary>
    /// A weighted choice over lData.colors: each colour i gets the range [A, B) of cumulative
    /// weights.
    /// </summary>
    public int GetEnemyRandomColor()
    {
        int colorsCount = lData.colors.Length;

        int randomColor = Random.Range(0, colorsCount);

        TLine[] lines = new TLine[colorsCount];

        int totalRars = 0;
        for (int i = 0; i < colorsCount; i++)
        {
            // Weights {2, 0, 3} give ranges [0, 2), [2, 2) and [2, 5), so rolls 0 and 1 pick
            // colour 0 and rolls 2 to 4 pick colour 2; a zero weight gets an empty range and is
            // never chosen.
            int rars = lData.colors[i];
            lines[i] = new TLine(0, 0);
            lines[i].A = totalRars;
            totalRars += rars;
            lines[i].B = totalRars;
        }

        // When every weight is 0, totalRars is 0 and Random.Range(0, 0) returns 0, no range
        // matches, and the uniform pick randomColor made above is returned instead.
        int randomRars = Random.Range(0, totalRars);
        for (int i = 0; i < colorsCount; i++)
        {
            if (randomRars >= lines[i].A  &&  randomRars < lines[i].B)
            {
                return i;
            }
        }

        return randomColor;
    }

    #endregion

    //====================================================================
    //====================================================================
    #region KILLBESIDEPOINT

    public void KillBesidePoint(TDirSize killSize, int iX, int iY, bool killEnemies, bool killObjects, bool killTentacles)
    {
        // Uses the 4- or 8-neighbour offsets and animated kills, since instantKill is false.
        // Neighbours of an interior cell stay inside the array, because the hidden ring is still
        // allocated.
        if (killSize == TDirSize.Dir4)
        {
            for (int i = 0; i < 4; i++)
            {
                int localX = iX + F.dir[i].X;
                int localY = iY + F.dir[i].Y;                

                KillAtPoint(localX, localY, killEnemies, killObjects, killTentacles, false);

                // The shake is triggered once per neighbour inside the loop, four or eight calls
                // with the same arguments.
                s_Game.GetInstance().sShake.DoShake(0.6f, 65, 10f, 100f, 2f);
            }
        }
        else if (killSize == TDirSize.Dir8)
        {
            for (int i = 0; i < 8; i++)
            {
                int localX = iX + F.dir8[i].X;
                int localY = iY + F.dir8[i].Y;

                KillAtPoint(localX, localY, killEnemies, killObjects, killTentacles, false);

                s_Game.GetInstance().sShake.DoShake(0.6f, 65, 10f, 100f, 2f);
            }
        }
    }

    /// <summary>
    /// Each include flag set to true allows neighbours holding that thing, and false removes them.
    /// Both exclusion lists must be non-null.
    /// </summary>
    public List<TPoint> GetBlocksBesidePoint(TDirSize dirSize, int iX, int iY, List<TPoint> exclubePoints, List<TBlockKind> exclubeBlocks, bool includeEnemies, bool includeObjects, bool includePlayer, bool includeBoss)
    {
        List<TPoint> blocks = new List<TPoint>();

        // The grids are read through GetInstance(), while BossIsOnThisBlock below is called on
        // this component.
        s_Level sLevel = GetInstance();

        if (dirSize == TDirSize.Dir4)
        {
            for (int i = 0; i < 4; i++)
            {
                int localX = iX + F.dir[i].X;
                int localY = iY + F.dir[i].Y;

                // BlockCreatedAndVisible runs first, so off-grid or hidden neighbours are dropped
                // before Map is indexed.
                if (sLevel.BlockCreatedAndVisible(localX, localY)  &&  !exclubePoints.Contains(new TPoint(localX, localY))  &&  !exclubeBlocks.Contains(sLevel.Map[localX, localY].blockKind))
                {
                    if (includeEnemies  ||  !sLevel.EnemyCreatedAndVisible(localX, localY))
                    {
                        if (includeObjects  ||  !sLevel.ObjectCreatedAndVisible(localX, localY))
                        {
                            if (includePlayer  ||  localX != sLevel.sPlayer.pX  ||  localY != sLevel.sPlayer.pY)
                            {
                                if (includeBoss  ||  !BossIsOnThisBlock(localX, localY, true))
                                {
                                    blocks.Add(new TPoint(localX, localY));
                                }
                            }
                        }
                    }
                }             
            }
        }
        else if (dirSize == TDirSize.Dir8)
        {
            for (int i = 0; i < 8; i++)
            {
                int localX = iX + F.dir8[i].X;
                int localY = iY + F.dir8[i].Y;

                if (sLevel.BlockCreatedAndVisible(localX, localY)  &&  !exclubePoints.Contains(new TPoint(localX, localY)) && !exclubeBlocks.Contains(sLevel.Map[localX, localY].blockKind))
                {
                    if (includeEnemies  ||  !sLevel.EnemyCreatedAndVisible(localX, localY))
                    {
                        if (includeObjects  ||  !sLevel.ObjectCreatedAndVisible(localX, localY))
                        {
                            if (includePlayer  ||  localX != sLevel.sPlayer.pX  ||  localY != sLevel.sPlayer.pY)
                            {
                                if (includeBoss  ||  !BossIsOnThisBlock(localX, localY, true))
                                {
                                    blocks.Add(new TPoint(localX, localY));
                                }
                            }
                        }
                    }                                        
                }
            }
        }

        return blocks;
    }

    public TPoint GetRandomBlockBesidePoint(TDirSize dirSize, int iX, int iY, List<TPoint> exclubePoints, List<TBlockKind> exclubeBlocks, bool includeEnemies, bool includeObjects, bool includePlayer, bool includeBoss)
    {
        // Returns a random neighbour from the filtered list, or null when none qualifies.
        List<TPoint> blocks = GetBlocksBesidePoint(dirSize, iX, iY, exclubePoints, exclubeBlocks, includeEnemies, includeObjects, includePlayer, includeBoss);

        if (blocks.Count > 0)
        {
            F.Shuffle(ref blocks);
            
            return blocks[0];
        }

        return null;
    }

    /// <summary>
    /// Only the tentacle step checks bounds and block visibility; the object and enemy steps need
    /// in-range indices.
    /// </summary>
    public void KillAtPoint(int iX, int iY, bool killEnemies, bool killObjects, bool killTentacles, bool instantKill)
    {
        // убить щупальца
        if (killTentacles  &&  BlockCreatedAndVisible(iX, iY)  &&  Map[iX, iY].blockKind == TBlockKind.Trapdoor  &&  Map[iX, iY].kind == 0)
        {
            // A trapdoor of kind 0 counts as a tentacle. Killing it raises the player's count and
            // refreshes the task text.
            sPlayer.killedTentacles++;
            s_GUI_game.GetInstance().UpdateTaskText();
            
            if (sBoss != null)
            {
                // With a boss present the trapdoor becomes kind 2; without one it becomes kind 1
                // and the player checks whether the level is complete.
                RecreateBlock(iX, iY, TBlockKind.Trapdoor, 2);
            }
            else
            {
                RecreateBlock(iX, iY, TBlockKind.Trapdoor, 1);
                sPlayer.CheckLevelComplete(true);
            }

            // The splinter effect spawns at the replacement block, which RecreateBlock has already
            // put into Map at the old position.
            GameObject splint = Instantiate(s_Prefabs_game.GetInstance().pTentaclesSplinters, Map[iX, iY].transform.position, Quaternion.identity);
            s_splintersExplosion se = splint.GetComponent<s_splintersExplosion>();
            if (se != null)
            {
                se.DoExplosion(2200, 310);
            }
        }

        // убить объекты
        if (killObjects  &&  ObjectCreatedAndVisible(iX, iY))
        {
            // instantKill removes the object at once; otherwise it plays its kill animation with
            // the Boss move kind.
            if (instantKill)
            {
                Objects[iX, iY].Kill();
            }
            else
            {
                Objects[iX, iY].StartKillAnimation(-1, TMoveKind.Boss);
            }                
        }

        // убить врагов
        if (killEnemies && EnemyCreatedAndVisible(iX, iY))
        {
            // Enemies are always killed the same way here, with the arguments (true, false),
            // whatever instantKill says.
            Enemies[iX, iY].Kill(true, false);
        }
    }

    /// <summary>
    /// Calms the 4 or 8 neighbours of the cell, but not the cell itself.
    /// </summary>
    public void CalmdownBesidePoint(TDirSize dirSize, int iX, int iY)
    {
        if (dirSize == TDirSize.Dir4)
        {
            for (int i = 0; i < 4; i++)
            {
                int localX = iX + F.dir[i].X;
                int localY = iY + F.dir[i].Y;                

                CalmdownAtPoint(localX, localY);
            }
        }
        else if (dirSize == TDirSize.Dir8)
        {
            for (int i = 0; i < 8; i++)
            {
                int localX = iX + F.dir8[i].X;
                int localY = iY + F.dir8[i].Y;

                CalmdownAtPoint(localX, localY);
            }
        }
    }

    /// <summary>
    /// Objects run their own Calmdown. Enemies get the same direct flag change as
    /// CalmdownEnemies(false), which also shields them from the next AngryficateEnemies call.
    /// </summary>
    private void CalmdownAtPoint(int iX, int iY)
    {
        if (ObjectCreatedAndVisible(iX, iY))
        {
            Objects[iX, iY].Calmdown();
        }

        if (EnemyCreatedAndVisible(iX, iY))
        {
            Enemies[iX, iY].previousAngry = true;
            Enemies[iX, iY].Angry = false;
        }
    }
    #endregion

    //====================================================================
    //====================================================================
    #region PLAYER
    public bool PlayerBesideThisPoint(int iX, int iY)
    {
        // True when the player is on one of the eight neighbours; the player on the cell itself
        // gives false.
        for (int i = 0; i < 8; i++)
        {
            int posX = iX + F.dir8[i].X;
            int posY = iY + F.dir8[i].Y;

            if (sPlayer.pX == posX  &&  sPlayer.pY == posY)
            {
                return true;
            }
        }

        return false;
    }

    //====================================================================

    public bool IsPlayerAtRadius2(int iX, int iY)
    {
        // True when the player stands at any offset listed in F.dir16 from the cell.
        int count = F.dir16.Length;
        for (int i = 0; i < count; i++)
        {
            int posX = iX + F.dir16[i].X;
            int posY = iY + F.dir16[i].Y;

            if (posX == sPlayer.pX  &&  posY == sPlayer.pY)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    //====================================================================
    //====================================================================
    #region HARDER BY MOVE
    public void DoHarder()
    {
        // Moves every spawn rate toward its maximum by the fraction move / (movesForMaxDifficulty
        // * ratio). armoredEnemies uses the unscaled move count, so its pace does not depend on
        // the player's ratio.
        float kef = sPlayer.GetDifficultyMovesRatio();
        float movesForMaxDifficulty = lData.movesForMaxDifficulty;
        
        Harder(ref lData.simpleEnemies     , lData.maxSimpleEnemies     , movesForMaxDifficulty * kef);
        Harder(ref lData.armoredEnemies    , lData.maxArmoredEnemies    , movesForMaxDifficulty      );
        Harder(ref lData.angryEnemies      , lData.maxAngryEnemies      , movesForMaxDifficulty * kef);
        Harder(ref lData.boxes             , lData.maxBoxes             , movesForMaxDifficulty * kef);
        Harder(ref lData.dishes            , lData.maxDishes            , movesForMaxDifficulty * kef);
        Harder(ref lData.actinies          , lData.maxActinies          , movesForMaxDifficulty * kef);
        Harder(ref lData.dynamites         , lData.maxDynamites         , movesForMaxDifficulty * kef);     
        Harder(ref lData.boilers           , lData.maxBoilers           , movesForMaxDifficulty * kef);
        Harder(ref lData.fireCrabs         , lData.maxFireCrabs         , movesForMaxDifficulty * kef);
        Harder(ref lData.fireArmoredCrabs  , lData.maxFireArmoredCrabs  , movesForMaxDifficulty * kef);
        Harder(ref lData.robots            , lData.maxRobots            , movesForMaxDifficulty * kef);
        Harder(ref lData.magnets           , lData.maxMagnets           , movesForMaxDifficulty * kef);
        Harder(ref lData.candles           , lData.maxCandles           , movesForMaxDifficulty * kef);
        Harder(ref lData.teleports         , lData.maxTeleports         , movesForMaxDifficulty * kef);           
    }

    private void Harder(ref float value, float max, float moves)
    {
        // The fraction is capped at 1, so once the move count reaches moves the value jumps
        // straight to max.
        float kef = GetInstance().sPlayer.move / moves;

        if (kef > 1)
        {
            kef = 1;
        }        

        if (max > value)
        {
            // Each call lerps from the current value, not the loaded one, so progress compounds:
            // value 0.1, max 0.5, move 10 of 100 gives 0.14; move 11 then gives 0.14 + 0.36 *
            // 0.11, about 0.18. A value already at or above max is never lowered.
            value = Mathf.Lerp(value, max, kef); 
        }
    }

    #endregion
}
