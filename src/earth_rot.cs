/*
 * Turns this object about its y axis from horizontal mouse or touch drags, with easing and
 * coast-down. Update turns the drag offset into move_dir, clamped per axis to touch_range, and
 * eases speed_damp. LateUpdate then eases rot_speed toward a target set by move_dir.x and
 * subtracts the result from the yaw.
 */
using System;







[Serializable]
public class earth_rot : UnityEngine.MonoBehaviour
{
    public UnityEngine.Vector2 move_org;
    public UnityEngine.Vector2 move_dir;
    public float touch_range;
    public float rot_speed;
    public float speed_damp;
    public virtual void Start()
    {
        this.move_org = UnityEngine.Vector2.zero;
        this.move_dir = UnityEngine.Vector2.zero;
        // This is integer division of the screen height, so a 1080-pixel screen gives a range of
        // 180.
        this.touch_range = UnityEngine.Screen.height/6;
    }
    public virtual void Update()
    {
        if(UnityEngine.Input.GetMouseButtonDown(0))
        {
            this.move_org = new UnityEngine.Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
            this.move_dir = UnityEngine.Vector2.zero;
        }
         
        if(UnityEngine.Input.GetMouseButton(0))
        {
            // The anchor creeps toward the pointer by deltaTime*0.5 each frame, so a drag held
            // still slowly loses its offset and the turn fades out.
            this.move_org = UnityEngine.Vector2.Lerp(this.move_org, new UnityEngine.Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y), UnityEngine.Time.deltaTime*0.5f);
            this.move_dir = new UnityEngine.Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y)-this.move_org;
            if(this.move_dir.x > this.touch_range)this.move_dir.x = this.touch_range;
            else if(this.move_dir.x < -this.touch_range)this.move_dir.x = -this.touch_range;
             
            if(this.move_dir.y > this.touch_range)this.move_dir.y = this.touch_range;
            else if(this.move_dir.y < -this.touch_range)this.move_dir.y = -this.touch_range;
             
            // speed_damp eases toward 2 while held and toward 0.5 when released, so rot_speed
            // tracks input quickly during a drag and coasts down slowly afterwards.
            this.speed_damp = UnityEngine.Mathf.Lerp(this.speed_damp, 2, UnityEngine.Time.deltaTime*3);
        }
        else
        {
            this.speed_damp = UnityEngine.Mathf.Lerp(this.speed_damp, 0.5f, UnityEngine.Time.deltaTime*3);
        }
         
        if(UnityEngine.Input.GetMouseButtonUp(0))
        {
            // Zeroing move_dir on release sets the rotation target to zero; the remaining spin
            // then decays through LateUpdate.
            this.move_org = UnityEngine.Vector2.zero;
            this.move_dir = UnityEngine.Vector2.zero;
        }
         
    }
    public virtual void LateUpdate()
    {
        // A full drag to the right (move_dir.x = touch_range) targets 50. Yaw falls by rot_speed*2
        // degrees per second, so it can reach 100°/s, and a rightward drag lowers the y angle.
        this.rot_speed = UnityEngine.Mathf.Lerp(this.rot_speed, this.move_dir.x/this.touch_range*50, UnityEngine.Time.deltaTime*this.speed_damp);
        float angle = this.transform.eulerAngles.y-this.rot_speed* UnityEngine.Time.deltaTime*2;
        UnityEngine.Vector3 euler = this.transform.eulerAngles;
        euler.y = angle;
        this.transform.eulerAngles = euler;
    }
}
