/*
 * Spawns an endless row of three-storey houses ahead of this object as it moves right, reusing
 * pooled objects instead of creating new ones. Start fills the pools, caches each object's
 * SpriteRenderer at the matching index, and places the first houses; Update then calls Spawn
 * whenever the object has moved more than spawnDistance past the last house. After PlayGame, each
 * house also gets enemies, a score line per enemy and, at intervals set by how many enemies have
 * spawned, food. Enemies and food share a grid of cells relative to the house, and fields keep
 * recent enemy cells so placement avoids repeats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnScript : MonoBehaviour {

    public GameObject floor;
    public Sprite[] firstFloorSprites;
    public Sprite[] secondFloorSprites;
    public Sprite[] thirdFloorSprites;
    /// <summary>
    /// X of this object when the last house was spawned; Update measures travel from here.
    /// </summary>
    private float lastPositionX;
    /// <summary>
    /// Style prefix of the previous house; its length sets how many leading characters of each
    /// floor sprite name are compared, so every floor sprite name must be at least that long or
    /// Substring throws.
    /// </summary>
    public string lastHouseSpritePrefix = "H01";
    public float spawnDistance = 5f;
    /// <summary>
    /// Number of objects in each floor pool, and also the number of houses placed in Start.
    /// </summary>
    public int housePoolSize = 5;
    private List<GameObject> firstFloors = new List<GameObject>();
    private List<GameObject> secondFloors = new List<GameObject>();
    private List<GameObject> thirdFloors = new List<GameObject>();
    /// <summary>
    /// Renderer lists run parallel to the floor lists: entry i belongs to the object at index i.
    /// </summary>
    private List<SpriteRenderer> firstFloorsRenderers = new List<SpriteRenderer>();
    private List<SpriteRenderer> secondFloorsRenderers = new List<SpriteRenderer>();
    private List<SpriteRenderer> thirdFloorsRenderers = new List<SpriteRenderer>();

    /// <summary>
    /// Vertical spacing between storeys; floor k of a house sits k times this above its base.
    /// </summary>
    static float floorHeight = 4.375f;

    public GameObject enemy;
    public Sprite[] enemySprites;
    static float enemyXOffset = -3f;
    static float enemyYOffset = -0.7f;
    static float enemyMinDistance = 6f;
    private int lastEnemyX;
    private int secondLastEnemyX = 1;   // so that the first one will be different under every circumstances
    private int lastEnemyY;
    private int secondLastEnemyY = 1;   // so that the first one will be different under every circumstances
    /// <summary>
    /// Hold the two most recent enemy cells as they were before the current house's enemies, and
    /// limit which rows SpawnEnemy may reuse.
    /// </summary>
    private int lastHouseFirstEnemyX;
    private int lastHouseFirstEnemyY;
    private int lastHouseSecondEnemyX = 1;   // so that the first one will be different under every circumstances
    private int lastHouseSecondEnemyY = 1;   // so that the first one will be different under every circumstances
    /// <summary>
    /// Two columns relative to the house: -3 and 3.
    /// </summary>
    private float[] enemyXs = new float[] { enemyXOffset, enemyXOffset + enemyMinDistance };
    /// <summary>
    /// Four rows relative to the house base: -0.7, 3.675, 8.05 and 12.425; with enemyXs they form
    /// the eight-cell grid used by enemies and food.
    /// </summary>
    private float[] enemyYs = new float[] { enemyYOffset, (enemyYOffset + floorHeight), (enemyYOffset + 2*floorHeight), (enemyYOffset + 3*floorHeight) };
    /// <summary>
    /// Prefix of the previous enemy sprite; the next enemy gets a sprite whose name does not start
    /// with it, compared over this string's length.
    /// </summary>
    public string lastEnemySpritePrefix = "E0101";
    public string lastMovingEnemySpritePrefix = "E0201";
    public int enemyPoolSize = 12;
    private List<GameObject> enemies = new List<GameObject>();
    private List<SpriteRenderer> enemiesRenderers = new List<SpriteRenderer>();

    /// <summary>
    /// Houses that have received enemies; once this exceeds 5, each house gets a second enemy.
    /// </summary>
    private int housesWithEnemies;

    public GameObject scoreLine;
    public int scoreLinePoolSize = 12;
    private List<GameObject> scoreLines = new List<GameObject>();
    public float scoreLineXOffset = 3f;

    public GameObject food;
    private int foodPoolSize = 12;
    private List<GameObject> foods = new List<GameObject>();
    /// <summary>
    /// Houses that must pass without food before food appears; starts at 0 and is reset in Spawn
    /// from enemiesSpawned.
    /// </summary>
    private int housesPerFood;
    private int housesWithoutFoodSinceLast;
    
    /// <summary>
    /// False until PlayGame, so the houses from Start carry no enemies or food.
    /// </summary>
    private bool spawnEnemies;
    private int enemiesSpawned;
    

    // Use this for initialization
    void Start () {
        // Travel is measured from the starting X, so the first spawn in Update needs more than
        // spawnDistance of movement.
        lastPositionX = transform.position.x;

        MakePool(firstFloors, housePoolSize, floor);
        MakePool(secondFloors, housePoolSize, floor);
        MakePool(thirdFloors, housePoolSize, floor);

        MakePool(enemies, enemyPoolSize, enemy);

        MakePool(scoreLines, scoreLinePoolSize, scoreLine);

        MakePool(foods, foodPoolSize, food);

        MakeRenderer(firstFloors, firstFloorsRenderers);
        MakeRenderer(secondFloors, secondFloorsRenderers);
        MakeRenderer(thirdFloors, thirdFloorsRenderers);

        MakeRenderer(enemies, enemiesRenderers);

        // Houses are placed at the start X and then spawnDistance further left each step, e.g.
        // with 5 houses and distance 5 at offsets 0, -5, -10, -15 and -20, which fills every house
        // pool slot.
        for (int i=0; i < housePoolSize; i++)
        {
            Spawn(new Vector3(transform.position.x - i * spawnDistance, transform.position.y, transform.position.z), transform.rotation);
        }
	}

    // Update is called once per frame
    void Update () {
        // Only rightward movement counts; lastPositionX takes the current X, which may overshoot,
        // so gaps between houses can exceed spawnDistance.
        if ((transform.position.x-lastPositionX) > spawnDistance)
        {
            lastPositionX = transform.position.x;
            Spawn(transform.position, transform.rotation);
        }
	}

    public void PlayGame()
    {
        spawnEnemies = true;
    }

    /// <summary>
    /// Fills list with n inactive copies of type; inactive objects are what getFreeIndex treats as
    /// free.
    /// </summary>
    void MakePool(List<GameObject> list, int n, GameObject type)
    {
        for (int i=0; i < n; i++)
        {
            GameObject obj = Instantiate(type) as GameObject;
            obj.SetActive(false);
            list.Add(obj);
        }
    }

    void MakeRenderer(List<GameObject> objects, List<SpriteRenderer> list)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            list.Add(objects[i].GetComponent<SpriteRenderer>());
        }
    }

    void assignSprite(GameObject obj, SpriteRenderer spriteRenderer, Sprite[] sprites)
    {
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }

    /// <summary>
    /// Picks a random sprite, then enforces the prefix rule: with match true the name must start
    /// with prefix, with match false it must not. If the pick breaks the rule, the first sprite in
    /// array order that obeys it replaces it, so the fallback is not random; if none obeys, the
    /// random pick stays.
    /// </summary>
    void assignSprite(GameObject obj, SpriteRenderer spriteRenderer, Sprite[] sprites, string prefix, bool match)
    {
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];

        if (spriteRenderer.sprite.name.Substring(0, prefix.Length) != prefix && match == true)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name.Substring(0, prefix.Length) == prefix)
                {
                    spriteRenderer.sprite = sprites[i];
                    break;
                }
            }
        }

        else if (spriteRenderer.sprite.name.Substring(0, prefix.Length) == prefix && match == false)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name.Substring(0, prefix.Length) != prefix)
                {
                    spriteRenderer.sprite = sprites[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the index of the first inactive object; when every object is active it returns 0, so
    /// object 0 is moved and reused.
    /// </summary>
    int getFreeIndex(List<GameObject> list)
    {
        for (int i=0; i < list.Count; i++)
        {
            if (!list[i].activeInHierarchy)
            {
                return i;
            }

        }
        return 0;
    }

	void Spawn(Vector3 position, Quaternion rotation)
    {
        string spriteName;

        // The free index comes from the first-floor pool only and is reused for the upper floors,
        // which relies on the three pools having the same size and being activated together.
        int index = getFreeIndex(firstFloors);
        int k = 0;

        spriteName = lastHouseSpritePrefix;
        // The ground floor must differ in style from the previous house; its prefix then becomes
        // this house's style.
        assignSprite(firstFloors[index], firstFloorsRenderers[index], firstFloorSprites, spriteName, false);
        spriteName = firstFloorsRenderers[index].sprite.name.Substring(0, lastHouseSpritePrefix.Length);
        firstFloors[index].transform.position = position;
        firstFloors[index].transform.rotation = rotation;
        firstFloors[index].SetActive(true);
        k++;

        // Upper floors must match the ground floor's style; k is 1 here and 2 below, giving
        // heights of 4.375 and 8.75 above the base.
        assignSprite(secondFloors[index], secondFloorsRenderers[index], secondFloorSprites, spriteName, true);
        secondFloors[index].transform.position = new Vector3(position.x, position.y + k * floorHeight, position.z);
        secondFloors[index].transform.rotation = rotation;
        secondFloors[index].SetActive(true);
        k++;

        assignSprite(thirdFloors[index], thirdFloorsRenderers[index], thirdFloorSprites, spriteName, true);
        thirdFloors[index].transform.position = new Vector3(position.x, position.y + k * floorHeight, position.z);
        thirdFloors[index].transform.rotation = rotation;
        thirdFloors[index].SetActive(true);
        k++;

        lastHouseSpritePrefix = spriteName;

        // spawn enemies
        if (spawnEnemies == true)
        {
            // record the last house's enemies
            lastHouseFirstEnemyX = secondLastEnemyX;
            lastHouseFirstEnemyY = secondLastEnemyY;
            lastHouseSecondEnemyX = lastEnemyX;
            lastHouseSecondEnemyY = lastEnemyY;

            // housesWithEnemies is 0 for the first house with enemies, so the second enemy first
            // appears on the seventh such house.
            SpawnEnemy(position, rotation);
            if (housesWithEnemies > 5)
            {
                SpawnEnemy(position, rotation);
            }
            housesWithEnemies += 1;

            // spawn food if it's time
            if (housesWithoutFoodSinceLast > housesPerFood)
            {
                // With housesPerFood N, N+1 houses pass without food between food houses, e.g. N =
                // 10 puts food on every twelfth house.
                SpawnFood(position, rotation);
            }
            else
            {
                housesWithoutFoodSinceLast += 1;
            }

            // alter houses with/without food ratio at some points
            if (enemiesSpawned < 5)
            {
                // The interval is set after this house's food check, so it takes effect from the
                // next house; from 5 enemies it is 10 and drops by one per 50 enemies, reaching 0
                // at 500, where food lands on every second house.
                housesPerFood = 1;
            }
            else if (enemiesSpawned < 50)
            {
                housesPerFood = 10;
            }
            else if (enemiesSpawned < 100)
            {
                housesPerFood = 9;
            }
            else if (enemiesSpawned < 150)
            {
                housesPerFood = 8;
            }
            else if (enemiesSpawned < 200)
            {
                housesPerFood = 7;
            }
            else if (enemiesSpawned < 250)
            {
                housesPerFood = 6;
            }
            else if (enemiesSpawned < 300)
            {
                housesPerFood = 5;
            }
            else if (enemiesSpawned < 350)
            {
                housesPerFood = 4;
            }
            else if (enemiesSpawned < 400)
            {
                housesPerFood = 3;
            }
            else if (enemiesSpawned < 450)
            {
                housesPerFood = 2;
            }
            else if (enemiesSpawned < 500)
            {
                housesPerFood = 1;
            }
            else
            {
                housesPerFood = 0;
            }
        }
    }

    void SpawnEnemy(Vector3 position, Quaternion rotation)
    {
        int index = getFreeIndex(enemies);
        string spriteName = lastEnemySpritePrefix;

        // With two columns, this loop and the one below make each enemy take the column opposite
        // the previous enemy.
        int newEnemyX = lastEnemyX;
        while (newEnemyX == lastEnemyX)
        {
            newEnemyX = UnityEngine.Random.Range(0, enemyXs.Length);
        }

        int newEnemyY = lastEnemyY;
        while (newEnemyY == lastEnemyY)
        {
            newEnemyY = UnityEngine.Random.Range(0, enemyYs.Length);
        }

        // Redraws until both column and row differ from the previous enemy, and a row shared with
        // either recorded enemy is accepted only in that enemy's column.
        while (newEnemyX == lastEnemyX || newEnemyY == lastEnemyY || (newEnemyY == lastHouseFirstEnemyY && newEnemyX != lastHouseFirstEnemyX) || (newEnemyY == lastHouseSecondEnemyY && newEnemyX != lastHouseSecondEnemyX))
        {
            newEnemyX = UnityEngine.Random.Range(0, enemyXs.Length);
            newEnemyY = UnityEngine.Random.Range(0, enemyYs.Length);
        }

        assignSprite(enemies[index], enemiesRenderers[index], enemySprites, spriteName, false);
        spriteName = enemiesRenderers[index].sprite.name.Substring(0, lastEnemySpritePrefix.Length);
        // Cell offsets are added to the house position, e.g. cell (1, 2) on a house at (10, 0)
        // gives (13, 8.05).
        enemies[index].transform.position = new Vector3(position.x + enemyXs[newEnemyX], position.y + enemyYs[newEnemyY], position.z);
        enemies[index].transform.rotation = rotation;
        enemies[index].SetActive(true);

        // Shifts the history so the last two cells are known to the next enemy and to SpawnFood.
        secondLastEnemyX = lastEnemyX;
        secondLastEnemyY = lastEnemyY;
        lastEnemyX = newEnemyX;
        lastEnemyY = newEnemyY;
        lastEnemySpritePrefix = spriteName;

        SpawnScoreLine(enemies[index].transform.position, rotation);
        enemiesSpawned += 1;
    }

    void SpawnScoreLine(Vector3 position, Quaternion rotation)
    {
        int index = getFreeIndex(scoreLines);

        // Placed scoreLineXOffset to the right of the enemy, e.g. an enemy at X 13 gives a line at
        // 16 with the default 3.
        scoreLines[index].transform.position = new Vector3(position.x + scoreLineXOffset, position.y, position.z);
        scoreLines[index].transform.rotation = rotation;
        scoreLines[index].SetActive(true);
    }

    void SpawnFood(Vector3 position, Quaternion rotation)
    {
        int index = getFreeIndex(foods);
        // Food is drawn from the same eight-cell grid as enemies, so at least six cells remain
        // valid for the loop below.
        int x = UnityEngine.Random.Range(0, enemyXs.Length);
        int y = UnityEngine.Random.Range(0, enemyYs.Length);

        // The food must avoid the cells of the two most recent obstacles.
        while ((x == lastEnemyX && y == lastEnemyY) || (x == secondLastEnemyX && y == secondLastEnemyY))
        {
            x = UnityEngine.Random.Range(0, enemyXs.Length);
            y = UnityEngine.Random.Range(0, enemyYs.Length);
        }

        foods[index].transform.position = new Vector3(position.x + enemyXs[x], position.y + enemyYs[y], position.z);
        foods[index].transform.rotation = rotation;
        foods[index].SetActive(true);

        // Restarts the count of houses without food that Spawn compares with housesPerFood.
        housesWithoutFoodSinceLast = 0;
    }
}
