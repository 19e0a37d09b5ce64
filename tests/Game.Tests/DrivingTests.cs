using UnityEngine;
using Xunit;

public class DrivingTests
{
	static DrivingScene Drive(int city = 0)
	{
		TestGame.Reset();
		TestGame.Start();
		DrivingScene.Profile(city);
		DataManager.Instance.settings.steeringType = SettingData.SteeringType.Buttons;
		return new DrivingScene(city).Run();
	}

	// J23: the selected truck stands on the ground at its garage's marker, the HUD shows its speed, gear and the
	// player's money, and the pedal and steering buttons reach the truck's controller.
	[Fact]
	public void StartDrivingPlacesTheTruckAndTheHudFollowsIt()
	{
		DrivingScene d = Drive();
		Transform marker = CompanyArea.Get(0).truckMarker;
		Assert.Equal("PlayerTruck_truck_f8", d.Truck.name);
		Assert.Equal(new Vector3(marker.position.x, 1f, marker.position.z), d.Truck.transform.position);

		Drivetrain drivetrain = d.Truck.GetComponent<Drivetrain>();
		drivetrain.velo = 20f;
		drivetrain.gear = 3;
		TestGame.Frames(30);
		Assert.Equal("72 km/h", d.Hud.speedmeter.tk2dtextMesh.text);
		Assert.Equal("2", d.Gear.text);
		Assert.Equal("10000", d.Hud.statusInfo.GetComponent<StatusInfo>().money.text);

		MobileCarController car = d.Truck.GetComponent<MobileCarController>();
		d.Hud.buttonThrottle.SimulateDown();
		d.Hud.buttonSteerLeft.SimulateDown();
		TestGame.Frames(5);
		Assert.Equal(1f, car.throttle);
		Assert.True(car.steering < 0f);
		drivetrain.velo = 125f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(0.5f, car.throttle);
		d.Hud.buttonThrottle.SimulateUp();
		d.Hud.buttonSteerLeft.SimulateUp();
		d.Hud.buttonBrake.SimulateDown();
		TestGame.Frames(60);
		Assert.Equal(0f, car.throttle);
		Assert.Equal(1f, car.brake);
		Assert.Equal(0f, car.steering);
	}

	// A saved profile outside a garage starts where the truck was left.
	[Fact]
	public void TruckStartsAtItsSavedPositionOutsideAGarage()
	{
		TestGame.Reset();
		TestGame.Start();
		PlayerData p = DrivingScene.Profile();
		p.isInGarage = false;
		p.truckPosition = new Vector3(2100, 0, 2325);
		DrivingScene d = new DrivingScene(0).Run();
		Assert.Equal(new Vector3(2100, 1, 2325), d.Truck.transform.position);
	}

	// J23: cruise control pulls up to the chosen speed, leaves a dead zone above it, brakes beyond that, and a pedal
	// switches it off.
	[Fact]
	public void CruiseControlHoldsTheChosenSpeed()
	{
		DrivingScene d = Drive();
		Tempomat tempomat = d.Hud.tempomat;
		MobileCarController car = d.Truck.GetComponent<MobileCarController>();
		Drivetrain drivetrain = d.Truck.GetComponent<Drivetrain>();
		TestGame.Click(tempomat.showButton);
		TestGame.Click(tempomat.tempoButtons[2].button);
		Assert.Equal("80", tempomat.tempoButtons[2].text.text);

		drivetrain.velo = 77f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(0.6f, car.throttle, 3);
		drivetrain.velo = 84f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(0f, car.throttle + car.brake);
		drivetrain.velo = 92f / 3.6f;
		TestGame.Frames(2);
		Assert.Equal(1f, car.brake);

		d.Hud.buttonBrake.SimulateDown();
		TestGame.Frames(2);
		Assert.False(tempomat.isEnabled);
		Assert.True(tempomat.showButton.gameObject.activeSelf);
	}
}
