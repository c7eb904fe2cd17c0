/*
 * Builds a level from a text grid of semicolon-separated cells. Start measures the orthographic
 * camera, reads the saved level order and calls CreateLevel. CreateLevel picks the level text,
 * parses it into data, colors the shared materials, then has createObstacles lay out the rows from
 * the top of the level downward; createObstacles calls CreateObstaclesOnALine for each row, which
 * instantiates obstacle prefabs as children of this object. Row 0 is a header; later cells pack
 * shape, color, scale, rotation, displacement, type, a grid string and an optional motion block.
 * The colorSwapDif field shifts color indices, is flipped by laser cells and sets the player
 * color; SwapFriendEnemy and destroyLevel act on the spawned children afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// Text assets for levels 201 to 220; GetLevelFromResources uses entry levelNo - 201 instead of
    /// the Resources file for those numbers.
    /// </summary>
    public TextAsset[] lvl = new TextAsset[20];
    public GameObject[] obstacles;
    public GameObject[] fracturedObstacles;

    public PlayerController playerController;
    public GameObject finishLine;

    /// <summary>
    /// Static, so it keeps its value across CreateLevel calls; a continued run reuses it to rebuild
    /// only the rows above the line where the previous run ended.
    /// </summary>
    public static int gameOverLine;

    public string levelNumber;

    public int data_column_length;
    public int bestHeight;

    public int playerColorIndex;

    public bool laserActive;
    public bool wallActive;
    public bool holeActive;
    public float gap_width;
    /// <summary>
    /// Parsed level grid indexed [row, column]; row 0 is a header read for the player color and the
    /// initial colorSwapDif.
    /// </summary>
    public string[,] data;
    public string[] levelOrder;
    public Material[] materials;
    public Material floorMaterial;
    public Material holeMaterial;
    public PhysicMaterial[] physMats;
    public List<GameObject> allObstacles;

    private List<Color> themeColors;

    private float startPos_x;
    private float step;
    private float total_width;
    private float screen_width;
    private float startPos_y;
    private float obs_width;
    private float camHeight;

    private int data_line_length;
    /// <summary>
    /// Number of visible columns; createObstacles divides the screen width by it to get the step
    /// between columns.
    /// </summary>
    private int regularCount = 7;
    private int currentLevel;
    private int offset;
    private int colorSwapDif;

    private Color playerColor = Color.white;

    private string currentTheme;

    private static Dictionary<string, int> dl;

    // Start is called before the first frame update
    public void Start()
    {
        // An orthographic size is half the visible height, so camHeight is half the screen height
        // and screen_width below is the full visible width in world units.
        camHeight = GameManager.instance.cameraController.mainCam.orthographicSize;
        screen_width = GameManager.instance.cameraController.mainCam.orthographicSize * 2 * GameManager.instance.cameraController.mainCam.aspect;

        // levelOrder must be filled before CreateLevel indexes into it.
        SortLevels();

        CreateLevel();
        GameManager.instance.FirstLaunchProcess();
    }

    public void OnLevelButtonClick()
    {
        // Only advances the saved level counter; no level is rebuilt here.
        SaveLoadManager.increaseLevel();
    }

    void SortLevels()
    {
        string vString = Application.version.Replace(".", string.Empty);
        int localVersion = 0;
        int currentVersion = 0;
        int remoteVersion = 0;
        // Folds the digits of the app version into one integer, e.g. version 1.2.3 becomes "123"
        // and then 1*100 + 2*10 + 3 = 123.
        for (int i = 0; i < vString.Length; i++)
        {
            int digit = vString.Substring(i, 1).ToInt("actual version");
            remoteVersion += digit * 10.ToPowerOf(vString.Length - 1 - i);
        }

        if (localVersion != remoteVersion && currentVersion <= remoteVersion)
        {
            // levelOrder holds level file numbers as strings, split from the saved comma-separated
            // order.
            levelOrder = SaveLoadManager.getLevelOrder().TrimSplit(',');
        }
        else
        {
            levelOrder = SaveLoadManager.getLevelOrder().TrimSplit(',');
        }
    }

    void ParseColors(string no)
    {
        //Select a random theme
        string[] themes =
        {
            "01",
            "02",
            "03",
            "04",
            "05"
        };

        // A new random theme is only drawn when the saved level has changed, so rebuilding the
        // same level keeps its theme.
        if (currentLevel != SaveLoadManager.getLevel())
        {
            currentLevel = SaveLoadManager.getLevel();
            no = themes[UnityEngine.Random.Range(0, themes.Length)];
            currentTheme = no;
        }
        else
        {
            no = currentTheme;
        }

        themeColors = new List<Color>();

        //Assign colors to the colors array
        string themeString = "#FFFFFF,#FF3714,#14FF16,#00F1FF,#0036FF,#D900FF";

        string[] colors = (themeString.Length > 0)
            ? themeString.TrimSplit(',')
            : "#FFFFFF,#FF3714,#14FF16,#00F1FF".TrimSplit(',');

        foreach (string hex in colors)
        {
            themeColors.Add(hex.ToColor());
        }

        // Falls back to a four-color list when fewer than four colors were parsed, since the code
        // below reads indices 0 to 3.
        if (themeColors.Count < 4)
        {
            themeColors.Clear();
            colors = "#FFFFFF,#FF3714,#14FF16,#00F1FF".TrimSplit(',');
            foreach (string hex in colors)
            {
                themeColors.Add(hex.ToColor());
            }
        }


        //Assign the materials to their corresponding colors in the level
        materials[0].color = themeColors[0];
        materials[1].color = themeColors[1];

        // With six colors, materials 2 and 3 get their own entries; with the four-color fallback
        // they reuse colors 1 and 0.
        if (themeColors.Count > 5)
        {
            materials[2].color = themeColors[2];
            materials[3].color = themeColors[3];
        }
        else
        {
            materials[2].color = themeColors[1];
            materials[3].color = themeColors[0];
        }

        // Rounds the count down to an even number: six colors give 6, so both floor colors use
        // entry 5 and the background uses entry 4; with four colors the floor uses entry 3 and the
        // background entry 2.
        int colorsCount = themeColors.Count / 2 * 2;
        floorMaterial.SetColor("_Color2", themeColors[themeColors.Count - 1]);
        floorMaterial.SetColor("_Color1", themeColors[colorsCount - 1]);

        holeMaterial.SetColor("_Color2", themeColors[themeColors.Count - 1]);
        holeMaterial.SetColor("_Color1", themeColors[colorsCount - 1]);

        materials[5].SetColor("_Color2", themeColors[themeColors.Count - 1]);
        materials[5].SetColor("_Color1", themeColors[colorsCount - 1]);


        GameManager.instance.cameraController.mainCam.backgroundColor = themeColors[colorsCount - 2];
    }

    public void CreateLevel()
    {
        int curLevel = SaveLoadManager.getLevel();
        // Wraps past the end of the order, e.g. level 12 with 10 entries gives index 1.
        int index = (curLevel - 1) % levelOrder.Length;

        allObstacles = new List<GameObject>();
        allObstacles.Clear();

        levelNumber = levelOrder[index];

        // An empty entry falls back to level file "1".
        if (levelNumber == "")
            levelNumber = "1";

        GameManager.instance.uiManager.setLevelTexts(curLevel);
        //select level and prepare it

        data = getTextData(levelNumber);

        // Colors must be set before createObstacles, and setPlayerColor must run after it, because
        // it reads colorSwapDif as the rows left it and indexes themeColors.
        ParseColors("01");

        createObstacles(data);

        setPlayerColor(data[0, 0]);

        // data_column_length is only set inside createObstacles, so this must follow it; e.g.
        // bestHeight 30 of 120 rows gives (3000 / 120 + 0.001) truncated to 25.
        GameManager.instance.uiManager.percentage =
            (int) ((bestHeight * 100f) / data_column_length +
                   .001f);
        GameManager.instance.uiManager.setSuccessRateText();
    }


    string GetLevelFromResources(string levelNo)
    {
        // Devices whose high-end flag is 0 first try a file prefixed "l", then fall back to the
        // "_" file.
        string folder = "_";
        if (SaveLoadManager.getHighEndDevice() == 0)
        {
            folder = "l";
        }
        string path = "Level/" + folder + levelNo;


        TextAsset txt = (TextAsset) Resources.Load(path, typeof(TextAsset));
        if (folder == "l" && txt == null)
        {
            path = "Level/_" + levelNo;

            txt = (TextAsset) Resources.Load(path, typeof(TextAsset));
        }

        // Keeps drawing random level numbers from 700 to 849, zero-padded to three digits, until
        // one loads, and records the number drawn in levelNumber for later error messages.
        while (txt == null)
        {
            //cannot find the level? Go with a random one
            string randLvl = Random.Range(700, 850).ToString("000");
            levelNumber = randLvl;
            path = "Level/_" + levelNumber;
            txt = (TextAsset) Resources.Load(path, typeof(TextAsset));
        }

        // Parses the requested number, not the random one, and levels 201 to 220 are replaced by
        // the inspector assets whatever was loaded.
        if (int.Parse(levelNo) >= 201 && int.Parse(levelNo) <= 220)
        {
            txt = lvl[int.Parse(levelNo) - 201];
        }

        return txt.text;
    }

    string[,] getTextData(string level)
    {
        string text = GetLevelFromResources(level);
        string[] lines = text.TrimSplit('\n');


        int num_lines = lines.Length;
        // The column count comes from the first line only, so every later line needs at least that
        // many cells, because cols[j] is read for each of them.
        int num_cols = lines[0].TrimSplit(';').Length;
        string[,] data = new string[num_lines, num_cols];

        for (int i = 0; i < num_lines; i++)
        {
            string[] cols = lines[i].TrimSplit(';');

            for (int j = 0; j < num_cols; j++)
            {
                if (!string.IsNullOrEmpty(cols[j]))
                {
                    data[i, j] = cols[j];
                }
                else
                {
                    data[i, j] = string.Empty;
                }
            }
        }

        return data;
    }

    void createObstacles(string[,] data)
    {
        // Counts columns after column 0, which holds the row pattern; it is incremented after
        // offset is computed, so the cell loop covers indices 1 to the last column.
        data_line_length = data.GetLength(1) - 1;
        data_column_length = data.GetLength(0);

        // step works out to screen_width / 7: the obstacles take 7/8 of the width and the gaps the
        // last 1/8. E.g. width 14 gives obs_width 1.75, gap_width 0.25, step 2 and startPos_x = 1
        // - 6 = -5.
        total_width = screen_width / 8 * 7;
        obs_width = total_width / regularCount;
        gap_width = (screen_width - total_width) / regularCount;
        // Centers grids wider than seven columns; integer division, e.g. 9 cell columns give
        // offset 1.
        offset = (data_line_length - regularCount) / 2;

        step = gap_width + obs_width;
        startPos_x = step / 2f;
        startPos_x -= step * (regularCount / 2);
        startPos_y = camHeight;
        // Row 1 sits at camHeight above the top of the level; after a continue only gameOverLine +
        // 2 rows of height are kept.
        startPos_y += GameManager.isContinueUsed
            ? (gameOverLine + 2) * step
            : data_column_length * step;

        // The finish line and floor shader height both depend on startPos_y, so they are placed
        // only after it is known.
        placeFinishLine();
        AdjustPlatform();

        data_line_length++;
        Debug.Log(gameOverLine + "     " + data_column_length + "     best " + bestHeight);

        if (!GameManager.isContinueUsed)
        {
            gameOverLine = data_column_length;
        }

        // The second character of header cell 4 is the starting color shift, e.g. "x2" gives 2; it
        // is forced to 0 when lasers are off.
        colorSwapDif = data[0, 4].Substring(1, 1).ToInt("Initial colorSwapDif in CSV: " + levelNumber);
        if (!laserActive) colorSwapDif = 0;

        string sPattern = data[1, 0];
        // One enemy color index from 1 to 3 is drawn per level, and every odd-colored obstacle
        // uses it.
        int enemyColor = Random.Range(1, 4);

        // Row 0 is the header, so rows start at 1 and stop before gameOverLine.
        for (int j = 1; j < gameOverLine; j++)
        {
            if (!GameManager.isContinueUsed || j < data_column_length)
            {
                CreateObstaclesOnALine(j, int.Parse(sPattern.Substring(1)), enemyColor);

                // Marker heights sit half a step below row j; e.g. with 100 rows the 75, 50 and 25
                // markers land at rows 25, 50 and 75.
                if (j == (data_column_length / 4))
                {
                    GameManager.instance.uiManager.set75LineHeight(startPos_y - (j - .5f) * step, screen_width / 2);
                }
                else if (j == (2 * data_column_length / 4))
                {
                    GameManager.instance.uiManager.set50LineHeight(startPos_y - (j - .5f) * step, screen_width / 2);
                }
                else if (j == (3 * data_column_length / 4))
                {
                    GameManager.instance.uiManager.set25LineHeight(startPos_y - (j - .5f) * step, screen_width / 2);
                }

                // The best marker row counts down from the top, e.g. 100 rows and bestHeight 30
                // give row 69.
                if (j == (data_column_length - bestHeight) - 1 && bestHeight > 0)
                {
                    GameManager.instance.uiManager.setBestLineHeight(startPos_y - (j - .5f) * step, playerColor,
                        screen_width / 2);
                }
            }
        }

        if (GameManager.isContinueUsed)
        {
            Debug.Log("CREATING FOR CONTINUE");

            // Places three Friend-tagged copies of prefab 0, named -1, 0 and 1, two rows beyond
            // the previous end line, one step apart around column halfColumn, shifted by 1.5 steps
            // when the cell-column count is even.
            int realLine = gameOverLine + 2;
            int halfColumn = (regularCount + 1) / 2;
            int choice = 0;
            for (int i = -1; i < 2; i++)
            {
                Vector3 conPos = new Vector3(startPos_x + (data_line_length % 2 != 1 ? halfColumn - i - 1.5f : halfColumn - i) * step,
                    startPos_y - (realLine - 1) * step - 1);
                GameObject obj = Instantiate(obstacles[choice], conPos, Quaternion.identity, transform);
                allObstacles.Add(obj);
                obj.name = i.ToString();
                obj.GetComponent<MeshRenderer>().material = materials[colorSwapDif];
                obj.tag = "Friend";
            }
        }
    }

    /// <summary>
    /// Reads every cell of row j after column 0; a cell is
    /// "shape|color|sx|sy|sz|rotation|dx|dy|dz|type|grid", optionally followed by "@" and nine
    /// motion fields.
    /// </summary>
    public void CreateObstaclesOnALine(int j, int csvType, int color)
    {
        for (int c = 1; c < data_line_length; c++)
        {
            if (!string.IsNullOrEmpty(data[j, c].Trim()))
            {
                var divider = data[j, c].TrimSplit('@');
                var objectData = divider[0].TrimSplit('|');

                // Cells with no shape or color -1 produce nothing.
                if (objectData[0] == string.Empty || objectData[1] == "-1") continue;

                int objectType =
                    objectData[9].ToInt("objectType of L: " + c + " C: " + j + " in CSV: " + levelNumber);

                if (objectType == 4 && !wallActive) continue;
                if (objectType == 5 && !laserActive) continue;
                if (objectType == 6 && !holeActive) continue;

                // The grid string is square; e.g. 9 characters give 3, and the 0.1 keeps an exact
                // square from rounding down. One character gives 1, a single obstacle.
                int gridSize = (int) Mathf.Sqrt(objectData[10].Length + .1f);
                int shapeIndex = getShapeIndex(objectData[0]);

                int colorIndex = objectData[1]
                    .ToInt("colorIndex of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                colorIndex += colorSwapDif;
                Vector3 scale = Vector3.one;
                scale.x = objectData[2].ToInt("scale.x of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                scale.y = objectData[3].ToInt("scale.y of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                scale.z = objectData[4].ToInt("scale.z of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                // Shape 0 with non-uniform scale is replaced by prefab 13, which no letter maps
                // to.
                if (!Mathf.Approximately(scale.x, scale.y) || !Mathf.Approximately(scale.x, scale.z))
                {
                    if (shapeIndex == 0)
                        shapeIndex = 13;
                }

                int rotation = objectData[5].ToInt("no additional info");
                Vector3 displacement = Vector3.zero;
                // Displacements are in tenths of a step, and z is negated; e.g. 5 with step 2
                // moves the obstacle by 1 unit.
                displacement.x = objectData[6]
                    .ToInt("displacement.x of L: " + c + " C: " + j + " in CSV: " + levelNumber) / 10f * step;
                displacement.y = objectData[7]
                    .ToInt("displacement.y of L: " + c + " C: " + j + " in CSV: " + levelNumber) / 10f * step;
                displacement.z = objectData[8]
                    .ToInt("displacement.z of L: " + c + " C: " + j + " in CSV: " + levelNumber) / 10f * -step;

                // If it is not a gridded obstacle
                if (gridSize < 2)
                {
                    // Column c sits at startPos_x + (c - offset - 1.5) steps and row j at (j - 1)
                    // steps below startPos_y; e.g. c = 1, offset 0, step 2 and startPos_x -5 give
                    // x = -6.
                    Vector3 conPos = new Vector3(startPos_x + (c - offset - 1.5f) * step,
                                       startPos_y - (j - 1) * step, 3.5f) +
                                     displacement;
                    GameObject obj =
                        Instantiate(obstacles[shapeIndex], conPos, transform.rotation, transform);
                    allObstacles.Add(obj);

                    // Names hold the row number so SwapFriendEnemy can binary search the children.
                    obj.name = j.ToString();

                    // With colorSwapDif 2, a cell color of 1 becomes 3, which is odd, so the
                    // obstacle is an Enemy.
                    bool isFriend = colorIndex % 2 == 0;

                    obj.tag = isFriend ? "Friend" : "Enemy";
                    switch (objectType)
                    {
                        // 0 - Normal
                        // 1 - Target
                        // 2 - Block
                        // 3 - Golden
                        // 4 - Wall
                        // 5 - Laser
                        // 6 - Hole
                        case 1:
                            obj.GetComponent<Rigidbody>().isKinematic = true;
                            break;
                        case 2:
                            // Blocks and walls drop the shift again, so their material uses the
                            // cell's own color, but their friend or enemy parity was already
                            // computed with it.
                            colorIndex -= colorSwapDif;
                            obj.AddComponent<Glass>().glassType = shapeIndex;
                            obj.tag = "Neutral";
                            break;
                        case 4:
                            colorIndex -= colorSwapDif;
                            scale /= 8f;
                            obj.tag = "Neutral";
                            // Walls are kept inside a fixed horizontal range.
                            obj.transform.SetPositionX(Mathf.Clamp(conPos.x, -3.9074f, 3.9074f));
                            break;
                        case 5:
                            obj.GetComponent<ColorSwap>().color = colorSwapDif;
                            // Flips the shift between 0 and 2 for every later cell in this and
                            // later rows, which also changes the player color chosen after the
                            // loop.
                            colorSwapDif = 2 - colorSwapDif;
                            obj.tag = "Neutral";
                            // continue moves to the next cell, so lasers and holes keep their
                            // prefab material, scale and mass and get no motion.
                            continue;
                        case 6:
                            obj.GetComponent<Hole>().SetAppearance(scale, conPos, rotation);
                            obj.tag = "Neutral";
                            continue;
                    }

                    // Odd-parity obstacles take the level's random enemy color instead of their
                    // own.
                    if (!isFriend) colorIndex = color;

                    obj.GetComponent<MeshRenderer>().material = materials[colorIndex];

                    obj.transform.Rotate(0, 0, rotation);
                    obj.transform.localScale = scale;
                    // Mass grows with the scale vector's length, e.g. scale (1,1,1) multiplies it
                    // by about 1.73.
                    obj.GetComponent<Rigidbody>().mass *= scale.magnitude;

                    if (divider.Length > 1)
                    {
                        var coreData = divider[1].TrimSplit('|');
                        float delay = coreData[0].ToFloat("entryTime of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        int xySpeed = coreData[1]
                            .ToInt("directionXY of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        int zSpeed =
                            coreData[2].ToInt("directionZ of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        int moveSpeed =
                            coreData[3].ToInt("speed of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        int friction = coreData[4]
                            .ToInt("friction of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        int boomerang = coreData[5]
                            .ToInt("boomerang of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        Vector3 angVel = Vector3.zero;
                        angVel.x = coreData[6]
                            .ToInt("angularVelocity.x of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        angVel.y = coreData[7]
                            .ToInt("angularVelocity.y of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        angVel.z = coreData[8]
                            .ToInt("angularVelocity.z of L: " + c + " C: " + j + " in CSV: " + levelNumber);

                        // The motion block adds a CustomMotion fed with the delay, speed along xy
                        // and z, angular velocity and boomerang or friction values parsed above.
                        var core = obj.AddComponent<CustomMotion>();

                        core.setDelay(delay);
                        core.setSpeedVector(moveSpeed, xySpeed, zSpeed);
                        core.setAngularVelocity(angVel);
                        core.setBoomerangOrFriction(boomerang, friction);
                    }
                }
                else
                {
                    var shapes = objectData[10];
                    // Each grid piece gets 1/gridSize of the cell's scale and step.
                    scale.x = scale.x / gridSize;
                    scale.y = scale.y / gridSize;
                    scale.z = scale.z / gridSize;

                    // Centers the pieces on the cell: for a 3x3 grid it is 1, so piece 0 sits a
                    // third of a step left and up and piece 8 right and down; row index i /
                    // gridSize grows downward.
                    float lengthBetweenVertices = (gridSize - 1) / 2f;

                    for (int i = 0; i < shapes.Length; i++)
                    {
                        string shapeString = objectData[10].Substring(i, 1);
                        // A "4" in the grid string leaves that piece empty; other digits are the
                        // piece's color index before the shift.
                        if (shapeString == "4") continue;

                        colorIndex = shapeString.ToInt("colorIndex of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                        colorIndex += colorSwapDif;

                        Vector3 conPos = new Vector3(
                                             startPos_x + (c - offset - 1.5f) * step +
                                             (i % gridSize - lengthBetweenVertices) * step / gridSize,
                                             startPos_y - (j - 1) * step -
                                             (i / gridSize - lengthBetweenVertices) * step / gridSize, 3.5f) +
                                         displacement;
                        GameObject obj =
                            Instantiate(obstacles[shapeIndex], conPos, transform.rotation, transform);
                        allObstacles.Add(obj);

                        obj.name = j.ToString();

                        bool isFriend = colorIndex % 2 == 0;

                        obj.tag = isFriend ? "Friend" : "Enemy";
                        if (!isFriend) colorIndex = color;

                        switch (objectType)
                        {
                            // 0 - Normal
                            // 1 - Target
                            // 2 - Block
                            // 3 - Golden
                            case 1:
                                obj.GetComponent<Rigidbody>().isKinematic = true;
                                break;
                            case 2:
                                obj.AddComponent<Glass>().glassType = shapeIndex;
                                // Block pieces always use material 4, whatever their color digit.
                                colorIndex = 4;
                                break;
                        }

                        obj.GetComponent<MeshRenderer>().material = materials[colorIndex];

                        obj.transform.Rotate(0, 0, rotation);
                        obj.transform.localScale = scale;
                        obj.GetComponent<Rigidbody>().mass *= scale.magnitude;

                        if (divider.Length > 1)
                        {
                            var coreData = divider[1].TrimSplit('|');
                            float delay = coreData[0].ToFloat("entryTime of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            int xySpeed = coreData[1].ToInt("directionXY of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            int zSpeed = coreData[2].ToInt("directionZ of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            int moveSpeed = coreData[3].ToInt("speed of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            int friction = coreData[4].ToInt("friction of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            int boomerang = coreData[5].ToInt("boomerang of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            Vector3 angVel = Vector3.zero;
                            angVel.x = coreData[6].ToInt("angularVelocity.x of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            angVel.y = coreData[7].ToInt("angularVelocity.y of L: " + c + " C: " + j + " in CSV: " + levelNumber);
                            angVel.z = coreData[8].ToInt("angularVelocity.z of L: " + c + " C: " + j + " in CSV: " + levelNumber);

                            var core = obj.AddComponent<CustomMotion>();

                            core.setDelay(delay);
                            core.setSpeedVector(moveSpeed, xySpeed, zSpeed);
                            core.setAngularVelocity(angVel);
                            core.setBoomerangOrFriction(boomerang, friction);
                        }
                    }
                }
            }
        }
    }

    public void PreserveZ(Transform transform)
    {
        // Keeps x and y and sets local z to 0.
        transform.localPosition =
            new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }

    private void AdjustPlatform()
    {
        // The floor shaders get the truncated top height plus 2, e.g. startPos_y 40.7 gives 42.
        floorMaterial.SetInt("_Height", (int) startPos_y + 2);
        materials[5].SetInt("_Height", (int) startPos_y + 2);
    }

    private void placeFinishLine()
    {
        // The finish line goes 4 units above the top row; a Vector2 has no z, so PreserveZ then
        // zeroes the local z.
        finishLine.transform.position = Vector2.up * startPos_y + Vector2.up * 4;
        PreserveZ(finishLine.transform);

        // Exposes a height 3 units above the top row to the UI.
        UIManager.max_Y = startPos_y + 3;
    }

    private void setPlayerColor(string s)
    {
        // The player uses the theme color at colorSwapDif, the same color given to materials at
        // that index, so the player matches obstacles whose shifted color index equals
        // colorSwapDif.
        playerColorIndex = colorSwapDif;
        playerColor = themeColors[playerColorIndex];
        playerController.setColorAndShape(playerColor, playerColorIndex);
    }

    /// <summary>
    /// Children must be ordered by their numeric names, which holds for rows spawned in ascending
    /// j; the search returns the first child whose row is greater than curLine, e.g. names 1,1,2,3
    /// and curLine 1 give index 2.
    /// </summary>
    public void SwapFriendEnemy(int curLine)
    {
        //Binary search of first obstacle with name > curLine
        int l = 0, r = transform.childCount - 1;
        while (l <= r)
        {
            int m = l + (r - l) / 2;
            if (transform.GetChild(m).name.ToInt("no additional info") > curLine)
            {
                r = m - 1;
            }
            else
            {
                l = m + 1;
            }
        }

        // Every non-Neutral child past that point switches between Friend and Enemy.
        for (var i = l; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).CompareTag("Neutral")) continue;
            transform.GetChild(i).tag =
                transform.GetChild(i).CompareTag("Friend") ? "Enemy" : "Friend";
        }
    }

    public void destroyLevel()
    {
        foreach (GameObject obj in allObstacles)
        {
            // A destroyed Unity object compares equal to null, so objects already removed are
            // skipped.
            if (obj == null || obj.gameObject == null)
            {
                continue;
            }

            Destroy(obj.gameObject);
        }

        // Rebuilds at once; CreateLevel replaces allObstacles with a new list.
        CreateLevel();
    }

    int getShapeIndex(string s)
    {
        // Maps a shape letter to an obstacles prefab index; unknown letters fall back to 0, the
        // same as "K".
        switch (s)
        {
            case "K":
                return 0;
            case "C":
                return 1;
            case "D":
                return 2;
            case "U":
                return 3;
            case "S":
                return 4;
            case "H":
                return 5;
            case "X":
                return 6;
            case "A":
                return 7;
            case "W":
                return 8;
            case "Z":
                return 9;
            case "Q":
                return 10;
            case "G":
                return 11;
            case "P":
                return 12;
            case "L":
                return 14;
            case "R":
                return 15;
            case "E":
                return 16;
        }

        return 0;
    }
}
