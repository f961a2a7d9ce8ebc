/*
 * Runs a match-three board on Unity 2D physics. Balls spawn one per timer tick into the ball zone
 * and slide down vertical slider joints, and the player swaps two neighbouring balls by dragging
 * across them with the left mouse button. A swap exchanges sprites (and, on a match, names) rather
 * than positions, then point probes around every ball move each row or column of three equal
 * sprites under the destroy zone. DestroyMatch3 later removes those balls, fires the Electric,
 * Bomb, Thunder or Watch bonuses, scores, refills and wears down the floor tile beneath. Update
 * resolves matches only while no swap clone is animating and after the newest ball has settled,
 * and a periodic hint search that finds no possible swap resets the spawn count so the board is
 * cleared and refilled.
 */
using UnityEngine;
using UnityEngine.UI;


public class match3 : MonoBehaviour {

    /// <summary>
    /// Parent of live balls. Its BoxCollider2D width sets how many columns initBalls fills, and its
    /// y is the spawn height for new and replacement balls; only balls directly under it can be
    /// picked or hinted.
    /// </summary>
    public GameObject goZonaBalls;
    /// <summary>
    /// Holds the temporary clones of a swap. Update treats it as idle when GetComponentsInChildren
    /// returns only the zone itself, and match checks ignore balls parented here.
    /// </summary>
    public GameObject goZonaAnimate;
    /// <summary>
    /// Balls found in a match are reparented here as a queue; DestroyMatch3 consumes every
    /// Ball-tagged child, and SetBalls looks here to learn whether a swap scored.
    /// </summary>
    public GameObject goZonaDestroy;
    /// <summary>
    /// Parent of floor tiles; its BoxCollider2D size sets the tile grid built by InitFloor.
    /// </summary>
    public GameObject goZonaFloor;
    // Класс Шаров
    public GameObject[] goBalls;
    // Класс Пола под шарами
    public GameObject[] goFloor;
    // Саунд
    public AudioClip[] Sound;
    // Эффекты
    public GameObject goEffectPoof;
    /// <summary>
    /// Marker spawned for two seconds over each ball of a hint.
    /// </summary>
    public GameObject goEffectHelp;
    /// <summary>
    /// 3 (set by Start) makes Update return at once; 0 passed to InitStart builds the floor; 1 is
    /// set when the floor count drops below one and 2 when the timer runs out, and both stop
    /// initBalls from spawning.
    /// </summary>
    public int StateGame;
    /// <summary>
    /// Remaining floor hits, shown by SetTxtFloor; DestroyMatch3 subtracts one per tile hit.
    /// </summary>
    private int FloorNum;
    public GameObject goTxtNumFloor;
    public GameObject goEffectElectric;
    public GameObject goEffectThunder;
    public GameObject goPrefabThunder;

    public GameObject goPrefabWatch;
    public GameObject goEffectWatch;

    public GameObject goPrefabBomb;
    public GameObject goPrefabExplosion;

    public GameObject goPrefabTxt;
    public GameObject goPrefabScore;
    /// <summary>
    /// Running score; iAllShowScore trails it so Update can count the displayed number upward.
    /// </summary>
    public int iAllScore;
    private int iAllShowScore;

    /// <summary>
    /// Exclusive upper bound of the ball index rolled for new balls, so only the first difficulty
    /// entries of goBalls appear; Start clamps it to goBalls.Length.
    /// </summary>
    public int difficulty = 6;
    public GameObject goPrefabTime;
    /// <summary>
    /// Countdown shown as minute:second; Update decrements iTimeSec once per second of fTimeTime,
    /// and Watch bonuses add to iTimeMinute.
    /// </summary>
    public int iTimeMinute;
    public int iTimeSec;
    public float fTimeTime;

    /// <summary>
    /// Index into goFloor for the starting tile (taken modulo goFloor.Length), and the multiplier
    /// InitFloor uses for the hit count.
    /// </summary>
    public int nFloor = 2;
    /// <summary>
    /// Percent chance, against Random.Range(0, 100), that a new ball becomes Electric; Electric
    /// balls are never swapped or matched.
    /// </summary>
    [Range(0f, 50f)]
    public int ElectricRandom = 10;
    /// <summary>
    /// Ball names double as bonus-type markers: creatOneBall writes them, and the match, swap, hint
    /// and destroy code compare against them.
    /// </summary>
    private string ElectricName = "Electric";
    [Range(0f, 20f)]
    public int ThunderRandom = 10;
    private string ThunderName = "Thunder";

    [Range(0f, 30f)]
    public int WatchRandom = 10;
    /// <summary>
    /// Minutes added per Watch ball destroyed.
    /// </summary>
    public int WatchAddTime = 1;
    private string WatchName = "Watch";

    [Range(0f, 30f)]
    public int bombRandom = 5;
    private string bombName = "Bomb";

    public bool txtbonus = true;
    /// <summary>
    /// Base points per destroyed ball; DestroyMatch3 multiplies it by the ball's place in the
    /// destroy pass.
    /// </summary>
    public int txtOneBonusBall = 5;

    /// <summary>
    /// Start adds maxBallScena to this; initBalls doesn't spawn while it is below one.
    /// </summary>
    public int addBallGame = 0;
    /// <summary>
    /// Balls spawned since the last reset; initBalls uses it to pick the next column and to clear
    /// the zone when it is zero.
    /// </summary>
    private int nBalls = 0;
    /// <summary>
    /// Cap on balls initBalls spawns per fill; replacements from DestroyMatch3 don't count toward
    /// it.
    /// </summary>
    public int maxBallScena = 40;

    // Слой шары
    public LayerMask layerBall;
    public LayerMask layerFloor;

    private float timeStart = 0;
    public float timeCreateBalls = 0.1f;

    // Помошь CPU для match3
    public float timeHelpCpuMatch3 = 5f;
    /// <summary>
    /// Seconds since the last hint search or destroyed ball; DestroyMatch3 zeroes it, so a hint
    /// appears only after timeHelpCpuMatch3 seconds without a match.
    /// </summary>
    private float timeHelp = 0f;
    /// <summary>
    /// Filled by minitestMatch3 in hint mode with the last triple found; HelpCpuMiniTest reads slot
    /// 0 as the found flag and clears it afterwards.
    /// </summary>
    private Transform[] helpTestMatch3 = new Transform[3];
    private GameObject PreviousBall = null;
    /// <summary>
    /// Drag state: 0 nothing picked, 1 PreviousBall picked, 2 a swap was made and further balls are
    /// ignored until the mouse is released.
    /// </summary>
    private int selectBalls = 0;
    // Проверять
    private bool bTestMatch3 = false;

