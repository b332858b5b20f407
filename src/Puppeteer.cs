/*
 * Moves and poses one puppet from two streams of sensor values that it pulls from the UDPServer by
 * its id on every physics step. The primary stream has six values: the first three feed movement
 * and jumping, and the last three are angles. Those angles are measured against the first reading,
 * smoothed over the last eight samples, and turned into body tilt, rigidbody velocity and a jump
 * with simple gravity. The secondary stream is smoothed the same way and, according to the
 * server's setting for this id, poses the right arm, the left arm, both arms or the head. Nothing
 * runs until setup is called, and trans and rBody are never assigned here, so they must be set
 * from outside.
 */
using UnityEngine;

public class Puppeteer : MonoBehaviour
{
    //stock variables that are used to get the intial orientation.  Act as an OFFSET
    public int id;
    UDPServer network;
    /// <summary>
    /// Baseline angles taken from the first primary packet, so every later angle is an offset from
    /// the pose the player started in.
    /// </summary>
    float[] startRot;
    /// <summary>
    /// Baseline for the first and third motion values; the middle entry is never read.
    /// </summary>
    float[] startVel;
    float[] startRotSecondary;
    //replacements for forceAdd (which is deprecated apparently...) and rotation
    public Transform trans;
    public Rigidbody rBody;
    Transform armR, armL, head;

    float JUMP_POWER = 60;
    float X_MULTIPLIER = 6;
    float GRAVITY = 4;
    float Z_MULTIPLIER = -6;

    /// <summary>
    /// Holds the smoothed angles in degrees. They stay between frames because each new reading is
    /// compared with them.
    /// </summary>
    float[] rot = new float[3];
    float[] deltaRot = new float[3];
    /// <summary>
    /// Eight-sample history used for averaging. It starts zeroed, so a steady angle of 40 gives an
    /// average of 5 on the first frame and only reaches 40 on the eighth.
    /// </summary>
    float[,] rotQueue = new float[8, 3];
    float[] vel = new float[3];

    float[] rotSecondary = new float[3];
    float[] deltaRotSecondary = new float[3];
    float[,] rotSecondaryQueue = new float[8, 3];

    
    bool jump = false;
    bool isOn = false;

    int setting = 4;
    int axis1Mod = 1;
    int axis2Mod = 1;

    /// <summary>
    /// The id can change after setup, because other code may renumber puppets. Each dequeue uses
    /// the current id.
    /// </summary>
    public void setup(int i, UDPServer net, Transform l, Transform r, Transform h)
    {
        id = i;
        network = net;
        isOn = true;
        armL = l;
        armR = r;
        head = h;
    }

