/*
 * An enemy state machine driven each frame by a rectangular sight check in front of it. Seeing the
 * player switches to chasing, and losing sight switches to waiting; when the wait timer runs out
 * the enemy either patrols or walks back to its spawn point and stands still. CambiarEstado is the
 * single place that sets currentState together with the animator flags and the wait timer. All
 * movement goes through MoverHacia, which moves only along X, updates the moveDirection that the
 * sight check and the gizmo read, and flips the sprite through localScale. Touching the player
 * outside a safe zone calls its Respawn.
 */
using UnityEngine;

public class EnemigoBehavior : MonoBehaviour
{
    // ----------------------------------------------------------
    // --------------------- VARIABLES PUBLICAS -----------------
    public enum EnemyState { Patrullando, Persiguiendo, Esperando, Quieto, Retornando }
    public enum StartDirection { Derecha, Izquierda, Arriba, Abajo }

    [Header("Configuración Inicial")]
    public bool usarDireccionManualAlInicio = false;
    public StartDirection direccionInicial = StartDirection.Derecha;

    [Header("Estado Actual")]
    public EnemyState currentState = EnemyState.Patrullando;


    [Header("Configuración de Comportamiento")]
    public bool puedePatrullar = true;
    
    [Header("Ajustes de Movimiento")]
    public float patrolSpeed = 1f;
    /// <summary>
    /// Used only while chasing; patrolSpeed is used for both patrolling and returning.
    /// </summary>
    public float speed = 3f;
    public float detectionRange = 5f;
    /// <summary>
    /// Full width of the sight rectangle, split evenly to each side of moveDirection.
    /// </summary>
    public float detectionWidth = 3f;
    /// <summary>
    /// Perseguir stops advancing once the 2D distance to the player is at or below this value.
    /// </summary>
    public float stoppingDistance = 1.2f;
    public float waitDuration = 2f;

    [Header("Referencias")]
    public PlayerMovement playerScript;
    public Transform[] waypoints;
    public LayerMask obstacleMask;
    
    // ----------------------------------------------------------
    // --------------------- VARIABLES PRIVADAS -----------------

    private Vector2 moveDirection = Vector2.right; // Indica a dónde miramos
    private Animator anim;
    private int nextWaypointIndex = 0;
    private Transform playerTransform;
    private float waitTimer;
    private Vector3 spawnPosition; // Guardamos dónde nace para volver
    
    // Se ejecuta la composición del Script
    void Start()
    {
        anim = GetComponent<Animator>();
        spawnPosition = transform.position;

        if (playerScript != null) playerTransform = playerScript.transform;

        // Lógica de inicio de spawn
        SetInitialOrientation();

        // El primer estado del monstruo es el de patrullar
        CambiarEstado(puedePatrullar ? EnemyState.Patrullando : EnemyState.Quieto, true);
    }

    // Se ejecuta cada frame
    void Update()
    {
        // Without a player reference nothing runs, including state changes and movement.
        if (playerTransform == null || playerScript == null) return;

        // Siempre revisamos la visión para ver si saltamos a perseguir
        bool verAlJugadorAhora = CheckPlayerInFront();

        // Vision is checked before the switch, so a new state's behaviour already runs in the same
        // frame.
        if (verAlJugadorAhora && currentState != EnemyState.Persiguiendo)
        {
            CambiarEstado(EnemyState.Persiguiendo);
        }
        else if (!verAlJugadorAhora && currentState == EnemyState.Persiguiendo)
        {
            // Losing sight matters only from the chase state; patrolling or returning simply
            // continue.
            CambiarEstado(EnemyState.Esperando);
        }

        // Ejecutar comportamiento según estado
        switch (currentState)
        {
            case EnemyState.Patrullando: Patrullar(); break;
            case EnemyState.Persiguiendo: Perseguir(); break;
            case EnemyState.Esperando: Esperar(); break;
            case EnemyState.Retornando: RetornarAPuntoInicial(); break;
            case EnemyState.Quieto: break;
        }
    }

    void CambiarEstado(EnemyState nuevoEstado, bool forzar = false)
    {
        // Repeated requests for the same state are ignored, so waitTimer is not refilled every
        // frame while waiting; Start forces the first state so its animator flag is set.
        if ((currentState == nuevoEstado && !forzar) || anim == null || !anim.gameObject.activeSelf) return;
        
        currentState = nuevoEstado;
        
        // Reset de booleanos para evitar superposición
        anim.SetBool("Perseguir", false);
        anim.SetBool("Quieto_esperando", false);
        anim.SetBool("Patrullar", false);

        // Activar el booleano específico
        switch (currentState)
        {
            case EnemyState.Persiguiendo: anim.SetBool("Perseguir", true); break;
            case EnemyState.Esperando:
            case EnemyState.Quieto:
                anim.SetBool("Quieto_esperando", true);
                waitTimer = waitDuration;
                break;
            case EnemyState.Patrullando:
            case EnemyState.Retornando:
                anim.SetBool("Patrullar", true);
                break;
        }
    }
    
    void Patrullar()
    {
        if (waypoints.Length == 0 || !puedePatrullar) return;

        Transform target = waypoints[nextWaypointIndex];
        // Arrival is measured in X only, because MoverHacia keeps the enemy's own Y. With 3
        // waypoints, index 2 wraps to 0.
        MoverHacia(target.position, patrolSpeed);

        // Reaching within 0.2 in X advances the index, wrapping to 0 after the last waypoint.
        if (Mathf.Abs(transform.position.x - target.position.x) < 0.2f)
            nextWaypointIndex = (nextWaypointIndex + 1) % waypoints.Length;
    }

