/*
 * Declares an Animation field and empty Start and Update methods, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsMove : MonoBehaviour
{
    private Animation m_Anim;
    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {

    }

}