    private void FixedUpdate()
    {
        if (isOn)
        {
            float[] datas = network.dequeue(id);
            if (datas != null)
            {
                // The baselines are captured once and kept for this puppet's lifetime; a new
                // calibration needs a rebuilt puppet.
                if (startRot == null)
                {
                    startRot = new float[] { datas[3], datas[4], datas[5] };
                }
                if (startVel == null)
                {
                    startVel = new float[] { datas[0], 0, datas[2] };
                }

                //these change each iteration.  Essentially adds a range to the base values instead of being a base value.
                deltaRot[0] = -(datas[4] - startRot[1]) - rot[0];
                // Each delta is how far the new offset angle has moved from rot, which still holds
                // last frame's average. rot[0] comes from the negated datas[4] and rot[1] from
                // datas[3], so the first two readings swap axes.
                deltaRot[1] = datas[3] - startRot[0] - rot[1];
                deltaRot[2] = datas[5] - startRot[2] - rot[2];

                //I'm not sure how this works, but it does.  It accounts for the offset values and makes it unity space
                if (Mathf.Abs(deltaRot[0]) > 2)
                    rot[0] = -(datas[4] - startRot[1]);
                // The dead band ignores changes of 2 degrees or less. If rot[1] is 10 and the new
                // offset is 11.5, rot stays at 10, and 10 goes into the queue again.
                if (Mathf.Abs(deltaRot[1]) > 2)
                    rot[1] = datas[3] - startRot[0];
                if (Mathf.Abs(deltaRot[2]) > 2)
                    rot[2] = datas[5] - startRot[2];

                //de-jitter mechanism for rotations.  Uses an average buffer

                for (int i = 0; i < 7; i++)
                {
                    // Shifting the queue down drops the oldest sample so that the newest can go in
                    // slot 7.
                    rotQueue[i, 0] = rotQueue[i + 1, 0];
                    rotQueue[i, 1] = rotQueue[i + 1, 1];
                    rotQueue[i, 2] = rotQueue[i + 1, 2];
                }
                rotQueue[7, 0] = rot[0];
                rotQueue[7, 1] = rot[1];
                rotQueue[7, 2] = rot[2];
                // rot is cleared and rebuilt as the mean of all eight queued samples.
                rot[0] = 0;
                rot[1] = 0;
                rot[2] = 0;
                for (int j = 0; j < 8; j++)
                {
                    rot[0] += rotQueue[j, 0];
                    rot[1] += rotQueue[j, 1];
                    rot[2] += rotQueue[j, 2];
                }
                rot[0] = rot[0] / 8;
                rot[1] = rot[1] / 8;
                rot[2] = rot[2] / 8;


                //Builds out the velocity as far as input
                if (jump)
                {
                    // A jump starts with vel[1] at 60 and loses 4 each step. It lands once vel[1]
                    // reaches -60, after 30 steps. Landing multiplies the speed multipliers by 5,
                    // which undoes the 0.2 applied at takeoff, so 6 becomes 1.2 in the air and 6
                    // again on the ground.
                    if (vel[1] <= -JUMP_POWER)
                    {
                        jump = false;
                        vel[1] = 0;
                        X_MULTIPLIER *= 5;
                        Z_MULTIPLIER *= 5;
                        trans.localPosition = new Vector3(trans.localPosition.x, 0, trans.localPosition.z);
                    }
                    else
                    {
                        vel[1] -= GRAVITY;
                    }
                }
                else
                {
                    // On the ground, vertical speed is zeroed and local height is pinned to 0, so
                    // physics never lets the puppet drift vertically.
                    vel[1] = 0;
                    trans.localPosition = new Vector3(trans.localPosition.x, 0, trans.localPosition.z);
                }

                //rigidbody.AddForce2() : this was the depreceated AddForce.  Now uses velocity quaternion math
                if (datas[1] > 13 && !jump && rot[0] < 30 && rot[0] > -30 && rot[2] < 30 && rot[2] > -30)
                {
                    // Reached only when datas[1] is above 13, no jump is under way, and both
                    // smoothed tilts rot[0] and rot[2] are inside ±30 degrees. Steering hard
                    // therefore never triggers a jump.
                    jump = true;
                    vel[1] = JUMP_POWER;
                    X_MULTIPLIER *= 0.2f;
                    Z_MULTIPLIER *= 0.2f;
                }

                // A nonzero hold value from the server stops horizontal motion. Otherwise speed
                // depends on tilt: 20 degrees or more gives full speed, 15 to 20 gives three
                // quarters, 10 to 15 gives half, and less gives none. For example, rot[2] = 17
                // with datas[0] - startVel[0] = 2 gives 0.75 * 6 * 2 = 9.
                if (network.getHold(id) == 0)
                {
                    if (Mathf.Abs(rot[2]) >= 20)
                        vel[0] = X_MULTIPLIER * (datas[0] - startVel[0]);
                    else if (Mathf.Abs(rot[2]) >= 15 && Mathf.Abs(rot[2]) < 20)
                        vel[0] = 0.75f * X_MULTIPLIER * (datas[0] - startVel[0]);
                    else if (Mathf.Abs(rot[2]) >= 10 && Mathf.Abs(rot[2]) < 15)
                        vel[0] = 0.5f * X_MULTIPLIER * (datas[0] - startVel[0]);
                    else
                        vel[0] = 0;

                    // Forward motion uses the rot[0] tilt and Z_MULTIPLIER, which is negative, so
                    // the sign of the third reading is inverted.
                    if (Mathf.Abs(rot[0]) >= 20)
                        vel[2] = Z_MULTIPLIER * (datas[2] - startVel[2]);
                    else if (Mathf.Abs(rot[0]) >= 15 && Mathf.Abs(rot[0]) < 20)
                        vel[2] = 0.75f * Z_MULTIPLIER * (datas[2] - startVel[2]);
                    else if (Mathf.Abs(rot[0]) >= 10 && Mathf.Abs(rot[0]) < 15)
                        vel[2] = 0.5f * Z_MULTIPLIER * (datas[2] - startVel[2]);
                    else
                        vel[2] = 0;
                }
                else
                {
                    vel[0] = 0;
                    vel[2] = 0;
                }

                //change of vectors, this actually works, but it... 
                rBody.velocity = Quaternion.AngleAxis(rot[1], Vector3.up) * (new Vector3(vel[0], vel[1], vel[2]));
                // The velocity above is rotated by the yaw rot[1] about the up axis, so movement
                // follows the direction the puppet faces. Tilt is applied only on the ground, so
                // the puppet keeps its pose during a jump.
                if(!jump)
                    trans.localEulerAngles = new Vector3(rot[0], rot[1], rot[2]);
            }
            else
            {
                Debug.Log("no data");
            }
            // The secondary stream and the setting are read even when the primary stream had no
            // data this step.
            datas = network.dequeueSecondary(id);
            setting = network.getSetting(id);
            if (datas != null)
            {
                if (startRotSecondary == null)
                {
                    startRotSecondary = new float[] { datas[3], datas[4], datas[5] };
                }

                //these change each iteration.  Essentially adds a range to the base values instead of being a base value.
                deltaRotSecondary[0] = -(datas[3] - startRotSecondary[0]) - rotSecondary[0];
                // Unlike the primary stream, the secondary angles keep their axis order, and only
                // the first one is negated.
                deltaRotSecondary[1] = datas[4] - startRotSecondary[1] - rotSecondary[1];
                deltaRotSecondary[2] = datas[5] - startRotSecondary[2] - rotSecondary[2];

                //I'm not sure how this works, but it does.  It accounts for the offset values and makes it unity space
                if (Mathf.Abs(deltaRotSecondary[0]) > 2)
                    rotSecondary[0] = -(datas[3] - startRotSecondary[0]);
                if (Mathf.Abs(deltaRotSecondary[1]) > 2)
                    rotSecondary[1] = datas[4] - startRotSecondary[1];
                if (Mathf.Abs(deltaRotSecondary[2]) > 2)
                    rotSecondary[2] = datas[5] - startRotSecondary[2];
                // These gains are applied before the value enters the averaging queue, so the
                // queue stores scaled angles.
                if (rotSecondary[1] < 0)
                    rotSecondary[1] *= 2.2f;
                else
                    rotSecondary[1] *= 1.7f;
                rotSecondary[2] *= 1.7f;

                //de-jitter mechanism for rotations.  Uses an average buffer
                for (int i = 0; i < 7; i++)
                {
                    rotSecondaryQueue[i, 0] = rotSecondaryQueue[i + 1, 0];
                    rotSecondaryQueue[i, 1] = rotSecondaryQueue[i + 1, 1];
                    rotSecondaryQueue[i, 2] = rotSecondaryQueue[i + 1, 2];
                }
                rotSecondaryQueue[7, 0] = rotSecondary[0];
                rotSecondaryQueue[7, 1] = rotSecondary[1];
                rotSecondaryQueue[7, 2] = rotSecondary[2];
                rotSecondary[0] = 0;
                rotSecondary[1] = 0;
                rotSecondary[2] = 0;
                for (int j = 0; j < 8; j++)
                {
                    rotSecondary[0] += rotSecondaryQueue[j, 0];
                    rotSecondary[1] += rotSecondaryQueue[j, 1];
                    rotSecondary[2] += rotSecondaryQueue[j, 2];
                }
                rotSecondary[0] = rotSecondary[0] / 8;
                rotSecondary[1] = rotSecondary[1] / 8;
                rotSecondary[2] = rotSecondary[2] / 8;

                // Settings 0 to 3 choose the controlled part, and 4 controls none. The controlled
                // part's collider becomes a trigger while the others stay solid. Any other value
                // leaves colliders and poses as they were.
                switch (setting)
                {
                    //case 0 through 2 are individual arm controls
                    case 0:
                        armR.gameObject.collider.isTrigger = true;
                        armL.gameObject.collider.isTrigger = false;
                        head.gameObject.collider.isTrigger = false;

                        // y and z are declared in case 0 but share the whole switch scope, so
                        // later cases reuse them after assigning them.
                        float y;
                        float z;
                        if (rotSecondary[1] > 90)
                            y = 90;
                        else if (rotSecondary[1] < -90)
                            y = -90;
                        else
                            y = rotSecondary[1];

                        if (rotSecondary[2] > 80)
                            z = 80;
                        else if (rotSecondary[2] < -80)
                            z = -80;
                        else
                            z = rotSecondary[2];
                        // Arm yaw is clamped to ±90 and roll to ±80. A raw yaw of 120 becomes 90.
                        armR.localEulerAngles = new Vector3(0, y, z);
                        // Each arm mode resets the head so that it does not keep its last pose
                        // from setting 3.
                        head.parent.localEulerAngles = Vector3.zero;
                        break;

                    case 1:
                        armR.gameObject.collider.isTrigger = false;
                        armL.gameObject.collider.isTrigger = true;
                        head.gameObject.collider.isTrigger = false;

                        if (rotSecondary[1] > 90)
                            y = 90;
                        else if (rotSecondary[1] < -90)
                            y = -90;
                        else
                            y = rotSecondary[1];

                        if (rotSecondary[2] > 80)
                            z = 80;
                        else if (rotSecondary[2] < -80)
                            z = -80;
                        else
                            z = rotSecondary[2];
                        // The left arm mirrors the right by negating yaw, so the same hand motion
                        // swings both arms outward.
                        armL.localEulerAngles = new Vector3(0, -y, z);
                        head.parent.localEulerAngles = Vector3.zero;
                        break;

                    case 2:
                        armR.gameObject.collider.isTrigger = true;
                        armL.gameObject.collider.isTrigger = true;
                        head.gameObject.collider.isTrigger = false;

                        if (rotSecondary[1] > 90)
                            y = 90;
                        else if (rotSecondary[1] < -90)
                            y = -90;
                        else
                            y = rotSecondary[1];

                        if (rotSecondary[2] > 80)
                            z = 80;
                        else if (rotSecondary[2] < -80)
                            z = -80;
                        else
                            z = rotSecondary[2];

                        // With both arms active, the left arm negates both yaw and roll, so the
                        // arms move as mirror images.
                        armL.localEulerAngles = new Vector3(0, -y, -z);
                        armR.localEulerAngles = new Vector3(0, y, z);
                        head.parent.localEulerAngles = Vector3.zero;
                        break;



                    case 3:
                        armR.gameObject.collider.isTrigger = false;
                        armL.gameObject.collider.isTrigger = false;
                        head.gameObject.collider.isTrigger = true;

                        // The head has a narrower yaw range of ±60. An input of 75 becomes 60.
                        if (rotSecondary[1] > 60)
                            y = 60;
                        else if (rotSecondary[1] < -60)
                            y = -60;
                        else
                            y = rotSecondary[1];

                        if (rotSecondary[2] > 80)
                            z = 80;
                        else if (rotSecondary[2] < -80)
                            z = -80;
                        else
                            z = rotSecondary[2];

                        // The pose is applied to the head's parent, using the negated yaw as pitch
                        // and the negated roll as turn.
                        head.parent.localEulerAngles = new Vector3(-y, -z, 0);
                        break;



                    case 4:
                        armR.gameObject.collider.isTrigger = false;
                        armL.gameObject.collider.isTrigger = false;
                        head.gameObject.collider.isTrigger = false;
                        // In this mode the head is straightened, but the arms keep whatever pose
                        // they last had.
                        head.parent.localEulerAngles = Vector3.zero;
                        break;
                }
            }
        }
   }
}
