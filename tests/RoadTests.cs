using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RoadTests
{
	// A Section holding one Road with its pooled Vehicles, as a scene holds them.
	static (Section section, Vehicle[] vehicles) buildRoad(int vehicleCount)
	{
		Engine.Clear();
		Engine.BeginLoad();
		Section section = new GameObject("Intersection").AddComponent<Section>();
		section.isIntersection = true;
		section.allPhysicsObjects = new Rigidbody[0];
		Road road = new GameObject("Road").AddComponent<Road>();
		road.transform.SetParent(section.transform);
		GameObject start = new GameObject("PathStart"), end = new GameObject("PathEnd");
		start.transform.position = new Vector3(-10f, 0f, 0f);
		end.transform.position = new Vector3(10f, 0f, 0f);
		road.path = new[] { start.transform, end.transform };
		road.minSizeBetween = road.maxSizeBetween = 0.1f;
		road.allVehicles = Enumerable.Range(0, vehicleCount).Select(i =>
		{
			GameObject go = new GameObject("Vehicle" + i) { tag = "PhysicsObstacle" };
			go.transform.SetParent(road.transform);
			go.AddComponent<Rigidbody>().isKinematic = true;
			Vehicle v = go.AddComponent<Vehicle>();
			v.road = road;
			v.animator = go.AddComponent<Animator>();
			v.size = 0.1f;
			return v;
		}).ToArray();
		section.roads = new[] { road };
		Engine.EndLoad();
		Application.targetFrameRate = 60;
		section.saveAllPhysicsData();
		return (section, road.allVehicles);
	}

	[Fact]
	public void setRoadInfoFillsUpToTheLimitAndFinishedVehiclesReturnToThePool()
	{
		var (section, vehicles) = buildRoad(5);
		section.setRoadInfo(0.5f, 3);
		Vehicle[] onRoad = vehicles.Where(v => v.gameObject.activeSelf).OrderBy(v => v.progress).ToArray();
		Assert.Equal(3, onRoad.Length);
		Assert.All(onRoad, v => Assert.Equal(0.5f, v.speed));
		Assert.Equal(0f, onRoad[0].progress);
		Assert.True(onRoad[1].progress > 0f && onRoad[2].progress > onRoad[1].progress && onRoad[2].progress < 1f);

		var (single, pair) = buildRoad(2);
		single.setRoadInfo(1f, 1);
		Vehicle first = pair.Single(v => v.gameObject.activeSelf);
		Engine.Frames(63);
		// The first car crossed in 1 s and went back to the pool; the chain's next spawn took the other one.
		Assert.False(first.gameObject.activeSelf);
		Assert.True(pair.Single(v => v != first).gameObject.activeSelf);
		Engine.Frames(45);
		// The one left in the pool is the returned car, so the chain's next spawn takes it again.
		Assert.True(first.gameObject.activeSelf);
		Assert.True(first.progress < 0.5f);

		// One car: the chain finds the pool empty while it is on the road and spawns it again once it is back.
		var (lone, one) = buildRoad(1);
		lone.setRoadInfo(1f, 1);
		Engine.Frames(70);
		Assert.True(one[0].gameObject.activeSelf && one[0].progress < 0.5f);
	}
}
