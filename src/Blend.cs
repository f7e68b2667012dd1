/*
 * Moves a value toward a target at a fixed rate per second. After target is set, each Update call
 * steps value by speed times deltaTime without overshooting, and finished turns true once the two
 * are equal.
 */
using UnityEngine;

struct Blend
{
	private float value_;
	private float target_;
	private float speed_;

	public Blend(float speed, float value)
	{
		value_ = value;
		target_ = value;
		speed_ = speed;
	}

	public float target
	{
		get
		{
			return target_;
		}
		set
		{
			target_ = value;
		}
	}

	public float speed
	{
		get
		{
			return speed_;
		}
		set
		{
			speed_ = value;
			if (speed_ <= 0)
			{
				Debug.LogError("Speed (" + speed_ + ") must be positive");
			}
		}
	}

	public float value
	{
		get
		{
			return value_;
		}
		set
		{
			value_ = value;
		}
	}

	public float smoothValue
	{
		get
		{
			// SmoothStep eases the linear value. For example, 0.5 stays 0.5, but 0.25 maps to
			// 0.15625.
			return Mathf.SmoothStep(0, 1, value_);
		}
	}

	public void Update()
	{
		if (value_ < target_)
		{
			value_ += speed_ * Time.deltaTime;
			if (value_ > target_) value_ = target_;
		}
		else if (value_ > target_)
		{
			value_ -= speed_ * Time.deltaTime;
			if (value_ < target_) value_ = target_;
		}
	}

	public bool finished
	{
		get
		{
			return value_ == target_;
		}
	}
}
