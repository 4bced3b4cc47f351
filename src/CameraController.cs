using UnityEngine;

public sealed class CameraController : MonoBehaviour
{
    [Header("Seguimiento")]
    [SerializeField] Transform target;
    [SerializeField] float smoothTime = 0.25f;
    [SerializeField] Vector3 offset = new Vector3(0f, 2f, -10f);
    
    [Header("Anticipación (Look Ahead)")]
    [SerializeField] float lookAheadDistance = 3f; // Cuánto mira hacia adelante
    [SerializeField] float lookAheadSpeed = 2f;    // Velocidad de interpolación

    [Header("Configuración de Zoom")]
    [SerializeField] float defaultZoom = 60f;      // FOV normal o tamaño ortográfico
    [SerializeField] float zoomOutValue = 80f;     // FOV alejado o tamaño ortográfico
    [SerializeField] float zoomSpeed = 2f;         // Suavizado del zoom

    [Header("Transición de Objetivo")]
    [SerializeField] float targetSwitchSpeed = 3f;

    public Transform newTarget;
    private Camera _cam;
    private Transform _activeTarget;
    Vector3 _currentVelocity;
    private Vector3 _smoothedTargetPosition;
    float _targetLookAheadX; // "X" es Horizontal (Left/Right)
    float _currentLookAheadX;
    
    
    private float _targetZoom;
    private bool _isFocusingOverride;

    void Awake()
    {
        _cam = GetComponent<Camera>();
        _activeTarget = target;
        _targetZoom = defaultZoom; // Al iniciar, que esté en modo normal
        
        if (target) _smoothedTargetPosition = target.position;
    }

    void LateUpdate()
    {
        if (!_activeTarget) return;

       //Sacar el offset de posición del personaje
        _smoothedTargetPosition = Vector3.Lerp(
            _smoothedTargetPosition, 
            _activeTarget.position, 
            Time.deltaTime * targetSwitchSpeed
            );

        // Look Ahead (X): Si el jugador decide donde ir mirará en ese sentido
        if (!_isFocusingOverride)
        {
                var xMov = Input.GetAxisRaw("Horizontal");
                // With no input above 0.1 the previous look-ahead is kept, so the camera stays
                // leaning the last way the player moved.
                _targetLookAheadX =
                    Mathf.Abs(xMov) > 0.1f
                    ? xMov * lookAheadDistance
                    : _targetLookAheadX; // Anticipar si hay entrada
        }
        else
        {
            _targetLookAheadX = 0f; // Centrar en un punto especifico
        }

        // Eases the look-ahead; at lookAheadSpeed 2 and 60 fps each frame covers about 3% of the
        // remaining gap.
        _currentLookAheadX = Mathf.Lerp(_currentLookAheadX, _targetLookAheadX,
            Time.deltaTime * lookAheadSpeed);

        var finalLookAhead = Vector3.right * _currentLookAheadX;
        var targetPos = _smoothedTargetPosition + offset + finalLookAhead;

        transform.position =
            Vector3.SmoothDamp(transform.position, targetPos, ref _currentVelocity, smoothTime);

        // Gestión del Zoom Dinámico
        float currentZoomValue = _cam.orthographic ? _cam.orthographicSize : _cam.fieldOfView;
        // The same value feeds orthographicSize or fieldOfView depending on projection, so
        // defaultZoom and zoomOutValue must suit the camera type in use.
        float finalZoom = Mathf.Lerp(currentZoomValue, _targetZoom, Time.deltaTime * zoomSpeed);

        if (_cam.orthographic)
        {
            _cam.orthographicSize = finalZoom;
        }
        else
        {
            _cam.fieldOfView = finalZoom;
        }
    }
    // Función para alejar la camara en los minijuegos
    public void FocusOnTarget()
    {
        // If newTarget is unassigned LateUpdate returns early and the camera freezes until
        // ResetFocus.
        _activeTarget = newTarget;
        _targetZoom = zoomOutValue; // Aplicamos el alejamiento
        _isFocusingOverride = true;
    }

    public void ResetFocus()
    {
        _activeTarget = target;
        // smoothTime 0 makes SmoothDamp snap straight to the target position every frame from now
        // on.
        smoothTime = 0f;
        offset = new Vector3(0f, 0f, -10f);
        // Hard-coded 3 overrides defaultZoom after the first reset.
        _targetZoom = 3f; // Cuando bajamos la escalera volvemos al estado
        _isFocusingOverride = false;
    }
}
