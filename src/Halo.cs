using UnityEngine;

public class Halo : MonoBehaviour
{

    private static Halo _instance;

    public GameObject physical;
    public GameObject magic;

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static GameObject GetPhysicalHalo()
    {
        return _instance.physical;
    }

    public static GameObject GetMagicHalo()
    {
        return _instance.magic;
    }

}
