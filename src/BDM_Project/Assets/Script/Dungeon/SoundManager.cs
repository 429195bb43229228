/*
 * Plays sound effects and looping background music from one AudioSource, choosing clips by their
 * index in each folder's name-sorted list. The source and both clip lists are prepared lazily, so
 * playback works even if called before Awake.
 */
using UnityEngine;

/// <summary>
/// サウンド管理（SE・BGM）
/// Resources/Sound/SE と Resources/Sound/BGM のクリップを名前順に並べ、その番号で再生する
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// 名前付きのSE（値はSEの番号）
    /// </summary>
    public enum SE
    {
        /// <summary>
        /// These values are list indexes, so adding, removing or renaming files in the SE folder
        /// can change which clip each one plays.
        /// </summary>
        HIT = 1,        // 攻撃が当たった
        GUARD = 4,      // ガードした
        WARP = 6,       // ワープ・煙
        CH_SEARCH = 8,  // 敵の出現
    }

    private const string SE_PATH = "Sound/SE";
    private const string BGM_PATH = "Sound/BGM";

    private AudioSource _audioSource;
    private AudioClip[] _seClips;
    private AudioClip[] _bgmClips;

    void Awake()
    {
        Prepare();
    }

    /// <summary>
    /// SEを再生する
    /// </summary>
    public void PlaySE(int id)
    {
        Prepare();
        AudioClip clip = GetClip(_seClips, id, "SE");
        if (clip != null)
        {
            // PlayOneShot plays over the current BGM without replacing the source's clip.
            _audioSource.PlayOneShot(clip);
        }
    }

    public void PlaySE(SE se)
    {
        PlaySE((int)se);
    }

    /// <summary>
    /// BGMを切り替えてループ再生する
    /// </summary>
    public void PlayBGM(int id)
    {
        Prepare();
        AudioClip clip = GetClip(_bgmClips, id, "BGM");
        if (clip != null)
        {
            // Play restarts from the beginning, even when the same BGM is requested again.
            _audioSource.clip = clip;
            _audioSource.loop = true;
            _audioSource.Play();
        }
    }

    /// <summary>
    /// AudioSourceとクリップを用意する
    /// </summary>
    private void Prepare()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
            if (_audioSource == null)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        // LoadAll returns an empty array rather than null for an empty folder, so loading is not
        // retried and every id then logs a warning.
        if (_seClips == null)
        {
            _seClips = LoadClips(SE_PATH);
        }
        if (_bgmClips == null)
        {
            _bgmClips = LoadClips(BGM_PATH);
        }
    }

    private static AudioClip[] LoadClips(string path)
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>(path);
        // Ordinal comparison by name: a10 sorts before a2, and uppercase before lowercase.
        System.Array.Sort(clips, (a, b) => string.CompareOrdinal(a.name, b.name));
        return clips;
    }

    private static AudioClip GetClip(AudioClip[] clips, int id, string kind)
    {
        if (id < 0 || id >= clips.Length)
        {
            Debug.LogWarning("SoundManager : " + kind + " " + id + " がありません");
            return null;
        }
        return clips[id];
    }
}
