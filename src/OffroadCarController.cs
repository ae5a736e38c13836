/*
 * Adds off-road driving aids to an RCC_CarControllerV3: UI buttons toggle low gear and a
 * differential lock, and each frame the inDirt flag sets engine torque, top speed, wheel friction
 * and dirt particle emission. Init must run before the first Update, since both per-frame methods
 * use the references it sets. Torque and top speed are always recomputed from the baseline taken
 * in Init, so modes replace each other rather than compound. EnterToDirt and ExitToDirt start and
 * stop a once-a-second fade of a random GameManager dirt overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffroadCarController : MonoBehaviour
{
    private RCC_CarControllerV3 rcc;
    public bool inDirt;

    private Button lowButton;
    private Button diffButton;
    
    private GameObject lowOnButton;
    private GameObject lowOffButton;
    
    private GameObject diffLockOnButton;
    private GameObject diffLockOffButton;

    public ParticleSystem[] dirtParaicles;
    private RCC_WheelCollider FLWheel;
    private RCC_WheelCollider FRWheel;
    private RCC_WheelCollider RLWheel;
    private RCC_WheelCollider RRWheel;


    /// <summary>
    /// Baseline read once in Init; low gear, the dirt bog-down and every restore compute from
    /// these, not from the controller's current values.
    /// </summary>
    private float originalPower;
    private float originalMaxSpeed;

    public System.Action EnterToDirt;
    public System.Action ExitToDirt;

    /// <summary>
    /// Aid states that DirtLogics reads each frame to decide whether dirt slows the car.
    /// </summary>
    private bool diffLock;
    private bool lowGear;
    public void Init(Button lowButton, Button diffButton,
                        GameObject lowOnButton, GameObject lowOffButton,
                        GameObject diffLockOnButton, GameObject diffLockOffButton)
    {
        this.lowButton = lowButton;
        this.diffButton = diffButton;

        this.lowOnButton = lowOnButton;
        this.lowOffButton = lowOffButton;

        this.diffLockOnButton = diffLockOnButton;
        this.diffLockOffButton = diffLockOffButton;


        rcc = transform.GetComponent<RCC_CarControllerV3>();
        originalPower = rcc.engineTorque;
        originalMaxSpeed = rcc.maxspeed;

        lowButton.onClick.AddListener(()=> 
        { 
            LowGear(); 
        });
        diffButton.onClick.AddListener(()=> 
        { 
            DiffLock(); 
        });


        FLWheel = rcc.FrontLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        FRWheel = rcc.FrontRightWheelCollider.GetComponent<RCC_WheelCollider>();
        RLWheel = rcc.RearLeftWheelCollider.GetComponent<RCC_WheelCollider>();
        RRWheel = rcc.RearRightWheelCollider.GetComponent<RCC_WheelCollider>();

        EnterToDirt += StartShowingDirt;
        ExitToDirt += EndShowingDirt;
    }

    void StartShowingDirt()
    {
        // CancelInvoke stops every pending Invoke on this component, so entering dirt twice cannot
        // stack two repeating splash timers.
        CancelInvoke();
        InvokeRepeating("ShowDirt", 0f, 1f);
    }
    void EndShowingDirt()
    {
        CancelInvoke();
    }
    void ShowDirt()
    {
        // Integer Random.Range excludes the upper bound, so index lies in 0 to Length-1;
        // DirtSplashes needs at least one entry.
        int index = UnityEngine.Random.Range(0, GameManager.Instance.DirtSplashes.Length);
        GameManager.Instance.DirtSplashes[index].SetActive(true);
        // Fades the chosen splash in over 0.3 s, then the callback fades that same splash, held by
        // the captured index, back out over 0.3 s; the object stays active at zero alpha.
        LeanTween.alpha(GameManager.Instance.DirtSplashes[index].GetComponent<RectTransform>(), 1f, 0.3f).setOnComplete(() => 
            {
                HideDirt(GameManager.Instance.DirtSplashes[index]);
            });

    }
    void HideDirt(GameObject dirt)
    {
        LeanTween.alpha(dirt.GetComponent<RectTransform>(), 0f, 0.3f);
    }


    void Start()
    {

        for(int i = 0; i < dirtParaicles.Length; i++)
        {
            dirtParaicles[i].gameObject.SetActive(true);
            // The objects stay active with emission off. UpdateDirtParticles switches emission while
            // driving in dirt.
            dirtParaicles[i].enableEmission = false;
        }
    }
    
    public void DiffLock()
    {
        // The indicators follow the state before the toggle, so enabling the lock shows the On
        // indicator.
        if (!diffLock)
        {
            diffLockOnButton.gameObject.SetActive(true);
            diffLockOffButton.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("OFF");
            diffLockOnButton.gameObject.SetActive(false);
            diffLockOffButton.gameObject.SetActive(true);
        }

        if (diffLock)
        {
            rcc.diffLock = false;
            diffLock = false;
        }
        else
        {
            rcc.diffLock = true;
            diffLock = true;
            // Engaging the lock lifts the bog-down that dirt sets while no aid is on; low gear
            // keeps its own values.
            if (!lowGear)
            {
                rcc.engineTorque = originalPower;
                rcc.maxspeed = originalMaxSpeed;
            }
        }
    }

    public void LowGear()
    {
        if (!lowGear)
        {
            Debug.Log("ON");
            lowOnButton.gameObject.SetActive(true);
            lowOffButton.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("OFF");
            lowOnButton.gameObject.SetActive(false);
            lowOffButton.gameObject.SetActive(true);
        }

        if (lowGear)
        {
            rcc.engineTorque = originalPower;
            rcc.maxspeed = originalMaxSpeed;
            lowGear = false;
        }
        else
        {
            // Example: baseline torque 200 and top speed 180 become 800 and 90; switching off
            // restores 200 and 180, and in dirt without the lock DirtLogics reapplies the bog-down
            // on the next frame.
            rcc.engineTorque = (originalPower * 4);
            rcc.maxspeed = ((originalMaxSpeed / 2));
            lowGear = true;
        }
    }

    void Update()
    {
        DirtLogics();
        UpdateDirtParticles();
    }


    public void DirtLogics()
    {
        if (inDirt)
        {
            // With neither aid, dirt bogs the car down: 100000 brake torque on both front wheels,
            // torque cut to a seventh and top speed halved, so 200 and 180 become about 28.6 and
            // 90, rewritten every frame while inDirt holds.
            if (!diffLock && !lowGear)
            {
                FLWheel.wheelCollider.brakeTorque = 100000;
                FRWheel.wheelCollider.brakeTorque = 100000;
                rcc.engineTorque = (originalPower / 7);
                rcc.maxspeed = ((originalMaxSpeed / 2));

                if (rcc.speed > 15)
                {
                    ApplyFrictionToALLWheel(0.3f, 0.3f);
                }
                else
                {
                    ApplyFrictionToALLWheel(0.2f, 0.2f);
                }
            }
            else if (rcc.speed > 15)
            {
                // With an aid on, grip stays higher: 0.7 above speed 15 and 0.6 otherwise, against
                // 0.3 and 0.2 without aids.
                ApplyFrictionToALLWheel(0.7f, 0.7f);
            }
            else
            {
                ApplyFrictionToALLWheel(0.6f, 0.6f);
            }


        }
        else
        {
            // Outside dirt only the no-aid case restores the baseline; with an aid on, that aid's
            // torque and top speed are kept.
            if (!diffLock && !lowGear)
            {
                rcc.engineTorque = originalPower;
                rcc.maxspeed = originalMaxSpeed;
            }
        }
    }

    private void ApplyFrictionToALLWheel(float forwardFriction, float sidewaysFriction)
    {
        ApplyFrictionToWheel(FLWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(FRWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(RLWheel, forwardFriction, sidewaysFriction);
        ApplyFrictionToWheel(RRWheel, forwardFriction, sidewaysFriction);
    }

    private void ApplyFrictionToWheel(RCC_WheelCollider rccWheel, float forwardFriction, float sidewaysFriction)
    {
        rccWheel.forwardFrictionCurve.stiffness = forwardFriction;
        rccWheel.sidewaysFrictionCurve.stiffness = sidewaysFriction;
    }

    /// <summary>
    /// In dirt, emission ends up on only for speeds from 0.1 up to below 40: a speed between 0 and
    /// 0.1 is switched on and then off in the same pass, and 40 or more turns it off. Example:
    /// speed 20 with gas 0.5 emits at rate 25 and size 0.5; releasing the gas drops this to rate 5
    /// and size 0.7.
    /// </summary>
    public void UpdateDirtParticles()
    {
        if (inDirt)
        {
            for (int i = 0; i < dirtParaicles.Length; i++)
            {
                if (rcc.speed < 40)
                {
                    if (!dirtParaicles[i].enableEmission && rcc.speed > 0)
                    {
                        dirtParaicles[i].enableEmission = true;
                    }

                    if (rcc.gasInput > 0.05f)
                    {
                        dirtParaicles[i].emissionRate = 25;
                        dirtParaicles[i].startSpeed = 4;
                        dirtParaicles[i].startSize = 0.5f;
                    }
                    else
                    {
                        dirtParaicles[i].emissionRate = 5;
                        dirtParaicles[i].startSpeed = 5;
                        dirtParaicles[i].startSize = 0.7f;
                    }

                    if (dirtParaicles[i].enableEmission && rcc.speed < 0.1f)
                    {
                        dirtParaicles[i].enableEmission = false;
                    }
                }
                else
                {
                    if (dirtParaicles[i].enableEmission)
                    {
                        dirtParaicles[i].enableEmission = false;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < dirtParaicles.Length; i++)
            {
                if (dirtParaicles[i].enableEmission)
                {
                    dirtParaicles[i].enableEmission = false;
                }
            }
        }


    }

}
