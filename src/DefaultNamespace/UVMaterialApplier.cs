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
        /// null (неизвестное имя материала) оставляет прежнюю текстуру.
        /// </summary>
        public void ApplyUVMap(UVMapper mapper)
        {
            if (mapper == null)
                return;
            uvMapper = mapper;
            GetComponentInChildren<Renderer>().material.mainTexture = mapper.texture;
        }
    }
}
