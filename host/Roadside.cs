// The run's roadside, off the lanes, 200 m down the road and under the generator so it stays with the
// road: a gas station with its fuel pickup on the right, a lane restriction and a kill zone (the water's
// edge) on the left.
using UnityEngine;

public static partial class Scenes
{
    static void Roadside(Transform world)
    {
        GameObject station = Hazard("GasStation", world, new Vector3(13, 0, 240), new Vector3(6, 4, 16), false);
        Add<MeshRenderer>(station, "sharedMaterials", new[] { new Material((Shader)null) { name = "Station" } });
        GameObject blast = Prefab("GasExplosion");
        Add<ParticleSystem>(blast);
        Add<DestroyAfterTime>(blast, "time", 3f);
        Add<GasStation>(station, "explosion", blast, "material", new Material((Shader)null) { name = "Burnt" });

        GameObject fuel = Obj("FuelAdder", world);
        fuel.transform.localPosition = new Vector3(11.5f, 0.75f, 228);
        Add<SphereCollider>(fuel, "radius", 1.5f, "isTrigger", true);
        Add<FuelAdder>(fuel, "gas", station.GetComponent<GasStation>(), "sound", Clip("fuel"));

        Add<Restriction>(Hazard("Restriction", world, new Vector3(-10.5f, 0, 220), new Vector3(3, 4, 20), true));
        Add<KillCarOnTrigger>(Hazard("KillZone", world, new Vector3(-13, 0, 260), new Vector3(6, 4, 30), true));
    }

    static GameObject Hazard(string name, Transform world, Vector3 at, Vector3 size, bool trigger)
    {
        GameObject go = Obj(name, world);
        go.transform.localPosition = at;
        Box(go, new Vector3(0, size.y / 2, 0), size, trigger);
        return go;
    }
}
