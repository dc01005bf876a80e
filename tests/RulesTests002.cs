// The rules of the 002 game's own gap classes.
using System.Collections;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// BikeEvolver keeps static state across tests, so it is cleared before use and again after the
    /// breeding test.
    /// </summary>
    public class RulesTests002 {
        [Fact]
        public void BikeEvolverBreedsFromTheFitterWeights() {
            float[] weak = { 5, 0.6f, 0.1f, 0.1f, 0.1f, 1, 3, 1.5f };
            float[] strong = { 18, 1.4f, 0.9f, 1.9f, 1.9f, 18, 9, 4.5f };
            BikeEvolver.Clear();
            BikeEvolver.Register(new EvolvingBikeBrain(weak), BikeEvolver.EvaluateFitness(2, 0, 0));
            BikeEvolver.Register(new EvolvingBikeBrain(strong), BikeEvolver.EvaluateFitness(60, 10, 2));
            // Two brains are registered with very different fitness values, and the child is only
            // asked to lie closer overall to the fitter one.
            BikeEvolver.GenerateWeights(1, 50);
            float[] child = BikeEvolver.NextBikeWeights;
            float toWeak = 0, toStrong = 0;
            // The distances are summed over all eight weights, so a single weight may still be
            // nearer the weak parent.
            for (int i = 0; i < child.Length; i++) {
                toWeak += Mathf.Abs(child[i] - weak[i]);
                toStrong += Mathf.Abs(child[i] - strong[i]);
            }
            Assert.True(toStrong < toWeak);
            BikeEvolver.Clear();
        }

        [Fact]
        public void EvolvingBikeBrainTurnsAwayFromANearObstacle() {
            BikeEvolver.Clear();
            // No brain is registered after the clear, yet GenerateWeights still yields weights for
            // the brain below.
            BikeEvolver.GenerateWeights(1);
            EvolvingBikeBrain brain = new EvolvingBikeBrain(BikeEvolver.NextBikeWeights);
            EvolvingBikeBrain.BikeState state = new EvolvingBikeBrain.BikeState();
            state.turnCounts = new int[2];
            state.influences = new float[3];
            // Front, left, right, forward left, forward right, arena bounds ahead: a wall close ahead
            // and on the right, open on the left.
            state.obstacleDistances = new float[] { 2, 40, 2, 40, 2, 80 };
            brain.Update(state);
            // Think is an iterator, and each MoveNext runs one decision on the state last handed
            // to Update.
            IEnumerator thinking = brain.Think();
            thinking.MoveNext();
            Assert.True(brain.ShouldTurnLeft && !brain.ShouldTurnRight && !brain.ShouldJump);

            // The same state object is changed without another Update call, so the brain reads the
            // object it was given and now sees the obstacles on the left.
            state.obstacleDistances = new float[] { 2, 2, 40, 2, 40, 80 };
            thinking.MoveNext();
            Assert.True(brain.ShouldTurnRight && !brain.ShouldTurnLeft);
            brain.StopThinking();
            // After StopThinking the iterator ends.
            Assert.False(thinking.MoveNext());
        }

        [Fact]
        public void InfluenceMapCostRisesNearAnIncrement() {
            Engine.Reset();
            InfluenceMap map = new GameObject("Influence Map").AddComponent<InfluenceMap>();
            Vector2 bike = new Vector2(0, 0);
            float before = map.GetCost(bike, Vector3.forward);
            map.IncrementWeight(new Vector2(0, 12), 5);
            Assert.True(map.GetCost(bike, Vector3.forward) > before);
            // Only the forward cost changes: the increment at (0, 12) leaves the cost toward
            // Vector3.back the same.
            Assert.Equal(before, map.GetCost(bike, Vector3.back));
        }
    }
}
