/*
 * What a SplineObject on a road stands for; AI cars and the player truck react to the next one
 * ahead by its type.
 */
public enum SplineObjectType
{
	Undefined,
	Car,
	Player,
	TrafficLight,
	SpeedSign,
	SpeedTrap
}
