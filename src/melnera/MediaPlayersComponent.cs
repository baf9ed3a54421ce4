/*
 * Binds the serialized AVPro MediaPlayer slots to FairyGUI GLoaders so that video frames show in
 * the UI. Three arrays run parallel to m_MediaPlayers and are allocated in Start, so SetNTexture
 * must not be called before Start runs. In each LateUpdate, every slot that has a loader reads its
 * player's current texture, using the resampler output when resampling is on. When that texture
 * object differs from the last one pushed, the slot wraps it in an NTexture the first time and
 * reloads that same wrapper on later changes, then assigns the wrapper to the loader.
 */
using FairyGUI;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class MediaPlayersComponent : GameFrameworkComponent
    {
        [Header("Media Sources")]
        [SerializeField]
        private MediaPlayer[] m_MediaPlayers;

        private Texture[] m_LastTextures;
        private NTexture[] m_NTextures;
        private GLoader[] m_GLoaders;

        /// <summary>
        /// The index must lie within the serialized array; an index out of range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public MediaPlayer GetMediaPlayer(int index)
        {
            return m_MediaPlayers[index];
        }

        /// <summary>
        /// Only valid after Start has allocated the arrays. Passing null stops updates for that
        /// slot. A new loader gets the current frame on the next LateUpdate.
        /// </summary>
        public void SetNTexture(int index, GLoader loader)
        {
            m_GLoaders[index] = loader;
            m_LastTextures[index] = null;
        }

        private void Start()
        {
            // Allocate array resources
            m_LastTextures = new Texture[m_MediaPlayers.Length];
            m_NTextures = new NTexture[m_MediaPlayers.Length];
            m_GLoaders = new GLoader[m_MediaPlayers.Length];
        }

        private void LateUpdate()
        {
            for (int i = 0; i < m_MediaPlayers.Length; i++)
            {
                GLoader loader = m_GLoaders[i];
                if (loader == null)
                {
                    continue;
                }

                MediaPlayer mp = m_MediaPlayers[i];
                Texture lastTexture = m_LastTextures[i];
                NTexture nTexture = m_NTextures[i];

                if (mp != null && mp.TextureProducer != null)
                {
                    Texture resampleVideoTexture = mp.FrameResampler == null || mp.FrameResampler.OutputTexture == null
                        ? null : mp.FrameResampler.OutputTexture[0];
                    // With resampling on, the first resampler output texture is used, which is
                    // null when the resampler or its outputs are missing. A null texture skips the
                    // slot for this frame.
                    Texture texture = mp.m_Resample ? resampleVideoTexture : mp.TextureProducer.GetTexture(0);

                    // Compares by object identity, so work only happens when the player hands out
                    // a different texture object.
                    if (texture != null && texture != lastTexture)
                    {
                        m_LastTextures[i] = texture;
                        if (nTexture == null)
                        {
                            nTexture = new NTexture(texture);
                            m_NTextures[i] = nTexture;
                        }
                        else
                        {
                            // Reloading keeps the NTexture instance the loader already references
                            // and points it at the new texture.
                            nTexture.Reload(texture, null);
                        }
                        loader.texture = nTexture;
                    }
                }
            }
        }
    }
}
