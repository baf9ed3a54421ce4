/*
 * MonoBehaviour that carries any data object plus an 800 by 455 texture wrapper, created on Awake
 * and disposed when the component is destroyed.
 */
using FairyGUI;
using UnityEngine;

namespace melnera
{
    /**
     * Custom data bundled with object.
     */
    public class CustomData : MonoBehaviour
    {
        public object data;
        public NTexture nTexture;
        private void Awake()
        {
            nTexture = new NTexture(new Texture2D(800, 455));
        }

        private void OnDestroy()
        {
            nTexture.Dispose();
        }
    }
}
