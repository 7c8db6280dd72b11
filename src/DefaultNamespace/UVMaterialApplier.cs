using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// Накладывает текстуру набора на материал рендерера этого объекта (или первого в дочерних).
    /// </summary>
    public class UVMaterialApplier : MonoBehaviour
    {
        public UVMapper uvMapper;

        /// <summary>
        /// null (неизвестное имя материала) оставляет прежнюю текстуру; скрытой грани текстура тоже
        /// назначается.
        /// </summary>
        public void ApplyUVMap(UVMapper mapper)
        {
            if (mapper == null)
                return;
            uvMapper = mapper;
            GetComponentInChildren<Renderer>(true).material.mainTexture = mapper.texture;
        }
    }
}