    void Perseguir()
    {
        // Both positions become Vector2, so any Z difference is ignored.
        if (Vector2.Distance(transform.position, playerTransform.position) > stoppingDistance)
            MoverHacia(playerTransform.position, speed);
    }

    void Esperar()
    {
        // The timer is refilled only when CambiarEstado enters Esperando or Quieto. For example,
        // with waitDuration 2 the enemy waits about 2 seconds before leaving.
        waitTimer -= Time.deltaTime;
        if (waitTimer <= 0f)
        {
            if(puedePatrullar)
            CambiarEstado(EnemyState.Patrullando);
            else CambiarEstado(EnemyState.Retornando); 
        }
    }

    void RetornarAPuntoInicial()
    {
        MoverHacia(spawnPosition, patrolSpeed);
        // MoverHacia keeps the current Y, so only X is compared with spawnPosition.
        if (Mathf.Abs(transform.position.x - spawnPosition.x) < 0.05f)
        {
            Debug.Log("Estoy Quieto");
            CambiarEstado(EnemyState.Quieto);
            // Run after reaching spawn to restore the configured facing, because the walk back
            // left the sprite facing along the return path.
            SetInitialOrientation();
        }
    }

    void SetInitialOrientation()
    {
        if (usarDireccionManualAlInicio)
        {
            switch (direccionInicial)
            {
                case StartDirection.Derecha: moveDirection = Vector2.right; break;
                case StartDirection.Izquierda: moveDirection = Vector2.left; break;
                case StartDirection.Arriba: moveDirection = Vector2.up; break;
                case StartDirection.Abajo: moveDirection = Vector2.down; break;
            }
            // LookAtTarget ignores vertical offsets, so Arriba and Abajo change moveDirection but
            // leave the sprite's scale as it is.
            LookAtTarget(transform.position + (Vector3)moveDirection);
        }
    }

    bool CheckPlayerInFront()
    {
        if (playerScript.isInSafeZone) return false;

        Vector2 vectorAlJugador = playerTransform.position - transform.position;
        // The player's offset is projected onto the facing axis and its perpendicular. For
        // example, facing right with the player at (3, 1) relative, range 5 and width 3: forward
        // is 3 (inside 0 to 5) and lateral is 1 (under 1.5), so the raycast runs.
        float distAdelante = Vector2.Dot(vectorAlJugador, moveDirection);
        Vector2 dirPerpendicular = new Vector2(-moveDirection.y, moveDirection.x);
        float distLateral = Vector2.Dot(vectorAlJugador, dirPerpendicular);

        if (distAdelante > 0 && distAdelante < detectionRange && Mathf.Abs(distLateral) < (detectionWidth / 2))
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, vectorAlJugador.normalized, vectorAlJugador.magnitude, obstacleMask);
            // The player counts as seen if no obstacle is hit along the line, or if the first hit
            // is the player itself.
            return hit.collider == null || hit.transform == playerTransform;
        }
        return false;
    }

    void MoverHacia(Vector3 objetivo, float velocidad)
    {
        // The target's Y is replaced with the current Y, so the enemy slides only horizontally
        // toward it.
        Vector3 destinoFixedY = new Vector3(objetivo.x, transform.position.y, objetivo.z);
        Vector2 dir = (destinoFixedY - transform.position).normalized;

        // A zero-length direction, or an almost vertical one, leaves moveDirection unchanged,
        // which avoids flipping when already on the target.
        if (Mathf.Abs(dir.x) > 0.1f)
            moveDirection = new Vector2(dir.x > 0 ? 1 : -1, 0);

        transform.position = Vector2.MoveTowards(transform.position, destinoFixedY, velocidad * Time.deltaTime);
        LookAtTarget(destinoFixedY);
    }

    void LookAtTarget(Vector3 targetPos)
    {
        float diferenciaX = targetPos.x - transform.position.x;
        if (Mathf.Abs(diferenciaX) < 0.01f) return;
        // Scale is set to exactly ±1 on X and 1 on Y and Z, replacing any other scale values.
        transform.localScale = new Vector3(diferenciaX > 0 ? 1 : -1, 1, 1);
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Contact only triggers a respawn when the player is outside a safe zone.
        if (playerScript != null && collision.gameObject == playerScript.gameObject)
            if (!playerScript.isInSafeZone) playerScript.Respawn();
    }

    void OnDrawGizmos()
    {
        // Draws the same rectangle CheckPlayerInFront tests, red while chasing. The blue cube
        // marks the spawn point during play, or the current position in the editor.
        Gizmos.color = (currentState == EnemyState.Persiguiendo) ? Color.red : Color.cyan;
        Vector3 direccionFrente = moveDirection * detectionRange;
        Vector3 anchoLateral = new Vector3(-moveDirection.y, moveDirection.x) * (detectionWidth / 2);

        Vector3 p1 = transform.position + anchoLateral;
        Vector3 p2 = transform.position - anchoLateral;
        Vector3 p3 = transform.position - anchoLateral + direccionFrente;
        Vector3 p4 = transform.position + anchoLateral + direccionFrente;

        Gizmos.DrawLine(p1, p2); Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p4); Gizmos.DrawLine(p4, p1);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(Application.isPlaying ? spawnPosition : transform.position, Vector3.one * 0.5f);
    }
}
