/*
 * Cross-fades the Animator on the same object and judges when a state has finished by elapsed time
 * against a length from the character's animation data, not by querying the Animator.
 */
using UnityEngine;

/// <summary>
/// キャラクターのアニメーション管理
/// 同じオブジェクトのAnimatorを切り替え、再生中のステートとその開始時刻を覚えておく
/// </summary>
public class AnimationController : MonoBehaviour
{
    /// <summary>
    /// ステートの長さが分からないときの長さ（秒）
    /// </summary>
    private const float DEFAULT_STATE_LENGTH = 1.0f;

    /// <summary>
    /// クロスフェードの時間（秒）
    /// </summary>
    private const float CROSS_FADE_TIME = 0.1f;

    private Animator _animator;
    private string _currentState;
    private float _stateStartTime;

    /// <summary>
    /// アニメーションを切り替える
    /// </summary>
    public void ChangeAnimation(string stateName)
    {
        Animator animator = GetAnimator();
        if (animator != null)
        {
            animator.CrossFade(stateName, CROSS_FADE_TIME);
        }

        // Name and start time are recorded even without an Animator, so IsFinishedPlaying still
        // works on time alone.
        _currentState = stateName;
        _stateStartTime = Time.time;
    }

    /// <summary>
    /// AnimatorのBoolパラメータを設定する
    /// </summary>
    public void SetBool(string name, bool value)
    {
        Animator animator = GetAnimator();
        if (animator != null)
        {
            animator.SetBool(name, value);
        }
    }

    /// <summary>
    /// 現在のステートが最後まで再生されたか
    /// </summary>
    public bool IsFinishedPlaying()
    {
        if (string.IsNullOrEmpty(_currentState))
        {
            return true;
        }

        // A state of length 1.0 started at 5.2 s reports finished from 6.2 s on.
        return Time.time - _stateStartTime >= GetStateLength(_currentState);
    }

    private Animator GetAnimator()
    {
        if (_animator == null)
        {
            // If no Animator exists, the lookup repeats on each call.
            _animator = GetComponent<Animator>();
        }
        return _animator;
    }

    /// <summary>
    /// ステートの長さ：キャラクターIDのアニメーションデータから、無ければ既定値
    /// </summary>
    private float GetStateLength(string stateName)
    {
        BaseCharacter character = GetComponent<BaseCharacter>();
        // stateLengths is indexed in step with stateNames; a missing character, animation data or
        // state name falls back to 1 second.
        CharacterAnimParameter parameter = character != null ? SingletonMonoBehaviour<DungeonManager>.Instance.AnimationData(character.ID) : null;
        int index = parameter != null ? System.Array.IndexOf(parameter.stateNames, stateName) : -1;
        return index >= 0 ? parameter.stateLengths[index] : DEFAULT_STATE_LENGTH;
    }
}
