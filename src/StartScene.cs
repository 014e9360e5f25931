using UnityEngine;

public class StartScene : MonoBehaviour 
{
	//do we finish tutorial
	public bool tutorFinish;
	
	void Start()
	{
		tutorFinish = GlobalStorage.Init.checkTutor();
		if (tutorFinish)
		{
			Application.LoadLevel("MainMenuScene");
		}
		else
		{
			// Invoke calls Loading by name after 5 seconds, so renaming that method stops Stage1
			// from loading.
			Invoke("Loading", 5);
		}
	}

	//if you need check tutor
	private void CheckTutor()
	{

	}

	//start work otherwise
	private void Loading()
	{
		Application.LoadLevel("Stage1");
	}

	void Update()
	{

	}
}
