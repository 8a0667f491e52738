/*
 * At start, gives each die a rigidbody without gravity. Then, on every physics step, pushes each
 * die with a force along its own position vector, so the dice keep accelerating away from the
 * world origin.
 */
using UnityEngine;

public class DiceController : MonoBehaviour {
	public Transform[] dices;
	// Use this for initialization
	void Start () {

		for(int i=0;i<dices.Length;i++){
            if (dices[i] != null)
            {
                
                // FixedUpdate reaches the rigidbody through go.rigidbody, so it has to be added
                // here first.
                dices[i].gameObject.AddComponent<Rigidbody>();
                dices[i].gameObject.rigidbody.useGravity = false;
            }
		}

	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Applies the force to the given target object and target position, to make object continues to keep on operation to the velocity.
    /// </summary>
    /// <param name="force">Force.</param>
    /// <param name="target">Target.</param>
    /// <param name="go">Go.</param>
    void ApplyForce(Vector3 force, Vector3 target,GameObject go)
    {
        go.rigidbody.AddForceAtPosition(force, target);
    }
	void ApplyForce(Vector3 force, GameObject go)
	{
		go.rigidbody.AddForce(force);
	}


    /// <summary>
    /// Applies the force to the given Rigidbody, and make the velocity created from the center of target object.
    /// </summary>
    /// <param name="body">Body.</param>
    void ApplyForce(Rigidbody body)//施加一个力方法
    {
        Vector3 force = body.transform.position - this.transform.position;    //计算施加力的方向
        body.AddForceAtPosition(force.normalized, this.transform.position);//将力添加到指定对象和指定位置
    }
    void FixedUpdate()
    {
      for(int i=0;i<dices.Length;i++)
			{
                if (dices[i] == null)
                {
                    // A null entry ends the whole loop for this step, so dice after it get no
                    // force.
                    return;
                }
                // The force is the position scaled by 1.001: a die at (0,0,2) is pushed by about
                // (0,0,2.002).
                ApplyForce(dices[i].position + dices[i].position * 0.001f, dices[i].gameObject);
			}
    }
}
