using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One named frame animation.
/// </summary>
[System.Serializable]
public class TM_SpriteAnimation
{
	public string strName;
	public List<Sprite> Frames;
	public float FramesPerSecond = 12.0f;
}

/// <summary>
/// Plays named frame animations on the object's SpriteRenderer, starting on the first one; behavior
/// decides what happens when the current animation reaches its last frame.
/// </summary>
public class TM_SpriteAnimator : MonoBehaviour
{
	public List<TM_SpriteAnimation> Animations;
	public EShepAnimBehavior behavior;
	public float fDelayBeforeStart;

	SpriteRenderer mySpriteRenderer;
	TM_SpriteAnimation currentAnim;
	int iFrame;
	float fFrameTime;
	bool bFinished;

	void Awake()
	{
		mySpriteRenderer = GetComponent<SpriteRenderer>();
		if (Animations.Count > 0)
		{
			currentAnim = Animations[0];
			ShowFrame();
		}
	}

	void Update()
	{
		if (fDelayBeforeStart > 0.0f)
		{
			fDelayBeforeStart -= Time.deltaTime;
			return;
		}
		if (currentAnim == null || bFinished)
		{
			return;
		}

		fFrameTime += Time.deltaTime;
		if (fFrameTime < 1.0f / currentAnim.FramesPerSecond)
		{
			return;
		}
		fFrameTime = 0.0f;

		if (iFrame < currentAnim.Frames.Count - 1)
		{
			iFrame++;
			ShowFrame();
			return;
		}

		switch (behavior)
		{
		case EShepAnimBehavior.loop_idle:
			iFrame = 0;
			ShowFrame();
			break;
		case EShepAnimBehavior.play_once:
			bFinished = true;
			break;
		case EShepAnimBehavior.play_once_and_hide:
			bFinished = true;
			mySpriteRenderer.enabled = false;
			break;
		case EShepAnimBehavior.play_once_and_destroy:
			bFinished = true;
			Destroy(gameObject);
			break;
		case EShepAnimBehavior.play_once_then_idle:
			behavior = EShepAnimBehavior.loop_idle;
			StartIfNotRunning("idle");
			break;
		}
	}

	/// <summary>
	/// Starts the animation unless it is the one running; a finished one starts again.
	/// </summary>
	public void StartIfNotRunning(string strName)
	{
		if (currentAnim != null && currentAnim.strName == strName && !bFinished)
		{
			return;
		}
		currentAnim = Animations.Find(a => a.strName == strName);
		PlayAnim();
	}

	/// <summary>
	/// Switches to the animation; the current one is left as it is, even when finished.
	/// </summary>
	public void SetAnimation(string strName)
	{
		if (currentAnim != null && currentAnim.strName == strName)
		{
			return;
		}
		currentAnim = Animations.Find(a => a.strName == strName);
		PlayAnim();
	}

	/// <summary>
	/// Restarts the current animation from its first frame.
	/// </summary>
	public void PlayAnim()
	{
		iFrame = 0;
		fFrameTime = 0.0f;
		bFinished = false;
		mySpriteRenderer.enabled = true;
		ShowFrame();
	}

	void ShowFrame()
	{
		if (currentAnim != null && currentAnim.Frames.Count > 0)
		{
			mySpriteRenderer.sprite = currentAnim.Frames[iFrame];
		}
	}
}
