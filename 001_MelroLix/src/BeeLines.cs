/*
 * Moves its object toward the top transform and, once close, shrinks it and gives the bag button a
 * taller, highlighted look. It then fires onEnd, optionally destroys itself and restores the
 * button. Play captures the start and end positions, and Update does all the work while isPlaying
 * is set.
 */
using System.Collections;  
using System.Collections.Generic;  
using UnityEngine;  



public class BeeLines : MonoBehaviour
{ 
	
	public float	duration = 1;

	public float	lerpSpeed = 1;

	public Transform	top;
	
	public bool		ifAutoDestroy = true;		
	
	public float	delayDestoryTime = -1;
	
	public GameObject bagbutton;


	Vector3 	startPos;
	Vector3 	endPos;
	
	float  		usedTime;
	
	bool 		isPlaying;
	 
	public float delaytime;
	
	// Use this for initialization
	void Start ()
	{


		// A negative delay turns off the automatic start, so other code must then call Play.
		if (delaytime < 0)
		{
			return;
		}
		Invoke("Play",delaytime);



		
	}
	
	public VoidDelegate onEnd;

	public VoidDelegate onDestroy;
	
	public void Play()
	{

		normalLep = transform.position.x == top.position.x;

		startPos = transform.position;
		
		endPos = top.position;
		
		usedTime = 0;
		
		isPlaying = true;
	}

		

	//计算一元二次方程的系数
	private float GetA(float testX, float testY, float x1, float x2)

	{
		
		return testY / ((testX - x1) * (testX - x2));
		
	}

	bool normalLep;

	void Update () 
	{ 
		if (!isPlaying)
		{
			return;
		}
		
		usedTime += Time.deltaTime;

		Vector3 pos;

		//缩放系统
		Vector3 scaleNum = transform.localScale;
		// Lerp clamps its factor to 1, so with lerpSpeed 1 the object is halfway after 0.5 seconds
		// and at endPos after one second.
		pos =  Vector3.Lerp(startPos, endPos, usedTime * lerpSpeed); 

		transform.position = pos;

		float distance = Vector3.Distance(endPos,pos);
		if (distance < 0.3f)
		{
			WaitforTime(100,scaleNum);


			// scaleNum is a copy of the current scale, cut by 0.1 per axis and clamped to 0.5. It
			// is written back only inside 0.12 units, so from then on the object shrinks 0.1 per
			// frame, e.g. 1 to 0.5 in five frames.
			scaleNum.x -= 0.1f;
			scaleNum.y -= 0.1f; 
			if (scaleNum.x <= 0.5f)
			{
				scaleNum.x = 0.5f;
			}

			
			
			if (scaleNum.y <= 0.5f)
			{
				scaleNum.y = 0.5f;
			}
			
			
			if(distance < 0.12)
			{
				transform.localScale = scaleNum;

				//背包按钮缩放
				Vector3 buttonScale = bagbutton.transform.localScale;
				buttonScale.y = 61;
				bagbutton.transform.localScale = buttonScale;
				UISprite sprite = bagbutton.GetComponent<UISprite>();
				sprite.spriteName = "主界面-功能按钮-背包-划过";
				 
			
			}

			
			// The countdown runs only inside 0.3 units; with the default of -1 the animation ends
			// on the first such frame.
			delayDestoryTime -= Time.deltaTime;
			
			if (delayDestoryTime <= 0) 
			{
				transform.position = endPos;
				End();

				 
				
			}
			
			
	}	
	}
	
	
	
	private void End()
	{
		isPlaying = false;
		
		if (onEnd != null)
		{
			onEnd(this);
		}
		
		if (ifAutoDestroy)
		{
			DestroyObject(gameObject, delayDestoryTime);
		}


		ReBackScalY();
	}
	
	private void OnDestroy()
	{
		if (onDestroy != null)
		{
			onDestroy(this);
			
		}
	}
	
	public delegate void VoidDelegate(BeeLines beeline);


	//复原UI 缩放


	private void ReBackScalY()
	{
		Vector3 buttonScale = bagbutton.transform.localScale;
		buttonScale.y = 49;
		bagbutton.transform.localScale = buttonScale;
		UISprite sprite = bagbutton.GetComponent<UISprite>();
		sprite.spriteName = "主界面-功能按钮-背包";
		
	}

	//缩放动画结束等待时间
	private  System.Collections.IEnumerator WaitforTime(float time,Vector3 currentscale)
	{
		yield return new WaitForSeconds(time);
	}
}
