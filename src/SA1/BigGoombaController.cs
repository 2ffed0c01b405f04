/*
 * Walks at speed in its direction under gravity through Controller2D and mirrors its scale to face
 * the way it walks. If a Wreckingball touches it from within 40 degrees of straight up, it
 * switches once to InShell. It then swaps its sprite, shrinks its box collider, re-runs the
 * controller's setup and removes the cliff-stopper object. Deserialize places it from level data,
 * and ChangeDirection reverses its walk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA1{
    public class BigGoombaController : Enemy, IDeserializable, ICollisionType, ICanChangeDirection
    {
        public float speed = 1f;
        public int direction = -1;
        Controller2D controller;
        Vector2 velocity;
        float gravity = -15;
        public BigGoombaState state;
        public Sprite inShellSprite;
        public GameObject stopFromFallingOverCliff;
        public CollisionType collisionType;
        // Start is called before the first frame update
        void Start()
        {
            controller = GetComponent<Controller2D>();
            // Start always sets collisionType to Enemy, whatever value was set in the inspector.
            collisionType = SA1.CollisionType.Enemy;
        }

        // Update is called once per frame
        void Update()
        {
            velocity.y += Time.deltaTime * gravity;
            velocity.x = speed * direction;
            // On the ground, vertical speed is reset so gravity does not build up. A direction of
            // 0 becomes leftward on landing.
            if (controller.collisions.below){
                velocity.y = 0;
                if (direction == 0){
                    direction = -1;
                }
            }

            // Moving left keeps a positive x scale and moving right a negative one. The sign is
            // flipped only when it disagrees with the direction.
            if (direction == -1){
                if (transform.localScale.x < 0){
                    transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
                }
            }

            if (direction == 1){
                if (transform.localScale.x > 0){
                    transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
                }
            }

            controller.Move(velocity * Time.deltaTime);
        }

        void OnCollisionEnter2D(Collision2D other){
            if (other.collider.CompareTag("Wreckingball")){
                // This is the vector from the goomba to the ball.
                Vector3 distance = -transform.position + other.collider.transform.position;
                // Vector2.Angle gives an unsigned 0 to 180 degrees from up. An offset of (1, 2)
                // gives about 26.6 degrees and passes the test below, while (2, 1) gives about
                // 63.4 degrees and fails it.
                float angleWB = Vector2.Angle(Vector2.up, new Vector2(distance.x, distance.y));
                
                // The state check means a goomba already in its shell ignores further hits.
                if (Mathf.Abs(angleWB) < 40 && state == BigGoombaState.Normal){
                    state = BigGoombaState.InShell;
                    GetComponent<SpriteRenderer>().sprite = inShellSprite;
                    // The collider becomes the shell sprite's bounds, 0.5 shorter, and is offset
                    // 0.2 downward.
                    Vector2 size = GetComponent<SpriteRenderer>().bounds.size;
                    size.y -= 0.5f;
                    GetComponent<BoxCollider2D>().size = size;
                    GetComponent<BoxCollider2D>().offset = new Vector2(0f, -0.2f);
                    controller.Awake();
                    controller.Start();
                    // With the cliff-stopper gone, the goomba in its shell can walk off edges.
                    Destroy(stopFromFallingOverCliff);
                }
            }
        }

        public void Deserialize(List<object> serializedData)
        {
            List<object> firstPoint = serializedData[2] as List<object>;
            int x = System.Convert.ToInt32(firstPoint[1]);
            int y = System.Convert.ToInt32(firstPoint[2]);
            transform.position = new Vector3(x / 50f, y / 50f, 0f);
        }

        public void ChangeDirection(){
            // Negation swaps -1 and 1, while 0 stays 0.
            direction = -direction;
        }

        public CollisionType CollisionType(){
            return collisionType;
        }
    } 

}
