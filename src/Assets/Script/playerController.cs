/*
 * Moves a first-person character through a CharacterController every frame while canMove is set,
 * running movement, crouch and head-bob in that order. HandleMovement reads the InputManager
 * singleton, builds a flat camera-relative direction, updates the vertical velocity, slope slide,
 * jump and speed, then makes one combined Move call. Crouch toggles through a coroutine that eases
 * the controller's height and center and a "follow" child between two stored positions. HeadBob
 * picks a Cinemachine noise profile from the movement flags. Start must run first, because it
 * looks up scene objects and child transforms by name.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class playerController : MonoBehaviour
{
    [Header("Functional Options")]
    [SerializeField] private bool canMove = true;
    [SerializeField] private bool canSprint = true;
    [SerializeField] private bool canJump = true;
    [SerializeField] private bool canCrouch = true;
    [SerializeField] private bool canGravity = true;
    [SerializeField] private bool canHeadBob = true;
    [SerializeField] private bool WillSlideOnSlope = true;

    [Header("gravity")]
    [SerializeField] public float jumpForce = 2f;
    [SerializeField] public float gravity = 9.81f;
    /// <summary>
    /// Fraction per second used as the Lerp factor in ApplyGravity.
    /// </summary>
    [SerializeField] public float gravityLerpSpeed = 0.5f;

    [Header("Control Option")]
    [SerializeField] private bool isIdle;
    [SerializeField] private bool isMoving;
    [SerializeField] private bool isSprinting;
    [SerializeField] private bool isJumping;
    [SerializeField] private bool isCrouching;
    /// <summary>
    /// Set to 0 when grounded and to gravity when airborne; velocity.y eases toward its negative.
    /// </summary>
    [SerializeField] public float targetGravity;

    [Header("Look parameter")]
    [SerializeField] private float playerSpeed = 4f;
    [SerializeField] private float sprintSpeed = 6f;
    [SerializeField] private float walkSpeed = 4f;
    [SerializeField] private float crouchSpeed = 2f;
    [SerializeField] private float slopeSpeed = 5f;


    [Space]
    [Header("Crouch parameter")]
    [SerializeField] private float crouchHeight = 0.5f;
    [SerializeField] private float standinghHeight = 2f;
    [SerializeField] private float timeToCrouch = 0.25f;
    [SerializeField] private Vector3 crouchingCenter = new Vector3(0, 0.5f, 0);
    [SerializeField] private Vector3 standingCenter = new Vector3(0, 1f, 0);
    /// <summary>
    /// Read in Start from the children "cameraStartPos" and "cameraTargetPos". These are the
    /// standing and crouched local positions for the follow child.
    /// </summary>
    private Vector3 cameraStartPos;
    private Vector3 cameraTargetPos;
    private bool duringCrouchAnimation;
    private Vector3 slopeMoveDirection = Vector3.zero;

    /// <summary>
    /// Only y is written here. The vector is added to the input direction before the playerSpeed
    /// scale.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    [Header("Noises Pamrameter")]
    public NoiseSettings noiseIdle;
    public NoiseSettings noiseWalk;
    public NoiseSettings noiseSprint;


    private CharacterController controller;
    private InputManager inputManager;
    private CinemachinePOVextension POVextension;
    CinemachineVirtualCamera virtualCamera;
    private Transform cameraTransform;

    private void Start()
    {
        controller = GetComponent<CharacterController>();
        inputManager = InputManager.Instance;
        cameraTransform = Camera.main.transform;

        // Transform.Find returns null when no child has that name, so both children must exist or
        // this line throws.
        cameraStartPos = this.transform.Find("cameraStartPos").localPosition;
        cameraTargetPos = this.transform.Find("cameraTargetPos").localPosition;

        POVextension = GameObject.Find("CM vcamFps").GetComponent<CinemachinePOVextension>();

        virtualCamera = GameObject.Find("CM vcamFps").GetComponent<CinemachineVirtualCamera>();
    }
    private void Update()
    {
        if(canMove)
        {
            HandleMovement();
            Crouch();
            HeadBob();
        }
    }
    private void HandleMovement()
    {
        // These two tests make isMoving and isIdle opposites, computed from the same input
        // magnitude.
        if(inputManager.GetPlayerMovement().magnitude > 0 || inputManager.GetPlayerMovement().magnitude < 0)
        {
            isMoving = true;
        }
        else
        {
            isMoving = false;
        }
        if(inputManager.GetPlayerMovement().magnitude == 0)
        {
            isIdle = true;
        }
        else
        {
            isIdle = false;
        }

        // Runs after isIdle is updated, because Sprint only clears sprinting when the player is
        // idle.
        Sprint();
        Vector2 playerMovement = inputManager.GetPlayerMovement();
        float horizontalInput = playerMovement.x;
        float verticalInput = playerMovement.y;
        Vector3 move = new Vector3(horizontalInput, 0, verticalInput);
        // The result is not renormalised after y is zeroed, so pitching the camera shortens
        // forward motion. A 60° pitch leaves a horizontal length of cos 60° = 0.5.
        move = cameraTransform.forward * move.z + cameraTransform.right * move.x;
        move.y = 0;

        // Runs before Jump, so a jump velocity set this frame reaches Move without being damped
        // first.
        ApplyGravity();
        if(IsOnSlope() && WillSlideOnSlope)
        {
            Debug.Log(move);
            // The slide is a separate Move at slopeSpeed, unaffected by playerSpeed. Input
            // movement is still applied below in the same frame.
            slopeMoveDirection = GetSlopeDirection() * slopeSpeed;
            controller.Move(slopeMoveDirection * Time.deltaTime);
        }
        else
        {
            slopeMoveDirection = move;
        }

        Jump();
        Speed();
        // For example, walking at speed 4 with input (0,1) and velocity.y = -2 moves 4 × (forward
        // − 2·up) units per second.
        controller.Move((move + velocity) * Time.deltaTime * playerSpeed);
        Vector2 mouseDelta = inputManager.GetMouseDelta();
        Vector3 rotation = new Vector3(0, mouseDelta.x, 0);
        if(rotation != Vector3.zero)
        {
            // Yaw only; the horizontal mouse delta is scaled by the POV extension's verticalSpeed.
            transform.Rotate(rotation * Time.deltaTime * POVextension.verticalSpeed);
        }
    }


    private bool IsOnSlope()
    {
        RaycastHit hit;
        // The ray runs straight down from transform.position, with a length of half the
        // controller's height.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, controller.height * 0.5f))
        {
            if(hit.transform.CompareTag("slope"))
            {
                return true;
            }
            else
            {
                // The angle between the hit normal and up equals the surface tilt. A 50° surface
                // with a slopeLimit of 45 counts as a slope.
                return Vector3.Angle(hit.normal, Vector3.up) > controller.slopeLimit;
            }

        }
        return false;
    }

    private Vector3 GetSlopeDirection()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, controller.height * 0.5f))
        {
            // Projecting "down" onto the surface plane gives the downhill direction along it.
            return Vector3.ProjectOnPlane(Vector3.down, hit.normal).normalized;
        }
        return Vector3.up;
    }


    public void HeadBob()
    {
        if(canHeadBob)
        {
            if(isMoving && canMove)
            {
                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseWalk;
            }

            if(!isMoving && canMove)
            {
                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseIdle;
            }

            // Checked last, so the sprint profile overrides the walk profile assigned just above.
            if(isSprinting && canSprint && isMoving && canMove)
            {
                virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = noiseSprint;
            }
        }
        else
        {
            // A null profile turns the camera noise off.
            virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = null;
        }
    }

    public void Sprint()
    {
        // Once set, sprinting persists after the key is released and stops only when the player is
        // idle.
        if (inputManager.PlayerSprint()  && !isCrouching)
        {
            isSprinting = true;
        }
        else if (isIdle)
        {
            isSprinting = false;
        }
    }
    public void Speed()
    {
       // Sprint takes priority over crouch here, but Sprint never starts while crouching.
       if (isSprinting && canSprint)
        {
            playerSpeed = sprintSpeed;
        }
       else if(isCrouching)
        {
            playerSpeed = crouchSpeed;
        }
       else
        {
            playerSpeed = walkSpeed;
        }
    }

    public void Jump()
    {
        if (controller.isGrounded && inputManager.PlayerJumpedThisFrame() && canJump)
        {
            // Allowed only when grounded. isJumping is cleared again by ApplyGravity on landing.
            velocity.y = jumpForce;
            isJumping = true;
        }
    }

    private void ApplyGravity()
    {
        if(canGravity)
        {
            if (controller.isGrounded)
            {
                targetGravity = 0;
                isJumping = false;
            }
            else
            {
                targetGravity = gravity;
            }
            // The Lerp factor is per frame: at 0.5 and 0.02 s per frame, velocity.y moves 1% of
            // the way toward −targetGravity each frame. On the ground it decays toward 0.
            velocity.y = Mathf.Lerp(velocity.y, -targetGravity, gravityLerpSpeed * Time.deltaTime);
        }
    }

    public void Crouch()
    {
        // duringCrouchAnimation keeps a second coroutine from starting while one is still
        // animating.
        if (canCrouch && inputManager.PlayerCrouch() && !duringCrouchAnimation && controller.isGrounded)
        {
            StartCoroutine(CrouchStand());
            Debug.Log("start crouching");
        }
    }

    private IEnumerator CrouchStand()
    {
        // Standing up is refused if something lies within 1 unit above the camera. The flag is
        // never set in that case, so the player can retry.
        if (isCrouching && Physics.Raycast(cameraTransform.position, Vector3.up, 1f))
            yield break;
        duringCrouchAnimation = true;

        float timeElapsed = 0;
        // isCrouching still holds the old state here; it is flipped only after the animation
        // finishes.
        float targetHeight = isCrouching ? standinghHeight : crouchHeight;
        float currentHeight = controller.height;
        Vector3 targetCenter = isCrouching ? standingCenter : crouchingCenter;
        Vector3 currentCenter = controller.center;
        Transform followTransform = transform.Find("follow");

        while (timeElapsed < timeToCrouch)
        {
            // t stays just below 1 inside the loop, so the exact target values are assigned after
            // it ends.
            float t = timeElapsed / timeToCrouch;
            controller.height = Mathf.Lerp(currentHeight, targetHeight, t);
            controller.center = Vector3.Lerp(currentCenter, targetCenter, t);
            if(!isCrouching)
            {
                followTransform.localPosition = Vector3.Lerp(cameraStartPos, cameraTargetPos, t);
            }
            else
            {
                followTransform.localPosition = Vector3.Lerp(cameraTargetPos, cameraStartPos, t);
            }
            timeElapsed += Time.deltaTime;
            yield return null;
        }


        controller.height = targetHeight;
        controller.center = targetCenter;
        // Applied to the main camera's transform rather than the follow child, and with the same
        // position for both directions.
        cameraTransform.localPosition = cameraTargetPos;

        // Flipping the state only here means the next call animates in the opposite direction.
        isCrouching = !isCrouching;
        duringCrouchAnimation = false;
    }







}
