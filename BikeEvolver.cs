using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pool AIPlayer3's brains evolve in over the games of a session (NewMenu clears it). The
/// Loader has weights made for each game's AI bikes; every brain is registered with its fitness
/// when its bike is disabled, and new weights are bred from the fitter ones registered.
/// </summary>
public class BikeEvolver
{
	// Range of each EvolvingBikeBrain weight: new weights are drawn in it, bred ones kept in it.
	// The ranges are choices.
	private static float[] minWeights = { 4, 0.5f, 0, 0, 0, 0, 2, 1 };
	private static float[] maxWeights = { 20, 1.5f, 1, 2, 2, 20, 10, 5 };
	// A child may stray from its parents by this share of each weight's range (a choice).
	private static float mutation = 0.1f;
	// The fittest this many registered brains are kept (a choice).
	private static int poolSize = 20;

	private class Entry
	{
		public float[] weights;
		public float fitness;
	}

	private static List<Entry> pool = new List<Entry>();
	private static Queue<float[]> generated = new Queue<float[]>();

	public static void Clear()
	{
		pool.Clear();
		generated.Clear();
	}

	/// <summary>
	/// New random weights for this game's first count bikes (quick play).
	/// </summary>
	public static void GenerateWeights(int count)
	{
		generated.Clear();
		for (int i = 0; i < count; i++)
			generated.Enqueue(RandomWeights());
	}

	/// <summary>
	/// Weights for this game's first count bikes bred from the pool; each parent is the fittest of
	/// level entries drawn at random, so a higher level breeds from fitter bikes.
	/// </summary>
	public static void GenerateWeights(int count, int level)
	{
		generated.Clear();
		for (int i = 0; i < count; i++)
			generated.Enqueue(Breed(level));
	}

	/// <summary>
	/// The weights generated for this game in turn, then weights bred with parents drawn in pairs
	/// (a choice).
	/// </summary>
	public static float[] NextBikeWeights
	{
		get { return (generated.Count > 0) ? generated.Dequeue() : Breed(2); }
	}

	/// <summary>
	/// A second alive is worth a point, a successful decision two and a kill twenty (choices).
	/// </summary>
	public static float EvaluateFitness(float lifetime, int okDecisions, int kills)
	{
		return lifetime + 2 * okDecisions + 20 * kills;
	}

	public static void Register(EvolvingBikeBrain brain, float fitness)
	{
		Entry entry = new Entry();
		entry.weights = brain.weights;
		entry.fitness = fitness;
		pool.Add(entry);
		pool.Sort((a, b) => b.fitness.CompareTo(a.fitness));
		if (pool.Count > poolSize)
			pool.RemoveAt(pool.Count - 1);
	}

	public static void DumpValues()
	{
		foreach (Entry entry in pool)
			Debug.Log("Fitness " + entry.fitness + ": " + string.Join(", ", entry.weights));
	}

	private static float[] RandomWeights()
	{
		float[] weights = new float[EvolvingBikeBrain.NumOfWeights];
		for (int i = 0; i < weights.Length; i++)
			weights[i] = Random.Range(minWeights[i], maxWeights[i]);
		return weights;
	}

	/// <summary>
	/// Each weight is the parents' mean weighted by their fitness, moved at random by up to the
	/// mutation share of its range. With nothing registered yet the weights are random.
	/// </summary>
	private static float[] Breed(int level)
	{
		if (pool.Count == 0)
			return RandomWeights();
		Entry a = Pick(level);
		Entry b = Pick(level);
		float share = (a.fitness + b.fitness > 0) ? a.fitness / (a.fitness + b.fitness) : 0.5f;
		float[] weights = new float[EvolvingBikeBrain.NumOfWeights];
		for (int i = 0; i < weights.Length; i++)
		{
			float range = maxWeights[i] - minWeights[i];
			float bred = a.weights[i] * share + b.weights[i] * (1 - share) + Random.Range(-mutation, mutation) * range;
			weights[i] = Mathf.Clamp(bred, minWeights[i], maxWeights[i]);
		}
		return weights;
	}

	private static Entry Pick(int level)
	{
		Entry best = pool[Random.Range(0, pool.Count)];
		for (int i = 1; i < level; i++)
		{
			Entry entry = pool[Random.Range(0, pool.Count)];
			if (entry.fitness > best.fitness)
				best = entry;
		}
		return best;
	}
}
