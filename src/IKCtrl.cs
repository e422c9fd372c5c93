using UnityEngine;
 
/// <summary>
/// Pulls the hands onto IK targets each animator IK pass.
/// </summary>
[RequireComponent(typeof(Animator))]
 
public class IKCtrl : MonoBehaviour 
{
    protected Animator animator;
    //hand object
    private Transform rightHandObj = null;
    private Transform leftHandObj = null;
    private Transform rightFootObj = null;
    private Transform leftFootObj = null;
    public bool ikActive = true;
    [SerializeField] private float valorIK = 1.0f;
        
    void Start () 
    {
        animator = GetComponent<Animator>();
        // Only the right hand target is looked up; with no target, weights are still set but no
        // goal position is given.
        rightHandObj = GameObject.Find("posManoDer").transform;
    }    
    //a callback for calculating IK
    void OnAnimatorIK()
    {
        if (animator)
        {
            //if the IK is active, set the position and rotation directly to the goal. 
            if(ikActive)
            {
                // Set the right hand target position and rotation, if one has been assigned
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand,valorIK);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand,valorIK);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,valorIK);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,valorIK);
                
                if(rightHandObj != null)
                {
                    animator.SetIKPosition(AvatarIKGoal.RightHand,rightHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.RightHand,rightHandObj.rotation);
                }
                if (leftHandObj != null)
                {
                    animator.SetIKPosition(AvatarIKGoal.LeftHand,leftHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand,leftHandObj.rotation);
                }
                
            }            
            
            //if the IK is not active, set the position and rotation of the hands back to the original position
            else
            {          
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,0);  
             }
         }
     }    
}
