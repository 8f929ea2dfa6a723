/*
 * Drives one customer through a visit: it walks to a free cash point, places a weighted random
 * order on the tray that matches its spot, and counts that order's time limit down on the tray. If
 * the limit runs out, the tray explodes and the customer walks home and deactivates. Every frame,
 * Update starts MoveCustomer and GoToHome as coroutines and calls updateOrder. UpdateFlag is a
 * shared busy flag: while an order is being chosen or a timeout plays, MoveCustomer and
 * updateOrder skip their work. Customers coordinate through GameSystem.CustomerList and each
 * other's movePos, and share orders through GameSystem.OrderList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Burger.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Burger.Main
{
    public class CustomerController : MonoBehaviour
    {
        private int Id = -1;
        private int CustomerType;
        /// <summary>
        /// Busy flag shared by MoveCustomer, updateOrder, GoToHome and TimeupTray; while it is set,
        /// MoveCustomer and updateOrder do nothing that frame.
        /// </summary>
        private bool UpdateFlag = false;
		/// <summary>
		/// Weighted menu for CustomerType; SetOrderBurger appends to it and only InitData clears
		/// it.
		/// </summary>
		private List<OrderBurger> order_burger = new List<OrderBurger>();
		private List<Transform> CashPoint = new List<Transform>();
		private List<Transform> WaitPoint = new List<Transform>();
		public bool OrderFlag;
        public float m_OrderTimeSpan = 5f;
        public bool GoToHomeFlag = false;
        /// <summary>
        /// Fraction taken off the 60-second order limit; 0.2 gives 48 seconds.
        /// </summary>
        public float m_Stress = 0.2f;
        /// <summary>
        /// Fraction of the limit removed to get Order.CoolTime; with 48 seconds and 0.3 that is
        /// 33.6.
        /// </summary>
        public float m_CoolLine = 0.3f;
        private GameObject Bomb;
        private Text TimeBar;
		private DateTime VisitTime;
        private float WaitTime;
        private float WaitTimeMax;
        private NavMeshAgent agent;
		private Animator animator;
		private Vector3 movePos;
        /// <summary>
        /// Set once the first free point is claimed; after that the customer only moves to points
        /// whose z matches its current claim.
        /// </summary>
        private bool fastMoveFlag = false;
        private Transform GoHomePoint;
        private CapsuleCollider goHome;
        /// <summary>
        /// Index of the claimed point in its list; at order time it also picks the tray from
        /// TrayObj.
        /// </summary>
        private int waitIndex;
        private Order setOrder;
	    private List<Transform> BurgerSetObj;
	    private List<GameObject> TrayObj = new List<GameObject>();
	    private GameController gameController;
	    private SpriteRenderer OkoEmo;
	    private SpriteRenderer OnpuEmo;
		public AudioClip m_BombSE;

        void Start()
        {
            VisitTime = DateTime.Now;
            this.agent = GetComponent<NavMeshAgent>();
            this.animator = GetComponent<Animator>();
            this.movePos = this.transform.position;

            // Children are read in hierarchy order, and that order fixes the indexes stored in
            // waitIndex.
            foreach (Transform p in GameObject.Find("CashPoint").transform)
            {
                this.CashPoint.Add(p);
            }
            foreach (Transform p in GameObject.Find("WaitPoint").transform)
            {
                this.WaitPoint.Add(p);
            }

            this.GoHomePoint = GameObject.Find("GoHomePoint").transform;
            this.goHome = GoHomePoint.GetComponent<CapsuleCollider>();
            // TrayObj[i] is used for the customer standing at CashPoint[i], since both are indexed
            // by waitIndex.
            foreach (Transform p in GameObject.Find("Trays").transform)
            {
                this.TrayObj.Add(p.gameObject);
            }

            gameController = GameObject.Find("GameController").GetComponent<GameController>();

            this.OkoEmo = transform.FindChild("OkoEmo").GetComponent<SpriteRenderer>();
			this.OnpuEmo = transform.FindChild("OnpuEmo").GetComponent<SpriteRenderer>();
        }

	    /// <summary>
	    /// Any trigger contact hides the customer; the collider argument is not compared with the
	    /// goHome field.
	    /// </summary>
	    void OnTriggerEnter(Collider goHome)
	    {
		    gameObject.SetActive(false);
	    }

        

        void Update()
        {
			// While the game is over or not running, no movement, ordering or countdown happens,
			// so order limits pause.
			if(GameSystem.GameOverFlag || !GameSystem.CheckManual)
			{
				return;
			}
			// New coroutines start every frame; UpdateFlag lets only one MoveCustomer get past its
			// first check until that one finishes.
			StartCoroutine(this.MoveCustomer());
			StartCoroutine(this.GoToHome());
	        updateOrder();
        }

        private void SetOrderBurger()
        {
            // The percentages in each case add up to 100; an unlisted type leaves the list empty,
            // so no order is placed.
            switch (this.CustomerType)
            {
                case 0:
                    this.order_burger.Add(new OrderBurger(){OrderNo = Const.BURGER, Percent = 40});
                    this.order_burger.Add(new OrderBurger(){OrderNo = Const.BURGER_C, Percent = 60 });
                    break;
                case 1:
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.BURGER, Percent = 60});
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.BURGER_C, Percent = 40});
                    break;
                case 2:
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.BURGER_D, Percent = 60});
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.BURGER_D_C, Percent = 40});
                    break;
                case 3:
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.TOMATO, Percent = 30});
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.TOMATO_C, Percent = 30});
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.TOMATO_D, Percent = 30 });
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.TOMATO_D_C, Percent = 10});
                    break;
                case 4:
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.FRESH, Percent = 30 });
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.FRESH_C, Percent = 30});
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.FRESH_D, Percent = 20});
                    this.order_burger.Add(new OrderBurger() { OrderNo = Const.FRESH_D_C, Percent = 20});
                    break;
            }
        }

        private IEnumerator CustomerOrder()
        {
            yield return new WaitForSeconds(this.m_OrderTimeSpan);

            if (!this.OrderFlag)
			{
                this.SetOrderBurger();

                // Cumulative pick: for type 0, a roll of 55 fails the first 40 and falls under
                // 40+60=100, giving BURGER_C. Entries appended by a later call sit after a full
                // 100, so they are never reached.
                float hit_rand = UnityEngine.Random.Range(0, 100f);
                var sum_per = 0f;
                foreach (var check in this.order_burger)
                {
                    yield return new WaitForSeconds(0.5f);

                    // Only points 0 to 2 can order. A customer further back, or one whose tray is
                    // still active, stops without ordering; OrderFlag stays false, so it tries
                    // again later.
                    if (this.waitIndex > 2)
                    {
                        break;
                    }
                    if (this.TrayObj[waitIndex].activeInHierarchy)
                    {
                        break;
                    }
                    sum_per += check.Percent;
                    if (hit_rand < sum_per)
                    {
						TrayObj[waitIndex].SetActive(true);

	                    var BurgerSet = TrayObj[waitIndex].transform.FindChild("hambergurSet").gameObject;
						BurgerSet.SetActive(false);
						// Raises the tray by 2 units.
						TrayObj[waitIndex].transform.position += Vector3.up * 2;
                        TrayObj[waitIndex].GetComponent<Animator>().SetBool("TimeupFlag",false);

                        var timecount = TrayObj[waitIndex].transform.FindChild("TimeCount").gameObject;
                        timecount.SetActive(false);
                        var limitTime = TimeUpCreate();

                        setOrder = new Order()
                        {
                            OrderNo = check.OrderNo,
                            LimitTime = limitTime,
							OrderImage = TrayObj[waitIndex].transform.FindChild("Order").gameObject.GetComponent<SpriteRenderer>(),
							Tray = TrayObj[waitIndex],
							CoolTime = (limitTime - (limitTime * m_CoolLine)),
							CustomerType = this.CustomerType,
							RemoveFlag = false,
							CommitFlag =  false,
							RemoveTime = 3f,
							Customer = this.gameObject
						};
                        setOrder.OrderImage.sprite = gameController.getBurgerImage(setOrder.OrderNo);

						// The shared list counts toward the limit of three orders checked in
						// MoveCustomer. Setting OrderFlag switches LastCustomerPos over to the
						// wait points.
						GameSystem.OrderList.Add(setOrder);
                        OrderFlag = true;
                        break;
                    }
                }
            }
        }

        private IEnumerator MoveCustomer()
        {
            if ( UpdateFlag )
            {
	            yield break;
            }
            if ( OrderFlag && WaitTime < 0 )
            {
	            yield break;
            }

	        // Held until the end, including while CustomerOrder runs, so choosing an order blocks
	        // movement and the countdown.
	        UpdateFlag = true;

	        var move_pos = this.LastCustomerPos().position;
		    agent.SetDestination(move_pos );
		    animator.SetFloat("Speed", agent.velocity.sqrMagnitude);
		    // Arrival is tested by exact equality on z only.
		    if ( this.transform.position.z == move_pos.z )
		    {
				var targetPos = GameObject.FindWithTag("MainCamera").transform.position;
				targetPos.y = this.transform.position.y;
			    
			    // At most three orders exist at once across all customers.
			    if ( !OrderFlag && GameSystem.OrderList.Count < 3)
			    {
					yield return StartCoroutine(CustomerOrder());
			    }
		    }
		    UpdateFlag = false;
        }

        private Transform LastCustomerPos()
	    {
		    // A lone customer always takes the first spot of the current list, without checking
		    // claims, and claims it through movePos and waitIndex for the next customer.
		    if (GameSystem.CustomerList.Count == 1)
		    {
			    waitIndex = 0;
			    if ( !OrderFlag )
			    {
				    this.movePos = CashPoint[0].position;
					return CashPoint[0];
			    }
			    else
			    {
				    this.movePos = WaitPoint[0].position;
				    return WaitPoint[0];
			    }
		    }

			// Before ordering, a customer looks for a cash point; afterwards it looks for a wait
			// point.
			List<Transform> point = (OrderFlag ? WaitPoint : CashPoint);
		    foreach ( var p in point )
		    {
			    var flag = false;
				foreach( var gameobject in GameSystem.CustomerList)
				{
					if (gameobject == gameObject)
					{
						continue;
					}

					var customer = gameobject.GetComponent<CustomerController>();
					// A point counts as taken when another customer's movePos sits exactly on it,
					// even if that customer has not reached it yet.
					if (p.position == customer.GetMovePos())
					{
						flag = true;
						break;
					} // 座標が被っているか確認
				}

		        // Once placed, the customer skips free points in another row (a different z).
		        if ( !flag && fastMoveFlag && movePos.z != p.position.z)
		        {
			        continue;
		        }
			    if ( !flag )
			    {
				    this.movePos = p.position;
					if ( !fastMoveFlag )
			        {
				        fastMoveFlag = true;
			        }
				    waitIndex = point.IndexOf(p);
				    return p;
			    }
		    }
		    // With no acceptable point, the customer targets its own position and keeps its
		    // previous movePos claim.
		    return this.transform;
        }

	    private void updateOrder()
	    {
		    if (!OrderFlag || GoToHomeFlag || UpdateFlag)
		    {
			    return;
		    }
		    UpdateFlag = true;
		    // If the order has already left the shared list, nothing happens this frame.
		    var index = GameSystem.OrderList.IndexOf(setOrder);
		    if ( index == -1 )
		    {
			    UpdateFlag = false;
				return;
		    }
		    var updateOrder = GameSystem.OrderList[index];
		    // A committed order stops counting down.
		    if (!updateOrder.CommitFlag)
		    {
                // Times out under one second. UpdateFlag stays set until TimeupTray clears it 2.7
                // seconds later, so the timeout starts only once.
                if (setOrder.LimitTime < 1f)
		        {
					OkoEmo.enabled = true;
			        StartCoroutine(TimeupTray());
                    return;
                }
                setOrder.LimitTime -= Time.deltaTime;
			    
			    // Shown seconds are truncated: 4.7 shows "4", and the tray explodes before 0 can
			    // show.
			    var time = (int)setOrder.LimitTime;

                var objTime = setOrder.Tray.transform.FindChild("TimeCount").gameObject;
                if (!objTime.activeInHierarchy)
                {
                    objTime.SetActive(true);
                }
                var TimeUI = objTime.GetComponent<TextMesh>();
                TimeUI.text = time.ToString();

				GameSystem.OrderList[index] = setOrder;
		    }
		    UpdateFlag = false;
	    }

	    private IEnumerator TimeupTray()
	    {
		    var tray = setOrder.Tray;
		    var timecount = tray.transform.FindChild("TimeCount").gameObject;
		    timecount.SetActive(false);
		    tray.GetComponent<Animator>().SetBool("TimeupFlag",true);
		    var effect = tray.transform.FindChild("Explosion").gameObject;
		    effect.SetActive(true);
			AudioSource audioSource = tray.GetComponent<AudioSource> ();
			audioSource.PlayOneShot(m_BombSE);
		    yield return new WaitForSeconds(2.7f);
		    effect.SetActive(false);
			tray.SetActive(false);
			GoToHomeFlag = true;
		    // A timeout resets the shared combo.
		    GameSystem.Combo = 0;
			// Removing the order frees a slot for new orders; together with GoToHomeFlag, this
			// lets GoToHome start the walk out.
			GameSystem.OrderList.Remove(setOrder);
			UpdateFlag = false;
	    }

	    private IEnumerator GoToHome()
	    {
		    // Only a customer that has ordered and has been sent home leaves.
		    if (!OrderFlag)
		    {
			    yield break;
		    }
		    if (!GoToHomeFlag)
		    {
			    yield break;
		    }

		    UpdateFlag = true;
		    OkoEmo.enabled = false;
		    OnpuEmo.enabled = false;
		    // Leaving the list drops its claim from other customers' LastCustomerPos checks.
		    if (GameSystem.CustomerList.Contains(gameObject))
		    {
			    GameSystem.CustomerList.Remove(gameObject);
		    }
			agent.SetDestination(GoHomePoint.position);
			animator.SetFloat("Speed", agent.velocity.sqrMagnitude);
			// Deactivates only on an exact x and z match; OnTriggerEnter may hide the customer
			// first.
			if(this.transform.position.x == GoHomePoint.position.x)
            {
				if (this.transform.position.z == GoHomePoint.position.z)
				{
					this.gameObject.SetActive(false);
				}
			}
            // Cleared unconditionally, even if another step had set it.
            UpdateFlag = false;
	    }

        private float TimeUpCreate()
        {
            // The 60-second base is scaled by 1 - m_Stress. An m_Stress of 1 or more gives a limit
            // under one second, which times out on the first counted frame.
            var save_time = 60;

            var save_time_per = 1 - m_Stress;

            return save_time * save_time_per;

        }

        /// <summary>
        /// Selects the menu in SetOrderBurger; it is read when the order is placed.
        /// </summary>
        public void SetCustomerType(int value)
        {
            this.CustomerType = value;
        }

		public bool GetOrderFlag()
        {
            return this.OrderFlag;
        }

	    public Vector3 GetMovePos()
	    {
		    return this.movePos;
	    }

	    /// <summary>
	    /// GoToHome also needs OrderFlag, so a customer without an order does not leave through
	    /// this.
	    /// </summary>
	    public void SetGoToHomeFlag()
	    {
		    GoToHomeFlag = true;
	    }
		
        public void onpuEmoSet()
        {
            OnpuEmo.enabled = true;
        }

        /// <summary>
        /// Resets state for another visit. It relies on Start having run, because it uses animator
        /// and the emote renderers. waitIndex and movePos are left as they were.
        /// </summary>
        public void InitData()
        {
            UpdateFlag    = false;
            OrderFlag     = false;
            order_burger.Clear();
            fastMoveFlag  = false;
            GoToHomeFlag  = false;
            setOrder      = null;
            animator.SetBool("CommitFlag", false);
	        transform.FindChild("Tray").gameObject.SetActive(false);
	        OkoEmo.enabled = false;
	        OnpuEmo.enabled = false;
        }
    }
}
