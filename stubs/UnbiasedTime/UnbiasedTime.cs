// Stand-in for the UnbiasedTime plugin (a clock the player cannot cheat by changing the device time):
// here it is the device's current time.
using System;

public class UnbiasedTime {
	static UnbiasedTime instance;

	public static UnbiasedTime Instance {
		get {
			if (instance == null) {
				instance = new UnbiasedTime();
			}
			return instance;
		}
	}

	public DateTime Now() {
		return DateTime.Now;
	}
}
