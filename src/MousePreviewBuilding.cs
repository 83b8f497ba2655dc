using UnityEngine;

public class MousePreviewBuilding : MonoBehaviour
{
    void Update()
    {
        // Vérifier que la caméra principale est bien définie
        if (Camera.main != null)
        {
            // Obtenir la position de la souris en pixels
            Vector3 mousePos = Input.mousePosition;

            // Convertir la position de la souris en unités du monde
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
            // Z is flattened to 0 so the preview stays on the 2D map plane rather than at the
            // camera's depth.
            worldPos.z = 0; // S'assurer que l'objet reste à la profondeur voulue

            // Mettre à jour la position de l'objet
            transform.position = worldPos;
        }
        else
        {
            // Logs every frame while no camera is tagged MainCamera.
            Debug.LogWarning("Pas de caméra principale trouvée dans la scène.");
        }
    }
}
