/*
 * A hint marker that spins about its own vertical axis and whose texture and tint can be set.
 */
using UnityEngine;

public class GCommandHint : MonoBehaviour
{    
    private readonly float rotatingSpeed = 30f;

    private Material hintMat;
    private Transform thisTransfrom;

    void Awake()
    {
        thisTransfrom = transform;
        hintMat = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        // At 30 degrees a second, a full turn takes 12 seconds.
        thisTransfrom.Rotate(0, rotatingSpeed * Time.deltaTime, 0, Space.Self);
    }

    public void SetTexture(Texture texture)
    {
        hintMat.mainTexture = texture;
    }

    public void SetColor(Color col)
    {
        hintMat.color = col;
    }
}
