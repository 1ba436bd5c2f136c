/*
 * Drives the main orthographic camera: it sizes the view from the UI canvas, moves the camera each
 * frame and adds short shakes with gamepad vibration. Start finds the child cameras and plane,
 * picks direct or render-texture output, sets the culling mask and lowers the camera by
 * mobileOffsetY. It also keeps the camera across scene loads and only then publishes it as
 * instance. Each LateUpdate eases the orthographic size toward a canvas-derived target times
 * m_currentMenuScaler, which the menu and game coroutines step by 0.02 per frame, and writes the
 * resulting metrics to the public statics. It then picks a position from zoom easing, desert-mode
 * ragdoll following or Funality following, and finally runs DoShake, which consumes the timer that
 * Shake sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainCamera : MonoBehaviour
{
	/// <summary>
	/// Half of the gap between the camera view and the canvas, in canvas units, rewritten by each
	/// UpdateScreenSize; positive when the view is larger than the canvas.
	/// </summary>
	public static float HALF_DELTA_Y = 0f;
    public static float HALF_DELTA_X = 0f;

    /// <summary>
    /// Within this class only GAME_SCALE_X is recomputed, as screen pixels per view unit;
    /// GAME_SCALE_Y keeps its initial value here.
    /// </summary>
    public static float GAME_SCALE_Y = 1;
    public static float GAME_SCALE_X = 1;

    public static float REAL_WIDTH = 1920;
    public static float REAL_HEIGHT = 1280;

    /// <summary>
    /// The menu view is 1.3 times the game view. m_currentMenuScaler multiplies the target camera
    /// size and starts at the menu value.
    /// </summary>
    private static float m_mainMenuScaler = 1.3f;
    private static float m_currentMenuScaler = m_mainMenuScaler;

    RenderTexture m_renderTexture;
    Canvas m_canvas;
    Camera m_camera;
    GameBackground m_back;

    private const float MAX_ZOOM = 2.5f;
    /// <summary>
    /// Each easing step covers this fraction of the remaining distance, so every frame closes 10%
    /// of the gap.
    /// </summary>
    private const float ZOOM_SPEED = 0.1f;
    private Vector3 m_preZoomPos;
    private Vector3 m_shakeOffset;
    private bool m_inShake;
    private bool m_inZoom;
    private bool m_zoomed;
    /// <summary>
    /// UpdateScreenSize sets this true once the size step falls below 0.001; while it is false,
    /// LateUpdate eases the position instead of snapping it.
    /// </summary>
    private bool m_zoomEnded = true;
    private float m_baseCamSize = 5.4f;

    private float m_shakeForce;
    private float m_shakeTime;
    private const float MAX_SHAKE_TIME = 0.1f;
    /// <summary>
    /// The tracking code forces z back to -10 after every lerp, because lerping toward targets read
    /// at z 0 would also pull the camera's depth.
    /// </summary>
    private Vector3 m_newCamPos = new Vector3(0, 0, -10);
    [SerializeField]
    private bool m_isNeedScaling;
    [SerializeField]
    private float m_cameraScaler = 1f;

    private float m_newCamSize = 0;
    private Vector3 m_preShakePos;
    private Transform m_audioListner;
    private Transform m_plane;
    private Vector3 m_basePlaneScale;
    private float m_camBaseSize;
    private Camera m_finalCam;
    private Camera m_gifCam;
    /// <summary>
    /// Applied once in Start, and used as the resting y whenever no zoom or follow moves the camera
    /// vertically.
    /// </summary>
    private static float m_mobileOffsetY = -0.4f;
    private Vector3 m_distToTarget = new Vector3();

    void Start()
    {
        int ramMb = SystemInfo.systemMemorySize;
        int W = Screen.width;
        int H = Screen.height;

        m_camera = GetComponent<Camera>();

        m_camera.enabled = true;

        // Cleared on every Start, so the direct-render branch below is the one taken and the plane
        // stays hidden.
        PC_CAM_MODE = false;

        m_finalCam = transform.Find("Final Camera").GetComponent<Camera>();
        m_plane = transform.Find("Plane");

        // In render-texture mode the main camera draws into a screen-sized texture shown on the
        // plane, and the final camera then views that plane.
        if (PC_CAM_MODE)
        {
            m_renderTexture = new RenderTexture(W,H,0);
            m_camera.targetTexture = m_renderTexture;
            m_plane.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", m_renderTexture);
            m_basePlaneScale = m_plane.transform.localScale;
            m_finalCam.enabled = true;
        }
        else
        {
            m_finalCam.enabled = false;
            m_plane.gameObject.SetActive(false);
        }

        GoToDefaulMask();

        // Captured before UpdateScreenSize changes the size, so the plane is scaled relative to
        // the scene's starting size.
        m_camBaseSize = m_camera.orthographicSize;

        m_gifCam = transform.Find("GIF Camera").GetComponent<Camera>();

        UpdatePlaneAspect();

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_mobileOffsetY, transform.localPosition.z);

        // This call is not instant: only the first 10% step toward the target size happens here,
        // and the rest follows over later LateUpdates.
        UpdateScreenSize();

        DontDestroyOnLoad(this);

        // Because m_zoomEnded starts true, LateUpdate snaps x and y to m_preZoomPos each frame, so
        // this lowered position becomes where the camera rests.
        m_preZoomPos = this.transform.localPosition;

        m_preShakePos = this.transform.localPosition;

        m_audioListner = this.transform.Find("audioListner");

        // Moved to the scene root so the listener no longer inherits the camera's movement and
        // shake.
        m_audioListner.transform.parent = null;
        
        m_instance = this;
    }

    /// <summary>
    /// Scales the plane's x by the camera aspect times the size ratio, and its z by the size ratio.
    /// For example, aspect 1.5 with the size grown from 5.4 to 7.02 (ratio 1.3) makes x 1.95 times
    /// the base and z 1.3 times. Outside render-texture mode it does nothing.
    /// </summary>
    private void UpdatePlaneAspect()
    {
        if (PC_CAM_MODE)
        {
            m_finalCam.orthographicSize = m_camera.orthographicSize;

            float aspectFromBase = m_camera.orthographicSize / m_camBaseSize;

            m_plane.transform.localScale = new Vector3(m_basePlaneScale.x * m_camera.aspect * aspectFromBase, m_basePlaneScale.y, m_basePlaneScale.z * aspectFromBase);
        }
    }

    /// <summary>
    /// Moves the orthographic size toward 5.4 × (canvas width / canvas height) / camera aspect ×
    /// m_currentMenuScaler, covering 10% of the gap per call unless instantScale is set. For a
    /// 1920×1080 canvas on a 4:3 screen the base is 5.4 × 1.778 / 1.333 = 7.2, and the menu target
    /// is 7.2 × 1.3 = 9.36. Screens wider than 1.8:1 ignore the canvas ratio and use 5.4.
    /// </summary>
    private void UpdateScreenSize(bool instantScale = false)
    {
        // The canvas is looked up by name once and then cached. With no Canvas the method returns
        // before touching the size, and the static metrics keep their old values.
        if (m_canvas == null && GameObject.Find("Canvas"))
        {
            m_canvas=GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        if (m_canvas==null)
        {
            return;
        }

        RectTransform rt = m_canvas.transform as RectTransform;

        m_baseCamSize = 5.4f * (rt.sizeDelta.x / rt.sizeDelta.y) / this.m_camera.aspect;

        float needSize=m_baseCamSize*m_currentMenuScaler;

        if (m_camera.aspect > 1.8f)
        {
            m_baseCamSize = 5.4f;
            needSize = m_baseCamSize * m_currentMenuScaler;
        }

        float speedSize = needSize - m_camera.orthographicSize;
        if (!instantScale)
        {
            speedSize *= 0.1f;
        }

        m_camera.orthographicSize += speedSize;

        // Snapping once the step is tiny ends an approach that would otherwise never reach the
        // target exactly, and marks the zoom as finished for LateUpdate.
        if (Mathf.Abs(speedSize) < 0.001)
        {
            m_zoomEnded = true;
            m_camera.orthographicSize = needSize;
        }

        // View height in canvas-style units, 100 per world unit: size 5.4 gives 1080, and the
        // width at 16:9 is then 1920.
        float camHeiht = m_camera.orthographicSize * 100.0f * 2f;
        float camWidth = camHeiht * m_camera.aspect;

        GAME_SCALE_X = Screen.width / camWidth;

        // Example: size 7.02 gives a view height of 1404, so with a 1080-high canvas HALF_DELTA_Y
        // is 162.
        HALF_DELTA_Y = (camHeiht - rt.sizeDelta.y) / 2.0f;
        HALF_DELTA_X = (camWidth - rt.sizeDelta.x) / 2.0f;

        REAL_WIDTH = rt.sizeDelta.x;
        REAL_HEIGHT = rt.sizeDelta.y;
    }

    void Update()
    {

    }

    /// <summary>
    /// Runs after every Update, in this order: base position from the zoom state, size and plane
    /// update, mode-specific position, then shake.
    /// </summary>
    void LateUpdate()
    {
        bool _preZoomState = m_inZoom;
        if (_preZoomState == false && m_inZoom == true)
        {
            if (m_zoomEnded)
            {
                m_preZoomPos = this.transform.position;
                m_zoomEnded = false;
            }
        }

        m_newCamPos = this.transform.position;
        m_zoomed = false;

        // While a zoom is still easing, the camera moves 10% of the way to m_preZoomPos each frame
        // with z kept; once the zoom has ended it snaps x and y there.
        if (!m_zoomEnded)
        {
            Vector3 targetZoomPos = m_preZoomPos;
            Vector3 distToNeededZoom = targetZoomPos - this.transform.position;

            distToNeededZoom *= ZOOM_SPEED;
            distToNeededZoom.z = 0;
            m_newCamPos = transform.position + distToNeededZoom;
        }
        else
        {
            m_newCamPos=new Vector3(m_preZoomPos.x, m_preZoomPos.y, transform.position.z);   
        }

        UpdateScreenSize(); 

        UpdatePlaneAspect();

        transform.position += m_shakeOffset;
       
        // In desert mode and in Funality mode the camera follows the ragdoll and the GUI is
        // re-anchored to the new camera position; otherwise the computed position is applied as
        // is.
        if (GameMode.GetGameMode() == GameMode.M_DESERT)
        {
            UpdateCamPosDestroyerMode();
            m_camera.transform.position = m_newCamPos;
            if (GUIManager.instance != null)
            {
                GUIManager.instance.SetGUIPosOnCamera();
            }
        }
        else if (m_needUpdatePosInFunality)
        {
            UpdateCamPosInFunality();
            m_camera.transform.position = m_newCamPos;
            if (GUIManager.instance != null)
            {
                GUIManager.instance.SetGUIPosOnCamera();
            }
        }
        else
        {
            m_camera.transform.position = m_newCamPos;
        }      
        
        // Runs after the position is set, so the shake offset lands on top of this frame's final
        // position, except in desert mode, which DoShake leaves alone.
        DoShake();
    }
    /// <summary>
    /// Weight of the camera's own position in Vector3.Lerp(target, camera, lerpT): 1 keeps the
    /// camera still and 0 puts it on the target. While following it may not drop below m_minLerp;
    /// while returning it climbs to m_timeToFixCam and then jumps to 1.
    /// </summary>
    private float lerpT = 1f;
    private float m_minLerp = 0.7f;
    private float m_timeToFixCam = 0.3f;
    private float m_currentTimeToFixCam = 0.3f;
    private float lerpSpeed = 0.01f;
    private float m_offset = 2f;

    /// <summary>
    /// _lastShakePower in 0..1 maps linearly onto this vibration range, and Mathf.Lerp clamps
    /// anything above 1 to 0.8.
    /// </summary>
    private const float MIN_GAMEPAD_VIBRATION_POWER = 0.2f;
    private const float MAX_GAMEPAD_VIBRATION_POWER = 0.8f;
    private static float _gamePadVibrationPower = MIN_GAMEPAD_VIBRATION_POWER;
    /// <summary>
    /// Grows by 0.1 per Shake call and decays by elapsed seconds each frame, so rapid shakes build
    /// stronger vibration.
    /// </summary>
    private static float _lastShakePower = 0;

    /// <summary>
    /// Counts the shake down and, while it is active, sets a new random offset and vibration each
    /// frame. When the timer expires it clears the offset, stops vibration and resets the
    /// accumulated power.
    /// </summary>
    private void DoShake()
    {
        if (_lastShakePower > 0)
        {
            _lastShakePower -= Time.deltaTime;
        }

        if (m_inShake)
        {
            m_shakeTime -= Time.deltaTime;

            if (m_shakeTime < 0)
            {
                m_inShake = false;
                m_shakeOffset = new Vector3(0, 0, 0);

                MyInputManager.instance.SetVibrationGamePad(0, 0);
                _lastShakePower = 0;
                return;
            }

            // Each axis gets a random value between 0 and m_shakeForce, scaled by deltaTime × 60,
            // so it matches that range at 60 fps and scales with frame time otherwise.
            m_shakeOffset.x = UnityEngine.Random.Range(0, m_shakeForce) * Time.deltaTime * 60;
            m_shakeOffset.y = UnityEngine.Random.Range(0, m_shakeForce) * Time.deltaTime * 60;

            // Example: _lastShakePower 0.5 gives 0.2 + 0.5 × 0.6 = 0.5.
            float realVibrationPower = Mathf.Lerp(MIN_GAMEPAD_VIBRATION_POWER, MAX_GAMEPAD_VIBRATION_POWER, _lastShakePower);
            MyInputManager.instance.SetVibrationGamePad(realVibrationPower, realVibrationPower);
            if (GameMode.GetGameMode() != GameMode.M_DESERT)
            {
                transform.position += m_shakeOffset;
            }
        }
    }

    private Vector3 m_prevCaPos = new Vector3();

    /// <summary>
    /// Lazily picks ragdoll part type 7 as the target, then either follows it or returns the camera
    /// toward the origin. Following starts when the target is above y 3, or above -4.8 and more
    /// than about 9.33 units (the square root of 87) from the origin; lerpT then falls by 0.01 per
    /// frame down to 0.7. Returning resets lerpT to 0 on its first frame and raises it by 0.015 per
    /// frame until it reaches 0.3, roughly 20 frames. It then sets lerpT to 1, which lands the
    /// camera on the origin.
    /// </summary>
    private void UpdateCamPosDestroyerMode()
    {
        if (m_cameraTarget == null && Game.instance != null && Game.instance.GetRagdoll() != null)
        {
            m_cameraTarget = Game.instance.GetRagdoll().GetPartByType(7).gameObject;
        }
        
        if (m_cameraTarget != null)
        {
            m_distToTarget = m_cameraTarget.transform.position;

            if (m_cameraTarget.transform.position.y > 3f || (m_cameraTarget.transform.position.y > -4.8f && m_distToTarget.sqrMagnitude > 87f))
            {
                m_startReturnCamera = true;

                if (lerpT > m_minLerp)
                {
                    lerpT -= lerpSpeed;
                }
                else
                {
                    lerpT = m_minLerp;
                }

                Vector3 camera = m_camera.transform.position;
                camera.z = 0;
                // Moves the camera (1 − lerpT) of the way from its current spot to the target; at
                // the 0.7 floor that is 30% per frame.
                m_newCamPos = Vector3.Lerp(m_cameraTarget.transform.position, camera, lerpT);

                // A y below 0 is replaced: while zooming it eases 10% toward the target's y, while
                // a zoom is still ending it eases 10% toward y 0, and otherwise it rests at
                // mobileOffsetY.
                if (m_newCamPos.y < 0)
                {
                    if (m_inZoom)
                    {
                        Vector3 distToNeededZoom = m_cameraTarget.transform.position - this.transform.position;

                        distToNeededZoom *= ZOOM_SPEED;
                        distToNeededZoom.z = 0;
                        m_newCamPos.y = (transform.position + distToNeededZoom).y;
                    }
                    else if (m_zoomEnded == false)
                    {
                        Vector3 distToNeededZoom = new Vector3(m_cameraTarget.transform.position.x, 0, 0) - this.transform.position;

                        distToNeededZoom *= ZOOM_SPEED;
                        distToNeededZoom.z = 0;
                        m_newCamPos.y = (transform.position + distToNeededZoom).y;
                    }
                    else
                    {
                        m_newCamPos.y = mobileOffsetY;
                    }
                }

                m_newCamPos.z = -10;
            }
            else
            {
                // m_startReturnCamera marks the switch from following to returning, so lerpT
                // restarts at 0 only on that first frame.
                if (m_startReturnCamera)
                {
                    lerpT = 0;
                    m_startReturnCamera = false;
                }

                if (lerpT < m_timeToFixCam)
                {
                    lerpT += 0.015f;
                }
                else
                {
                    lerpT = 1;
                }

                m_newCamPos = Vector3.Lerp(m_camera.transform.position, Vector3.zero, lerpT);

                if (m_newCamPos.y <= 0)
                {
                    if (m_inZoom)
                    {
                        Vector3 distToNeededZoom = m_cameraTarget.transform.position - this.transform.position;

                        distToNeededZoom *= ZOOM_SPEED;
                        distToNeededZoom.z = 0;
                        m_newCamPos = transform.position + distToNeededZoom;
                    }
                    else if (m_zoomEnded == false)
                    {
                        Vector3 distToNeededZoom = new Vector3(0, 0, 0) - this.transform.position;

                        distToNeededZoom *= ZOOM_SPEED;
                        distToNeededZoom.z = 0;
                        m_newCamPos = transform.position + distToNeededZoom;
                    }
                    else
                    {
                        m_newCamPos.y = mobileOffsetY;
                    }
                }

                m_newCamPos.z = -10;
            }
        }
    }

    /// <summary>
    /// lerpT falls by elapsed seconds to 0, so the camera converges on the target; starting from 1,
    /// it sits exactly on the target after one second.
    /// </summary>
    private void UpdateCamPosInFunality()
    {
        if (m_cameraTarget == null && Game.instance != null && Game.instance.GetRagdoll() != null)
        {
            m_cameraTarget = Game.instance.GetRagdoll().GetPartByType(7).gameObject;
        }

        m_distToTarget = m_cameraTarget.transform.position;

        if (lerpT > 0f)
        {
            lerpT -= Time.deltaTime;
        }
        else
        {
            lerpT = 0f;
        }

        Vector3 camera = m_camera.transform.position;
        camera.z = 0;
        m_newCamPos = Vector3.Lerp(m_cameraTarget.transform.position, camera, lerpT);

        m_newCamPos.z = -10;
    }

    private bool m_needUpdatePosInFunality;
    /// <summary>
    /// Cached after the first lookup. Unity's null check treats a destroyed target as null, so a
    /// new ragdoll is picked up on a later frame.
    /// </summary>
    private GameObject m_cameraTarget;
    private bool m_startReturnCamera = false;

    /// <summary>
    /// Restarts the 0.1 s shake with force 0.028 and raises the accumulated power by 0.1 while it
    /// is below 1. Weapon type 18 uses force 0.05 and adds another 0.2, so the power can exceed 1,
    /// which the clamped Lerp caps at 0.8 vibration.
    /// </summary>
    public void Shake(int weaponType)
    {
        m_shakeTime = MAX_SHAKE_TIME;
        m_inShake = true;
        m_shakeForce = 0.028f;

        if (_lastShakePower < 1)
        {
            _lastShakePower += 0.1f;
        }

        if (weaponType == 18)
        {
            m_shakeForce = 0.05f;
            _lastShakePower += MIN_GAMEPAD_VIBRATION_POWER;
        }

        if (_lastShakePower > 0.1)
        {
            float realVibrationPower = Mathf.Lerp(MIN_GAMEPAD_VIBRATION_POWER, MAX_GAMEPAD_VIBRATION_POWER, _lastShakePower);
            MyInputManager.instance.SetVibrationGamePad(realVibrationPower, realVibrationPower);
        }
    }

    public void SetInZoom(bool flag)
    {
        m_inZoom = flag;
    }

    /// <summary>
    /// Limits rendering to the ragdoll, background, fatality, decal and UI layers and switches the
    /// background to black; the mask is untouched if the object has no GameBackground component.
    /// </summary>
    public void FatalityMode()
    {
        m_back = GameObject.Find("GameBackground").GetComponent<GameBackground>();

        if (m_back)
        {
            int mask = 0;
                mask = LayerMask.GetMask(new string[] { "ragdoll", "ragdoll_arms", "ragdoll_legs", "background", "fatality", "decals", "fatalityIgnoreFatality", "UI" });

            m_camera.cullingMask = mask;

            m_back.ShowBlack();
        }
    }

    /// <summary>
    /// Restores the default mask and background, and stops running coroutines, so a menu/game scale
    /// step halts at its current value. It puts the camera at the origin and both stored target
    /// positions at (0, mobileOffsetY, -10). Setting lerpT to 1 makes the next follow start from
    /// the camera's own position.
    /// </summary>
    public void NormalMode()
    {
        m_back = GameObject.Find("GameBackground").GetComponent<GameBackground>();

        if (m_back)
        {
            GoToDefaulMask();

            m_back.ShowNormal();
        }

        m_cameraScaler = 1f;
        m_isNeedScaling = false;

        this.StopAllCoroutines();
        m_camera.transform.position = new Vector3(0, 0, -10f);
        m_newCamSize = 0;
        m_newCamPos.Set(0, mobileOffsetY, -10f);
        lerpT = 1f;
        m_preZoomPos.Set(0, mobileOffsetY, -10f);
    }

    public void GoToMenu()
    {
        StartCoroutine(CameraScaleToMenu());

        // During a fatality, the restricted mask set by FatalityMode is kept.
        if (Game.state != "fatality")
        {
            GoToDefaulMask();
        }
    }

    public void GoToDefaulMask()
    {
        int mask = 0;

        if (PC_CAM_MODE)
        {
            mask = LayerMask.GetMask(new string[] { "Default", "Water", "walls", "ragdoll", "weapon", "flying_axe", "ragdoll_arms", "ragdoll_legs", "bullet", "weaponIgnoreWalls", "background", "fatality", "placement_grid", "ignore_collision", "decals", "ignoreRagdoll", "bullet_ignore_ragdoll", "dragonBreathCollider", "only_ragdoll"});
        }
        else
        {
            mask = LayerMask.GetMask(new string[] { "Default", "Water", "walls", "ragdoll", "weapon", "flying_axe", "ragdoll_arms", "ragdoll_legs", "bullet", "weaponIgnoreWalls", "background", "fatality", "placement_grid", "ignore_collision", "decals", "ignoreRagdoll", "bullet_ignore_ragdoll", "dragonBreathCollider", "only_ragdoll", "UI", "hm_axe_used"});
        }

        m_camera.cullingMask = mask;
    }

    public void GoToGame()
    {
        StartCoroutine(CameraScaleToGame());
    }

    public static float mobileOffsetY
    {
        get
        {
            return m_mobileOffsetY;
        }
    }

    /// <summary>
    /// 1.3
    /// </summary>
    IEnumerator CameraScaleToMenu()
    {
        // Steps by 0.02 per frame and clamps to 1.3, so the exact equality check ends the loop;
        // going from 1 takes 15 frames, each picked up by UpdateScreenSize in LateUpdate.
        while (m_currentMenuScaler != m_mainMenuScaler)
        {
            m_currentMenuScaler += 0.02f;
            if (m_currentMenuScaler > m_mainMenuScaler)
            {
                m_currentMenuScaler = m_mainMenuScaler;
            }
            yield return null;
        }
    }

    /// <summary>
    /// from 1.3 to 1
    /// </summary>
    IEnumerator CameraScaleToGame()
    {
        // Mirrors the menu step downward, clamping at 1, so going from 1.3 to 1 takes 15 frames.
        while (m_currentMenuScaler != 1)
        {
            m_currentMenuScaler -= 0.02f;
            if (m_currentMenuScaler < 1)
            {
                m_currentMenuScaler = 1;
            }
            yield return null;
        }
    }

    public void ForceMainMenuScale()
    {
        m_currentMenuScaler = m_mainMenuScaler;
        UpdateScreenSize(true);
    }

    public void ForceGameScale()
    {
        m_currentMenuScaler = 1f;
        UpdateScreenSize(true);
    }

    public float GetSizeX()
    {
        float camHeiht = m_camera.orthographicSize * 100.0f * 2f;
        float camWidth = camHeiht * m_camera.aspect;
        return camWidth;
    }

    public float GetSizeY()
    {
        float camHeiht = m_camera.orthographicSize * 100.0f * 2f;
        return camHeiht;
    }

    public float GetSize()
    {
        return m_camera.orthographicSize;
    }

    public Camera finalCamera
    {
        get
        {
            return m_camera;
        }
    }
    /// <summary>
    /// Only moves the transform; the next LateUpdate recomputes the position and overwrites it.
    /// </summary>
    public void ResetCameraPosition()
    {
        if (m_camera != null)
        {
            m_camera.transform.position = new Vector3(0, 0, -10f);
        }
    }

    /// <summary>
    /// When true, and the mode is not desert, LateUpdate follows the ragdoll through
    /// UpdateCamPosInFunality.
    /// </summary>
    public bool needUpdatePosInFunality
    {
        get { return m_needUpdatePosInFunality; }
        set { m_needUpdatePosInFunality = value; }
    }

    private static MainCamera m_instance = null;
    public static MainCamera instance
    {
        get
        {
            return m_instance;
        }
    }
    public static bool PC_CAM_MODE = false;
}
