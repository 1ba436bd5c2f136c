/*
 * Builds a desert backdrop around a ragdoll that travels left or right along x, and keeps it
 * moving. The backdrop has layered sand, parallax hills, cacti, clouds, numbered distance signs,
 * ground effects, birds, a star field and a moon. Start loads prefabs from Resources, builds the
 * first chunk through CreateArt, then adds stars and the moon. While Game.state is "play",
 * LateUpdate appends a chunk on both sides whenever the ragdoll's |x|/100 reaches m_createdNum,
 * then shifts the parallax layers. The placement methods read m_createdNum to offset new pieces,
 * so it must only be incremented after a chunk is built. Reset rebuilds from chunk zero, and
 * OnDestroy releases objects and assets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only m_skyPref, m_starsList and m_miniMapPref come from the inspector; every other prefab and
/// texture is loaded by path in LoadResources.
/// </summary>
public class DestroyerMode : MonoBehaviour
{
    [SerializeField]
    private GameObject m_skyPref;
    [SerializeField]
    private List<Sprite> m_starsList = new List<Sprite>();
    [SerializeField]
    private GameObject m_miniMapPref;

    private Camera m_UICamera;
    private Texture2D m_sandTexture;
    private Texture2D m_texture;
    private GameObject[] m_sandsPref;
    private GameObject m_backPref;
    private GameObject[] m_cactusPref;
    private GameObject m_effectPref;
    private GameObject m_signPref;
    private GameObject m_backGUIPref;
    private GameObject m_moonPref;
    private GameObject m_moon;
    private GameObject m_birdPref;

    private GameObject[] m_cloudsPref;
        
    private GameObject m_cloudsHolder;

    /// <summary>
    /// Clouds per batch. CreateArt makes four batches (80 clouds), and ReplaceCloud recycles one
    /// batch of this size per chunk.
    /// </summary>
    private int m_countCloud = 20;

    private List<GameObject> m_clouds = new List<GameObject>();

    private GameObject[] m_hillBackPref;
    private GameObject[] m_hillMidPref;
    private GameObject[] m_hillFrontPref;

    private GameObject m_sandHolder;

    private GameObject m_hillHolder;
    private GameObject m_hillHolder0;
    private GameObject m_hillHolder1;
    private GameObject m_hillHolder2;
    private GameObject m_signsHolder;

    private GameObject m_cactusHolder;

    private GameObject m_sky;
    /// <summary>
    /// Number of chunks built so far. CreateArt leaves it at 1, so LateUpdate builds chunk 1 once
    /// |x| reaches 100, chunk 2 at 200, and so on.
    /// </summary>
    private int m_createdNum = 0;
    private Game m_game;

    /// <summary>
    /// Ids reported as closed by IsWeaponClosed; shared by all instances because it is static.
    /// </summary>
    private static  List<int> m_destroyModeCloseWeapon = new List<int>() { 23, 12, 25, 15, 68 };

    private Transform m_cameraTransform;
    private Rigidbody2D m_body;

    /// <summary>
    /// Accumulated parallax drift of each hill holder relative to the camera; cleared by Reset.
    /// </summary>
    private float m_hillOffset0 = 0;
    private float m_hillOffset1 = 0;
    private float m_hillOffset2 = 0;

    /// <summary>
    /// Accumulated parallax drift of each sand layer relative to the camera; cleared by Reset.
    /// </summary>
    private float m_sandOffset0 = 0;
    private float m_sandOffset1 = 0;
    private float m_sandOffset2 = 0;
    private float m_sandOffset3 = 0;

    private GameObject m_sandLayer0;
    private GameObject m_sandLayer1;
    private GameObject m_sandLayer2;
    private GameObject m_sandLayer3;

    private GameObject m_miniMap;

    private Material m_spikeMaterial;

    private List<GameObject> m_birds = new List<GameObject>();

    private List<GameObject> m_effects = new List<GameObject>();
    private List<GameObject> m_signs = new List<GameObject>();
    private List<GameObject> m_hills = new List<GameObject>();
    private List<GameObject> m_cactuses = new List<GameObject>();

    private GameObject m_stars;

    private Vector3 m_hillsPos = new Vector3();
    /// <summary>
    /// Camera height above which stars fade in. UpdateStars also uses twice this value as the fade
    /// span.
    /// </summary>
    private int m_startHeight = 100;
    private int m_moonAltitude = 350;
    private Vector3 m_starsPos = new Vector3();

    private WallManager m_wallManager;

    private int m_hillsCount = 0;
    private int m_hillsPrevPos = 0;

    /// <summary>
    /// The first bird appears after one second; later gaps are drawn in UpdateBirds.
    /// </summary>
    private float m_timeToNextBird = 1;
    private float m_currentTime = 0;

    /// <summary>
    /// The order matters here. Prefabs must be loaded before CreateArt and CreateMoon instantiate
    /// them. m_cameraTransform and m_miniMap must be set before LateUpdate, Reset or UpdateMoon
    /// read them.
    /// </summary>
    private void Start()
    {
        m_game = Game.instance;

        LoadResources();

        CreateArt();

        m_cameraTransform = MainCamera.instance.transform.GetComponent<Camera>().transform;

        m_miniMap = Instantiate(m_miniMapPref);

        CreateStars();

        CreateMoon();
    }

    private void LateUpdate()
    {
        // This guard also covers UpdateStars and UpdateMoon, which do no state check of their own.
        if (Game.state != "play")
        {
            return;
        }

        if (m_game.GetRagdoll() != null)
        {
            // Example: with m_createdNum at 2, the next chunk is built when the ragdoll's |x|
            // reaches 200, in either direction.
            if (Mathf.Abs(m_game.GetRagdoll().mainBody.GetPosition().x / 100) >= m_createdNum)
            {
                // Looked up once by the object name "walls", the first time a chunk is built.
                if (m_wallManager == null)
                {
                    m_wallManager = GameObject.Find("walls").GetComponent<WallManager>();
                }

                // The floor follows the ragdoll's x only; y and z are zeroed.
                Vector3 wallPosition = m_game.GetRagdoll().mainBody.transform.position;
                wallPosition.y = 0;
                wallPosition.z = 0;

                m_wallManager.SetFloorPosition(wallPosition);

                // Chunk n owns sand parts 5n to 5n+4 on each side. Each part is 29.2 units wide,
                // so one chunk lays 146 units of sand per side against a 100-unit trigger spacing.
                CreateOnePartSand(5 * m_createdNum, -1);
                CreateOnePartSand(1 + 5 * m_createdNum, -1);
                CreateOnePartSand(2 + 5 * m_createdNum, -1);
                CreateOnePartSand(3 + 5 * m_createdNum, -1);
                CreateOnePartSand(4 + 5 * m_createdNum, -1);

                CreateOnePartSand(5 * m_createdNum, 1);
                CreateOnePartSand(1 + 5 * m_createdNum, 1);
                CreateOnePartSand(2 + 5 * m_createdNum, 1);
                CreateOnePartSand(3 + 5 * m_createdNum, 1);
                CreateOnePartSand(4 + 5 * m_createdNum, 1);


                // CreateArt already placed chunk 0's effects and clouds, so only later chunks add
                // effects and move a cloud batch ahead of the ragdoll.
                if (m_createdNum > 0)
                {
                    CreateEffect();
                    ReplaceCloud(false, m_game.GetRagdoll().mainBody.GetPosition().x);
                }
                CreateSigns(-1);
                CreateSigns(1);
                m_createdNum++;

                // The sky is stretched along x to the chunk count. This overwrites the scale that
                // CreateSky incremented.
                m_sky.transform.localScale = new Vector3(m_createdNum, 1, 0);
            }
        }

        UpdateHills();
        UpdateSand();
        UpdateBirds();
        UpdateStars();
        UpdateMoon();
    }

    private void CreateStars()
    {
        // The holder is kept alive across scene loads, so OnDestroy and Reset destroy it
        // explicitly.
        m_stars = new GameObject();
        m_stars.name = "stars";
        DontDestroyOnLoad(m_stars);

        for (int i = 0; i < 50; i++)
        {
            GameObject _star = new GameObject();
            SpriteRenderer _renderer = _star.AddComponent<SpriteRenderer>();
            _renderer.sprite = m_starsList[Random.Range(0, m_starsList.Count)];
            _star.transform.SetParent(m_stars.transform);

            // The holder is at the origin when this runs, so these positions form a screen-sized
            // field around it. UpdateStars then moves the holder with the camera.
            Vector3 _pos = new Vector3(Random.Range(-9.8f, 9.8f), Random.Range(-5.4f, 5.4f), 0);
            _star.transform.position = _pos;

            float _scale = Random.Range(0.1f, 0.15f);
            _star.transform.localScale = new Vector3(_scale, _scale, 0);

            // Stars start fully transparent and are faded in by UpdateStars.
            _renderer.color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// The star holder tracks the camera's x and y, so the stars stay fixed on screen.
    /// </summary>
    private void UpdateStars()
    {
        m_starsPos = MainCamera.instance.transform.position;
        m_starsPos.z = 0;

        m_stars.transform.position = m_starsPos;

        if (m_starsPos.y > m_startHeight)
        {
            Transform _transform = null;
            for (int i = 0; i < m_stars.transform.childCount; i++)
            {
                _transform = m_stars.transform.GetChild(i);
                Color _color = _transform.GetComponent<SpriteRenderer>().color;
                // Alpha is (y - 100) / 200. At camera y 200 this gives 0.5, and at y 300 it
                // reaches 1. Below m_startHeight the loop is skipped, so each star keeps the alpha
                // it last had.
                _color.a = (m_starsPos.y - m_startHeight) / (m_startHeight * 2);
                _transform.GetComponent<SpriteRenderer>().color = _color;
            }
        }
    }

    private void UpdateBirds()
    {
        if (Game.state != "play")
        {
            return;
        }

        // Birds spawn on a timer that uses real frame time. Each new gap is 20 to 30 seconds.
        m_currentTime += Time.deltaTime;
        if (m_currentTime >= m_timeToNextBird )
        {
            m_currentTime = 0;
            m_timeToNextBird = Random.Range(20f, 30f);
            CreateBird();
        }

        for (int i = 0; i < m_birds.Count; i++)
        {
            // At most one bird past ±200 on x is culled per frame; the break also avoids skipping
            // an element after RemoveAt.
            if (m_birds[i].transform.position.x < -200 || m_birds[i].transform.position.x > 200)
            {
                Destroy(m_birds[i]);
                m_birds.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// The bird keeps the position its prefab gives it; this class never moves birds, it only
    /// spawns and culls them.
    /// </summary>
    private void CreateBird()
    {
        GameObject _obj = Instantiate(m_birdPref);
        m_birds.Add(_obj);
    }

    private void UpdateSand()
    {
        if (Game.state != "play")
        {
            return;
        }

        // Cached from the ragdoll on first use, so a ragdoll must exist by the first frame in
        // play.
        if (m_body == null)
        {
            m_body = m_game.GetRagdoll().mainBody.rigidbody;
        }
        // Nothing moves while the camera's x is exactly 0.
        if (m_cameraTransform.position.x == 0)
        {
            return;
        }
        // Each layer sits at camera x plus its own offset. Each frame the offset shrinks by
        // velocity.x divided by the layer's divisor, times m_timeSpeed. Example: at velocity 50
        // and timeSpeed 1, layer 0 drifts 0.5 per frame and layer 3 about 0.167, so the
        // lower-index layers scroll faster.
        m_hillsPos = m_sandLayer0.transform.position;
        m_sandOffset0 -= (m_body.velocity.x / 100) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_sandOffset0;
        m_sandLayer0.transform.localPosition = m_hillsPos;

        m_sandOffset1 -= (m_body.velocity.x / 200) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_sandOffset1;
        m_sandLayer1.transform.localPosition = m_hillsPos;

        m_sandOffset2 -= (m_body.velocity.x / 250) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_sandOffset2;
        m_sandLayer2.transform.localPosition = m_hillsPos;

        m_sandOffset3 -= (m_body.velocity.x / 300) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_sandOffset3;
        m_sandLayer3.transform.localPosition = m_hillsPos;
    }

    /// <summary>
    /// Works like UpdateSand, but the divisors are 500, 600 and 700. The hills therefore drift far
    /// less than the sand, and holder 0, which carries the front hills, drifts most.
    /// </summary>
    private void UpdateHills()
    {
        if (Game.state != "play")
        {
            return;
        }

        if (m_body == null)
        {
            m_body = m_game.GetRagdoll().mainBody.rigidbody;
        }
        if (m_cameraTransform.position.x == 0)
        {
            return;
        }
        m_hillsPos = m_hillHolder0.transform.position;
        m_hillOffset0 -= (m_body.velocity.x / 500) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_hillOffset0;
        m_hillHolder0.transform.localPosition = m_hillsPos;
        m_hillOffset1 -= (m_body.velocity.x / 600) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_hillOffset1;
        m_hillHolder1.transform.localPosition = m_hillsPos;
        m_hillOffset2 -= (m_body.velocity.x / 700) * Game.instance.m_timeSpeed;
        m_hillsPos.x = m_cameraTransform.position.x + m_hillOffset2;
        m_hillHolder2.transform.localPosition = m_hillsPos;
    }

    private void LoadResources()
    {
        // The texture references are released again in UnloadResources; they are not used
        // elsewhere in this class.
        m_texture = Resources.Load<Texture2D>("DestroyerMode/destroyer");
        m_sandTexture = Resources.Load<Texture2D>("DestroyerMode/sand");

        // CreateOnePartSand treats this array as pairs: entries 2i and 2i+1 are the left and right
        // halves of layer i, for i from 0 to 3. CreateBottomSand uses the last entry as the bottom
        // tile, so at least nine prefabs are needed, in the order LoadAll returns them.
        m_sandsPref = Resources.LoadAll<GameObject>("DestroyerMode/pref/sand");

        m_cloudsPref = Resources.LoadAll<GameObject>("DestroyerMode/pref/cloud");

        m_backPref = Resources.Load<GameObject>("DestroyerMode/pref/DestroyerModeBack");

        m_effectPref = Resources.Load<GameObject>("DestroyerMode/pref/effect");

        m_signPref = Resources.Load<GameObject>("DestroyerMode/pref/sign");

        m_birdPref = Resources.Load<GameObject>("DestroyerMode/pref/bird");

        m_moonPref = Resources.Load<GameObject>("DestroyerMode/pref/moon");

        m_hillBackPref = Resources.LoadAll<GameObject>("DestroyerMode/pref/Hill/Back");
        m_hillMidPref = Resources.LoadAll<GameObject>("DestroyerMode/pref/Hill/Center");
        m_hillFrontPref = Resources.LoadAll<GameObject>("DestroyerMode/pref/Hill/Front");

        m_cactusPref = Resources.LoadAll<GameObject>("DestroyerMode/pref/cactus/");

        if (m_spikeMaterial == null)
        {
            m_spikeMaterial = Resources.Load<Material>("DestroyerMode/mat/spikeMaterialDesertMode");
        }
    }

    /// <summary>
    /// Destroys every spawned object in the list and empties it, so the list can be filled again.
    /// </summary>
    private void UnloadArray(List<GameObject> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            Destroy(_list[i]);
        }
        _list.Clear();
        _list = null;
    }

    /// <summary>
    /// Nulls each prefab reference in the array so that Resources.UnloadUnusedAssets can reclaim
    /// them.
    /// </summary>
    private void UnloadArrayPref(GameObject[] _list)
    {
        for (int i = 0; i < _list.Length; i++)
        {
            _list[i] = null;
        }
        _list = null;
    }

    /// <summary>
    /// Called from OnDestroy. Spawned objects are destroyed and prefab references are dropped
    /// before UnloadUnusedAssets runs, so those assets are no longer referenced from here.
    /// </summary>
    private void UnloadResources()
    {
        Game.instance.background.HideDestroyerModeBack();

        Resources.UnloadAsset(m_sandTexture);
        Resources.UnloadAsset(m_texture);
        m_texture = null;
        m_sandTexture = null;

        UnloadArray(m_sands0);
        UnloadArray(m_sands1);
        UnloadArray(m_hills);
        UnloadArray(m_cactuses);
        UnloadArray(m_effects);
        UnloadArray(m_signs);
        UnloadArray(m_clouds);
        UnloadArray(m_birds);

        UnloadArrayPref(m_sandsPref);

        UnloadArrayPref(m_hillBackPref);
        UnloadArrayPref(m_hillFrontPref);
        UnloadArrayPref(m_hillMidPref);
        UnloadArrayPref(m_cactusPref);
        UnloadArrayPref(m_cloudsPref);

        m_backPref = null;
        m_effectPref = null;
        m_signPref = null;
        m_spikeMaterial = null;
        m_birdPref = null;
        m_moonPref = null;

        Destroy(m_moon);
        m_moon = null;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The counter is still 0 here, so the sand, hills, cacti, effects and signs are laid out as
    /// chunk 0. It is then raised to 1 to match LateUpdate's threshold.
    /// </summary>
    private void CreateArt()
    {
        CreateSky();
        CreateSand();

        // Four batches cover x from -200 to 200. ReplaceCloud's reset mode rebuilds exactly this
        // layout.
        CreateClouds(-200f);
        CreateClouds(-100f);
        CreateClouds(0f);
        CreateClouds(100f);


        ChangeBack();
        CreateHills();
        CreateCactus(1);
        CreateCactus(-1);
        CreateEffect();
        CreateSigns(1);
        CreateSigns(-1);

        m_createdNum++;
    }

    private void CreateClouds(float _startPosX)
    {
        if (m_cloudsHolder == null)
        {
            m_cloudsHolder = new GameObject();
            m_cloudsHolder.name = "cloudsHolder";
            m_cloudsHolder.transform.SetParent(gameObject.transform);
        }

        for (int i = 0; i < m_countCloud; i++)
        {
            GameObject _cloud = Instantiate(m_cloudsPref[Random.Range(0, m_cloudsPref.Length)]);
            float _scale = Random.Range(1f, 3f);
            // The integer Range gives 0 to 99, so mirroring happens for 51 to 99: 49 draws in 100.
            if (Random.Range(0, 100) > 50)
            {
                _cloud.transform.localScale = new Vector3(-_scale, _scale, 1);
            }
            else
            {
                _cloud.transform.localScale = new Vector3(_scale, _scale, 1);
            }
            // Both integer Range calls return 0 to 99, so a cloud's height is a whole number in
            // that range.
            _cloud.transform.position = new Vector3(Random.Range(_startPosX, _startPosX + 100), Random.Range(0, 100), 0);
            _cloud.transform.SetParent(m_cloudsHolder.transform);

            m_clouds.Add(_cloud);
        }
    }

    /// <summary>
    /// Reset mode re-scatters every cloud into 100-wide batches starting at _startPosX; batch b is
    /// i / m_countCloud. Otherwise one batch is moved ahead of the ragdoll and rotated to the other
    /// end of the list, so the next call takes a different batch.
    /// </summary>
    private void ReplaceCloud(bool _isReset, float _startPosX)
    {
        int _count = 0;

        if (_isReset)
        {
            _count = m_clouds.Count;
        }
        else
        {
            _count = m_countCloud;
        }

        // A ragdoll at exactly x 0 counts as moving right.
        int _direction = m_game.GetRagdoll().mainBody.GetPosition().x < 0 ? -1 : 1;

        Vector3 _newPos = new Vector3();
        int _from = 0;
        int _to = 0;

        if (_direction > 0 || _isReset)
        {
            _to = _count;
        }
        else
        {
            // Moving left takes the block near the end of the list, the same range that is
            // re-inserted at the front below.
            _from = m_clouds.Count - 1 - m_countCloud;
            _to = m_clouds.Count - 1;
        }

        for (int i = _from; i < _to; i++)
        {
            float _scale = Random.Range(1f, 3f);
            if (Random.Range(0, 100) > 50)
            {
                m_clouds[i].transform.localScale = new Vector3(-_scale, _scale, 1);
            }
            else
            {
                m_clouds[i].transform.localScale = new Vector3(_scale, _scale, 1);
            }

            if (_isReset)
            {
                // Example: with _startPosX -200 and 80 clouds, clouds 0 to 19 land in [-200, -100)
                // and clouds 60 to 79 in [100, 200).
                _newPos = new Vector3(
                    Random.Range(_startPosX + 100 * Mathf.FloorToInt(i / m_countCloud), _startPosX + 100 * Mathf.FloorToInt(i / m_countCloud) + 100),
                    Random.Range(0, 100), 0);
            }
            else
            {
                // Example: a ragdoll at x 250 moving right gets the batch in [350, 450); for a
                // leftward ragdoll the range is mirrored.
                _newPos = new Vector3(Random.Range(_startPosX + 100 * _direction, _startPosX + 200 * _direction), Random.Range(0, 100), 0);
            }

            m_clouds[i].transform.position = _newPos;
        }

        if (!_isReset)
        {
            if (_direction > 0)
            {
                // The repositioned front block is appended and then removed from the front, so it
                // is recycled last.
                m_clouds.AddRange(m_clouds.GetRange(0, m_countCloud));
                m_clouds.RemoveRange(0, m_countCloud);
            }
            else
            {
                m_clouds.InsertRange(0, m_clouds.GetRange(m_clouds.Count - 1 - m_countCloud, m_countCloud));
                m_clouds.RemoveRange(m_clouds.Count - 1 - m_countCloud, m_countCloud);
            }
        }

    }

    private void CreateSigns(int _direction)
    {
        // Twenty signs per call and side. Chunk n labels 10·(20n+1) to 10·(20n+20).
        int _count = 20;
        if (m_signsHolder == null)
        {
            m_signsHolder = new GameObject();
            m_signsHolder.name = "signsHolder";
            m_signsHolder.transform.SetParent(gameObject.transform);
        }

        for (int i = (_count * m_createdNum) + 1; i <= _count + _count * m_createdNum; i++)
        {
            GameObject _sign = Instantiate(m_signPref);
            // Example: chunk 0, i = 1 gives label "10" at recordStartPos.x + 11.43. The direction
            // multiplies the whole sum, recordStartPos.x included.
            float _pos = DestroyerModeRecords.recordStartPos.x + i * 10 / 0.875f;
            _sign.transform.position = new Vector3(_pos * _direction, -3.3f, 0);
            _sign.transform.SetParent(m_signsHolder.transform);

            // Puts the text mesh in the "Back" sorting layer at order 9.
            _sign.GetComponentInChildren<MeshRenderer>().sortingOrder = 9;
            _sign.GetComponentInChildren<MeshRenderer>().sortingLayerName = "Back";

            _sign.GetComponentInChildren<TextMesh>().text = (i * 10).ToString();
        }
    }

    private void CreateEffect()
    {
        // Two effects per side, whose centres sit at 50 and 150 past 200·m_createdNum, and the
        // mirror of those. Each is stretched 100 units wide, so chunk n's effects start 200n out.
        for (int i = 0; i < 2; i++)
        {
            GameObject _effect = Instantiate(m_effectPref);
            _effect.transform.position = new Vector3(i * 100 + 50 + 200 * m_createdNum, -3, 0);
            _effect.transform.localScale = new Vector3(100, 1, 1);
            m_effects.Add(_effect);
            _effect.transform.SetParent(gameObject.transform);

            _effect = Instantiate(m_effectPref);
            _effect.transform.position = new Vector3(-i * 100 - 50 - 200 * m_createdNum, -3, 0);
            _effect.transform.localScale = new Vector3(100, 1, 1);
            m_effects.Add(_effect);
            _effect.transform.SetParent(gameObject.transform);
        }
    }

    private void CreateCactus(int _direction)
    {
        if (m_cactusHolder == null)
        {
            m_cactusHolder = new GameObject();
            m_cactusHolder.name = "cactusHolder";
            m_cactusHolder.transform.SetParent(gameObject.transform);
        }

        // The integer Range excludes its max, so five to nine cacti are made per side, at |x| in
        // [10, 120) plus 120 per chunk.
        int _count = Random.Range(5, 10);
        float _height = -4.2f;

        for (int i = 0; i < _count; i++)
        {
            GameObject _cactus = Instantiate(m_cactusPref[Random.Range(0, m_cactusPref.Length)]);
            _cactus.transform.SetParent(m_cactusHolder.transform);
            _cactus.transform.position = new Vector3((Random.Range(10f, 120f) + 120 * m_createdNum) * _direction, _height, 0);
        }
    }

    /// <summary>
    /// The sky is created once and kept across scene loads; every call widens it by one along x.
    /// </summary>
    private void CreateSky()
    {
        if (m_sky == null)
        {
            m_sky = Instantiate(m_skyPref);
            DontDestroyOnLoad(m_sky);
            m_sky.transform.position = new Vector3(0, 90, 2);
        }
        Vector3 _scale = m_sky.transform.localScale;
        _scale.x++;
        m_sky.transform.localScale = _scale;
    }

    private void ChangeBack()
    {
        Game.instance.background.ShowDestroyerModeBack(m_backPref);
    }

    /// <summary>
    /// Each call makes four new layer objects and repoints the layer fields at them. Reset
    /// therefore gets fresh, unshifted layers for the rebuilt sand.
    /// </summary>
    private void CreateSand()
    {
        if (m_sandHolder == null)
        {
            m_sandHolder = new GameObject();
            m_sandHolder.name = "sandHeader";
            m_sandHolder.transform.SetParent(gameObject.transform);
        }

        m_sandLayer0 = new GameObject();
        m_sandLayer0.transform.SetParent(m_sandHolder.transform);
        m_sandLayer0.transform.position = new Vector3(0, -4, 0);
        m_sandLayer1 = new GameObject();
        m_sandLayer1.transform.SetParent(m_sandHolder.transform);
        m_sandLayer1.transform.position = new Vector3(0, -4, 0);
        m_sandLayer2 = new GameObject();
        m_sandLayer2.transform.SetParent(m_sandHolder.transform);
        m_sandLayer2.transform.position = new Vector3(0, -4, 0);
        m_sandLayer3 = new GameObject();
        m_sandLayer3.transform.SetParent(m_sandHolder.transform);
        m_sandLayer3.transform.position = new Vector3(0, -4, 0);

        CreateOnePartSand(5 * m_createdNum, -1);
        CreateOnePartSand(1 + 5 * m_createdNum, -1);
        CreateOnePartSand(2 + 5 * m_createdNum, -1);
        CreateOnePartSand(3 + 5 * m_createdNum, -1);
        CreateOnePartSand(4 + 5 * m_createdNum, -1);

        CreateOnePartSand(5 * m_createdNum, 1);
        CreateOnePartSand(1 + 5 * m_createdNum, 1);
        CreateOnePartSand(2 + 5 * m_createdNum, 1);
        CreateOnePartSand(3 + 5 * m_createdNum, 1);
        CreateOnePartSand(4 + 5 * m_createdNum, 1);
    }

    /// <summary>
    /// m_sands0 holds the layered top pieces, and m_sands1 holds the unlayered bottom tiles.
    /// </summary>
    private List<GameObject> m_sands1 = new List<GameObject>();
    private List<GameObject> m_sands0 = new List<GameObject>();

    private void CreateOnePartSand(int num, int direction)
    {
        float _offset = 0;
        // Left-hand parts are pulled 17 units toward the origin. Part 0 on the left is therefore
        // centred at -6.45 instead of -23.45.
        if (direction < 0)
        {
            _offset = 17;
        }

        GameObject _emptyObj = new GameObject();
        _emptyObj.transform.SetParent(m_sandHolder.transform);
        _emptyObj.transform.position = new Vector3(0, -4, 0);

        Vector3 _vec = Vector3.one;
        // Odd parts are mirrored, and the direction mirrors again. For example, part 1 on the
        // right gets scale -1, and part 1 on the left gets scale +1.
        if (num % 2 != 0)
        {
            _vec.x = -1;
        }
        _vec.x *= direction;


        // Example: part 1 on the right is centred at 23.45 + 29.2 = 52.65.
        float _pos = direction * (23.45f - _offset + 29.2f * num);

        for (int i = 0; i < 4; i++)
        {
            GameObject _obj0 = Instantiate(m_sandsPref[i * 2]);
            // The parent is set first because the localPosition below is read in the moving
            // layer's space. Sand added after the layer has scrolled therefore lines up with the
            // sand already there.
            AddSandToLayer(i, _obj0);
            m_sands0.Add(_obj0);
            _obj0.transform.localPosition = new Vector3(_pos - 7.5f, 0.07f * i, i/10f);
            _obj0.name = i.ToString();
            _obj0.transform.localScale = _vec;

            GameObject _obj1 = Instantiate(m_sandsPref[i * 2 + 1]);
            AddSandToLayer(i, _obj1);
            m_sands0.Add(_obj1);
            _obj1.transform.localPosition = new Vector3(_pos + 7.5f, 0.07f * i, i/10f);
            _obj1.name = i.ToString();
            _obj1.transform.localScale = _vec;

            // When the pair is mirrored, the halves swap places so that each one stays on the side
            // matching its flipped art.
            if (_vec.x < 0)
            {
                Vector3 _tempPos = _obj0.transform.position;
                _obj0.transform.position = _obj1.transform.position;
                _obj1.transform.position = _tempPos;
            }
        }

        _emptyObj.transform.localScale = _vec;

        CreateBottomSand(num, direction, _offset);
    }

    /// <summary>
    /// Lays two rows of 28 tiles from the last sand prefab, 2.1 apart, at y -4.75 and -6.25. They
    /// are parented to the holder rather than a layer, so they take no parallax. Example: part 0 on
    /// the right spans x from 10 to 66.7.
    /// </summary>
    private void CreateBottomSand(int num, int _direction, float _offset)
    {
        for (int j = 0; j < 2; j++)
        {
            for (int i = 0; i < 28; i++)
            {
                GameObject _obj2 = Instantiate(m_sandsPref[m_sandsPref.Length - 1]);
                _obj2.transform.SetParent(m_sandHolder.transform);
                _obj2.transform.position = new Vector3(_direction * (10f - _offset + num * 2.1f * 28 + i * 2.1f), -4.75f - j * 1.5f, 0);
                m_sands1.Add(_obj2);
            }
        }
    }

    /// <summary>
    /// Maps layer index 0 to 3 to its sand layer; any other index leaves the parent unchanged.
    /// </summary>
    private void AddSandToLayer(int _index, GameObject _sand)
    {
        switch (_index)
        {
            case 0:
                _sand.transform.SetParent(m_sandLayer0.transform);
                break;
            case 1:
                _sand.transform.SetParent(m_sandLayer1.transform);
                break;
            case 2:
                _sand.transform.SetParent(m_sandLayer2.transform);
                break;
            case 3:
                _sand.transform.SetParent(m_sandLayer3.transform);
                break;
        }
    }

    private void CreateHills()
    {
        // Holder 0 receives front hills, 1 middle and 2 back, matching the parallax divisors in
        // UpdateHills.
        if (m_hillHolder == null)
        {
            m_hillHolder = new GameObject();
            m_hillHolder.name = "hillHeader";
            m_hillHolder.transform.SetParent(gameObject.transform);

            m_hillHolder0 = new GameObject();
            m_hillHolder0.name = "0";
            m_hillHolder0.transform.SetParent(m_hillHolder.transform);

            m_hillHolder1 = new GameObject();
            m_hillHolder1.name = "1";
            m_hillHolder1.transform.SetParent(m_hillHolder.transform);

            m_hillHolder2 = new GameObject();
            m_hillHolder2.name = "2";
            m_hillHolder2.transform.SetParent(m_hillHolder.transform);
        }

        // Integer Range calls exclude the max. The first hill is at -5 to 4 on the right only; the
        // rest come in mirrored pairs near 30, 40, 70 and 110.
        CreateOneHill(1, Random.Range(-5, 5));
        m_hillsPrevPos = 30;
        CreateOneHill(-1, Random.Range(m_hillsPrevPos, m_hillsPrevPos + 5));
        CreateOneHill(1, Random.Range(m_hillsPrevPos, m_hillsPrevPos + 5));
        m_hillsCount++;
        CreateOneHill(1, Random.Range(40, 45));
        CreateOneHill(-1, Random.Range(40, 45));
        CreateOneHill(1, Random.Range(70, 75));
        CreateOneHill(-1, Random.Range(70, 75));
        CreateOneHill(1, Random.Range(110, 115));
        CreateOneHill(-1, Random.Range(110, 115));
    }

    private void CreateOneHill(int _direction, float _startPos)
    {
        int _side = 1;
        // _side picks which way the three layers step apart. _isLess drops one random layer half
        // the time; otherwise all three are placed.
        int _r = Random.Range(0, 100);
        if (_r < 50)
        {
            _side = -1;
        }
        bool _isLess = false;
        if (Random.Range(0, 2) > 0)
        {
            _isLess = true;
        }
        int _removeLayer = -1;
        if (_isLess)
        {
            _removeLayer = Random.Range(0, 3);
        }

        // Example: start 40 in chunk 0 with side +1 puts the back hill near 40 ±1, the middle near
        // 34.5–35 ±1 and the front near 29–30 ±1, all times the direction.
        float _location = (_startPos + 120 * m_createdNum);
        GameObject _hill = null;
        if (_removeLayer != 0)
        {
            _hill = Instantiate(m_hillBackPref[Random.Range(0, m_hillBackPref.Length)]);
            _hill.transform.SetParent(m_hillHolder2.transform);
            _hill.transform.position = new Vector3(Random.Range(_location - 1f, _location + 1f) * _direction, -1.6f, 0);

            m_hills.Add(_hill);
            _location -= (5f + Random.Range(0, 0.5f)) * _side;
        }

        if (_removeLayer != 1)
        {
            _hill = Instantiate(m_hillMidPref[Random.Range(0, m_hillMidPref.Length)]);
            _hill.transform.SetParent(m_hillHolder1.transform);
            _hill.transform.position = new Vector3(Random.Range(_location - 1.0f, _location + 1.0f) * _direction, -1.5f, 0);
            m_hills.Add(_hill);
            _location -= (5f + Random.Range(0, 0.5f)) * _side;
        }

        if (_removeLayer != 2)
        {
            _hill = Instantiate(m_hillFrontPref[Random.Range(0, m_hillFrontPref.Length)]);
            _hill.transform.SetParent(m_hillHolder0.transform);
            _hill.transform.position = new Vector3(Random.Range(_location - 1f, _location + 1f) * _direction, -1.25f, 0);
            m_hills.Add(_hill);
        }
    }

    /// <summary>
    /// The sky and stars were kept alive across scene loads and are not children of this object, so
    /// they are destroyed here explicitly.
    /// </summary>
    private void OnDestroy()
    {
        UnloadResources();
        Destroy(m_sky);
        m_sky = null;
        Destroy(m_stars);
        m_stars = null;
    }

    /// <summary>
    /// Zeroes the counter so the rebuilt sand, signs and effects use chunk-0 positions, then raises
    /// it to 1 as CreateArt does. Hills and cacti are kept; only their holders return to the
    /// origin.
    /// </summary>
    public void Reset()
    {
        m_hillOffset0 = 0;
        m_hillOffset1 = 0;
        m_hillOffset2 = 0;

        m_sandOffset0 = 0;
        m_sandOffset1 = 0;
        m_sandOffset2 = 0;
        m_sandOffset3 = 0;

        m_hillsPos.Set(0, 0, 0);
        m_hillHolder0.transform.position = m_hillsPos;
        m_hillHolder1.transform.position = m_hillsPos;
        m_hillHolder2.transform.position = m_hillsPos;

        m_sandLayer0.transform.position = new Vector3(0, -4, 0);
        m_sandLayer1.transform.position = new Vector3(0, -4, 0);
        m_sandLayer2.transform.position = new Vector3(0, -4, 0);
        m_sandLayer3.transform.position = new Vector3(0, -4, 0);

        m_miniMap.GetComponent<MiniMap>().Refresh();

        // This needs all four cloud batches and a ragdoll, because ReplaceCloud reads the
        // ragdoll's position even in reset mode.
        ReplaceCloud(true, -200);

        for (int i = 0; i < m_birds.Count; i++)
        {
            Destroy(m_birds[i]);
        }
        m_birds.Clear();

        m_createdNum = 0;

        Destroy(m_stars);
        m_stars = null;
        CreateStars();

        for (int i = 0; i < m_sands0.Count; i++)
        {
            Destroy(m_sands0[i]);
        }
        m_sands0.Clear();

        for (int i = 0; i < m_sands1.Count; i++)
        {
            Destroy(m_sands1[i]);
        }
        m_sands1.Clear();
        CreateSand();

        // The holder is nulled after destroying it, so CreateSigns builds a new one instead of
        // reusing the destroyed object.
        Destroy(m_signsHolder);
        m_signsHolder = null;
        CreateSigns(-1);
        CreateSigns(1);

        for (int i = 0; i < m_effects.Count; i++)
        {
            Destroy(m_effects[i]);
        }
        m_effects.Clear();

        CreateEffect();

        m_createdNum++;
    }

    private void CreateMoon()
    {
        m_moon = Instantiate(m_moonPref);
        m_moon.transform.SetParent(gameObject.transform);
        // Example: with an altitude of 350, the moon sits 400 units above recordStartPos.y.
        m_moon.transform.position = new Vector3(0, m_moonAltitude / 0.875f + DestroyerModeRecords.recordStartPos.y, 0);
    }

    private void UpdateMoon()
    {
        Vector3 _pos = m_moon.transform.position;
        // The moon lags the camera by x/20, clamped to ±9. Camera x 100 puts it at 95, and camera
        // x 400 puts it at 391.
        float _temp = m_cameraTransform.position.x / 20;
        if (_temp > 9)
        {
            _temp = 9;
        }
        if (_temp < -9)
        {
            _temp = -9;
        }
        _pos.x = m_cameraTransform.position.x - _temp;
        m_moon.transform.position = _pos;
    }

    /// <summary>
    /// True only for ids in m_destroyModeCloseWeapon.
    /// </summary>
    public static bool IsWeaponClosed(int _id)
    {
        return m_destroyModeCloseWeapon.Contains(_id);
    }
}
