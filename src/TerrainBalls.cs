/*
 * Spawns coloured physics balls ahead of the truck. OnEnable instantiates numBalls child balls,
 * Update moves the next ball in turn every timeDelay seconds to a random point around the truck's
 * projected position with a random size and velocity, and OnDisable destroys them.
 */
using UnityEngine;

public class TerrainBalls : MonoBehaviour {
	//Constants
	private const int MAX_BALLS = 16;
	
	//Inspector
	public GameObject ballPrefab;
	
	public int numBalls = 32;
	public float minSize = 5;
	public float maxSize = 50;
	public float range = 20;
	public float timeDelay = 0.5f;
	public float veloRange = 1;
	public float lookAheadFactor = 10;
	
	//Private Fields
	private GameObject[] balls;
	/// <summary>
	/// Next ball to reposition; it wraps at the smaller of MAX_BALLS and the array length.
	/// </summary>
	private int ballIdx;
	private float time;
	private Drivetrain drivetrain;
	private Transform truckPosition;

	
	//Methods
	private void Start(){
	}
	
	private void OnEnable(){
		balls = new GameObject[numBalls];
		ballIdx = 0;
		time = timeDelay;
		
		for (int i = 0; i < numBalls; i++){
			var ball = (GameObject)GameObject.Instantiate(ballPrefab, new Vector3(0, 0, 0), new Quaternion());
			ball.GetComponent<MeshRenderer>().material.color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1);
			ball.transform.parent = this.gameObject.transform;
			ball.layer = 15;
			balls[i] = ball;
		}
	}
	
	private void OnDisable(){
		foreach(var ball in balls){
			GameObject.Destroy(ball);
		}
		balls = null;
	}
	
	private void Update(){
		time -= Time.deltaTime;
		if (time < 0){
			time = timeDelay;			
			
			var truck = GameManager.Instance.Truck;			
			drivetrain = truck.GetComponent<Drivetrain>();
			
			// Looks ahead along the truck's forward axis by velo times lookAheadFactor; e.g. velo
			// 2 with factor 10 puts the centre 20 units ahead.
			var position = truck.transform.position + (truck.transform.forward * drivetrain.velo * lookAheadFactor);
			
			var size = Random.Range(minSize, maxSize);
			position.x += Random.Range(-range, range);
			position.z += Random.Range(-range, range);
			position.y += 100; // start ball above the truck
			position.y -= size; // start ball below terrain
			
			balls[ballIdx].rigidbody.velocity = new Vector3(Random.Range(-veloRange, veloRange), Random.Range(-veloRange, veloRange), Random.Range(-veloRange, veloRange));
			balls[ballIdx].transform.localScale = new Vector3(size, size, size);
			balls[ballIdx].transform.position = position;
			ballIdx++;
			// With the default numBalls of 32 the index cycles through 0 to 15, so only the first
			// 16 balls are moved.
			ballIdx %= Mathf.Min(MAX_BALLS, balls.Length);
		}
	}
	
	
}
