/*
 * Base creature AI that switches between idling and the actions supplied by LDAIDoActionComponent
 * children. While idling, it asks every action component for a target; a component that finds one
 * sets the state and becomes the current action, whose TakeAction then drives later states. Each
 * frame the movement goal follows the current action. A creature stuck for more than 3 seconds is
 * moved straight to that goal.
 */
using UnityEngine;
using TMPro;

public class LDBaseCreatureAI : LDGameActor 
{
	[Header("Base AI Values")]
	[Tooltip("Time between deciding what to do next if just chillin'")]
	public Vector2 MinMaxChillTime;
	[Tooltip("Timer to return from celebrating to actual work")]
	public Vector2 MinMaxCelebrationTime;

	[Header("Debug Jibba")]
	public TextMeshPro txtThinking;

	private ECreatureAIState aiState;
	private LDAIDoActionComponent[] listActionComponents;
	private LDAIDoActionComponent myCurrentAction;
	/// <summary>
	/// Counts down while idle. The first decision comes after 1 second.
	/// </summary>
	private float fTimeUntilChangeFromChillin = 1f;
	private float fStuckTime;
	private float fAintGotShitToDoTimer;
	protected GameManager theGame;

	protected LDGameActor myAnchorActor;



	////////////////////////////////////////////////////////////////////
	private ECreatureAIState GetState()
	{
		return aiState;
	}


	protected override void Awake()
	{
		base.Awake();
		theGame = GameManager.GetGame();		
	}

	protected override void Start() 
	{
		base.Start();
		aiState = ECreatureAIState.chillin;
		// Action components are collected from children in Start, after the AI manager
		// registration, and each one is then told so it can register its own role.
		listActionComponents = GetComponentsInChildren<LDAIDoActionComponent>();
		theGame.theAIManager.RegisterAI(this);
		if (listActionComponents != null)
		{
			for (int i = 0; i < listActionComponents.Length; i++)
			{
				listActionComponents[i].OnRegisterAI();
			}
		}
	}
	////////////////////////////////////////////////////////////////////
	protected override void Update() 
	{
		base.Update();
		// Nothing below runs outside gameplay, though the base update still does.
		if (theGame.GetGameState() != EGameState.gameplay)
		{
			return;
		}

		if (txtThinking != null)
		{
			txtThinking.text = string.Empty;
		}
		switch (aiState)
		{
		case ECreatureAIState.chillin:
			fTimeUntilChangeFromChillin -= Time.deltaTime;
			if (fTimeUntilChangeFromChillin <= 0f)
			{
				for (int i = 0; i < listActionComponents.Length; i++)
				{	
					// Every component is polled. If several find work, the last one in child order
					// becomes the current action.
					bool foundSomething = listActionComponents[i].FigureOutWhereToGo();
					if (foundSomething == false)
					{
						// This is incremented once per failing component per frame, so with
						// several components it passes 2 seconds sooner.
						fAintGotShitToDoTimer += Time.deltaTime;
						if (fAintGotShitToDoTimer > 2f)
						{
							// The creature gives up, rolls a new idle time and wanders to a random
							// point 10 to 19 units away; the integer Random.Range excludes 20.
							fTimeUntilChangeFromChillin = Random.Range(MinMaxChillTime.x, MinMaxChillTime.y);
							myCurrentAction = null;
							SetState(ECreatureAIState.chillin);

							if (myMovementComponent != null)
							{
								Vector2 vPosAroundMe = Random.insideUnitCircle * Random.Range(10, 20);
								myMovementComponent.SetGoalPosition((Vector2)vWorldPos + vPosAroundMe);
							}
						}
					}
					else
					{
						fAintGotShitToDoTimer = 0f;
						if (SetState(listActionComponents[i].myStateIfActive) == listActionComponents[i].myStateIfActive)
						{
							myCurrentAction = listActionComponents[i];
						}
					}
				}
			}
			break;
		default:
			{
				if (myCurrentAction != null)
				{	
					// An action returns the next state. Returning chillin sends the creature back
					// to idle polling.
					SetState(myCurrentAction.TakeAction(GetState()));
				}
			}
			break;
		}

		if (myMovementComponent != null)
		{
			if (myCurrentAction != null)
			{
				myMovementComponent.SetGoalPosition(myCurrentAction.WhereShouldIGo());
			}

			if (myMovementComponent.WasIStuckThisTick() && myCurrentAction != null)
			{
				// Stuck time grows while stuck and decays at the same rate otherwise, so brief
				// snags never reach the 3 second limit.
				fStuckTime += Time.deltaTime;
				if (fStuckTime > 3f)
				{
					vWorldPos = myCurrentAction.WhereShouldIGo();
				}
			}
			else
			{
				fStuckTime -= Time.deltaTime;
				if (fStuckTime < 0f)
				{
					fStuckTime = 0f;
				}
			}
		}
	}


	////////////////////////////////////////////////////////////////////
	public ECreatureAIState SetState(ECreatureAIState newState)
	{
		aiState = newState;
		return aiState;
	}

	public LDAIDoActionComponent GetCurrentAction()
	{
		return myCurrentAction;
	}

	////////////////////////////////////////////////////////////////////
	public override LDGameActor GetLastTarget()
	{
		if (myCurrentAction == null)
		{
			return null;
		}
		return myCurrentAction.GetTargetActor();
	}

	////////////////////////////////////////////////////////////////////
	public override void SetAnchorActor(LDGameActor anchor)
	{
		base.SetAnchorActor(anchor);
		if (myCurrentAction != null)
		{
			myCurrentAction.SetAnchorActor(anchor, 0f);
		}
	}
}
