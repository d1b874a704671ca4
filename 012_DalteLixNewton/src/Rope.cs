using UnityEngine;
using System;

namespace DalteLix.Newton {
    /// <summary>
    /// Simple structure used to represent a single particle alongside a rope
    /// </summary>
    [Serializable]
    public struct RopeParticle {
        /// <summary>
        /// The position.
        /// </summary>
        public Vector2 position;
        /// <summary>
        /// The position of this particle during the previous simulation step.
        /// </summary>
        public Vector2 old_position;
        /// <summary>
        /// boolean used to specify if this particle is fixed. We will use fixed particles to your start / end of the rope.
        /// </summary>
        public bool isFixed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DalteLix.Newton.RopeParticle"/> struct.
        /// </summary>
        /// <param name="pos">Position.</param>
        /// <param name="fixedPosition">Is fixed position.</param>
        public RopeParticle(Vector2 pos, bool fixedPosition) {
            position = pos;
            old_position = position;
            isFixed = fixedPosition;
        }
    }

    /// <summary>
    /// Simple implementation of a Rope simulation using the Verlet Integration algorithm.
    /// </summary>
    [Serializable]
    public class Rope {

        int num_particles;
        int num_constraint_iterations = 1;
        public RopeParticle[] particles;

        float rope_length;

        public float gravity = -9.81f;
        public float desired_dist_between_particles = 1.0f;
        public float particle_size = 0.2f;
        public float stiffness = 1.0f;
        bool is_at_rest;
        public bool simulate;

        public int getNumParticles() {
            return num_particles;
        }

        public int getNumParticlesUsingConstraints(float ropeLength, float distBetweenParticles) {
            // Never below two so both anchors exist; a zero distance makes the division infinite
            // or NaN.
            return Mathf.Max(2, Mathf.FloorToInt(ropeLength / distBetweenParticles));
        }

        public float getRopeLength() {
            // Get the current rope length
            float currentRopeLength = 0.0f;
            // Sums the actual segment lengths, so a stretched rope reports more than its desired
            // length.
            for (int i = 1; i < particles.Length; i++) {
                currentRopeLength += Vector2.Distance(particles[i].position, particles[i - 1].position);
            }
            return currentRopeLength;
        }

        public void setNumIterations(int num) {
            num_constraint_iterations = num;
        }
        public int getNumIterations() {
            return num_constraint_iterations;
        }

        public Rope(int numContraintsIterations) {
            num_constraint_iterations = numContraintsIterations;
            // Particles stay null until one of the init methods runs, so simulating first throws.
            num_particles = 2;
        }

        public void initWithNumParticles(int numParticles, float distBetwwenParticles, Vector2 startAnchor, Vector2 endAnchor, float particleSize = 0.1f) {
            num_particles = numParticles;
            desired_dist_between_particles = distBetwwenParticles;
            particle_size = particleSize;

            // Recompute rope length from number of particles only
            rope_length = desired_dist_between_particles * numParticles;
            particles = new RopeParticle[num_particles];

            // By default we constraint the two end of our rope, but you can also constraint a given portion of the rope with a fixed position.
            particles[0] = new RopeParticle(startAnchor, true);
            // numParticles must be at least 1, or this index is negative; with one particle it
            // overwrites the start anchor with the end anchor.
            particles[num_particles - 1] = new RopeParticle(endAnchor, true);

            // Init our other particles along some arbitrary positions
            for (int index = 1; index < num_particles - 1; index++) {
                // Interior particles start on a horizontal line from the start anchor regardless
                // of where the end anchor lies; the constraint solver pulls them into place.
                particles[index] = new RopeParticle(startAnchor + Vector2.right * (float)index * desired_dist_between_particles, false);
            }
        }

        /// <summary>
        /// Inits this rope with a number of particles computed using a desired rope length and the
        /// average distance between particles.
        /// </summary>
        /// <param name="desiredLength">Desired length.</param>
        /// <param name="averageDistBetweenParticles">Average distance between particles.</param>
        /// <param name="startAnchor">Start anchor.</param>
        /// <param name="endAnchor">End anchor.</param>
        /// <param name="particleSize">Particle size.</param>
        public void initWithLength(float desiredLength, float averageDistBetweenParticles, Vector2 startAnchor, Vector2 endAnchor, float particleSize = 0.1f) {
            // With one particle the rope is a single fixed point at the end anchor and never
            // moves.
            int numParticles = Mathf.Max(1, Mathf.FloorToInt(desiredLength / averageDistBetweenParticles)); // don't want zero particles...
            float finalDistBetweenParticles = desiredLength / Mathf.Max(1, numParticles - 1);
            initWithNumParticles(numParticles, finalDistBetweenParticles, startAnchor, endAnchor, particleSize);
        }

