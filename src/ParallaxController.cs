using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Script encargado del movimiento de cámara de los background
///     Permite que se muevan de manera distinta en base a pofundidad
/// </summary>
public class ParallaxController : MonoBehaviour
{
    [Header("Referencias")]
    [SerializeField] private PlayerMovement player;
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private List<ParallaxLayer> layers;

    private Vector3 _lastCameraPosition;

	// Si no se le da la camara, se la inicializa ella sola en el inicio
	void Start()
	{
		// Falls back to Camera.main, which must exist at Start.
		if (cameraTransform == null)
		{
			cameraTransform = Camera.main.transform;
		}

		_lastCameraPosition = cameraTransform.position;
	}

	// Es llamado despues del Update, una vez procesados los inputs del jugador.
	// Tiene el objetivo de realizar la ultima camara del update y no realizarla dentro de la interrupcion de cambio de escena
	void LateUpdate()
	{
		// Se descubre que el background se mueve mas de la cuenta si ocurren cambios de pantalla cuando movemos la camara por si sola
		if (!player.fallingEvent)
		{
			// Works on per-frame camera delta, so layers move factor × camera movement; factor 0.5
			// and a 2-unit step move the layer 1 unit.
			var deltaMovement = cameraTransform.position - _lastCameraPosition;

			foreach (var layer in layers)
			{
				if (layer.background != null)
				{
					var bgOffsetX = deltaMovement.x * layer.horizontalFactor;
					var bgOffsetY = deltaMovement.y * layer.verticalFactor;

					layer.background.position += new Vector3(bgOffsetX, bgOffsetY, 0);
				}
			}
		}

		// Also kept during the fall, so its camera movement is never applied to the layers.
		_lastCameraPosition = cameraTransform.position;
	}

	[System.Serializable]
    public struct ParallaxLayer
    {
        public string name;
        public Transform background;

        [Header("Factores de Movimiento")]
        [Range(-1f, 1f)] public float horizontalFactor;

        [Range(-1f, 1f)] public float verticalFactor;
    }
}
