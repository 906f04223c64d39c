/*
 * Shows one countdown image at a time. init hides all four objects, and setCount calls it before
 * turning on the object for the given step, so at most one image is ever visible.
 */
using UnityEngine;

public class CountDown : MonoBehaviour
{
    [SerializeField]
    private GameObject _count_1;
    [SerializeField]
    private GameObject _count_2;
    [SerializeField]
    private GameObject _count_3;
    [SerializeField]
    private GameObject _count_go;

    

    void Start()
    {
        init();
    }

    void init()
    {
        _count_1.SetActive(false);
        _count_2.SetActive(false);
        _count_3.SetActive(false);
        _count_go.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setCount(int pCount)
    {

        // Clearing first lets steps be sent in any order. Step 0 shows _count_3, 1 shows _count_2,
        // 2 shows _count_1 and 3 shows _count_go; any other value, such as 4 or -1, leaves all
        // four hidden.
        init(); 
    	switch (pCount)
        {
            case 0:
                   _count_3.SetActive(true);
            break;
    	    case 1:
        	       _count_2.SetActive(true);
            break;
        	case 2:
        	       _count_1.SetActive(true);
            break;
        	case 3:
        	       _count_go.SetActive(true);
            break;
    	}
    }


}