        public void initWithLengthAndFixedParticlesNum(float ropeLength, int numParticles, Vector2 startAnchor, Vector2 endAnchor, float particleSize = 0.1f) {
            // numParticles of zero divides by zero and then fails on the array index below.
            float finalDistBetweenParticles = ropeLength / Mathf.Max(1, numParticles - 1);
            initWithNumParticles(numParticles, finalDistBetweenParticles, startAnchor, endAnchor, particleSize);
        }

        public void udpateDesiredLength(float newLength) {
            rope_length = newLength;
            // Only the spacing changes; particles move toward it over later constraint passes.
            desired_dist_between_particles = newLength / Mathf.Max(1, num_particles - 1);
        }

        /// <summary>
        /// Simulate our rope with a fixed timestep (in seconds) until all particles reach their rest position (ie no movements)
        /// </summary>
        /// <param name="fixedTimeStep">Fixed time step.</param>
        public void simulateToReachRestPosition(float fixedTimeStep) {
            is_at_rest = false;
            // Stops after 1000 steps even if motion never settles, so a rope pulled taut can
            // return while still moving.
            for (int safetyStepsLimit = 1000, iterationsCount = 0; !is_at_rest && iterationsCount < safetyStepsLimit; iterationsCount++) {
                fixedUpdate(fixedTimeStep);
            }
        }

        /// <summary>
        /// Simulate our rope with a fixed timestep (in seconds) until until N steps have passed 
        /// </summary>
        /// <param name="fixedTimeStep">Fixed time step.</param>
        public void simulateNSteps(int steps, float fixedTimeStep) {
            for (int i = 0; i < steps; i++) {
                fixedUpdate(fixedTimeStep);
            }
        }

        /// <summary>
        /// Update this instance calling Verlet Integration solver.
        /// </summary>
        /// <param name="fixedTimeStep">Fixed time step.</param>
        public void fixedUpdate(float fixedTimeStep) {
            // Integration runs before constraints so positions gravity pulls apart are corrected
            // in the same step.
            Simulate(fixedTimeStep);
            for (int i = 0; i < num_constraint_iterations; i++) {
                SolveConstraints();
            }
        }

        void Simulate(float fixedTimeStep) {

            // Set true first and cleared by any moving particle, so a rope with only fixed
            // particles is always at rest.
            is_at_rest = true;
            for (int p = 0; p < num_particles; p++) {
                if (!particles[p].isFixed) {
                    // Swap position with previous position
                    Vector2 temp = particles[p].position;

                    // Verlet equation
                    particles[p].position = 2 * particles[p].position - particles[p].old_position + Vector2.up * gravity * fixedTimeStep * fixedTimeStep;

                    // Update old position value
                    particles[p].old_position = temp;

                    // Check for each particle if they are moving or not.
                    if (((particles[p].position.x - particles[p].old_position.x) * (particles[p].position.x - particles[p].old_position.x))
                        + ((particles[p].position.y - particles[p].old_position.y) * (particles[p].position.y - particles[p].old_position.y)) > Mathf.Epsilon) {
                        // Squared displacement is compared against Mathf.Epsilon, the smallest
                        // positive float, so only near exact stillness counts as rest.
                        is_at_rest = false;
                    }
                }
            }
        }

        /// <summary>
        /// Solve any (distance) constraint specified on our particles.
        /// </summary>
        void SolveConstraints() {
            for (int p = 0; p < num_particles - 1; p++) {

                // Compute the distance between two particles
                Vector2 delta = particles[p + 1].position - particles[p].position;
                // Coincident particles give a zero direction, so that pair is not corrected this
                // pass.
                Vector2 normalized_delta = delta.normalized;
                float dist = delta.magnitude - desired_dist_between_particles;

                // A fixed particle takes no correction; its free neighbour takes the whole error.
                if (particles[p].isFixed && !particles[p + 1].isFixed) {
                    particles[p + 1].position -= normalized_delta * dist * stiffness;
                } else if (particles[p + 1].isFixed && !particles[p].isFixed) {
                    particles[p].position += normalized_delta * dist * stiffness;
                } else if (!particles[p].isFixed) {
                    // Each side takes half the error; with stiffness 1 one pass restores this
                    // pair, but later pairs can undo it, hence repeated iterations.
                    particles[p].position += normalized_delta * dist * 0.5f * stiffness;
                    particles[p + 1].position -= normalized_delta * dist * 0.5f * stiffness;
                }
            }
        }
    }
}
