using System.Collections.Generic;
using UnityEngine;

namespace Dortefen.Sound
{
    /// <summary>
    /// サウンド管理クラス
    /// BGM is played on one AudioSource and SE on a fixed set of AudioSources, all added to this
    /// object by Init. Clips are loaded from Resources "Sounds/BGM/&lt;name&gt;" and
    /// "Sounds/SE/&lt;name&gt;".
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        static SoundManager instance;
        public static SoundManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
                }
                return instance;
            }
        }

        public const string BgmResourcePath = "Sounds/BGM/";
        public const string SeResourcePath = "Sounds/SE/";

        /// <summary>
        /// 同時に鳴らせる SE の数
        /// </summary>
        private const int SeChannelCount = 8;

        private AudioSource bgmSource;
        private List<AudioSource> seSourceList = new List<AudioSource>();

        /// <summary>
        /// The SE channel tried next when every channel is busy.
        /// </summary>
        private int nextSeChannel;

        private float bgmVolume = 1.0f;
        private float seVolume = 1.0f;

        /// <summary>
        /// BGM の音量(0～1)。鳴っている BGM にもすぐ反映する
        /// </summary>
        public float BgmVolume
        {
            get { return bgmVolume; }
            set
            {
                bgmVolume = value;
                if (bgmSource != null)
                {
                    bgmSource.volume = value;
                }
            }
        }

        /// <summary>
        /// SE の音量(0～1)。鳴っている SE にもすぐ反映する
        /// </summary>
        public float SeVolume
        {
            get { return seVolume; }
            set
            {
                seVolume = value;
                foreach (AudioSource source in seSourceList)
                {
                    source.volume = value;
                }
            }
        }

        /// <summary>
        /// 初期化。AudioSource を用意する（2 回目以降は何もしない）
        /// </summary>
        public void Init()
        {
            if (bgmSource != null)
            {
                return;
            }
            bgmSource = gameObject.AddComponent<AudioSource>();
            bgmSource.playOnAwake = false;
            bgmSource.volume = bgmVolume;
            for (int i = 0; i < SeChannelCount; i++)
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
                source.volume = seVolume;
                seSourceList.Add(source);
            }
        }

        /// <summary>
        /// BGM を再生する。同じ BGM が鳴っていればそのまま続ける
        /// </summary>
        public void PlayBGM(string name, bool loop = true)
        {
            Init();
            if (bgmSource.isPlaying && bgmSource.clip != null && bgmSource.clip.name == name)
            {
                return;
            }
            AudioClip clip = LoadClip(BgmResourcePath + name);
            if (clip == null)
            {
                return;
            }
            bgmSource.clip = clip;
            bgmSource.loop = loop;
            bgmSource.Play();
        }

        /// <summary>
        /// BGM を止める
        /// </summary>
        public void StopBGM()
        {
            if (bgmSource != null)
            {
                bgmSource.Stop();
            }
        }

        /// <summary>
        /// SE を再生する。ループする SE は同じものが鳴っていれば重ねない
        /// </summary>
        public void PlaySE(string name, bool loop = false)
        {
            Init();
            if (loop && FindPlayingSe(name) != null)
            {
                return;
            }
            AudioClip clip = LoadClip(SeResourcePath + name);
            if (clip == null)
            {
                return;
            }
            AudioSource source = GetFreeSeSource();
            source.clip = clip;
            source.loop = loop;
            source.Play();
        }

        /// <summary>
        /// 全ての SE を止める
        /// </summary>
        public void StopSE()
        {
            foreach (AudioSource source in seSourceList)
            {
                source.Stop();
            }
        }

        /// <summary>
        /// 指定した SE を止める
        /// </summary>
        public void StopSE(string name)
        {
            foreach (AudioSource source in seSourceList)
            {
                if (source.clip != null && source.clip.name == name)
                {
                    source.Stop();
                }
            }
        }

        private AudioClip LoadClip(string path)
        {
            AudioClip clip = Resources.Load<AudioClip>(path);
            if (clip == null)
            {
                Debug.LogWarning("SoundManager: not found " + path);
            }
            return clip;
        }

        private AudioSource FindPlayingSe(string name)
        {
            foreach (AudioSource source in seSourceList)
            {
                if (source.isPlaying && source.loop && source.clip != null && source.clip.name == name)
                {
                    return source;
                }
            }
            return null;
        }

        /// <summary>
        /// A channel that is not playing, else the next channel in turn that is not looping, so a
        /// looping sound keeps its channel until it is stopped.
        /// </summary>
        private AudioSource GetFreeSeSource()
        {
            foreach (AudioSource source in seSourceList)
            {
                if (!source.isPlaying)
                {
                    return source;
                }
            }
            for (int i = 0; i < SeChannelCount; i++)
            {
                AudioSource source = seSourceList[nextSeChannel];
                nextSeChannel = (nextSeChannel + 1) % SeChannelCount;
                if (!source.loop)
                {
                    return source;
                }
            }
            return seSourceList[nextSeChannel];
        }
    }
}
