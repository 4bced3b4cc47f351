using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Este script es una mejora del ParallaxController.cs
/// Permite que los fondos se mueven de manera distinta segun profundidad:
///     Con parametros 0, se queda quieto.
///     Con parametros cercanos a 1, acompaña a la camara.
///     Con repeatHorizontal activo, el fondo se recoloca para dar continuidad a la imagen.
/// </summary>
public class ParallaxLoopManager : MonoBehaviour
{
	[SerializeField] private Transform cameraTransform;
	[SerializeField] private List<ParallaxLayer> layers;

	// Se ejecuta antes del primer update de este script
	void Start()
	{
		// Si no se le da la camara, se la inicializa ella sola en el inicio
		if (cameraTransform == null)
		{
			cameraTransform = Camera.main.transform;
		}

		// Inicializamos las posiciones y anchos que tendrán los objetos finales
		foreach (var layer in layers)
		{
			if (layer.background != null)
			{
				// Guardamos la posición actual en X del fondo al iniciar el juego
				layer.startPosX = layer.background.position.x;
				
				// Usamos .bounds.size.x para obtener la dimensión horizontal del sprite en unidades de mundo
				var spriteRenderer = layer.background.GetComponent<SpriteRenderer>();
				if (spriteRenderer != null)
				{
					// Width is taken from world bounds, so it includes the object's scale at
					// Start.
					layer.textureSizeX = spriteRenderer.bounds.size.x;
				}
				else
				{
					// Without it textureSizeX stays 0 and the repeat checks shift startPosX every
					// frame the camera is off origin.
					Debug.LogWarning($"El objeto {layer.name} no tiene SpriteRenderer, el loop no funcionará.");
				}
			}
		}}
	
		// Actualizado del fondo después de mover la cámara, despues de pulsar el input de movimiento
		// Esta es con diferencia la mejor forma de actualizar la posición del background
		// No como el caso del PlayerController
	void LateUpdate()
	{
		foreach (var layer in layers)
		{
			// Si no hay asignado la imagen de fondo, ignoramos esta instancia y vamos a por la siguiente
			if (layer.background == null) continue;
			
			// Calculamos cuánto se ha movido el fondo debido al Parallax
			// temp (0) + lo que has movido * profundidad objeto = movimiento parallax resultante
			var temp = cameraTransform.position.x * layer.parallaxFactor;

			if (layer.repeatHorizontal)
			{
				// Calculamos la distancia de la cámara respecto al origen del fondo
				// que estaba proyectado en la variable startPosX
				// Multiplicamos por (1 - factor) para saber cuánto "hueco" queda por cubrir
				// camara en movimiento * (1 - profundidad objeto) = distancia marcada por el objeto hasta la camara
				var distance = cameraTransform.position.x * (1 - layer.parallaxFactor);

				// Si la cámara se ha movido más allá del ancho del fondo, lo desplazamos un ancho completo
				if (distance > layer.startPosX + layer.textureSizeX)
				{
					// Only one width per frame; a camera moving more than a width per frame needs
					// several frames to catch up.
					layer.startPosX += layer.textureSizeX;
				}
				else if (distance < layer.startPosX - layer.textureSizeX)
				{
					layer.startPosX -= layer.textureSizeX;
				}
			}

			// El fondo hace lo mismo que el jugador respecto al Input
			// Moverse shift + la posición x que lleva calculada el Parallax
			layer.background.position = new Vector3(
				layer.startPosX + temp,
				layer.background.position.y,
				layer.background.position.z);
		}
	}
	
	[System.Serializable]
	public class ParallaxLayer
	{
		public string name;
		public Transform background; // El fondo hijo de la Cámara
		[Range(0f, 1f)] public float parallaxFactor; // Factor de movimiento
    
		// No se muestran en el inspector, se calculan solas al inicio
		[HideInInspector] public float startPosX; // Posición actual en X
		[HideInInspector] public float textureSizeX; // Ancho en unidades de mundo del fondo
		public bool repeatHorizontal = true;
	}
}
