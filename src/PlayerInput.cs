/*
 * Turns Unity Input System messages into farmer movement and timed actions on the nearby mound.
 * OnAction picks at most one action from the mound's state, and the matching Start method sets a
 * deadline, the animator flag and the progress bar. Update then polls CheckForCompletedActions,
 * which applies the effect once Time.time passes that deadline. Releasing the action button or any
 * move input calls StopAll, which cancels the pending action with no effect. The shared
 * currentAction field holds one action at a time.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInput : MonoBehaviour
{
    [SerializeField]
    private float Speed = 4.5f;
    
    [SerializeField]
    private float PlantingTime = 0.3f;
    [SerializeField]
    private float CuttingTime = 0.1f;
    [SerializeField]
    private float HarvestingTime = 0.5f;
    [SerializeField]
    private float BribingTime = 0.9f;
    /// <summary>
    /// Passed to GameController.CopBribed only when a bribe finishes while the mound still has a
    /// cop.
    /// </summary>
    [SerializeField]
    private int BribeAmount = 2000; 
    [SerializeField]
    private float ShooingTime = 1.2f;
    [SerializeField]
    private MenuController MenuController;
    [SerializeField]
    private HelpPresenter HelpController;
    [SerializeField]
    private GameController GameController;

    /// <summary>
    /// Raised from OnNavigate with the vertical stick or d-pad value cut down to an int.
    /// </summary>
    public static event Action<int> ControllerVerticalMovement;

    private Rigidbody2D body;
    private Animator animator;
    private MoundSelector moundSelector;
    private ProgressBar progress;
    private SeedSelector seedSelector;


    private float plantingCompleteTime;
    private float cuttingCompleteTime;
    private float harvestingCompleteTime;
    private float bribingCompleteTime;
    private float shooingCompleteTime;
    
    /// <summary>
    /// Start methods set this, and the matching Stop method resets it to None;
    /// CheckForCompletedActions reads it to find out which deadline to test.
    /// </summary>
    private FarmerAction currentAction;

    /// <summary>
    /// The sign of the x scale mirrors the sprite; the magnitude sets the drawn size.
    /// </summary>
    private readonly float farmerScale = 1.5f;

    private void Awake()
    {
        // Runs in Awake, so the input component is handed to Managers.Player before any Start
        // method runs.
        Managers.Player.InitializeInput(GetComponent<UnityEngine.InputSystem.PlayerInput>());
    }

    private void Start()
    {
        body = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        moundSelector = GetComponent<MoundSelector>();
        progress = GetComponent<ProgressBar>();
        seedSelector = GetComponent<SeedSelector>();
        seedSelector.ShowCurrentSeed();
    }

    private void Update()
    {
        CheckForCompletedActions();
    }

    void OnAction(InputValue input)
    {
        // A release cancels the pending action, so the button must stay held until the deadline
        // passes.
        if(!input.isPressed)
        {
            StopAll();
            return;
        }

        // Starts only when idle and in range. The else-if order is the priority: an empty mound is
        // planted; otherwise a cop, then a deer, then a harvestable crop, then a cuttable one. If
        // none of these holds, nothing starts.
        if(currentAction.IsNothing() && moundSelector.InRangeOfMound)
        {
            if(!moundSelector.GanjaGrower.HasGanja)
            {
                StartPlanting();
            }
            else if(moundSelector.GanjaGrower.HasCop)
            {
                StartBribing();
            }
            else if(moundSelector.GanjaGrower.HasDeer)
            {
                StartShooing();
            }
            else if(moundSelector.GanjaGrower.GanjaIsHarvestable)
            {
                StartHarvesting();
            }
            else if (moundSelector.GanjaGrower.GanjaIsCuttable)
            {
                StartCutting();
            }
        }
    }

    void OnMove(InputValue input)
    {
        // Any move message cancels the pending action, including the zero vector sent when the
        // stick is released.
        StopAll();
        Vector2 moveVal = input.Get<Vector2>();

        body.linearVelocity = moveVal * Speed;
        // Only a positive x mirrors the sprite: (0.7, 0) gives scale (-1.5, 1.5), while zero or
        // negative x gives (1.5, 1.5), so standing still shows the default facing.
        transform.localScale = moveVal.x > 0 ? new Vector2(-farmerScale, farmerScale) : new Vector2(farmerScale, farmerScale);
        animator.SetBool(Constants.Params.Moving, moveVal != Vector2.zero);
    }

    private void StopAll()
    {
        StopPlanting();
        StopCutting();
        StopHarvesting();
        StopBribing();
        StopShooing();
    }

    void OnMenu()
    {
        MenuController.OpenMainMenu(true);
    }

    void OnNextSeed()
    {
        seedSelector.NextSeed();
    }

    void OnPreviousSeed()
    {
        seedSelector.PreviousSeed();
    }

    void OnDismiss()
    {
        HelpController.HidePrompt();
    }

    void OnReturnToGame()
    {
        MenuController.CloseMainMenu();
    }

    #region Controller

    void OnNavigate(InputValue input)
    {
        Vector2 moveVal = input.Get<Vector2>();
        // The int cast truncates toward zero, so 0.9 becomes 0 and -1 stays -1; only a full tilt
        // reports a step.
        ControllerVerticalMovement?.Invoke((int)moveVal.y);
    }

    #endregion

    /// <summary>
    /// The else-if chain handles at most one action per frame. The strict comparison means an
    /// action finishes on the first frame after its deadline. Each branch calls Stop first so the
    /// state is idle before the effect runs.
    /// </summary>
    private void CheckForCompletedActions()
    {
        if (currentAction.IsPlanting() && Time.time > plantingCompleteTime)
        {
             StopPlanting();
            moundSelector.GanjaGrower.PlantGanja(seedSelector.CurrentGanjaType);
        }
        else if (currentAction.IsCutting() && Time.time > cuttingCompleteTime)
        {
            StopCutting();
            moundSelector.GanjaGrower.CutGanja();
        }
        else if (currentAction.IsHarvesting() && Time.time > harvestingCompleteTime)
        {
            StopHarvesting();
            // The mound is checked again because its state may change during the wait; if it no
            // longer qualifies, the action ends with no effect.
            if (moundSelector.GanjaGrower.GanjaIsHarvestable)
            {
                moundSelector.GanjaGrower.HarvestGanja();
            }
        }
        else if (currentAction.IsBribing() && Time.time > bribingCompleteTime)
        {
            StopBribing();
            if (moundSelector.GanjaGrower.HasCop)
            {
                moundSelector.GanjaGrower.RemoveCop();
                GameController.CopBribed(BribeAmount);
            }
        }
        else if (currentAction.IsShooing() && Time.time > shooingCompleteTime)
        {
            StopShooing();
            if (moundSelector.GanjaGrower.HasDeer)
            {
                moundSelector.GanjaGrower.RemoveDeer();
                GameController.DeerShooed();
            }
        }
    }
    
    private void StartBribing()
    {
        bribingCompleteTime = Time.time + BribingTime;
        currentAction = FarmerAction.Bribe;
        // Every action drives the same Planting animator flag, so they all share one animation.
        animator.SetBool(Constants.Params.Planting, true);
        progress.StartBar(BribingTime);
    }

    private void StopBribing()
    {
        // StopAll calls every Stop method, so this guard makes sure only the active action clears
        // the state, animation and bar.
        if (!currentAction.IsBribing())
        {
            return;
        }

        currentAction = FarmerAction.None;
        animator.SetBool(Constants.Params.Planting, false);
        progress.StopBar();
    }
    
    private void StartShooing()
    {
        shooingCompleteTime = Time.time + ShooingTime;
        currentAction = FarmerAction.Shoo;
        animator.SetBool(Constants.Params.Planting, true);
        progress.StartBar(ShooingTime);
    }

    private void StopShooing()
    {
        if (!currentAction.IsShooing())
        {
            return;
        }

        currentAction = FarmerAction.None;
        animator.SetBool(Constants.Params.Planting, false);
        progress.StopBar();
    }
    
    private void StartPlanting()
    {
        plantingCompleteTime = Time.time + PlantingTime;
        currentAction = FarmerAction.Plant;
        animator.SetBool(Constants.Params.Planting, true);
        progress.StartBar(PlantingTime);
    }

    private void StopPlanting()
    {
        if (!currentAction.IsPlanting())
        {
            return;
        }
        
        currentAction = FarmerAction.None;
        animator.SetBool(Constants.Params.Planting, false);
        progress.StopBar();
    }
    
    private void StartCutting()
    {
        cuttingCompleteTime = Time.time + CuttingTime;
        currentAction = FarmerAction.Cut;
        animator.SetBool(Constants.Params.Planting, true);
        progress.StartBar(CuttingTime);
    }

    private void StopCutting()
    {
        if (!currentAction.IsCutting())
        {
            return;
        }

        currentAction = FarmerAction.None;
        animator.SetBool(Constants.Params.Planting, false);
        progress.StopBar();
    }
    
    private void StartHarvesting()
    {
        harvestingCompleteTime = Time.time + HarvestingTime;
        currentAction = FarmerAction.Harvest;
        animator.SetBool(Constants.Params.Planting, true);
        progress.StartBar(HarvestingTime);
    }

    private void StopHarvesting()
    {
        if (!currentAction.IsHarvesting())
        {
            return;
        }

        currentAction = FarmerAction.None;
        animator.SetBool(Constants.Params.Planting, false);
        progress.StopBar();
    }
}
