using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    // Método para cargar escenas por nombre
    public void CargarEscena(string nombre)
    {
        // No empty-name check here, unlike GameManager.CambiarEscena.
        SceneManager.LoadScene(nombre);
    }

    // Método para cerrar el juego
    public void SalirDelJuego()
    {
        // Esto solo funcionará cuando compiles el juego como ejecutable
        // ¡OJO! En el editor de Unity no se cierra (solo lo veréis al compilar)
        Debug.Log("Cerrando aplicación...");
        // Does nothing in the editor.
        Application.Quit();
    }
}
