using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameManager : MonoBehaviour
{
    // --- LA REGLA DEL SINGLETON ---
    public static GameManager instance; 

    // --- LÓGICA DE TRANSICIÓN ---
    [Header("Configuración de Fade")]
    public Image fadeImage;
    public float fadeDuration = 10f;
    // Variable para saber si el juego está en pausa
    public RectTransform menuPanel;
    public bool isPaused = false;
    

    /// <summary>
    /// First instance persists across scene loads; later copies destroy their whole GameObject,
    /// including anything else on it.
    /// </summary>
    void Awake()
    {
        // Si no hay ningún GameManager en la escena, este se convierte en el "Jefe"
        if (instance == null)
        {
            instance = this;
            // .DontDestroyOnLoad hace mágica la continuidad: este objeto 
            // sobrevive al cambio de escena y al cambio de personaje.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Si ya existe un GameManager (porque volvemos a una escena), 
            // nos destruimos para no tener dos "Jefes" en el mismo juego.
            Destroy(gameObject);
        }
    }
    
    // Detectar la entrada de la tecla de pausa
    void Update()
    {
        // Escape on release toggles pause.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            SetPause(!isPaused);
        }
    }

    // Metodo que comandamos para saber si el juego esta pausado o no
    public void SetPause(bool state)
    {
        isPaused = state;
        menuPanel.gameObject.SetActive(state);
        // timeScale 0 freezes deltaTime-driven logic such as enemies and camera; unscaled timers
        // keep running.
        Time.timeScale = state ? 0 : 1;
    }
    
    // Método para comandar el Fade: Desaparece la imagen negra y en los casos de inicio de nivel
    // se usa también para hacerlo desaparecer
    public void ReiniciarNivelConFade()
    {
        // Each call starts another coroutine; overlapping ones fight over the image alpha.
        StartCoroutine(FadeOutRoutine());
    }
    
    // Permite hacer el Fade usando una corrutina en los casos en lo que se requiere
    private IEnumerator FadeOutRoutine() 
    {
        // Aseguramos imagen negra al 100% Opacidad
        float timer = fadeDuration;
        Color c = fadeImage.color;
        c.a = 1f;
        fadeImage.color = c;

        while (timer > 0)
        {
            // Uses scaled time, so while paused the fade does not advance.
            timer -= Time.deltaTime;
            // Bajamos la opacidad progresivamente
            c.a = timer / fadeDuration;
            fadeImage.color = c;
            yield return null;
        }
        // Al acabar (timer <= 0), nos aseguramos de que la imagen sea invisible
        c.a = 0;
        fadeImage.color = c;
    }
    
    // Método para poder cambiar de escenas indicando el nombre de la escena a cargar
    public void CambiarEscena(string nombreEscena)
    {
        if (!string.IsNullOrEmpty(nombreEscena))
        {
            SceneManager.LoadScene(nombreEscena);
        }
        else
        {
            Debug.LogError("¡Cuidado! No has puesto un nombre de escena en el botón.");
        }
    }
}
