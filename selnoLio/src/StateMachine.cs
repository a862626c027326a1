using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of Actor and GameController. The initial state is entered (Enter&lt;State&gt;(null)); a state change
/// calls the subclass's Exit&lt;Old&gt;(next) and then Enter&lt;New&gt;(previous), found by name. Once transitions are listed for a state, a checked change
/// to a state not listed for the current one is rejected.
/// </summary>
public class StateMachine : MonoBehaviour
{
	private Enum currentState;
	private bool logTransitions;
	private bool logActions;
	private readonly Dictionary<Enum, List<Enum>> transitions = new Dictionary<Enum, List<Enum>>();

	public Enum CurrentState { get { return currentState; } }

	protected void InitializeStateMachine<T>(T initialState, bool logTransitions, bool logActions) where T : struct
	{
		this.logTransitions = logTransitions;
		this.logActions = logActions;
		transitions.Clear();
		currentState = (Enum)(object)initialState;
		CallStateMethod("Enter" + currentState, null);
	}

	protected void AddTransitionToState(Enum state, params Enum[] nextStates)
	{
		transitions[state] = new List<Enum>(nextStates);
	}

	public void ChangeCurrentState(Enum nextState)
	{
		ChangeCurrentState(nextState, true);
	}

	public void ChangeCurrentState(Enum nextState, bool checkTransition)
	{
		List<Enum> allowed;
		if (checkTransition && currentState != null && transitions.TryGetValue(currentState, out allowed) && !allowed.Contains(nextState))
		{
			if (logTransitions)
				Debug.Log(GetType().Name + ": transition " + currentState + " -> " + nextState + " rejected");
			return;
		}
		Enum previous = currentState;
		if (previous != null)
			CallStateMethod("Exit" + previous, nextState);
		currentState = nextState;
		if (logTransitions)
			Debug.Log(GetType().Name + ": " + previous + " -> " + nextState);
		CallStateMethod("Enter" + nextState, previous);
	}

	private void CallStateMethod(string name, Enum argument)
	{
		MethodInfo method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method == null)
			return;
		if (logActions)
			Debug.Log(GetType().Name + "." + name);
		method.Invoke(this, new object[] { argument });
	}

	protected virtual void Update()
	{
	}
}
