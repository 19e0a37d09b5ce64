/*
 * Runs right of way for one approach of an unsignalled crossing, linked to its right, opposite and
 * left approaches. Cars entering the approach box are queued, and the head becomes the registered
 * car. That car's next turn sets direction, and it is made to wait at the stop line until
 * IsAllAIClear passes. When a car reaches an exit box, the neighbour that still had it registered
 * is cleared and promotes its next queued car. Trucks set a reservation flag that neighbours treat
 * as occupied, and the AI manager's destroy-all event resets the queue and car flags.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class CrossingTrigger : MonoBehaviour {

	public CrossingTrigger rightTrigger;
	public CrossingTrigger opposingTrigger;
	public CrossingTrigger leftTrigger;

	/// <summary>
	/// True while a registered car is at this approach; neighbours read it through IsClear and
	/// IsJustWaiting.
	/// </summary>
	public bool isCarWaiting = false;
	public bool isCrossing = false;
	public SplineCarAIController.CarDirection direction = SplineCarAIController.CarDirection.straight;

	private SplineCarAIController car;
	/// <summary>
	/// Arrival order; index 0 is the registered car or the next one to be registered.
	/// </summary>
	private List<SplineCarAIController> waitingCars;
	private bool truckRegistered = false;

	void Awake(){
		//specify registered car and waiting cars collections
		waitingCars = new List<SplineCarAIController>();
	}

	void OnEnable(){
		// Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed trigger
		// off the static event.
		AIManager.OnDestroyAllCars += OnDestroyAllCars;
	}

	void OnDisable(){
		AIManager.OnDestroyAllCars -= OnDestroyAllCars;
	}

	void OnTriggerEnter(Collider collider){
		//register a car at the crossing
		if (!collider.isTrigger){
			SplineCarAIController car = GetCarFromCollider(collider);
			if (car != null){
				RegisterCar(car);
			}
		}
	}

	void OnTriggerExit(Collider collider){
		if (!collider.isTrigger && IsCar(collider, car)){
			//the car was skewed and not cleared correctly
			isCarWaiting = false;
			//remove car from pool
			if(waitingCars.Count > 0){
				waitingCars.RemoveAt(0);
			}
		}
	}

	void OnDestroy(){
		//stop delay when the trigger gets destroyed
		StopAllCoroutines();
	}

	/** 
	 * is called by a CrossingStop trigger that is a part
	 * of this CrossingTrigger
	 * */
	public void OnStopLineTriggerEnter(Collider collider){
		HandleTruckCrossing(collider);
	}

	/** 
	 * is called by a CrossingStop trigger that is a part
	 * of this CrossingTrigger
	 * */
	public void OnStopLineTriggerStay(Collider collider){
		// While not crossing, the registered car's Wait is called every physics step it stays on
		// the line; once IsAllAIClear passes, those calls stop.
		if(IsCar(collider, car)){
			//obtain car at the trigger and check if it is ready to cross
			if(!isCrossing){
				car.Wait();
				if (IsAllAIClear()) {
					isCrossing = true;
				}
			}

		} else if (waitingCars.Count > 0 && IsCar(collider, waitingCars[0])) {
			// A queue head that is not the registered car is promoted when the slot is empty, and
			// told to wait either way.
			HandleMissingReferences();
			if (car == null) {
				RegisterCar(waitingCars[0]);
				isCrossing = false;
			}
			waitingCars[0].Wait();
		} 
	}

	/** 
	 * is called by a CrossingExit trigger that is a part
	 * of this CrossingTrigger
	 * */
	public void OnCrossingExit(Collider collider){
		HandleTruckCrossing(collider);
		if(collider.isTrigger)
		{
			SplineCarAIController car = GetCarFromCollider(collider);
			if(car != null){
				// The neighbour still registered with this car is the approach it came from;
				// clearing it lets that approach promote its next queued car.
				CrossingTrigger triggerVacated = ComesFromTrigger(car);
				if(triggerVacated != null){
					triggerVacated.Clear();
				}
			}
		}
	}

	void OnDestroyAllCars() {
		car = null;
		waitingCars.Clear();
		isCarWaiting = false;
		isCrossing = false;
		direction = SplineCarAIController.CarDirection.straight;
	}

	/**
	 * Called by a car at a crossing to determine if it is
	 * safe for this car to cross the junction
	 * */
	public bool IsAllAIClear(){
		// A car may go when three checks pass: the right approach is clear unless this car turns
		// right, the opposing one is clear when this car turns left or the opposing car does not
		// go straight, and nothing crosses from the left. Otherwise three fallbacks let it go when
		// the other approaches only hold waiting cars.
		bool successful = false;
		bool rightIsClear = true;
		bool oppIsClear = true;
		bool leftIsClear = true;

		//if its stop line also has a right exit then we need to give priority to the right
		if(rightTrigger != null && direction != SplineCarAIController.CarDirection.right){
			rightIsClear = rightTrigger.IsClear();
		}

		//if the car is not going straight across then we need to yield to opposing
		if(opposingTrigger != null && ( direction == SplineCarAIController.CarDirection.left || opposingTrigger.direction != SplineCarAIController.CarDirection.straight )){
			//if the car is going right and is waiting behind this car then its still a valid go regardless of this car
			oppIsClear =opposingTrigger.IsClear() || (opposingTrigger.isCarWaiting && direction == SplineCarAIController.CarDirection.right);
		}

		//left is checked if its crossing as it has a large crossing area
		if(leftTrigger != null && leftTrigger.isCrossing){
			leftIsClear = false;
		}

		if (rightIsClear && oppIsClear && leftIsClear){
			//all cars waiting
			successful = true;
		}

		/**
		 * Waiting is positive for all the below cases, as all the triggers we are checking are in region
		 * of this trigger and are counted as pos
		 * */
		bool leftTriggerAllWaiting = leftTrigger && opposingTrigger && rightIsClear && leftTrigger.IsJustWaiting() && opposingTrigger.IsJustWaiting();
		// E.g. going straight with a car queued on the right: rightIsClear is false, which rules
		// out the first and third fallbacks, so the car goes only if right, opposite and left all
		// hold just-waiting cars.
		bool allTriggerWaiting = rightTrigger && opposingTrigger && leftTrigger && rightTrigger.IsJustWaiting() && opposingTrigger.IsJustWaiting() && leftTrigger.IsJustWaiting();

		// check one 2 way stop line case
		// case that this car is going straight, and the opposing is waiting to go left,
		// also check if the right and left lanes are free
		// and that this trigger is just waiting
		bool oppoTriggerWaiting = opposingTrigger && rightIsClear && leftIsClear && opposingTrigger.IsJustWaiting() && opposingTrigger.direction == SplineCarAIController.CarDirection.left && IsJustWaiting() && direction == SplineCarAIController.CarDirection.straight;

		//if not the usual success case, one of the above cases could be positive
		if (!successful){
			//if one of the above is true, return success true for this check
			if(leftTriggerAllWaiting){
				successful = true;
			}else if (allTriggerWaiting){
				successful = true;
			}else if (oppoTriggerWaiting){
				successful = true;
			}
		}
		return successful;
	}

	/**
	 * returns if the car is waiting but not crossing
	 * */
	public bool IsJustWaiting(){
		return isCarWaiting && !isCrossing;
	}

	/**
	 * If a car is waiting but not in this trigger and is not set to crossing
	 * */
	public bool IsClear(){
		// Queued cars count too, so neighbours yield to a car that has entered the approach box
		// but not reached the line.
		return (!isCarWaiting && !isCrossing && waitingCars.Count == 0 && !truckRegistered);
	}

	public bool IsTruckRegistered() {
		return truckRegistered;
	}

	public void RegisterTruck() {
		truckRegistered = true;
	}

	public void ReleaseTruck() {
		truckRegistered = false;
	}

	/**
	 * called by this trigger and outside this class when a car has fully vacated this trigger
	 * */
	public void Clear(){
		HandleMissingReferences();
		// Clear does not shrink the queue; the head is removed only when the registered car leaves
		// the approach box.
		if(waitingCars.Count > 0 && waitingCars[0] != null) {
			car = waitingCars[0];
			direction = car.GetNextDirectionAtCrossing();
			isCarWaiting = true;
		} else {
			car = null;
			isCarWaiting = false;
		}
		isCrossing = false;
	}

	// registers a car to where its heading next at the next crossing
	private void RegisterCar(SplineCarAIController car){
		HandleMissingReferences();
		// Contains stops a car with several colliders, or one re-entering, from being queued
		// twice.
		if (!waitingCars.Contains(car)) {
			waitingCars.Add(car);
		}
		if (this.car == null && waitingCars.Count > 0) {
			this.car = waitingCars[0];
			isCarWaiting = true;
		}
		if (this.car != null) {
			direction = this.car.GetNextDirectionAtCrossing();
		}
	}

	private bool IsCar(Collider collider, SplineCarAIController car){
		Transform parent = collider.transform.parent;
		if (parent != null && car != null && parent.gameObject == car.gameObject) {
			return true;
		}
		return false;
	}

	private bool IsTruckRegisteredOnCrossing() {
		return (leftTrigger && leftTrigger.IsTruckRegistered() || opposingTrigger && opposingTrigger.IsTruckRegistered() || 
			rightTrigger && rightTrigger.IsTruckRegistered());
	}

	private CrossingTrigger ComesFromTrigger(SplineCarAIController enteredCar) {
		CrossingTrigger result = null;

		if (rightTrigger != null && rightTrigger.car != null &&
			(rightTrigger.car == enteredCar)) {
			result = rightTrigger;
		} else if (opposingTrigger != null && opposingTrigger.car != null &&
			(opposingTrigger.car == enteredCar)) {
			result = opposingTrigger;
		} else if (leftTrigger != null && leftTrigger.car != null &&
			(leftTrigger.car == enteredCar)) {
			result = leftTrigger;
		}

		return result;
	}

	private SplineCarAIController GetCarFromCollider(Collider collider){
		return collider.transform.parent.GetComponent<SplineCarAIController>();
	}

	private void HandleTruckCrossing(Collider collider) {
		// A truck reserves this approach only when no neighbour holds one; otherwise it is leaving,
		// and the approaches release it.
		if (collider.gameObject.layer == 15) { // Truck layer
			if (!IsTruckRegisteredOnCrossing()) {
				RegisterTruck();
			} else {
				ReleaseTruck();
				if (leftTrigger) leftTrigger.ReleaseTruck();
				if (opposingTrigger) opposingTrigger.ReleaseTruck();
				if (rightTrigger) rightTrigger.ReleaseTruck();
			}
		}
	}

	private void HandleMissingReferences() {
		RemoveMissingReferencesFromTrigger(this);
		RemoveMissingReferencesFromTrigger(rightTrigger);
		RemoveMissingReferencesFromTrigger(opposingTrigger);
		RemoveMissingReferencesFromTrigger(leftTrigger);
	}

	private void RemoveMissingReferencesFromTrigger(CrossingTrigger trigger) {
		if (trigger != null) {
			// Only destroyed cars at the front are removed; one further back stays until it
			// reaches the front.
			while (trigger.waitingCars.Count > 0 && trigger.waitingCars[0] == null) {
				trigger.waitingCars.RemoveAt(0);
			}
			// isCrossing is reset only on a trigger whose registered car no longer exists.
			if (trigger.car == null) {
				trigger.isCrossing = false;
			}
		}
	}

}