    /// <summary>
    /// Ball diameter in world units and the grid step for every probe and for spawn and floor
    /// placement; it is recomputed from the collider of each ball type spawned.
    /// </summary>
    private float radiusX2Ball = 0f;
    /// <summary>
    /// Most recently created ball; Update waits for it to wake and then sleep before running a
    /// match pass.
    /// </summary>
    private Transform Sleeping = null;
    private bool SleepingTest = false;


    //-----------------------------------------------------------------
    private Vector3 v3Temp = new Vector3();
    private Quaternion qTemp = new Quaternion();
    private Color cTemp = new Color();
    private Vector2 v2Temp = new Vector2();
    //---------Устанавливаем параметры вектора 2------------
    Vector2 vSetGetVector2(float x, float y)
    {
        // The scratch fields are structs, so each helper returns a copy and a second call in the
        // same expression doesn't alter an earlier result.
        v2Temp.x = x;
        v2Temp.y = y;
        return v2Temp;
    }
    // Устанавливаем параметры в глобальную переменния вектора
    Vector3 vSetGetVector3(float x, float y, float z)
    {
        v3Temp.x = x;
        v3Temp.y = y;
        v3Temp.z = z;
        return v3Temp;
    }
    // Устанавливаем параметры в глобальную переменния кватерниона
    Quaternion vSetGetQuaternion(float x, float y, float z, float w)
    {
        qTemp.x = x;
        qTemp.y = y;
        qTemp.z = z;
        qTemp.w = w;
        return qTemp;
    }
    // Устанавливаем параметры в глобальную переменния цвета
    Color vSetColor(float r, float g, float b, float a)
    {
        cTemp.r = r;
        cTemp.g = g;
        cTemp.b = b;
        cTemp.a = a;
        return cTemp;
    }
    //-----------------------------------------------------------------

    // Если тайминг По StartScena
    public void InitStart(int iState)
    {
        // Resets counters for a new round; with nBalls at zero the next spawn tick clears old
        // balls before filling.
        nBalls = 0;
        timeStart = 0;
        timeHelp = 0;
        selectBalls = 0;
        iAllShowScore = 0;
        iAllScore = 0;
        // Starting at 1 makes the first Update tick the clock immediately.
        fTimeTime = 1;
        // Режим Игра - меню
        StateGame = iState;
        // Only state 0 rebuilds the floor; Start passes 3, which leaves Update idle.
        if (iState == 0)
        {
            InitFloor();
        }
    }
    // Устанавливаем текст кол. оставшегося пола
    void SetTxtFloor()
    {
        if (goTxtNumFloor)
        {
            goTxtNumFloor.GetComponent<TextMesh>().text = FloorNum.ToString();
        }
    }
    // Мы работаем с полом
    void InitFloor()
    {
        // goBalls[0] must also exist, since its collider sizes the tile grid.
        if (!goZonaFloor || goFloor == null)
        {
            return;
        }
        // Выясняем есть ли объекты на предыдущем уровне
        foreach (Transform child in goZonaFloor.transform)
        {
            // Tiles from a previous round are removed first; Destroy takes effect after the
            // frame's update, so the loop still sees every old child.
            Destroy(child.gameObject);
        }
        FloorNum = 0;
        // Задаем габаритные размеры для шаров на основе корпуса
        Vector2 vBoxZona = goZonaFloor.transform.GetComponent<BoxCollider2D>().size;
        radiusX2Ball = goBalls[0].GetComponent<CircleCollider2D>().radius * 2;
        // Задаем максимальное кол. шаров по ширине и длине корпуса
        int nCountH = (int)(vBoxZona.x / radiusX2Ball);
        int nCountV = (int)(vBoxZona.y / radiusX2Ball);
        // Получаем координаты корпуса
        float ax = (goZonaFloor.transform.position.x - vBoxZona.x + radiusX2Ball) * 0.5f;
        // ax and bx are the centre of the top-left tile, with zone position and size halved
        // together. Example: zone at (0, 0), size (6, 8), diameter 1 gives 6 columns and 8 rows,
        // ax = (0 - 6 + 1) * 0.5 = -2.5 and bx = (0 + 8 - 1) * 0.5 = 3.5, so tiles run from x -2.5
        // to 2.5 and y 3.5 down to -3.5.
        float bx = (goZonaFloor.transform.position.y + vBoxZona.y - radiusX2Ball) * 0.5f;
        // Создаем объекты
        for (int i = 0; i < nCountV; i++)
        {
            for (int j = 0; j < nCountH; j++)
            {
                // Every tile starts as the same prefab; CheckedFloor steps it down one index per
                // hit, so a tile placed at index k takes k + 1 hits.
                int select = nFloor % goFloor.Length;
                GameObject goFloorTemp = (GameObject)Instantiate(goFloor[select], vSetGetVector3(ax + (j * radiusX2Ball)
                    , bx - (i * radiusX2Ball), goZonaFloor.transform.position.z + 0.2f), Quaternion.identity);
                goFloorTemp.transform.parent = goZonaFloor.transform;
                FloorNum++;
            }
        }
        // Total hits is tiles times (nFloor + 1), which matches k + 1 hits per tile when nFloor is
        // below goFloor.Length; 48 tiles with nFloor 2 give 144.
        FloorNum += FloorNum * nFloor;
        SetTxtFloor();
    }
   
    void Start()
    {
        InitStart(3);
        // Gives initBalls enough budget to pass its addBallGame check even when the inspector
        // value is 0.
        addBallGame += maxBallScena;
        if (difficulty > goBalls.Length)
        {
            difficulty = goBalls.Length;
        }
    }

