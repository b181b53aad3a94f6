/*
 * Pulls each Planet's rigidbody toward every other Planet by Newtonian gravity. Start caches all
 * Planets, then sets the scaled mass and the initial velocities; FixedUpdate then adds one
 * attraction force for each other body on every physics step.
 */
using UnityEngine;

public class Planet : MonoBehaviour {
    // Inital velocity for the rigidbody
    public Vector3 initVel;
    public Vector3 initRotVel;

    private Planet[] objs;

    [HideInInspector]
    public Rigidbody rb;
    public double mass = 1.0;

    private double _scale = 0.0000000000000000001;

    private static double gravitational_constant = 0.00000000006674;

    // Use this for initialization
    void Start () {
        rb = rigidbody;
        // Found only once, so Planets created later are never pulled toward; the array also
        // contains this Planet.
        objs = FindObjectsOfType<Planet>();
        rb.mass = (float)(mass * _scale);

        rb.velocity = initVel;
        rb.angularVelocity = initRotVel;
    }

    void FixedUpdate() {
        foreach (Planet obj in objs) {
            if (obj.rb == rb) {
                continue;
            }

            double sqr = (obj.rigidbody.position - rb.position).sqrMagnitude;
            // G·m1·m2/r² from the scaled rigidbody masses, not the mass field; for example, masses
            // 2 and 3 at distance 2 give G·6/4.
            double m1m2r2 = gravitational_constant * ((rb.mass * obj.rb.mass) / sqr);
            Vector3 dirFrom1to2 = (obj.rb.position - rb.position).normalized;
            Vector3 force = dirFrom1to2*(float)m1m2r2;

            rb.AddForce(force);
        }
    }
}
