using UnityEngine;

/// <summary>
/// The player's car. A drag launches it and steers it from the heading saved when the drag began;
/// crashes, pickups, jumps and near misses are reported to GameController, or to tutorialController
/// when that is set (the tutorial scene).
/// </summary>
public class PlayerCar : MonoBehaviour
{
	public Rigidbody rigidBody;
	public string carName;
	public bool locked;
	public float minSpeed;
	public float maxSpeed;
	public ParticleSystem closeCallEffect;
	public TutorialGameController tutorialController;

	float savedAngle;
	float speed;

	public void savePosition()
	{
		if (locked)
		{
			return;
		}
		savedAngle = transform.localEulerAngles.y;
	}

	public void launch()
	{
		if (locked)
		{
			return;
		}
		rigidBody.isKinematic = false;
		rigidBody.velocity = transform.forward * speed;
	}

	/// <summary>
	/// angle comes from the drag, 270..450: a straight-down drag (360) keeps the saved heading.
	/// </summary>
	public void setNewAngle(float angle, float dist, float t)
	{
		if (locked)
		{
			return;
		}
		Vector3 angles = transform.localEulerAngles;
		angles.y = savedAngle + (angle - 360f);
		transform.localEulerAngles = angles;
		rigidBody.velocity = transform.forward * speed;
	}

	public void setNewSpeed(float t)
	{
		if (locked)
		{
			return;
		}
		speed = Mathf.Lerp(minSpeed, maxSpeed, t);
		rigidBody.velocity = transform.forward * speed;
	}

	public void onCloseCall(Vector3 pos)
	{
		closeCallEffect.transform.position = pos;
		closeCallEffect.Play();
		if (tutorialController != null)
		{
			tutorialController.addPoint();
		}
		else
		{
			GameController.instance.addPoint();
			GameController.instance.achievementsManager.incrementChallenge(ChallengeType.Traffic);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		checkCrash(collision.gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		CashController cash = other.GetComponent<CashController>();
		if (cash != null)
		{
			cash.hide();
			if (tutorialController != null)
			{
				tutorialController.addCash();
			}
			else
			{
				GameController.instance.addCash();
			}
		}
		else
		{
			checkCrash(other.gameObject);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Ramp") && tutorialController == null)
		{
			GameController.instance.achievementsManager.incrementChallenge(ChallengeType.Jump);
		}
	}

	/// <summary>
	/// Props, obstacle sets and traffic are tagged "PhysicsObstacle"; they and bugs end the run. The
	/// lock keeps a crashed car from losing again while it slides.
	/// </summary>
	void checkCrash(GameObject other)
	{
		bool isBug = other.CompareTag("Bug");
		if (locked || !(isBug || other.CompareTag("PhysicsObstacle")))
		{
			return;
		}
		locked = true;
		if (tutorialController != null)
		{
			tutorialController.resetGame();
			return;
		}
		if (isBug)
		{
			GameController.instance.achievementsManager.incrementChallenge(ChallengeType.Bug);
		}
		GameController.instance.analytics.logEvent("Lost", "type", "Crash");
		GameController.instance.onLose();
	}
}