    // Запускаем 3 в ряд
    GameObject creatOneBall(int id_goBall, float x, float y, float z)
    {
        // An index past the prefab list produces no ball.
        if (id_goBall >= goBalls.Length) { return null; }
        GameObject goObject = (GameObject)Instantiate(goBalls[id_goBall], vSetGetVector3(x, y, z)
            , Quaternion.identity);
        // fixedAngle stops rotation, and the slider joint anchors the ball at its spawn point on a
        // 90 degree axis, so it can move only vertically in its column.
        goObject.GetComponent<Rigidbody2D>().fixedAngle = true;
        goObject.GetComponent<CircleCollider2D>().enabled = true;
        goObject.transform.parent = goZonaBalls.transform;
        SliderJoint2D sliderJoint = goObject.GetComponent<SliderJoint2D>();
        sliderJoint.connectedAnchor = vSetGetVector2(x, y);
        sliderJoint.enableCollision = true;
        sliderJoint.angle = 90;
        // Marks this as the newest ball for the settle check in Update.
        Sleeping = goObject.transform;
        bool genEffect = false;
        // Создаем эффект электро шара
        int iRandom = UnityEngine.Random.Range(0, 100);
        // The four bonus rolls are independent draws out of 100 and genEffect lets only the first
        // success apply, so later bonuses are rarer than their setting: with ElectricRandom 10 and
        // bombRandom 5, a Bomb appears on about 0.9 x 0.05 = 4.5 percent of balls.
        if ((ElectricRandom > 0) && (iRandom < ElectricRandom)
            && (goEffectElectric))
        { 
            GameObject goElectric = (GameObject)Instantiate(goEffectElectric, vSetGetVector3(x, y, -20f)
                , Quaternion.identity);
            goElectric.transform.parent = goObject.transform;
            goObject.name = ElectricName;
            genEffect = true;
        }
        // Создаем эффект шара Бомба
        iRandom = UnityEngine.Random.Range(0, 100);
        if ((bombRandom > 0) && (!genEffect) && (iRandom < bombRandom))
        {
            GameObject goBomb = (GameObject)Instantiate(goPrefabBomb, vSetGetVector3(x, y, -1f)
                , Quaternion.identity);
            goBomb.transform.parent = goObject.transform;
            goBomb.name = bombName;
            goObject.name = bombName;
            genEffect = true;
        }
        // Создаем эффект шара Молния
        iRandom = UnityEngine.Random.Range(0, 100);
        if ((ThunderRandom > 0) && (!genEffect) && (iRandom < ThunderRandom))
        {
            GameObject goThunder = (GameObject)Instantiate(goPrefabThunder, vSetGetVector3(x, y, -1f)
                , Quaternion.identity);
            goThunder.transform.parent = goObject.transform;
            goThunder.name = ThunderName;
            goObject.name = ThunderName;
            genEffect = true;
        }
        // Создаем эффект шара Часы +секунды
        iRandom = UnityEngine.Random.Range(0, 100);
        if ((WatchRandom > 0) && (!genEffect) && (iRandom < WatchRandom))
        {
            GameObject goWatch = (GameObject)Instantiate(goPrefabWatch, vSetGetVector3(x, y, -1f)
                , Quaternion.identity);
            goWatch.transform.parent = goObject.transform;
            goWatch.name = WatchName;
            goObject.name = WatchName;
            genEffect = true;
        }
        return goObject;
    }
    // Очищаем игровую зону
    public void ClearZonaBalls()
    {
        foreach (Transform child in goZonaBalls.transform)
        {
            if (child.tag == "Ball")
            {
                // Without a collider the ball drops out of every probe and contact during the
                // three seconds before it is destroyed.
                child.GetComponent<CircleCollider2D>().enabled = false;
                Destroy(child.gameObject, 3f);
            }
        }
    }
    // Генерация все новых шаров
    void initBalls(int id_goBalls)
    {
        // No spawning after the floor is cleared (1) or the time runs out (2).
        if ((StateGame == 1) || (StateGame == 2))
        {
            return;
        }
        if ((nBalls >= maxBallScena) || (id_goBalls >= goBalls.Length) || (addBallGame < 1))
        {
            return;
        }

        // The first ball of a fill clears whatever remains, which is how ClearGameZona's reset of
        // nBalls becomes a fresh board.
        if (nBalls == 0)
        {
            ClearZonaBalls();
        }
        Vector2 vBoxZona = goZonaBalls.GetComponent<BoxCollider2D>().size;
        radiusX2Ball = goBalls[id_goBalls].GetComponent<CircleCollider2D>().radius * 2;
        int nCountH = (int)(vBoxZona.x / radiusX2Ball);
        if (nCountH < 1) { return; }

        // Columns fill left to right and wrap via nBalls % nCountH; the half-width term divides
        // the column count as integers. Example: zone x 0, width 8, diameter 1 gives nCountH 8 and
        // base -4, so columns sit at -3.5 through 3.5 and the tenth ball (nBalls 9) lands at -2.5.
        float ax = goZonaBalls.transform.position.x - (nCountH / 2);
        ax += (nBalls % nCountH) * radiusX2Ball;
        ax += radiusX2Ball * 0.5f;
        creatOneBall(id_goBalls, ax, goZonaBalls.transform.position.y, goZonaBalls.transform.position.z);
        nBalls++;

        // Putting the shown score one below makes Update rewrite the score text this frame.
        iAllShowScore = iAllScore - 1;
    }
    /// <summary>
    /// Checks whether t and the balls rh and rh2 on its two opposite sides form a match: all three
    /// must be Ball-tagged, non-Electric, outside the animate zone and share one sprite; an empty
    /// RaycastHit2D converts to false, so a missing neighbour ends the check.
    /// </summary>
    void minitestMatch3(Transform t, RaycastHit2D rh, RaycastHit2D rh2, bool helpTest)
    {
        if (!t || !rh || !rh2)
        {
            return;
        }
        // проверка и зоны анимации и умения электро и типа шара
        if ((rh.transform.parent != goZonaAnimate.transform)
            && (rh2.transform.parent != goZonaAnimate.transform)
            && (t.transform.parent != goZonaAnimate.transform)
            && (rh.transform.name != ElectricName) && (rh2.transform.name != ElectricName)
            && (t.transform.name != ElectricName)
            && (rh.transform.tag == "Ball") && (rh2.transform.tag == "Ball")  && (t.transform.tag == "Ball")
            && (t.transform.GetComponent<SpriteRenderer>().sprite 
            == rh.transform.GetComponent<SpriteRenderer>().sprite)
            && (t.transform.GetComponent<SpriteRenderer>().sprite 
            == rh2.transform.GetComponent<SpriteRenderer>().sprite) )
        {
            // Balls already in the destroy zone still qualify, so a run A B C D is collected
            // whole: B's test moves A, B, C and C's test moves B, C, D.
            if (!helpTest)
            {
                if (rh2.transform.parent != goZonaDestroy.transform)
                {
                    rh2.transform.parent = goZonaDestroy.transform;
                }
                if (rh.transform.parent != goZonaDestroy.transform)
                {
                    rh.transform.parent = goZonaDestroy.transform;
                }
                if (t.transform.parent != goZonaDestroy.transform)
                {
                    t.transform.parent = goZonaDestroy.transform;
                }
            }
            else
            {
                // Hint mode only records the triple, and a later match overwrites an earlier one.
                helpTestMatch3[0] = t;
                helpTestMatch3[1] = rh.transform;
                helpTestMatch3[2] = rh2.transform;
            }
            return;
        }
    }
    /// <summary>
    /// A Raycast with zero direction reports the ball whose collider covers its start point, so
    /// these are point tests one diameter above and below, then left and right, with t as the
    /// middle of each triple.
    /// </summary>
    void testMatch(Transform t, bool helpTest)
    {
        // Проверка уничтожения match3 по y
        RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(t.position.x, t.position.y + radiusX2Ball)
            , vSetGetVector2(0, 0), radiusX2Ball, layerBall);
        RaycastHit2D rh2 = Physics2D.Raycast(vSetGetVector2(t.position.x, t.position.y - radiusX2Ball)
            , vSetGetVector2(0, 0), radiusX2Ball, layerBall);
        minitestMatch3(t, rh, rh2, helpTest);
        // Проверка уничтожения match3 по x
        rh = Physics2D.Raycast(vSetGetVector2(t.position.x - radiusX2Ball, t.position.y)
            , vSetGetVector2(0, 0), radiusX2Ball, layerBall);
        rh2 = Physics2D.Raycast(vSetGetVector2(t.position.x + radiusX2Ball, t.position.y)
            , vSetGetVector2(0, 0), radiusX2Ball, layerBall);
        minitestMatch3(t, rh, rh2, helpTest);
    }
    void testMatch3(bool helpTest)
    {
        // The array is built before the loop, so balls that minitestMatch3 moves into the destroy
        // zone stay in the walk and can still act as middles; the tag check drops the zone itself
        // and non-ball children.
        Transform[] goZona = goZonaBalls.GetComponentsInChildren<Transform>();
        if (goBalls.Length == 0)
        {
            return;
        }
        // Проходим по объектам
        foreach (Transform child in goZona)
        {
            // Выясняем есть ли уничтожить
            if (child.gameObject.tag == "Ball")
            {
                testMatch(child, helpTest);
            }
        }
    }
    // Проверяем пол
    GameObject CheckedFloor(GameObject goCheker)
    {
        // Finds the tile's tier by sprite and returns the prefab one index lower: a goFloor[2]
        // tile yields goFloor[1], while index 0 or an unknown sprite yields null, meaning no tile
        // replaces it.
        Sprite targetSprite = goCheker.GetComponent<SpriteRenderer>().sprite;
        for (int i = 0; i < goFloor.Length; i++)
        {
            if (goFloor[i].GetComponent<SpriteRenderer>().sprite == targetSprite)
            {
                if (i > 0)
                {
                    return goFloor[(i - 1)];
                }
                return null;
            }
        }
        return null;
    }
    // Проверяем Умение БОМБА уничтожить Match3 по соседстве
    void zonaBombDestroy(GameObject go)
    {
        // Point probes at the eight cells around the bomb, one diameter away on each axis; each
        // ball hit joins the destroy zone that DestroyMatch3 is walking.
        RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - (radiusX2Ball)
            , go.transform.position.y), vSetGetVector2(0, 0), 0, layerBall);
        if (rh) {
            if (rh.transform.parent != goZonaDestroy.transform) {
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + (radiusX2Ball)
            , go.transform.position.y), vSetGetVector2(0, 0), 0, layerBall);
        if (rh) {
            if (rh.transform.parent != goZonaDestroy.transform) {
                rh.transform.parent = goZonaDestroy.transform;
            }
        }

        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + (radiusX2Ball)
            , go.transform.position.y + (radiusX2Ball)), vSetGetVector2(0, 0), 0, layerBall);
        if (rh){
            if (rh.transform.parent != goZonaDestroy.transform){
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + (radiusX2Ball)
            , go.transform.position.y - (radiusX2Ball)), vSetGetVector2(0, 0), 0, layerBall);
        if (rh){
            if (rh.transform.parent != goZonaDestroy.transform){
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - (radiusX2Ball)
            , go.transform.position.y - (radiusX2Ball)), vSetGetVector2(0, 0), 0, layerBall);
        if (rh){
            if (rh.transform.parent != goZonaDestroy.transform){
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - (radiusX2Ball)
            , go.transform.position.y + (radiusX2Ball)), vSetGetVector2(0, 0), 0, layerBall);
        if (rh){
            if (rh.transform.parent != goZonaDestroy.transform){
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x
            , go.transform.position.y - (radiusX2Ball)), vSetGetVector2(0, 0), 0, layerBall);
        if (rh){
            if (rh.transform.parent != goZonaDestroy.transform){
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
        rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x
            , go.transform.position.y + (radiusX2Ball)), vSetGetVector2(0, 0), 0, layerBall);
        if (rh){
            if (rh.transform.parent != goZonaDestroy.transform){
                rh.transform.parent = goZonaDestroy.transform;
            }
        }
    }
    // Проверяем Умение ТНТ уничтожить Match3 по x
    void zonaBlastDestroyX(GameObject go)
    {
        // Probes the thunder ball's own cell (i = 0) and five cells on each side along its row.
        for (int i = 0; i < 6; i++)
        {
            RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x - (radiusX2Ball * i)
                , go.transform.position.y), vSetGetVector2(0, 0), 0, layerBall);
            if (rh){
                if (rh.transform.parent != goZonaDestroy.transform){
                    rh.transform.parent = goZonaDestroy.transform;
                }
            }
            rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x + (radiusX2Ball * i)
                , go.transform.position.y), vSetGetVector2(0, 0), 0, layerBall);
            if (rh){
                if (rh.transform.parent != goZonaDestroy.transform){
                    rh.transform.parent = goZonaDestroy.transform;
                }
            }
        }
    }
    // Проверяем Умение ТНТ уничтожить Match3 по y
    void zonaBlastDestroyY(GameObject go)
    {
        // Same as the row blast but along the column, nine cells each way.
        for (int i = 0; i < 10; i++)
        {
            RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x
                , go.transform.position.y - (radiusX2Ball * i)), vSetGetVector2(0, 0), 0, layerBall);
            if (rh){
                if (rh.transform.parent != goZonaDestroy.transform){
                    rh.transform.parent = goZonaDestroy.transform;
                }
            }
            rh = Physics2D.Raycast(vSetGetVector2(go.transform.position.x
                , go.transform.position.y + (radiusX2Ball * i)), vSetGetVector2(0, 0), 0, layerBall);
            if (rh){
                if (rh.transform.parent != goZonaDestroy.transform){
                    rh.transform.parent = goZonaDestroy.transform;
                }
            }
        }
    }
    //  Уничтожение match3
    void DestroyMatch3()
    {
        // Balls handled so far in this pass; it picks thunder direction, limits explosion effects
        // and scales points.
        int goDestroyLen = 0;
        // Once a bomb or thunder goes off in this pass, later plain balls get no poof and the pass
        // plays a bonus sound.
        bool effectBomb = false;
        bool effectThunder = false;

        // Проходим по объектам уничтожения
        foreach (Transform child in goZonaDestroy.transform)
        {
            // Оставляем OBJ для анимации
            if (child.gameObject.tag == "Ball")
            {
                // With its collider off the dying ball drops out of the bomb and blast probes and
                // of later passes before Destroy takes effect.
                child.gameObject.GetComponent<CircleCollider2D>().enabled = false;
                child.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
                // Если это бонус секунды, добавляем
                if (child.gameObject.name == WatchName)
                {
                    iTimeMinute += WatchAddTime;
                    // Capped at 9 because the timer text prints the minute as a single digit after
                    // a fixed 0.
                    if (iTimeMinute > 9) { iTimeMinute = 9; }
                }
                // Если это бонус Молния
                if (child.gameObject.name == ThunderName)
                {
                    GameObject goEffect = (GameObject)Instantiate(goEffectThunder
                        , vSetGetVector3(child.position.x, child.position.y, -300)
                        , goEffectThunder.transform.rotation);
                    // Direction alternates by count: a thunder ball met while goDestroyLen is even
                    // clears its row, odd clears its column, with the effect turned 90 degrees to
                    // match.
                    if ((goDestroyLen % 2) == 0)
                    {
                        zonaBlastDestroyX(child.gameObject);
                    }
                    else
                    {
                        goEffect.transform.Rotate(Vector3.up * 90f);
                        zonaBlastDestroyY(child.gameObject);
                    }
                    effectThunder = true;
                    Destroy(goEffect, 1f);
                }
                // Если это шара бомб
                if (child.gameObject.name == bombName)
                {
                    // Every bomb clears its neighbours, but an explosion effect spawns only for
                    // the first bomb of the pass or when the count is a multiple of 3.
                    if ((!effectBomb) || ((goDestroyLen % 3) == 0))
                    {
                        GameObject goBomb = (GameObject)Instantiate(goPrefabExplosion
                            , vSetGetVector3(child.position.x, child.position.y, -300f)
                            , Quaternion.identity);
                    }
                    zonaBombDestroy(child.gameObject);
                    effectBomb = true;
                }
                else
                {
                    // Если не было умений - уничтожить с анимацией
                    if ((!effectBomb) && (!effectThunder))
                    {
                        // A thunder ball has already set effectThunder, so it gets no poof either.
                        GameObject goEffect = (GameObject)Instantiate(goEffectPoof
                            , vSetGetVector3(child.position.x, child.position.y, -200)
                            , child.rotation);
                    }
                }
                // Всталяем новый объект
                int iRandom = UnityEngine.Random.Range(0, difficulty);
                // The replacement starts in the same column, above the spawn line by the dying
                // ball's distance from y 0: spawn y 5 and ball y -2 give 7; its type comes from
                // the first difficulty prefabs.
                creatOneBall(iRandom, child.position.x
                    , goZonaBalls.transform.position.y + Mathf.Abs(child.position.y), child.position.z);
                // Уничтожаем Match3
                Destroy(child.gameObject);
                // Проверяем опять помощь CPU
                timeHelp = 0;
                // Добавляем очков
                goDestroyLen++;
                // Each ball is worth the base times its place in the pass, so with txtOneBonusBall
                // 5 a three-ball match scores 5 + 10 + 15 = 30 and larger passes grow
                // quadratically.
                int nPlusBall = (txtOneBonusBall * goDestroyLen);
                iAllScore += nPlusBall;
                // Если нужно устанавливаем бонус очков от кол. completed
                if (this.txtbonus)
                {
                    GameObject goEffect = (GameObject)Instantiate(goPrefabTxt
                    , vSetGetVector3(child.position.x, child.position.y, -1f)
                    , goPrefabTxt.transform.rotation);
                    if (goEffect) {
                        goEffect.GetComponentInChildren<TextMesh>().text = nPlusBall.ToString();
                        Destroy(goEffect.gameObject, 2f);
                    }
                }

                // Проверяем нет ли под Match3 Пола - Уничтожить
                RaycastHit2D rh = Physics2D.Raycast((Vector2)child.position, vSetGetVector2(0, 0), 0, layerFloor);
                // A floor tile under the ball loses one tier: its collider goes off so later
                // probes miss it, the lower prefab from CheckedFloor takes its place, and the old
                // tile is destroyed after one second while its floor animation plays.
                if (rh)
                {
                    rh.transform.GetComponent<Animator>().Play(Animator.StringToHash("floor"));
                    rh.transform.GetComponent<BoxCollider2D>().enabled = false;
                    // Устанавливаем новый пол
                    GameObject goCheker = CheckedFloor(rh.transform.gameObject);
                    if (goCheker != null)
                    {
                        GameObject goFloorTemp = (GameObject)Instantiate(goCheker, rh.transform.position, Quaternion.identity);
                        goFloorTemp.transform.parent = goZonaFloor.transform;
                    }
                    // Reaching zero sets state 1, which stops spawning and the clock and triggers
                    // ClearGameZona below.
                    FloorNum--;
                    if (FloorNum < 1)
                    {
                        StateGame = 1;
                    }

                    SetTxtFloor();
                    Destroy(rh.transform.gameObject, 1f);
                }
            }
        }
        // Если был использован эффект Молнии - звук бонус за библиотекой
        if (effectThunder)
        {
            // Only one sound per pass, by priority: thunder, bomb, more than four balls, any ball;
            // Sound needs at least five clips since Update plays index 4.
            AudioSource.PlayClipAtPoint(Sound[3], goZonaDestroy.transform.position);
        }
        else
        // Если был использован эффект Бомбы - звук бонус за библиотекой
        if (effectBomb)
        {
            AudioSource.PlayClipAtPoint(Sound[2], goZonaDestroy.transform.position);
        }
        else
        // Если была бонусная комбинация - звук бонус за библиотекой
        if (goDestroyLen > 4)
        {
            AudioSource.PlayClipAtPoint(Sound[1], goZonaDestroy.transform.position);
        }
       else
        // Звук за библиотекой, что был match
        if (goDestroyLen > 0)
        {
            AudioSource.PlayClipAtPoint(Sound[0], goZonaDestroy.transform.position);
        }
        // Проверяем есть ли еще пол
        if (StateGame == 1)
        {
            ClearGameZona();
        }
    }
    // Устанавливаем анимацию
    void setAnimate(int InstanceID, GameObject go, Vector3 vPosStart, Vector3 vPosEnd)
    {
        // animateProcess parses this name every frame; InstanceID names the ball the clone
        // restores on arrival.
        go.name = string.Format("{0}:{1}:{2}:{3}:{4}", InstanceID, vPosEnd.x, vPosEnd.y
            , vPosStart.x, vPosStart.y);
    }
    // инициализируем анимацию шаров местами
    void animateInit(Transform oTransform, Transform tMove, bool yesMatch)
    {
        // The clone, not the ball, moves: it starts at oTransform, heads for tMove and carries
        // copies of oTransform's children; on a match its return point is (0, 0), so it ends at
        // tMove, otherwise it comes back.
        GameObject goNew = (GameObject)Instantiate(oTransform.gameObject, oTransform.position
            , oTransform.rotation);
        goNew.transform.parent = goZonaAnimate.transform;
        goNew.GetComponent<CircleCollider2D>().enabled = false;
        goNew.GetComponent<Rigidbody2D>().isKinematic = true;
        // Запускаем анимацию шаров на месте
        if (yesMatch) {
            setAnimate(tMove.GetInstanceID(), goNew, vSetGetVector3(0, 0, 0), tMove.position);
        }
        else {
            setAnimate(tMove.GetInstanceID(), goNew, oTransform.position, tMove.position);
        }
        // Прячем родительский шар и под элемент bubble
        oTransform.GetComponent<SpriteRenderer>().enabled = false;
        // SetBalls makes one clone per ball, so each hidden ball is restored by its partner's
        // clone, which targets it.
        foreach (Transform child in oTransform)
        {
            child.gameObject.SetActive(false);
        }
    }
    // Останавливаем анимацию над шаром
    void animateOver(int InstanceID, Transform animateObject)
    {
        foreach (Transform child in goZonaBalls.transform)
        {
            // On a finished match move the target's children are replaced by the clone's, so bonus
            // children follow the swapped sprite and name; a ball already in the destroy zone
            // isn't found, and the clone is destroyed either way.
            if (child.GetInstanceID() == InstanceID)
            {
                child.GetComponent<SpriteRenderer>().enabled = true;
                foreach (Transform clchild in child)
                {
                    Destroy(clchild.gameObject);
                }
                while (animateObject.childCount > 0)
                {
                    animateObject.GetChild(0).parent = child.transform;
                }
                break;
            }
        }
        Destroy(animateObject.gameObject);
    }
    // Завершаем анимацию шаров местами
    void animateOverBack(int InstanceID, Transform animateObject)
    {
        foreach (Transform child in goZonaBalls.transform)
        {
            if (child.GetInstanceID() == InstanceID)
            {
                child.GetComponent<SpriteRenderer>().enabled = true;
                foreach (Transform clchild in child)
                {
                    // Restores the children hidden by animateInit except one named bubble, which
                    // stays inactive.
                    if (clchild.name != "bubble")
                    {
                        clchild.gameObject.SetActive(true);
                    }
                }
            }
        }
        Destroy(animateObject.gameObject);
    }
    // Главная функция анимации Шаров при выборе шаров
    void animateProcess()
    {
        // Each Ball-tagged clone moves 0.1 world units per frame, regardless of frame time, toward
        // the target encoded in its name.
        Transform[] goZona = goZonaAnimate.GetComponentsInChildren<Transform>();
        foreach (Transform child in goZona)
        {
            if ((child != null) && (child.gameObject != null))
            {
                if (child.gameObject.tag == "Ball")
                {
                    // Empty pieces are skipped, so fields fill from the non-empty parts in order:
                    // "123:2:3:1:3" gives id 123, target (2, 3), return (1, 3).
                    string[] separators = child.name.Split(':');
                    string[] fileds = new string[6];
                    int goIndex = 0;
                    foreach (string str in separators)
                    {
                        if (goIndex > fileds.Length)
                        {
                            break;
                        }
                        if (str.Trim() != string.Empty)
                        {
                            fileds[goIndex] = str;
                            goIndex++;
                        }
                    }
                    int nInstanceID = System.Convert.ToInt32(fileds[0]);
                    float posX1 = System.Convert.ToSingle(fileds[1]);
                    float posY1 = System.Convert.ToSingle(fileds[2]);
                    float posX2 = System.Convert.ToSingle(fileds[3]);
                    float posY2 = System.Convert.ToSingle(fileds[4]);
                    // Arrival means both axis gaps are under a tenth of a diameter.
                    float Speed = (radiusX2Ball * 0.1f);
                    float moveX = 0;
                    float moveY = 0;
                    // The clone heads for the first target only while both of its coordinates are
                    // non-zero, otherwise for the second.
                    if ((posX1 != 0) && (posY1 != 0))
                    {
                        child.position = Vector3.MoveTowards(child.position, new Vector3(posX1, posY1
                            , child.position.z), 0.1f);
                        moveX = Mathf.Abs(child.transform.position.x - posX1);
                        moveY = Mathf.Abs(child.transform.position.y - posY1);
                    }
                    else
                    {
                        child.position = Vector3.MoveTowards(child.position, new Vector3(posX2, posY2
                            , child.position.z), 0.1f);
                        moveX = Mathf.Abs(child.transform.position.x - posX2);
                        moveY = Mathf.Abs(child.transform.position.y - posY2);
                    }

                    if ((moveX < Speed) && (moveY < Speed))
                    {
                        // On arrival, a zero return point (match) ends with animateOver; a
                        // non-zero first target is zeroed in the name so the clone heads back (no
                        // match); a zeroed first target means the return trip is done.
                        if ((posX2 == 0) && (posY2 == 0))
                        {
                            animateOver(nInstanceID, child);
                        }
                        else
                        {
                            if ((posX1 != 0) || (posY1 != 0))
                            {
                                child.name = string.Format("{0}:{1}:{2}:{3}:{4}", nInstanceID, 0, 0, posX2, posY2, 0);
                            }
                            else
                            {
                                animateOverBack(nInstanceID, child);
                            }
                        }
                    }
                }
            }
        }
    }
    // Устанавливаем в зону выборочные Match3
    void SetBalls(Transform oTransform)
    {
        // ЯВЛЯЕТЕЯ ли анимация закончена?
        if (selectBalls == 2)
        { 
            return;
        }
        // Нет, выбирали ли мы предыдущий шар?
        if (selectBalls == 0)
        {
            // SetBalls runs every frame the button is held over a ball; the first ball is
            // remembered, and the same ball on later frames changes nothing.
            PreviousBall = oTransform.gameObject;
            selectBalls = 1;
            return;
        }
        // Есть выбирали, но это не копия предыдущего шара?
        if (PreviousBall != oTransform.gameObject)
        {
            // PreviousBall compares equal to null once Unity has destroyed it, and the selection
            // starts over.
            if (PreviousBall == null)
            {
                selectBalls = 0;
                return;
            }
            // делаем ограничения по смешению по диагонали, в
            // противном случае запускаем анимацию смешения и
            // пытаемся сделать Match3
            if (((radiusX2Ball * 0.5f) < Mathf.Abs(oTransform.position.x - PreviousBall.transform.position.x))
                &&
                ((radiusX2Ball * 0.5f) < Mathf.Abs(oTransform.position.y - PreviousBall.transform.position.y))
                )
            {
                // Reached when the balls differ by more than half a diameter on both axes, i.e.
                // diagonally; balls in one row or column pass.
                selectBalls = 0;
                return;
            }
            if ((PreviousBall.name == ElectricName) || (oTransform.name == ElectricName))
            {
                selectBalls = 0;
                return;
            }
            // Запускаем анимацию смешения
            bool yesMAtch = false;
            // The balls keep their places and only sprites are exchanged; state 2 blocks further
            // swaps in this drag.
            selectBalls = 2;
            Sprite goSprite = oTransform.GetComponent<SpriteRenderer>().sprite;
            oTransform.GetComponent<SpriteRenderer>().sprite = PreviousBall.GetComponent<SpriteRenderer>().sprite;
            PreviousBall.GetComponent<SpriteRenderer>().sprite = goSprite;
            // пытаемся получить Match3
            testMatch3(false);
            // Проходим по объектам уничтожения
            foreach (Transform child in goZonaDestroy.transform)
            {
                // If either swapped ball was queued the swap scored, and names are exchanged too
                // so a bonus marker follows its sprite; yesMAtch keeps the exchange from happening
                // twice.
                if (!yesMAtch && child.GetInstanceID() == oTransform.GetInstanceID())
                {
                    yesMAtch = true;
                    string result = oTransform.name;
                    oTransform.name = PreviousBall.name;
                    PreviousBall.name = result;
                }
                if (!yesMAtch && child.GetInstanceID() == PreviousBall.transform.GetInstanceID())
                {
                    yesMAtch = true;
                    string result = oTransform.name;
                    result = PreviousBall.name;
                    PreviousBall.name = oTransform.name;
                    oTransform.name = result;

                }
            }
            // Если нет Match3 вернуть на прежнее место
            if (!yesMAtch)
            {
                // No match: sprites go back, and the animation below plays the swap out and back.
                PreviousBall.GetComponent<SpriteRenderer>().sprite = oTransform.GetComponent<SpriteRenderer>().sprite;
                oTransform.GetComponent<SpriteRenderer>().sprite = goSprite;
            }
            // задаем анимацию движения шаров местами
            animateInit(PreviousBall.transform, oTransform, yesMAtch);
            animateInit(oTransform, PreviousBall.transform, yesMAtch);
            // сбрасываем предыдущий выбор
            PreviousBall = null;
        }
    }
    // Выборка шаров
    void ControlBalls()
    {
        if (Input.GetMouseButton(0))
        {
            // Only Ball-tagged objects parented directly to the ball zone count, so queued balls
            // and animating clones can't be picked.
            RaycastHit2D worldRH = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if ((worldRH) && (worldRH.transform.gameObject.tag == "Ball")
                && (worldRH.transform.parent == goZonaBalls.transform))
            {
                SetBalls(worldRH.transform);
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button ends the drag, allowing a new pick even after a swap set state
            // 2.
            selectBalls = 0;
        }
    }
    // Помошь ОС с Match3
    bool HelpCpuMiniTest(Transform t, float x, float y, float radiusBall)
    {
        // Tries swapping t with the ball at (x, y): sprites are exchanged, testMatch3 runs in hint
        // mode, and the sprites are put back before anything is drawn.
        RaycastHit2D rh = Physics2D.Raycast(vSetGetVector2(x, y)
            , Vector2.zero, radiusBall, layerBall);
        if (rh)
        {
            if (rh.transform.name != ElectricName)
            {
                Sprite target = t.GetComponent<SpriteRenderer>().sprite;
                Sprite current = target;
                Sprite replay = rh.transform.GetComponent<SpriteRenderer>().sprite;
                t.GetComponent<SpriteRenderer>().sprite = replay;
                rh.transform.GetComponent<SpriteRenderer>().sprite = target;
                testMatch3(true);
                rh.transform.GetComponent<SpriteRenderer>().sprite = replay;
                t.GetComponent<SpriteRenderer>().sprite = current;
                // The triple was found with sprites swapped; after restoring, its moved ball shows
                // the other sprite and is replaced by its partner. Example: t shows A, neighbour n
                // shows B; swapped, n joins X and Y (both A). Restored, n is the lone B, so it
                // becomes t and the hint shows t, X, Y: the ball to move and the pair it would
                // join.
                if (helpTestMatch3[0] != null)
                {
                    int iCurr = 0;
                    int iRepl = 0;
                    int iNumCurr = 0;
                    int iNumRepl = 0;
                    for (int i = 0; i < helpTestMatch3.Length; i++)
                    {
                        if (helpTestMatch3[i].GetComponent<SpriteRenderer>().sprite == current)
                        {
                            iCurr++;
                            iNumCurr = i;
                        }
                        if (helpTestMatch3[i].GetComponent<SpriteRenderer>().sprite == replay)
                        {
                            iRepl++;
                            iNumRepl = i;
                        }
                    }
                    if (iCurr == 1)
                    {
                        helpTestMatch3[iNumCurr] = rh.transform;
                    }
                    if (iRepl == 1)
                    {
                        helpTestMatch3[iNumRepl] = t;
                    }

                    for (int i = 0; i < helpTestMatch3.Length; i++)
                    {
                        // Markers sit 0.1 in front of each ball and vanish after two seconds.
                        GameObject goHelp = (GameObject)Instantiate(goEffectHelp, vSetGetVector3(helpTestMatch3[i].position.x
                            , helpTestMatch3[i].position.y, (helpTestMatch3[i].position.z - 0.1f)), helpTestMatch3[i].rotation);
                        Destroy(goHelp, 2f);
                    }
                    // Clearing slot 0 resets the found flag; the other slots are read only after
                    // slot 0 is set again.
                    helpTestMatch3[0] = null;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        return false;
    }
    bool HelpCpuMatch3()
    {
        // Проходим по объектам
        foreach (Transform child in goZonaBalls.transform)
        {
            // Выясняем есть ли уничтожить
            if (child.tag == "Ball")
            {
                // Each ball is tried with its neighbours up, down, right and left, stopping at the
                // first swap that would match, so one hint is shown per search.
                if (child.name == ElectricName)
                {
                    continue;
                }
                // Устанавливаем в сторону Y (Верх)
                if (HelpCpuMiniTest(child, child.position.x, (child.position.y + radiusX2Ball), radiusX2Ball))
                {
                    return true;
                }
                // Устанавливаем в сторону Y (Низ)
                if (HelpCpuMiniTest(child, child.position.x, (child.position.y - radiusX2Ball), radiusX2Ball))
                {
                    return true;
                }
                // Устанавливаем в сторону X (Право)
                if (HelpCpuMiniTest(child, (child.position.x + radiusX2Ball), child.position.y, radiusX2Ball))
                {
                    return true;
                }
                // Устанавливаем в сторону X (Лево)
                if (HelpCpuMiniTest(child, (child.position.x - radiusX2Ball), child.position.y, radiusX2Ball))
                {
                    return true;
                }
            }
        }
        return false;
    }
    // Отключаем игру и очищаем игровую зону
    void ClearGameZona()
    {
        // Only the spawn count is reset; the next spawn tick that passes initBalls' checks clears
        // the zone and starts a new fill.
        nBalls = 0;
    }
    // Update is called once per frame

    // В этом месте Проверяем Match3
    void Update()
    {
        // Если в игре 3
        if (StateGame == 3)
        {
            return;
        }
        // Контролируем выборку шаров
        ControlBalls();
        // Элементы анимации
        animateProcess();

        // Добавляем в игру новые шары по причине таймера
        timeStart += Time.deltaTime;
        // One spawn attempt per timeCreateBalls seconds; the timer restarts whether or not a ball
        // was created.
        if (timeStart >= timeCreateBalls)
        {
            initBalls(UnityEngine.Random.Range(0, difficulty)); // цикл1,2,3
            timeStart = 0;
        }

        // тестируем CPU на наличие возможных Match3
        timeHelp += Time.deltaTime;
        if (timeHelp >= timeHelpCpuMatch3)
        {
            // With no possible move the board is reset through ClearGameZona.
            if (!HelpCpuMatch3())
            {
                ClearGameZona();
            }
            timeHelp = 0;
        }

        // Показываем счета
        if (iAllShowScore < iAllScore)
        {
            iAllShowScore++; 
            // The shown score climbs by one per frame but never trails by more than 100: a jump
            // from 0 to 250 shows 150 on the first frame, then reaches 250 after 100 more.
            if (iAllShowScore < (iAllScore - 100))
            {
                iAllShowScore = iAllScore - 100;
            }
            if (goPrefabScore) {
                goPrefabScore.GetComponent<TextMesh>().text = iAllShowScore.ToString();
            }
        }
        // Показываем Таймер времени до конца игры
        fTimeTime += Time.deltaTime;
        // One tick per second of frame time, paused while StateGame is 1; the first tick after
        // InitStart is immediate.
        if ((fTimeTime >= 1) && (StateGame != 1))
        {
            iTimeSec--;
            fTimeTime = 0;
            // A minute is borrowed when seconds pass below zero; with none left the round ends in
            // state 2 at 0:00.
            if ((iTimeSec < 0) && (iTimeMinute > 0))
            {
                iTimeSec = 59;
                iTimeMinute--;
                if (iTimeMinute < 0)
                {
                    iTimeMinute = 0;
                }
            }
            if ((iTimeSec < 0) && (iTimeMinute == 0))
            {
                StateGame = 2;
                ClearGameZona();
                iTimeMinute = iTimeSec = 0;
            }
            // звук в час до стопа игры 
            if ((iTimeSec == 10) && (iTimeMinute == 0))
            {
                // Warning clip when the clock reaches 0:10.
                AudioSource.PlayClipAtPoint(Sound[4], goZonaDestroy.transform.position);
            }
            // Устанавливаем таймер
            if (goPrefabTime)
            {
                // The minute always prints as one digit after a literal 0, and seconds under 10
                // get a 0 too: 1 minute 5 seconds shows 01:05.
                if (iTimeSec < 10)
                {
                    goPrefabTime.GetComponent<TextMesh>().text = string.Format("0{0}:0{1}", iTimeMinute, iTimeSec);
                }
                else
                {
                    goPrefabTime.GetComponent<TextMesh>().text = string.Format("0{0}:{1}", iTimeMinute, iTimeSec);
                }
            }
        }
        // Запоминаем состояние обьекта не сон
        if ((Sleeping) && (!Sleeping.GetComponent<Rigidbody2D>().IsSleeping()))
        {
            // Sleep counts only after the newest ball has been seen awake, so the pass waits until
            // its fall has ended.
            SleepingTest = true;
        }
        // Тестируем сон объекта
        if ((Sleeping) && (SleepingTest) && (Sleeping.GetComponent<Rigidbody2D>().IsSleeping()))
        {
            bTestMatch3 = true;
            SleepingTest = false;
            Sleeping = null;
        }
        // Проверяем Match3 если анимация не задействована
        Transform[] goZonacheker = goZonaAnimate.GetComponentsInChildren<Transform>();
        // Length 1 is the animate zone alone, so matches are checked and destroyed only when no
        // swap animation runs; replacements from DestroyMatch3 become the newest ball, so cascades
        // are checked once they settle.
        if ((goZonacheker.Length == 1) && (bTestMatch3))
        {
            // Проверка match3 по row
            testMatch3(false);
            // Уничтожение match3
            DestroyMatch3();

            bTestMatch3 = false;
        }
        if (goZonacheker.Length != 1)
        {
            // While clones move a pass stays pending, so the board is checked as soon as a swap
            // animation finishes.
            bTestMatch3 = true;
        }
    }
}
