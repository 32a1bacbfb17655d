/*
 * Previews one effect prefab at a time. Z and X step backward and forward through a fixed index
 * range of 0 to 99, wrapping at both ends, and C spawns the current effect again. Each spawn
 * checks whether the current name appears in Effect2Names: listed effects are placed just above
 * the ground at height 0.01, and all others at height 5. The label is refreshed every frame from
 * i, so EffectNames and Effect must line up index for index.
 */
using UnityEngine;
using UnityEngine.UI;

public class csShowAllEffect : MonoBehaviour {

	//Effect list
	public string[] EffectNames;

	//Effect list
	public string[] Effect2Names;

	//Effect list
	public Transform[] Effect;

    //Text element ui
    public Text Text1;

    //Start effect number
    int i = 0;

    //extra int
    int a = 0;

	//Instantiate start effect
	void Start ()
	{
        //Instantiate effect
        Instantiate(Effect[i], new Vector3(0, 5f, 0), Quaternion.identity);
	}
	
	//check BUTTON and CreateEffect
	void Update ()
	{
        //write text in ui
        Text1.text = (i + 1) + ":" + EffectNames[i];

		//if you push 2 button
		if (Input.GetKeyDown ("z")) { 
			//select previous effect and decrease if is less 
			if (i <= 0) { i = 99;} else {i--;}

            //Change the rotation of the Instantiate if 11 to 20
            a = 0;

            // Linear search. Breaking on a match leaves a below Effect2Names.Length, which
            // suppresses the high spawn below.
            while (a<Effect2Names.Length)
            {
               if(EffectNames[i]==Effect2Names[a])
                {
                    Instantiate(Effect[i], new Vector3(0, 0.01f, 0), Quaternion.identity);
                    break;
                }
               a++;
            }

            // The comparison reads a before the post-increment, so it is true only when the search
            // ran off the end; with three listed names, for example, a reaches 3.
            if (a++ == Effect2Names.Length)
            {
                Instantiate(Effect[i], new Vector3(0, 5f, 0), Quaternion.identity);
            }
        }

        //if you push 3 button
        if (Input.GetKeyDown ("x")) { 
			//select next effect and increase if is more 
			if (i < 99) {i++;} else {i = 0;}

            //Change the rotation of the Instantiate if 11 to 20
            a = 0;

            while (a < Effect2Names.Length)
            {
                if (EffectNames[i] == Effect2Names[a])
                {
                    Instantiate(Effect[i], new Vector3(0, 0.01f, 0), Quaternion.identity);
                    break;
                }
                a++;
            }

            if (a++ == Effect2Names.Length)
            {
                Instantiate(Effect[i], new Vector3(0, 5f, 0), Quaternion.identity);
            }
        }

        //if you push 1 button
        if (Input.GetKeyDown ("c")) { 
			//Instantiate effect
            a = 0;

            while (a < Effect2Names.Length)
            {
                if (EffectNames[i] == Effect2Names[a])
                {
                    Instantiate(Effect[i], new Vector3(0, 0.01f, 0), Quaternion.identity);
                    break;
                }
                a++;
            }

            if (a++ == Effect2Names.Length)
            {
                Instantiate(Effect[i], new Vector3(0, 5f, 0), Quaternion.identity);
            }
        }
    }
}
