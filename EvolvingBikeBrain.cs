using UnityEngine;
using System.Collections;

/// <summary>
/// AIPlayer3's evolving brain: while it thinks, it weighs going straight against turning left or
/// right, and jumping, from the last state the bike gave it. Its weights come from BikeEvolver and
/// go back to it with the bike's fitness.
/// </summary>
public class EvolvingBikeBrain
{
	public enum AIOrders { NONE, TURN_LEFT, TURN_RIGHT, AVOID_LEFT, AVOID_RIGHT, JUMP, GO_STRAIGHT, DISREGARD }

	/// <summary>
	/// What the bike senses, refreshed by AIPlayer3 every frame.
	/// </summary>
	public class BikeState
	{
		public bool canJump;
		public AIOrders orders;
		public float decisionTime;
		public float[] obstacleDistances; // front, left, right, forward left, forward right, arena bounds ahead
		public int[] turnCounts;          // left, right
		public float[] influences;        // influence map cost ahead, left, right
		public float[] bikeDistances;
	}

	// What each weight means; BikeEvolver keeps every weight within its own range.
	public const int REACTION_DISTANCE = 0; // metres: nearer than this ahead, it must turn or jump
	public const int OPEN_SPACE = 1;        // score per metre free ahead or beside the bike
	public const int OPEN_DIAGONAL = 2;     // score per metre free ahead on that side
	public const int INFLUENCE = 3;         // score lost per unit of influence map cost
	public const int TURN_BALANCE = 4;      // score lost per turn made more to that side than the other
	public const int KEEP_STRAIGHT = 5;     // metres added to the way ahead, so it does not turn for little
	public const int JUMP_DISTANCE = 6;     // metres: it jumps (when it may) over what is nearer ahead
	public const int SIDE_CLEARANCE = 7;    // metres: it never turns toward a side nearer than this
	public const int NumOfWeights = 8;

	public float[] weights;
	public bool ShouldTurnLeft = false;
	public bool ShouldTurnRight = false;
	public bool ShouldJump = false;
	private BikeState state;
	private bool thinking = false;

	public EvolvingBikeBrain(float[] weights)
	{
		this.weights = weights;
	}

	virtual public void Update(BikeState state)
	{
		this.state = state;
	}

	virtual public IEnumerator Think()
	{
		thinking = true;
		while (thinking)
		{
			if (state != null)
				Decide();
			yield return null;
		}
	}

	virtual public void StopThinking()
	{
		thinking = false;
	}

	private void Decide()
	{
		float[] distances = state.obstacleDistances;
		int turnsLeftOverRight = state.turnCounts[0] - state.turnCounts[1];
		float straight = weights[OPEN_SPACE] * (distances[0] + weights[KEEP_STRAIGHT]) - weights[INFLUENCE] * state.influences[0];
		float left = weights[OPEN_SPACE] * distances[1] + weights[OPEN_DIAGONAL] * distances[3] - weights[INFLUENCE] * state.influences[1] - weights[TURN_BALANCE] * turnsLeftOverRight;
		float right = weights[OPEN_SPACE] * distances[2] + weights[OPEN_DIAGONAL] * distances[4] - weights[INFLUENCE] * state.influences[2] + weights[TURN_BALANCE] * turnsLeftOverRight;
		bool straightOpen = distances[0] >= weights[REACTION_DISTANCE];
		bool leftOpen = distances[1] >= weights[SIDE_CLEARANCE];
		bool rightOpen = distances[2] >= weights[SIDE_CLEARANCE];

		ShouldTurnLeft = leftOpen && (!rightOpen || left >= right) && (!straightOpen || left > straight);
		ShouldTurnRight = rightOpen && !ShouldTurnLeft && (!straightOpen || right > straight);
		ShouldJump = state.canJump && !ShouldTurnLeft && !ShouldTurnRight && distances[0] < weights[JUMP_DISTANCE];
	}
}
