using TMPro;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private Vector2 spawnPoint;

    [Header("Referencias")]
    public GameManager gameManager;
    private SpriteRenderer spriteRenderer;
    public MiniJuegoMascara miniJuego;
    public CameraController camara;
    private Rigidbody2D rb;
    public TextMeshProUGUI tutorial;
    private Animator anim;
    private BoxCollider2D boxCollider2D;

    public AudioManager audio;

    [Header("Velocidades")]
    public float movementSpeed = 5f;
    public float runningSpeed = 5f;

    [Header("Tiempos y Penalizaciones")]
    public float tiempoDePenalizacion = 3f; // Duración de la penalización en segundos
    public float coolDown = 3f; // Tiempo de espera entre cada penalizacion

    [Header("Público")]
    public bool canRun = true;
    public bool isInSafeZone;
    public bool isMoving;
    public bool isRunning;
    public bool fallingEvent;

    private float horizontalInput; // Guardar la entrada horizontal

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        // The spawn point is the Rigidbody position at start, so Respawn returns to where the
        // scene placed the player.
        spawnPoint = rb.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!fallingEvent)
        {
            #region Correr
            // Detectar entrada del botón de correr
            if (Input.GetKeyDown(KeyCode.LeftShift) && canRun)
            {
                // Holding Shift past tiempoDePenalizacion seconds ends the run and starts the mask
                // mini-game; releasing Shift earlier cancels it.
                StartCoroutine(TiempoDePenalizacion(tiempoDePenalizacion));
            }

            // Detectar si se deja de presionar la tecla Shift
            if (Input.GetKeyUp(KeyCode.LeftShift) && (canRun || isRunning))
            {
                // Stops every coroutine on this component, including a cooldown still running, so
                // canRun could stay false if that cooldown is cut short. On the stairs the run
                // ends without a cooldown; leaving them allows running again.
                StopAllCoroutines();
                isRunning = false;
                if (canRun) StartCoroutine (RunningCooldown(coolDown));
            }
            #endregion
            #region Mirar para el lado que se esta moviendo
            // Obtener la entrada horizontal
            horizontalInput = Input.GetAxisRaw("Horizontal");

            // Cambiar la escala X dependiendo de la dirección horizontal
            if (horizontalInput != 0)
            {
                // Flipping the X scale to the raw axis value (-1 or 1) mirrors the sprite and any
                // child objects.
                rb.transform.localScale = new Vector3(horizontalInput, 1, 1);
            }
            #endregion
            #region Moverse
            // Verificamos si se está moviendo horizontalmente
            if (horizontalInput != 0)
            {
                isMoving = true;
            }
            else
            {
                isMoving = false;
            }
            #endregion
            #region Actualizar las animaciones
            // Actualizar las animaciones
            anim.SetBool("isRunning", isRunning);
            anim.SetBool("isMoving", isMoving);
            anim.SetBool("isInSafeZone", isInSafeZone);
            #endregion

        }
    }

    /// <summary>
    /// Movement is applied here with the input read in Update, so physics steps use the latest axis
    /// value.
    /// </summary>
    void FixedUpdate()
    {
        if (fallingEvent == true)
        {
            // During the fall scene the velocity set by FallingEvent is left untouched.
            return;
        }

        // Aplicar el movimiento
        if (isRunning)
        {
            rb.velocity = new Vector2(horizontalInput * runningSpeed, rb.velocity.y);
        } 
        else
        {
            rb.velocity = new Vector2(horizontalInput * movementSpeed, rb.velocity.y);
        }
    }

    // Detectar colisiones para entrar en SafeZone
    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.CompareTag("SafeZone"))  // SafeZone
        {
            isInSafeZone = true;
            // Grey tint shows the player is hidden.
            spriteRenderer.color = Color.grey;
        }

        if (collision.gameObject.CompareTag("Escaleras"))
        {
            // Stairs block sprinting; a penalty coroutine already started keeps running until it
            // ends or Shift is released.
            canRun = false;
        }

        if (collision.gameObject.CompareTag("FallingTrigguer"))  // evento de cae la mascara
        {
            gameManager.CambiarEscena("Menu");
        }

        if (collision.gameObject.CompareTag("Tutorial"))
        {
            tutorial.gameObject.SetActive(true);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Escaleras"))
        {
            // Inside stairs the vertical speed follows the horizontal input, so pressing right
            // climbs and pressing left descends at the walking speed.
            rb.velocity = new Vector2(horizontalInput * movementSpeed, movementSpeed * (horizontalInput));
        }
    }

    // Detectar colisiones para salir de SafeZone

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("SafeZone"))
        {
            isInSafeZone = false;
            spriteRenderer.color = Color.white;
        }

        if (collision.gameObject.CompareTag("Escaleras"))
        {
            // Leaving the stairs clears the stair velocity and starts the climax music, glass
            // sound and louder ambience, then refocuses the camera.
            rb.velocity = Vector2.zero;
            canRun = true;
            audio.CambiarPista(audio.emisorMusica, audio.climax, true);
            audio.DarlePlay(audio.emisorVidrio);
            audio.SubirVolumen(audio.emisorAmbiente);
            audio.SubirVolumen(audio.emisorConcreto);
            camara.FocusOnTarget();
        }

        if (collision.gameObject.CompareTag("Tutorial"))
        {
            tutorial.gameObject.SetActive(false);
        }
    }

    #region Correr

    private System.Collections.IEnumerator TiempoDePenalizacion(float tiempoDePenalizacion)
    {
        // Empieza a correr
        isRunning = true;

        // Espera el tiempo de penalización
        yield return new WaitForSeconds(tiempoDePenalizacion);

        // Se detiene después de la penalización
        isRunning = false;
        RunningPenalty();
    }

    private System.Collections.IEnumerator RunningCooldown(float coolDown)
    {
        // Sprinting is disabled for coolDown seconds after Shift is released.
        canRun = false;

        yield return new WaitForSeconds(coolDown);

        canRun = true;
    }

    public void RunningPenalty()
    {
        // The game is paused before the mini-game starts.
        gameManager.SetPause(true);
        miniJuego.IniciarMinijuego();
        Debug.Log("Se Cae la mascara");
    }

    #endregion

    #region Respawn
    public void Respawn()
    {
        // Only the transform moves; the current velocity is kept.
        this.transform.position = spawnPoint;
        Debug.Log("Respawn");
    }
    #endregion

    /// <summary>
    /// Freezes input and movement, waits 3 seconds, then restores the camera and drops the player
    /// at 1.5 units per second.
    /// </summary>
    public System.Collections.IEnumerator FallingEvent()
    {
        fallingEvent = true;

        anim.SetBool("FallingEvent", true);

        rb.velocity = Vector2.zero;
        
        yield return new WaitForSeconds(3f);

        camara.ResetFocus();

        rb.velocity = new Vector2(0, -1.5f);
    }
}
