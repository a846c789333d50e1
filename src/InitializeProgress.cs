/*
 * Advances a percentage from 0 to 100 at 50 points per second, so about two seconds. It shows the
 * value rounded up as "N%" and fires onComplete once, on the frame it reaches 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitializeProgress : MonoBehaviour
{
	public delegate void OnComplete();

	[SerializeField]
	private Text text;

	private float progress;

	public OnComplete onComplete;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (progress >= 100)
		{
			return;
		}

		progress += 50 * Time.deltaTime;
		if (progress >= 100)
		{
			progress = 100;
			if (onComplete != null)
			{
				onComplete();
			}
		}

		Display();
	}

	private void Display()
	{
		int roundProgress = Mathf.CeilToInt(progress);
		text.text = roundProgress + "%";
	}
}
