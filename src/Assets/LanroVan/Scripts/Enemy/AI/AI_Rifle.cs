using UnityEngine;

/// <summary>
/// Rocket moves by its rigidbody velocity and is removed after its first collision or after 3
/// seconds, whichever comes first.
/// </summary>
public class Rocket : MonoBehaviour {
	
	public float RocketSpeed = 40f;
	public Transform Explosion;
	public ParticleEmitter TrailParticles;
	
/// <summary>
/// 初始化火箭
/// </summary>
	void Start() {
		//添加速度火箭 火箭喷射粒子他们将被自动激活时自动启用
		rigidbody.velocity = transform.forward * RocketSpeed;
		// Velocity is set once, from the forward direction at spawn, so turning the rocket later
		// does not steer it.
		TrailParticles.emit = true;
	}

/// <summary>
/// 激活功能的火箭
/// </summary>
	void OnEnable() {
		//如果未调用/更新计数器激活的火箭。 这改善了性能。
		if(!IsInvoking("DisableRocket"))
			Invoke("DisableRocket", 3);
	}

/// <summary>
/// 处理火箭与撞击事件。
/// </summary>
/// <param name='collision'>撞击hìt信息</param>
	void OnCollisionEnter(Collision collision) {
		//购买火箭碰撞点和法向量在瞬间产生爆炸。
		Quaternion collisionRotation = Quaternion.FromToRotation(Vector3.up, collision.contacts[0].normal);
		//爆炸化身
		Instantiate(Explosion, collision.contacts[0].point, collisionRotation);
		DisableRocket();
	}

/// <summary>
/// 失效能力的火箭。
/// </summary>
	void DisableRocket() {
		// Destroy takes effect at the end of the frame, so the object is deactivated first and
		// gets no further collisions this frame.
		gameObject.SetActive(false);
		TrailParticles.emit = false;
		Destroy(gameObject);
	}
}
