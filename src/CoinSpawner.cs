using UnityEngine;

/// <summary>
/// On AI cars: while spawning, drops a coin every interval seconds a few units behind the car, and
/// with gearChance a gear instead. Stops when the car is killed.
/// </summary>
public class CoinSpawner : MonoBehaviour {

    [SerializeField]
    private float interval = 0.5f;
    [SerializeField, Range(0, 1)]
    private float gearChance = 0.1f;
    [SerializeField]
    private float distanceBehind = 3;

    private bool spawn = true;
    private float timer;
    private CoinController controller;

    void Start()
    {
        controller = FindObjectOfType<CoinController>();
    }

    public void SetSpawn(bool spawn)
    {
        this.spawn = spawn;
    }

    void Update()
    {
        if (!spawn || controller == null || PrefabPool.coin == null)
            return;
        timer += Time.deltaTime;
        if (timer < interval)
            return;
        timer = 0;
        GameObject prefab = PrefabPool.gear != null && Random.value < gearChance ? PrefabPool.gear : PrefabPool.coin;
        Vector3 position = transform.position - transform.forward * distanceBehind;
        controller.Spawn(prefab, position);
    }

    void Killed()
    {
        spawn = false;
    }
}
