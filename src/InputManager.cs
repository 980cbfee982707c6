/*
 * Turns arrow keys and touch swipes into moves on the GameManager each frame. Update reads every
 * touch, keeps a start and end point, and asks SwipeDetection for a direction once the finger has
 * moved. That direction, or a pressed arrow key, calls gm.Move only while the main panel is
 * active. Awake must find the GameManager before Update uses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
	GameManager gm;

	
	public float minSwipeLength = 30f;
	Vector2 currentSwipe;
	
	bool activated = false;

	Vector2 fingerStart;  
	Vector2 fingerEnd;
	/// <summary>
	/// Static, so it is shared by every instance and holds the last result SwipeDetection produced.
	/// </summary>
	public static Swipes direction;
	
	void Awake()
	{
		gm=FindObjectOfType<GameManager>();
	}
	void Start ()
	{
		
		
	}

	void Update()
	{
		int fingerCount = Input.touchCount;
		// Reset to None each frame; with several touches, the last one processed decides the
		// swipe.
		Swipes dir=Swipes.None;
		if (fingerCount > 0)
		{
			for (int i = 0; i < fingerCount; i++)
			{
				
				Touch t = Input.GetTouch(i);
				switch (t.phase)
				{
				    
				case TouchPhase.Began:
				    print("New touch detected at position " + t.position + " , index " + t.fingerId);
				    fingerStart = t.position;
				    activated = false; 
				    break;
				    
				case TouchPhase.Moved:
				    print("Touch index " + t.fingerId + " has moved by " + t.deltaPosition);
				    fingerEnd = t.position; 
				    if (Vector2.Distance(fingerStart, fingerEnd) > 10f) 
					{
						dir=SwipeDetection();
						activated = true;
					}
				    break;
				    
				case TouchPhase.Stationary:
				    print("Touch index " + t.fingerId + " is stationary at position " + t.position);
				    if (Vector2.Distance(fingerStart, fingerEnd) > 10f) 
					{
				        fingerEnd = t.position;
						dir=SwipeDetection();
						activated = true;
					}
				    break;
				    
				case TouchPhase.Ended:
				    print("Touch index " + t.fingerId + " ended at position " + t.position);
				    fingerEnd = t.position;
				    // On release the direction is computed without the 10-unit check, but
				    // minSwipeLength still turns short taps into None.
				    dir=SwipeDetection();
				    activated = true;
				    break;
				    
				case TouchPhase.Canceled:
				    print("Touch index " + t.fingerId + " cancelled");
				    break;
				}
			}
		}

		if(gm.MainPanel.activeSelf)
		{
			if(Input.GetKeyDown(KeyCode.RightArrow) || dir==Swipes.Right)gm.Move(MoveDirection.Right);		
			if(Input.GetKeyDown(KeyCode.LeftArrow) || dir==Swipes.Left)gm.Move(MoveDirection.Left);	
			if(Input.GetKeyDown(KeyCode.UpArrow) || dir==Swipes.Up)gm.Move(MoveDirection.Up);
			if(Input.GetKeyDown(KeyCode.DownArrow) || dir==Swipes.Down)gm.Move(MoveDirection.Down);
			
		}
		
		// Escape reaches the back handler only while the main panel shows and the game-over panel
		// does not.
		if(Input.GetKeyDown(KeyCode.Escape) && gm.MainPanel.activeSelf && !gm.GameOverPanel.activeSelf)
		{	
			gm.HandleBackButton();
		}	
	}
	
	public Swipes SwipeDetection()
	{
		currentSwipe = new Vector2( fingerEnd.x - fingerStart.x, fingerEnd.y - fingerStart.y );
		
		// A drag shorter than 30 units by default returns None and keeps fingerStart, so the drag
		// can keep growing.
		if( currentSwipe.magnitude< minSwipeLength)
		{
			direction = Swipes.None;
			return direction;
		}
		
		// Dividing by pi maps the angle to -1..1; for example, a drag of (0, 50) gives 0.5, which
		// is Up.
		float angle = (Mathf.Atan2 (currentSwipe.y, currentSwipe.x)) / Mathf.PI ;
		
		Debug.Log(angle);
		
		if (angle > 0.375f && angle < 0.625)
		{
			direction=Swipes.Up;	
			Debug.Log("Up");
			
		}	
		else if (angle < -0.375f && angle > -0.625)
		{
			direction=Swipes.Down;
			Debug.Log("Down");
			
		}
		
		else if (angle < -0.875f || angle > 0.875f)
		{
			direction=Swipes.Left;	
			Debug.Log("Left");
		}
		
		else if (angle > -0.125f && angle < 0.125)
		{
			direction=Swipes.Right;	
			Debug.Log("Right");
		}
		
		else if (angle > 0.125f && angle < 0.375)
		{
			direction=Swipes.TopRight;	
			Debug.Log("top right");
		}
		
		else if (angle > 0.625f && angle < 0.875)
		{
			direction=Swipes.TopLeft;	
			Debug.Log("top left");
		}
		else if (angle < -0.125f && angle > -0.375)
		{	
			direction=Swipes.BottomRight;	
			Debug.Log("bottom right");
		}
		else if (angle < -0.625f && angle > -0.875)
		{
			direction=Swipes.BottomLeft;	
			Debug.Log("bottom left");
		}
		// The next swipe is measured from here, so one long drag can produce several moves.
		fingerStart = fingerEnd;
		
		return direction;
		
	}	
	
	
}

/// <summary>
/// Diagonals are detected, but Update turns only the four straight directions into moves.
/// </summary>
public enum Swipes { None, Up, Down, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight };
