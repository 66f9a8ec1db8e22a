using UnityEngine;


/// <summary>
/// Base for one AI behaviour; subclasses override the virtuals, and the defaults keep the goal
/// fixed and leave the state unchanged.
/// </summary>
public class LDAIDoActionComponent : MonoBehaviour {


    protected GameManager theGame;    
    protected Vector2 vGoalLocation;

    public LDGameActor myOwningActor;
    public ECreatureAIState myStateIfActive;


    public virtual void Awake()
    {
        theGame = GameManager.GetGame();    
    }

    // Use this for initialization
    public virtual void Start()
    {
        
    }

    // Update is called once per frame
    public virtual void Update () {
	
	}

    public virtual Vector2 WhereShouldIGo()
    {
        return vGoalLocation;
    }

    /// <summary>
    /// The default reports success so the state manager never waits on this component.
    /// </summary>
    public virtual bool FigureOutWhereToGo()
    {
        return true; //the AI's state manager doesn't need to know much about us
    }

    public virtual ECreatureAIState TakeAction(ECreatureAIState myState)
    {
        return myState;
    }

    public virtual string GetThoughtText()
    {
        return vGoalLocation.ToString();
    }

    public virtual void OnRegisterAI()
    {

    }

    public virtual LDGameActor GetTargetActor() { return null; }

    public virtual void SetAnchorActor(LDGameActor anchor, float leash = 0.0f) { }
}
