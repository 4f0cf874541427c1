/*
 * A first-person collection game: RoomGame moves a CharacterController by walking or free flight,
 * turns it with the mouse, and casts a short ray to pick up RoomToken objects, counting pickups
 * against targetCount. OnGUI draws the start and win screens and the in-play HUD. Its start button
 * sets started and locks the cursor, and Update does nothing before that or after the win.
 * RoomToken spins and bobs around where it started and hides itself when collected. "Play again"
 * reloads the active scene, which resets every field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomGame : MonoBehaviour
{
    public Transform view;
    public Vector3 spawn;
    public int targetCount = 6;
    public const float PlayerHeight = 0.18f;
    public const float PlayerRadius = 0.025f;
    public const float EyeHeight = 0.16f;
    const float WalkSpeed = 0.36f;
    const float FlightSpeed = 0.8f;
    const float JumpSpeed = 1.24f;
    const float Gravity = -5.5f;
    const float CollectReach = 0.4f;

    CharacterController controller;
    float pitch;
    float fallSpeed;
    float elapsed;
    int collected;
    bool started;
    bool won;
    bool flying;
    bool paused;
    GUIStyle title;
    GUIStyle label;
    GUIStyle small;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        // Movement and the timer scale by Time.deltaTime, so this keeps them running at normal
        // speed.
        Time.timeScale = 1f;
    }

    void Lock(bool locked)
    {
        Cursor.lockState = locked ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !locked;
    }

    void Update()
    {
        if (!started || won) return;

        // Escape toggles pause and cursor lock together. A left click while the cursor is unlocked
        // always unpauses and relocks, so after Escape the next click resumes.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            paused = !paused;
            Lock(!paused);
        }

        if (Input.GetMouseButtonDown(0) && Cursor.lockState != CursorLockMode.Locked)
        {
            paused = false;
            Lock(true);
        }
        // While paused or unfocused, the timer stops and there is no look, movement or pickup.
        if (paused || !Application.isFocused) return;

        elapsed += Time.deltaTime;

        if (Cursor.lockState == CursorLockMode.Locked)
        {
            // Pitch is kept separately and clamped to ±85 degrees so the camera can't flip over.
            // Yaw turns the whole body, so transform.forward follows the view.
            pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * 2f, -85f, 85f);
            transform.Rotate(0f, Input.GetAxis("Mouse X") * 2f, 0f);
            view.localRotation = Quaternion.Euler(pitch, 0f, 0f);
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            flying = !flying;
            // Switching mode clears vertical speed, so a toggle in mid-fall carries no momentum.
            controller.detectCollisions = !flying;
            fallSpeed = 0f;
        }

        float speed = (flying ? FlightSpeed : WalkSpeed) * (Input.GetKey(KeyCode.LeftShift) ? 2f : 1f);
        Vector3 move = transform.right * Input.GetAxisRaw("Horizontal") + transform.forward * Input.GetAxisRaw("Vertical");
        // Clamping stops diagonals from being faster: W+D gives length 1.41, clamped to 1, so a
        // sprinting walk moves at 0.72 in any direction.
        move = Vector3.ClampMagnitude(move, 1f) * speed;

        if (flying)
        {
            move.y = (Input.GetKey(KeyCode.Space) ? speed : 0f)
                   - (Input.GetKey(KeyCode.LeftControl) ? speed : 0f);
        }
        else
        {
            // A small -0.2 downward speed while grounded keeps the controller pressed to the
            // floor. A jump replaces it with 1.24; against gravity -5.5 it rises for about 0.23 s,
            // to roughly 0.14 units.
            if (controller.isGrounded && fallSpeed < 0f) fallSpeed = -0.2f;
            if (controller.isGrounded && Input.GetKeyDown(KeyCode.Space)) fallSpeed = JumpSpeed;
            fallSpeed += Gravity * Time.deltaTime;
            move.y = fallSpeed;
        }

        controller.Move(move * Time.deltaTime);

        // Falling 30 units below spawn, or pressing R, teleports back to spawn.
        if (transform.position.y < spawn.y - 30f || Input.GetKeyDown(KeyCode.R)) ResetPosition();

        // The ray starts at the eye, reaches 0.4 units, tests all layers and includes triggers.
        // The nearest hit must carry RoomToken, so a wall in front blocks a pickup.
        if (Input.GetKeyDown(KeyCode.E) && Physics.Raycast(view.position, view.forward, out RaycastHit hit, CollectReach, ~0, QueryTriggerInteraction.Collide))
        {
            var token = hit.collider.GetComponent<RoomToken>();
            if (token != null)
            {
                token.Collect();
                collected++;
                if (collected >= targetCount)
                {
                    won = true;
                    Lock(false);
                }
            }
        }
    }

    void ResetPosition()
    {
        // An enabled CharacterController would overwrite a direct position change, so it is
        // disabled around the teleport.
        controller.enabled = false;
        transform.position = spawn;
        controller.enabled = true;
        fallSpeed = 0f;
        pitch = 0f;
        view.localRotation = Quaternion.identity;
    }

    void OnGUI()
    {
        // GUI.skin can only be read inside OnGUI, so the styles are built here on the first call.
        if (title == null)
        {
            title = new GUIStyle(GUI.skin.label) { fontSize = 38, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.white } };
            label = new GUIStyle(GUI.skin.label) { fontSize = 21, alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.white } };
            small = new GUIStyle(label) { fontSize = 15 };
        }

        if (!started || won)
        {
            GUI.color = new Color(0.025f, 0.045f, 0.07f, 0.96f);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
            GUI.color = Color.white;
            float top = Screen.height * 0.5f - 160f;
            GUI.Label(new Rect(0f, top, Screen.width, 65f), won ? "ROOM COMPLETE" : "LITTLE HOUSE / EXPLORER", title);
            GUI.Label(new Rect(0f, top + 75f, Screen.width, 45f), won ? $"All {targetCount} energy cores recovered in {elapsed:F1}s" : "Explore the CAD room. Recover all six energy cores.", label);
            GUI.Label(new Rect(0f, top + 125f, Screen.width, 65f), "WASD move   /   Mouse look   /   E collect   /   Shift sprint\nSpace jump   /   F fly mode   /   Ctrl descend   /   R reset   /   Esc cursor", small);
            if (GUI.Button(new Rect(Screen.width / 2 - 110, top + 215f, 220f, 48f), won ? "PLAY AGAIN" : "ENTER ROOM"))
            {
                if (won) SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                else { started = true; Lock(true); }
            }
        }
        else
        {
            if (paused)
            {
                GUI.Label(new Rect(0f, Screen.height / 2 + 40, Screen.width, 40f), "PAUSED - Click to resume", label);
            }
            GUI.Box(new Rect(20f, 20f, 280f, 90f), "");
            GUI.Label(new Rect(30f, 26f, 260f, 32f), $"ENERGY CORES   {collected} / {targetCount}", label);
            GUI.Label(new Rect(30f, 60f, 260f, 30f), $"{elapsed:F0}s  |  {(flying ? "FLIGHT" : "WALK")}  |  F: switch", small);
            GUI.Label(new Rect(Screen.width / 2 - 15, Screen.height / 2 - 20, 30f, 35f), "+", label);
            // This repeats the pickup ray on each GUI event, so the prompt shows only when E would
            // hit a token.
            if (Physics.Raycast(view.position, view.forward, out RaycastHit hit, CollectReach, ~0, QueryTriggerInteraction.Collide) && hit.collider.GetComponent<RoomToken>() != null)
            {
                GUI.Label(new Rect(0f, Screen.height * 0.65f, Screen.width, 40f), "[ E ]  RECOVER ENERGY CORE", label);
            }
            GUI.Label(new Rect(0f, Screen.height - 36, Screen.width, 28f), "WASD move · E collect · F fly · R reset · Esc cursor", small);
        }
    }
}

public class RoomToken : MonoBehaviour
{
    Vector3 origin;

    void Start()
    {
        origin = transform.position;
    }

    void Update()
    {
        transform.Rotate(0f, 55f * Time.deltaTime, 0f, Space.World);
        // origin.x shifts the phase, so tokens at different x positions don't bob in sync. They
        // move 0.12 units up and down around their start.
        transform.position = origin + Vector3.up * Mathf.Sin(Time.time * 2f + origin.x) * 0.12f;
    }

    public void Collect()
    {
        // Deactivating stops Update and takes the collider out of raycasts, so a token can't be
        // counted twice.
        gameObject.SetActive(false);
    }
}
