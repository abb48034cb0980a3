/*
 * Base for element visuals: resolves an animation path, starts playback through subclass hooks,
 * and polls each frame until playback stops, then reports Completed. Requests also pass down the
 * nextVisual chain. A newer request or SetEnabled(false) cancels the pending wait, and a cancelled
 * wait sends no response.
 */
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public abstract class GameElementVisual : MonoBehaviour
{
    public GameElementVisualPaths data;
    public GameElementVisual nextVisual;


    protected CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    public abstract void ResetVisual();
    public abstract bool CanPlayAnimation(string animationPath);
    protected abstract bool IsPlaying();
    protected abstract void StartAnimationPlayback(string animationPath);

    public Sprite VisualSprite
    {
        get
        {
            return this.GetComponentInChildren<SpriteRenderer>()?.sprite;
        }
    }

    public virtual void SetEnabled(bool enabled)
    {
        if (!enabled)
        {
            // Cancels the pending wait without replacing the source; a later PlayAnimation or
            // SetEnabled(true) creates a fresh one.
            cancellationTokenSource.Cancel();
            return;
        }

        cancellationTokenSource = new CancellationTokenSource();
    }

    public async void PlayAnimation(GameElementAnimationRequest request, System.Action<GameElementAnimationResponse> response)
    {
        string path = data.AnimationPath(request.Animation, request.Variation);

        if (path == string.Empty)
        {
            response?.Invoke(new GameElementAnimationResponse(request, GameElementAnimationResult.NotImplemented));
            return;
        }

        // Forwarded before this visual checks its own support, so in a chain the callback may run
        // once per visual that can play the path.
        if (nextVisual != null)
        {
            nextVisual.PlayAnimation(request, response);
        }

        if (!CanPlayAnimation(path))
        {
            // Only the last visual reports NotImplemented, so an unsupported link mid-chain stays
            // silent.
            if (nextVisual == null)
            {
                response?.Invoke(new GameElementAnimationResponse(request, GameElementAnimationResult.NotImplemented));
            }

            return;
        }

        // Cancelling first ends the previous request's loop, so only the latest request on this
        // visual gets a response.
        cancellationTokenSource.Cancel();
        cancellationTokenSource = new CancellationTokenSource();

        var cancelToken = cancellationTokenSource.Token;

        StartAnimationPlayback(path);

        for (int i = 0; i < 3; i++)
        {
            // Wait 3 frames, give the animation component time to kick in
            await Task.Yield();

            if (cancelToken.IsCancellationRequested)
            {
                return;
            }
        }

        // "Busy wait".
        // Task.Yield returns to Unity's main context before
        // checking the condition again.
        while (IsPlaying())
        {
            if (cancelToken.IsCancellationRequested)
            {
                return;
            }

            await Task.Yield();
        }

        response?.Invoke(new GameElementAnimationResponse(request, GameElementAnimationResult.Completed));
    }
}
