using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Emisores de Audio")]
    public AudioSource emisorMusica;    // Emisor para BSO Clímax
    public AudioSource emisorAmbiente;  // Emisor para Loop Gameplay
    public AudioSource emisorVidrio;    // Efecto vidrio
    public AudioSource emisorConcreto;  // Efecto concreto

    [Header("Pistas")]
    public AudioClip climax;
    public AudioClip gameplay;
    public AudioClip vidrio;
    public AudioClip concreto;
    public AudioClip vidrio1;

    // Cambia la pista del emisor indicado
    public void CambiarPista(AudioSource emisor, AudioClip nuevaPista, bool loop = true)
    {
        // A null source or clip leaves the emitter untouched and playing whatever it had.
        if (emisor == null || nuevaPista == null) return;

        // Stopping first makes the new clip start from its beginning even if the same clip was
        // already playing.
        emisor.Stop(); // Paramos la actual
        emisor.clip = nuevaPista;
        emisor.loop = loop;
        emisor.Play();
    }

    // Cambia la pista del Emisor de Música (para tu evento de Caos)
    public void PonerMusicaCombate(AudioClip clip)
    {
        CambiarPista(emisorMusica, clip);
    }

    /// <summary>
    /// No null check here, unlike CambiarPista; a missing source throws.
    /// </summary>
    public void DarlePlay(AudioSource fuente)
    {
        fuente.Play();
    }
   public void SubirVolumen(AudioSource fuente)
    {
        fuente.volume=1;
    }
}
