/// <summary>
/// Steps a goal through an ordered array of GoalStates, where curState is the active index and -1
/// means the goal is off. First enters the first state or a named state and runs its start script.
/// Branch, Next and Prev leave the current state by running its end script, then run the target
/// state's start script. isRunning is true while an end script runs, so any of these calls made
/// during that time return without effect.
/// </summary>
public class Goal
{
	public string name;
	public GoalState[] states;
	public bool isRunning;
	public int curState;

	public Goal()
	{
	}

	public void Start()
	{
		curState = -1;
	}

	public void Stop()
	{
		curState = -1;
	}

	public int GetStateCount()
	{
		return states.Length;
	}

	public string GetStateName()
	{
		if (curState < 0 || curState >= GetStateCount())
			return string.Empty;
		return states[curState].name;
	}

	public int GetStateIndex(string name)
	{
		for (int i = 0; i < states.Length; ++i)
		{
			if (G.Compare(states[i].name, name) == 0)
				return i;
		}
		return -1;
	}

	public void First(string state = "")
	{
		if (isRunning)
			return;
		StopScript();
		int index = 0;
		if (state != string.Empty)
		{
			index = GetStateIndex(state);
			if (index == -1)
			{
				return;
			}
		}
		curState = index;
		states[curState].startScript.Go();
	}

	public void Off()
	{
		if (curState == -1 || isRunning)
			return;
		curState = -1;
		StopScript();
	}

	public void Branch(int index)
	{
		if (curState == -1 || isRunning)
			return;
		// Index -1 is accepted and turns the goal off once the current state's end script has run.
		if (index < -1 || index >= GetStateCount())
		{
			return;
		}
		StopScript();
		isRunning = true;
		states[curState].endScript.Go();
		isRunning = false;
		curState = index;
		if (curState != -1)
		{
			states[curState].startScript.Go();
		}
	}

	public void Next()
	{
		if (curState == -1 || isRunning)
			return;
		if (curState + 1 >= GetStateCount())
			Branch(-1);
		else
			Branch(curState + 1);
	}

	public void Prev()
	{
		if (curState <= 0 || isRunning)
			return;
		Branch(curState - 1);
	}

	public void StopScript()
	{
		Scene scene = G.game.GetScene();
		if (scene != null)
		  scene.OnStopGoal(this);
	}
}

public class GoalState
{
	public string name;
	public Script startScript;
	public Script endScript;
}
