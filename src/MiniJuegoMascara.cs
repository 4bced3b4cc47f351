/*
 * Runs a timed key-sequence minigame over a paused game. IniciarMinijuego picks a random combo,
 * pauses through GameManager, and starts an entry coroutine that fades a black image out before
 * enabling input. The timer, fade and shake all use unscaled time, because SetPause sets timeScale
 * to 0. While active, each frame counts the timer down and checks key presses: a correct key
 * advances through the combo, while a wrong one shakes the panel and restarts from the first
 * letter. Finishing the combo or running out of time hides the panel and unpauses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class MiniJuegoMascara : MonoBehaviour
{ 
    [Header("Configuración de Secuencias")]
    public List <string> posiblesCombos = new List<string>();
    public float tiempoLimite = 5f;
    public string nombreAnimacionEntrada = "Aparecer";

    [Header("Referencias UI")]
    public GameObject panelMinijuego;
    public RectTransform rectPanel;
    public TextMeshProUGUI textoLetra;
    public Image imagenTemporizador;
    
    [Header("Animación de Entrada")]
    public Animator animadorPanel; 

    [Header("Efecto Shake (Error)")]
    public float duracionShake = 0.2f;
    public float intensidadShake = 10f;
    /// <summary>
    /// Captured once in Awake; every shake returns the panel to this point.
    /// </summary>
    private Vector2 posicionOriginalPanel;

    [Header("Posiciones Manuales Letras")]
    public RectTransform posW;
    public RectTransform posA;
    public RectTransform posS;
    public RectTransform posD;
    public float duracionFadeOut = 1f;

    [Header("Anticipación (Imagen y Sonido)")]
    public Image imagenNegraFade; // Asigna aquí la imagen negra del Canvas
    public AudioSource audioSource;
    public AudioClip sonidoInicio;

    // Variables de control
    private string secuenciaActual;
    private int indiceEnSecuencia;
    /// <summary>
    /// Stays false during the entry fade, so Update ignores both the timer and the input until the
    /// fade ends.
    /// </summary>
    private bool juegoActivo = false;
    private float tiempoRestante;
    private Coroutine corrutinaShake;

    void Awake()
    {
        // Guardamos la posición inicial del panel cuando arranca el juego
        if (rectPanel != null) posicionOriginalPanel = rectPanel.anchoredPosition;
    }

    public void IniciarMinijuego()
    {
        // With no combos, nothing is shown and the game is not paused.
        if (posiblesCombos.Count == 0) return;

        // Elegimos un combo al azar y lo pasamos a mayúsculas
        int indiceAleatorio = Random.Range(0, posiblesCombos.Count);
        secuenciaActual = posiblesCombos[indiceAleatorio].ToUpper();

        // Reseteamos variables
        indiceEnSecuencia = 0;
        tiempoRestante = tiempoLimite;

        panelMinijuego.SetActive(true);
        if (GameManager.instance != null) GameManager.instance.SetPause(true);
        
        // Iniciamos la corrutina de entrada con la imagen negra
        StartCoroutine(SecuenciaEntrada());
    }
    
    IEnumerator SecuenciaEntrada()
    {
        juegoActivo = false;
        textoLetra.gameObject.SetActive(false);

        // 1. Encendemos la imagen negra al 100% (opacidad)
        // Esto es para que se vea una imagen negra y no veamos la imagen del nivel
        if (imagenNegraFade != null)
        {
            imagenNegraFade.gameObject.SetActive(true);
            Color c = imagenNegraFade.color;
            c.a = 1f;
            imagenNegraFade.color = c;
        }

        // 2. Fade Out suave hacia la imagen del nivel
        float timer = 0f;
        while (timer < duracionFadeOut)
        {
            timer += Time.unscaledDeltaTime;
            if (imagenNegraFade != null)
            {
                Color c = imagenNegraFade.color;
                // For example, with duracionFadeOut 1, alpha is 0.75 after 0.25 s. With a duration
                // of 0, the loop is skipped and the image goes straight to invisible.
                c.a = 1f - (timer / duracionFadeOut); // Baja de 1 a 0
                imagenNegraFade.color = c;
            }
            yield return null;
        }
        if (imagenNegraFade != null)
        {
            Color c = imagenNegraFade.color;
            c.a = 0f;
            imagenNegraFade.color = c;
            imagenNegraFade.gameObject.SetActive(false); // Apagamos la imagen negra
        }

        // 3. Mostrar letra y arrancar temporizador
        textoLetra.gameObject.SetActive(true);
        // The first letter is placed and shown before input is enabled.
        ActualizarVisualizacion();
        juegoActivo = true;
    }

    void Update()
    {
        if (!juegoActivo) return;

        ManejarTemporizador();
        ManejarInput();
    }

    void ManejarTemporizador()
    {
        tiempoRestante -= Time.unscaledDeltaTime;
        
        // For example, with tiempoLimite 5 and 2.5 s left, the fill is 0.5 and the colour is
        // halfway between red and white.
        float porcentaje = Mathf.Clamp01(tiempoRestante / tiempoLimite);
        if (imagenTemporizador != null)
        {
            imagenTemporizador.fillAmount = porcentaje;
            imagenTemporizador.color = Color.Lerp(Color.red, Color.white, porcentaje);
        }

        if (tiempoRestante <= 0) Fallar();
    }

    void ManejarInput()
    {
        // Left and right mouse clicks are excluded, so they never count as a wrong key.
        if (Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1))
        {
            // Comprobar si la tecla pulsada es continuamente la del combo
            if (Input.GetKeyDown(secuenciaActual[indiceEnSecuencia].ToString().ToLower()))
            {
                // For example, with combo "WAS", pressing w moves the index to 1 and shows A; the
                // third correct key reaches the length and wins.
                indiceEnSecuencia++;
                if (indiceEnSecuencia >= secuenciaActual.Length) Ganar();
                else ActualizarVisualizacion();
            }
            else
            {
                // ERROR: Efecto visual y reseteo
                StartShake();
                // A mistake restarts the sequence but does not refill the remaining time.
                indiceEnSecuencia = 0;
                ActualizarVisualizacion();
            }
        }
    }

    // --- SISTEMA DE VIBRACIÓN ---
    public void StartShake()
    {
        // Stopping the previous shake ensures only one coroutine moves the panel at a time.
        if (corrutinaShake != null) StopCoroutine(corrutinaShake);
        corrutinaShake = StartCoroutine(SacudirPanel());
    }
    
    IEnumerator SacudirPanel()
    {
        float tiempoPasado = 0f;
        while (tiempoPasado < duracionShake)
        {
            float x = Random.Range(-1f, 1f) * intensidadShake;
            float y = Random.Range(-1f, 1f) * intensidadShake;
            rectPanel.anchoredPosition = posicionOriginalPanel + new Vector2(x, y);
            tiempoPasado += Time.unscaledDeltaTime;
            yield return null;
        }
        rectPanel.anchoredPosition = posicionOriginalPanel; // Reset suave al terminar
    }

    void ActualizarVisualizacion()
    {
        // The index is always below the length here, because reaching the length calls Ganar
        // instead of this method.
        char letraActual = secuenciaActual[indiceEnSecuencia];
        textoLetra.text = letraActual.ToString();

        // Mover usando los RectTransform que hayas asignado en la primera pestaña
        switch (letraActual.ToString())
        {
            case "W": textoLetra.rectTransform.anchoredPosition = posW.anchoredPosition; break;
            case "A": textoLetra.rectTransform.anchoredPosition = posA.anchoredPosition; break;
            case "S": textoLetra.rectTransform.anchoredPosition = posS.anchoredPosition; break;
            case "D": textoLetra.rectTransform.anchoredPosition = posD.anchoredPosition; break;
        }
    }

    void Ganar()
    {
        FinalizarJuego("Máscara sellada con éxito.");
    }

    void Fallar()
    {
        FinalizarJuego("Se acabó el tiempo...");
    }

    void FinalizarJuego(string mensaje)
    {
        // Both outcomes end through here; only the logged message differs.
        juegoActivo = false;
        panelMinijuego.SetActive(false);
        if (GameManager.instance != null) GameManager.instance.SetPause(false);
        Debug.Log(mensaje);
    }
}
