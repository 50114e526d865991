/*
 * Drives the player character: it sets itself up from the PlayerData passed to OnShow, turns game
 * events from the on-screen controls into animator triggers, movement and bullets, and runs a
 * per-frame loop in OnUpdate. That loop moves the camera, casts the aim ray, finds the joystick,
 * sets jump-button gravity and works out landings from ground checks. Jump, fly and deform state
 * live in flags that the event handlers, the update loop and public methods called from outside
 * all share. Damage lowers HP, fires HP events and, once HP reaches zero, runs a coroutine that
 * waits for the body to land before hiding the entity. OnShow must run before OnUpdate or any
 * handler, because it fills every cached reference and subscribes the handlers that OnHide later
 * removes.
 */
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace SupperHero
{
    /// <summary>
    /// OnShow, OnHide, OnUpdate, OnDead and GetImpactData override members of TargetableObject;
    /// CachedTransform and HideEntitySafe come from that base chain.
    /// </summary>
    public class Player : TargetableObject
    {
        private PlayerData playerData;
        private CharacterController characterController;
        /// <summary>
        /// While true, OnUpdate sets jump gravity to zero and returns right after the camera step,
        /// so aiming, joystick speed and landing checks all pause. StartDeform and EndDeform set
        /// and clear it.
        /// </summary>
        private bool isDeforming;//是否正在变形
        private bool isInDeformingState;//是否是变形状态
        /// <summary>
        /// Stays false until OnUpdate finds the "Joystick" control. The camera follow only advances
        /// while it is true, and SetMoveSpeedValue clears it when the joystick disappears so the
        /// lookup runs again.
        /// </summary>
        private bool isGetJoystick;
        private ETCButton jumpBtn;
        private ETCJoystick etcJoystick;
        /// <summary>
        /// Counts grounded updates after a jump starts. OnPlayerJump resets it to 0, then grounded
        /// frames step it 0→1→2, and the landing is handled on the third grounded update. The count
        /// is not reset on airborne frames, so those three updates need not be consecutive.
        /// </summary>
        private int checkJumpCount;//检测是不是地面移动
        /// <summary>
        /// Holds the last buff given to AddProperty. IsIgnoreDefense reads it, and OnShow resets it
        /// to None.
        /// </summary>
        private StagePropertyType stagePropertyType;//当前buff属性
        [SerializeField]
        private Animator animator;
        [SerializeField]
        public Animator playerAircraftBody;
        [SerializeField]
        public Animator playerAircraftBody2;//飞行器动画
        [SerializeField]
        private GameObject punch1EffectGo;
        [SerializeField]
        private GameObject punch3EffectGo;
        [SerializeField]
        private GameObject skill3EffectGo1;
        [SerializeField]
        private GameObject skill3EffectGo2;
        [SerializeField]
        private GameObject weaponEffect;
        /// <summary>
        /// Shoot spawns one bullet at each point found here, using that point's position and
        /// rotation.
        /// </summary>
        private WeaponPoint[] weaponPoint;//射击点2个
        private BulletData bulletData;
        /// <summary>
        /// Gathered with includeInactive true, so engines that start hidden are still found.
        /// EnabledPlayerEngine changes them only when flyIndex is 2.
        /// </summary>
        private PlayerEngine[] playerEngine;//尾喷
        /// <summary>
        /// While true, OnUpdate moves the camera toward cameraTargetPosition and the joystick
        /// follow values toward followDistance and followHeight. EnabledNormalPerspective sets all
        /// of these.
        /// </summary>
        private bool isStartFollow;//是否开启镜头跟随功能
        private Vector3 cameraTargetPosition;//镜头跟随目标位置
        /// <summary>
        /// Adds up elapsed seconds and is used directly as the lerp fraction. Once it reaches 1,
        /// each lerp lands exactly on its target.
        /// </summary>
        private float cameraFollowTimer;//镜头跟随计时器;
        private float followDistance;
        private float followHeight;

        private Transform sightTransform;//瞄准起点
        private Transform sightEndTransform;//瞄准终点
        /// <summary>
        /// Rebuilt every update from the two sight transforms, so it follows the player's facing.
        /// </summary>
        private Ray ray;//射线
        private RaycastHit hit;//射线碰撞
        /// <summary>
        /// Gravity for the jump button axis whenever the player is not flying. Flying and deforming
        /// set it to 0 instead.
        /// </summary>
        private const float normalGravity = 60f;
        public Player()
        {

        }

        protected bool IsFly
        {
            get;
            private set;
        }

        protected bool IsJump
        {
            get;
            private set;
        }

        /// <summary>
        /// 0 means no flight mode. 1 uses the "Ring" animator under the model bones, and 2 uses
        /// "FlyRing" together with the engine objects. OnPlayerFly sets it.
        /// </summary>
        public int flyIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs each time the entity is shown and resets all per-life state. userData must be a
        /// PlayerData, or the cast throws.
        /// </summary>
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);

            playerData = (PlayerData)userData;
            isGetJoystick = false;
            stagePropertyType = StagePropertyType.None;
            flyIndex = 0;
            CachedTransform.localPosition = playerData.Position;//玩家位置设置
            characterController = gameObject.GetOrAddComponent<CharacterController>();
            characterController.enabled = true;
            isDeforming = false;
            isInDeformingState = false;
            IsFly = false;
            IsJump = false;

            // Must come before anything that reads animator, and before the event handlers can
            // fire.
            InitAnimatorInfo();
            RegistGameEvent();
            FirePlayerHpChangeEvent();
            GetComponentInChildren<ProjectorShadowDummy>().gameObject.layer = Constant.Layer.GlobalProjectorLayer;
            GetComponentInChildren<ProjectorShadowDummy>().transform.localScale = Vector3.one * 2;
            punch1EffectGo = transform.Find("Effects/Punch1Effect").gameObject;
            punch3EffectGo = transform.Find("Effects/Punch3Effect").gameObject;
            skill3EffectGo1 = transform.Find("Effects/Skill3Effect1").gameObject;
            skill3EffectGo2 = transform.Find("Effects/Skill3Boom").gameObject;
            // Only the first ParticleScaler under the player is taken as the weapon effect.
            weaponEffect = transform.GetComponentInChildren<ParticleScaler>().gameObject;
            playerEngine = transform.GetComponentsInChildren<PlayerEngine>(true);
            weaponPoint = GetComponentsInChildren<WeaponPoint>();
            sightTransform = CachedTransform.Find("SightStart");
            sightEndTransform = CachedTransform.Find("SightEnd");
            ray = new Ray(sightTransform.position, sightEndTransform.position - sightTransform.position);
            EnabledPlayerEngine(false);
            // This also fetches the jump button if the controls exist yet. If the button is still
            // null, OnUpdate keeps retrying through the same call.
            GetAndSetJumpGravity(normalGravity);
            // Starts the camera easing toward the normal view. The movement itself waits in
            // OnUpdate until the joystick has been found.
            EnabledNormalPerspective(true);
        }

        protected override void OnHide(object userData)
        {
            // Gravity is put back before the references are dropped. Unsubscribing before
            // base.OnHide stops handlers from running on an entity with a null playerData.
            GetAndSetJumpGravity(normalGravity);
            playerData = null;
            isGetJoystick = false;
            characterController = null;
            UnRegistGameEvent();
            base.OnHide(userData);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

          
            // Because the timer only grows, the blend speeds up. At 60 fps, after about 0.5 s each
            // frame moves roughly half the remaining gap. The follow ends once the camera is
            // within 0.1 units of the target.
            if (isStartFollow && isGetJoystick)
            {
                cameraFollowTimer += elapseSeconds;
                //镜头跟随
                Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, cameraTargetPosition, cameraFollowTimer);
                etcJoystick.followDistance = Mathf.Lerp(etcJoystick.followDistance, followDistance, cameraFollowTimer);
                etcJoystick.followHeight = Mathf.Lerp(etcJoystick.followHeight, followHeight, cameraFollowTimer);
                if (Vector3.Distance(Camera.main.transform.localPosition, cameraTargetPosition) < 0.1f)
                {
                    cameraFollowTimer = 0.0f;
                    isStartFollow = false;
                }
            }

            // The return also skips the gravity reset further down, so gravity stays at 0 until
            // EndDeform.
            if (isDeforming)
            {
                jumpBtn.axis.gravity = 0.0f;
                return;
            }
            #region 玩家瞄准目标射线
            ray.origin = sightTransform.position;
            ray.direction = sightEndTransform.position - sightTransform.position;
            // Hits are tested over 1000 units against the monster layer only. On a hit, the sight
            // point becomes the monster's transform position rather than the exact hit point.
            // Otherwise it is the sight end marker.
            if (Physics.Raycast(ray, out hit, 1000, 1 << Constant.Layer.MonsterLayer))
            {
                BornPointUtility.SetSightPoint(hit.collider.transform.position);
            }
            else
            {
                BornPointUtility.SetSightPoint(sightEndTransform.position);
            }
            Debug.DrawRay(sightTransform.position, ray.direction, Color.red, 0.1f);
            #endregion

            #region 玩家位置
            BornPointUtility.SetPlayerPosition(CachedTransform.position);
            #endregion

            // The lookup is repeated every update until the control exists. After that, forward
            // speed is reset every frame to match the current state.
            if (!isGetJoystick)
            {
                etcJoystick = ETCInput.GetControlJoystick("Joystick");
                if (etcJoystick != null)
                {
                    etcJoystick.axisX.speed = playerData.RotateSpeed;
                    etcJoystick.axisY.speed = playerData.MoveSpeed;
                    isGetJoystick = true;
                }
            }
            else
            {
                //如果处于以下动画状态
                if (IsCantMove)
                {
                    etcJoystick.axisY.speed = 0.0f;
                }
                else
                {
                    etcJoystick.axisY.speed = IsFly ? playerData.FlyMoveSpeed : playerData.MoveSpeed;
                }
            }


            SetMoveSpeedValue();
            // When the button has not been found yet, GetAndSetJumpGravity tries to fetch it
            // again.
            if (jumpBtn != null)
                jumpBtn.axis.gravity = IsFly ? 0.0f : normalGravity;
            else
            {
                GetAndSetJumpGravity(normalGravity);
            }
            //检测到地面才触发
            if (IsGrounded())
            {
                if (IsJump)//如果是在跳跃状态,接触到地面时候
                {
                    if (checkJumpCount <= 1)
                    {
                        checkJumpCount++;
                    }
                    else
                    {
                        // Landing while flying clears both flags, tells listeners the flight has
                        // ended and plays the flight-to-ground animation and the aircraft hide
                        // animation.
                        if (IsFly)//如果是飞行状态下
                        {
                            IsFly = false;
                            IsJump = false;
                            SendFlyingToGroundEvent(false);
                            InternalSetTrigger("FlyToDown", 2);
                            HidePlayerAircraft();
                        }
                        else
                        {
                            IsJump = false;//将变量设为false
                            SendIsGroundEvent(false);
                            ChangeGroundState();
                        }
                        checkJumpCount = 0;//解锁 从新来检测
                    }
                }
                else
                {
                    // A grounded player that is not jumping can still be in a leftover air state
                    // on layer 2. Fly is sent to FlyToDown, and Down or Grounded goes to
                    // ChangeGroundState. These are checked only outside transitions, so a trigger
                    // is not stacked on a blend that is already running.
                    if (IsFly) { }
                    else
                    {
                        //获取动画下落Tag，根据不同情况进行相应的播放
                        if (!animator.IsInTransition(2))    // 检查是否处于动画过渡中 同时是否处于to的动画持续中
                        {   //如果是空中就播放落下
                            if (animator.GetCurrentAnimatorStateInfo(2).IsName("Fly"))
                            {
                                animator.SetTrigger("FlyToDown");
                            }//如果是在触地动画中讲降落转换没完成，就播放降落结束
                            else if (animator.GetCurrentAnimatorStateInfo(2).IsName("Down") || animator.GetCurrentAnimatorStateInfo(2).IsName("Grounded"))
                            {
                                ChangeGroundState();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 玩家开火
        /// </summary>
        public virtual void Shoot()
        {
            // Each point gets its own serial id and its own sound call, so two points give two
            // bullets and two sounds. The bulletData field keeps only the last one.
            for (int i = 0; i < weaponPoint.Length; i++)
            {
                bulletData = new BulletData(
                    GameEntry.Entity.GenerateSerialId(),
                    25)
                {
                    Camp = CampType.Player,//子弹是玩家
                    Position = weaponPoint[i].transform.position,
                    Rotation = weaponPoint[i].transform.rotation,
                    Player = this
                };
                GameEntry.Entity.ShowBullet(bulletData);
                GameEntry.Sound.PlaySoundWav(13);
            }
        }

        private void OnReturnToMenu(object sender, GameEventArgs e)
        {
            HideEntitySafe();
        }

        private void OnGameRestart(object sender, GameEventArgs e)
        {
            HideEntitySafe();
        }

        /// <summary>
        /// Subscribed for both game over and game success. It moves the player to world (0, 1, 0).
        /// </summary>
        private void OnGameOver(object sender, GameEventArgs e)
        {
            CachedTransform.position = Vector3.up;
        }

        private void OnPlayerJump(object sender, GameEventArgs e)
        {
            // Stops a second jump in the air. IsJump is cleared only by the landing logic in
            // OnUpdate.
            if (IsJump) return; //如果是跳跃状态就limit
            IsJump = true;
            InternalSetTrigger("Jump");
            checkJumpCount = 0;
            SendIsGroundEvent(true);
            // The jump button is fetched lazily here in case it did not exist at OnShow.
            GetEtcBtn(ref jumpBtn, "JumpBtn");
        }

        private void OnPlayerFly(object sender, GameEventArgs e)
        {
            if (!IsCanSkill) return;
            // A null e casts to null and returns here. An event of another type would throw
            // instead.
            PlayerFlyEventArgs ne = (PlayerFlyEventArgs)e;

            if (ne == null) return;
            // flyIndex and playerAircraftBody are updated before the branch, even when the toggle
            // below does not happen. Any index other than 1 or 2 keeps the previous aircraft
            // animator.
            flyIndex = ne.FlyIndex;
            if (flyIndex == 1)
            {
                playerAircraftBody = animator.transform.parent.Find("Model/Bip001/Ring").GetComponent<Animator>();
            }
            else if (flyIndex == 2)
            {
                playerAircraftBody = animator.transform.parent.Find("FlyRing").GetComponent<Animator>();
            }
            // During a jump, the toggle happens only while airborne. If the jump has already
            // touched ground, only ChangeGroundState runs and IsFly stays as it was.
            if (IsJump)
            {
                if (!IsGrounded())
                {
                    IsFly = !IsFly;
                    if (IsFly)
                    {
                        SendFlyingToGroundEvent(true);
                        if (flyIndex == 1)
                        {
                            InternalSetTrigger("Fly");
                            playerAircraftBody.CrossFade("Show", 0.01f);
                        }
                        else if (flyIndex == 2)
                        {
                            InternalSetTrigger("Fly2");
                        }

                    }
                    else
                    {
                        InternalSetTrigger("Down");
                        HidePlayerAircraft();
                    }
                }
                else
                {
                    ChangeGroundState();
                }
            }
            else
            {
                // On the ground, every fly event flips IsFly. Turning it off plays FlyToDown,
                // hides the aircraft and sends the flying-ended event.
                IsFly = !IsFly;
                if (IsFly)
                {
                    SendFlyingToGroundEvent(true);
                    if (flyIndex == 1)
                    {
                        playerAircraftBody.CrossFade("Show", 0.01f);
                        InternalSetTrigger("Fly");
                    }
                    else if (flyIndex == 2)
                    {
                        InternalSetTrigger("Fly2");
                    }
                }
                else
                {
                    InternalSetTrigger("FlyToDown");
                    HidePlayerAircraft();
                    SendFlyingToGroundEvent(false);
                }
            }
        }


        /// <summary>
        /// Blocked in the air and while a layer-1 skill state or transition is active.
        /// </summary>
        private void OnPlayerAttack1(object sender, GameEventArgs e)
        {
            if (IsJump) return; // 如果当前是空中就返回
            if (!IsCanAttack) return;
            InternalSetTrigger("Attack1");
        }

        /// <summary>
        /// Shoots with no state checks, so it also works in the air and during skills.
        /// </summary>
        private void OnPlayerAttack2(object sender, GameEventArgs e)
        {
            Shoot();
        }

        private void OnPlayerSkill1(object sender, GameEventArgs e)
        {
            if (IsJump) return; // 如果当前是空中就返回
            if (!IsCanSkill) return;
            InternalSetTrigger("Skill1");
        }

        private void OnPlayerSkill2(object sender, GameEventArgs e)
        {
            if (IsJump) return; // 如果当前是空中就返回
            if (!IsCanSkill) return;
            InternalSetTrigger("Skill2");
        }

        /// <summary>
        /// Only the airborne check applies; the skill-state checks used by the other skills are not
        /// made here.
        /// </summary>
        private void OnPlayerSkill3(object sender, GameEventArgs e)
        {
            if (IsJump) return; // 如果当前是空中就返回
            InternalSetTrigger("Skill3");
        }

        private void OnPlayerUp(object sender, GameEventArgs e)
        {
            InternalClampPlayerPos(true);
        }

        private void OnPlayerDown(object sender, GameEventArgs e)
        {
            InternalClampPlayerPos(false);
        }

        /// <summary>
        /// Looks the control up only while the cached reference is null, so a button already found
        /// is kept.
        /// </summary>
        private void GetEtcBtn(ref ETCButton button, string btnName)
        {
            if (button == null)
            {
                button = ETCInput.GetControlButton(btnName);
            }
        }

        /// <summary>
        /// Moves only while flying. Each up or down event moves the player by FlySpeed along its
        /// local up axis and then clamps world y to [MinFlyHeight, MaxFlyHeight]. With y 10,
        /// FlySpeed 2 and MaxFlyHeight 11, the move gives 12 and the clamp gives 11.
        /// </summary>
        private void InternalClampPlayerPos(bool isUp)
        {
            if (!IsFly) return;
            if (isUp)
            {
                CachedTransform.Translate(Vector3.up * playerData.FlySpeed);
            }
            else
            {
                CachedTransform.Translate(Vector3.up * -playerData.FlySpeed);
            }
            CachedTransform.position = new Vector3(CachedTransform.position.x,
                Mathf.Clamp(CachedTransform.position.y, playerData.MinFlyHeight, playerData.MaxFlyHeight),
                CachedTransform.position.z);
        }

        private void InternalSetTrigger(string trigger, int layer = 1)
        {
            animator.SetTrigger(trigger);//最后设置触发器
        }

        /// <summary>
        /// Fires Base only when layer 2 is settled in Down. In any other state it does nothing, so
        /// callers can call it on every update.
        /// </summary>
        private void ChangeGroundState()
        {
            if (animator.GetCurrentAnimatorStateInfo(2).IsName("Down")
                && !animator.IsInTransition(2))
            {
                InternalSetTrigger("Base", 1);
            }
        }

        /// <summary>
        /// Fire queues the event for later dispatch, while the other senders here use FireNow to
        /// dispatch at once. OnShow uses this to push the starting HP to listeners.
        /// </summary>
        private void FirePlayerHpChangeEvent()
        {
            PlayerHpChangeEventArgs ne = ReferencePool.Acquire<PlayerHpChangeEventArgs>();
            ne.Fill(playerData.HP,playerData.MaxHP,playerData.HPRatio);
            GameEntry.Event.Fire(this, ne);
        }

        private void SendIsGroundEvent(bool jump)
        {
            PlayerJumpToGroundEventArgs ne = ReferencePool.Acquire<PlayerJumpToGroundEventArgs>();
            ne.Fill(jump);
            GameEntry.Event.FireNow(this, ne);
        }

        private void SendFlyingToGroundEvent(bool fly)
        {
            PlayerFlyingToGroundEventArgs ne = ReferencePool.Acquire<PlayerFlyingToGroundEventArgs>();
            ne.Fill(fly);
            ne.Fill(flyIndex);
            GameEntry.Event.FireNow(this, ne);
        }
        /// <summary>
        /// 是否忽略防御
        /// </summary>
        public bool IsIgnoreDefense()
        {
            return stagePropertyType == StagePropertyType.IgnoreDefense;
        }
        /// <summary>
        /// Sweeps a capsule of the controller's radius from the bounds center down to capBottom.
        /// With extents.y 1, radius 0.5 and position y 0, capBottom.y is 0 − 1 + 0.5 − 0.1 = −0.6.
        /// Only the building layer counts as ground.
        /// </summary>
        private bool IsGrounded()
        {
            float disToGround = characterController.bounds.extents.y;
            Vector3 capBottom = CachedTransform.position;
            capBottom.y = capBottom.y - disToGround + characterController.radius - 0.1f;

            if (Physics.CheckCapsule(//作用是根据椭圆半径长度检测是否触碰地面的
                characterController.bounds.center,
                capBottom,
                characterController.radius,
                  1 << Constant.Layer.BuildingLayer))

                return true;
            return false;
        }
        /// <summary>
        /// 受到攻击或攻击状态无法移动
        /// </summary>
        private bool IsCantMove
        {
            // Reads only animator layer 1. Any listed state there blocks forward movement in
            // OnUpdate.
            get
            {
                return
                    animator.GetCurrentAnimatorStateInfo(1).IsName("Attack1") ||
                    animator.GetCurrentAnimatorStateInfo(1).IsName("Punch2") ||
                    animator.GetCurrentAnimatorStateInfo(1).IsName("SwordShow1") ||
                     animator.GetCurrentAnimatorStateInfo(1).IsName("SwordShow2") ||
                      animator.GetCurrentAnimatorStateInfo(1).IsName("SwordShow1") ||
                       animator.GetCurrentAnimatorStateInfo(1).IsName("Skill1") ||
                        animator.GetCurrentAnimatorStateInfo(1).IsName("Skill2") ||
                         animator.GetCurrentAnimatorStateInfo(1).IsName("SwordClose") ||
                    animator.GetCurrentAnimatorStateInfo(1).IsName("Punch3");
            }
        }

        /// <summary>
        /// 能否攻击
        /// </summary>
        private bool IsCanAttack
        {
            // Adds one rule to IsCanSkill: no transition may be running on layer 1.
            get
            {
                return IsCanSkill && !animator.IsInTransition(1);
            }
        }
        /// <summary>
        /// 能否释放技能
        /// </summary>
        private bool IsCanSkill
        {
            get
            {
                // False while Punch3, Skill1 or Skill2 plays on layer 1. It gates OnPlayerFly, the
                // Skill1 and Skill2 handlers and, through IsCanAttack, Attack1.
                return !animator.GetCurrentAnimatorStateInfo(1).IsName("Punch3") &&
                      !animator.GetCurrentAnimatorStateInfo(1).IsName("Skill1") &&
                       !animator.GetCurrentAnimatorStateInfo(1).IsName("Skill2");
            }
        }

        /// <summary>
        /// 能否被攻击
        /// </summary>
        private bool IsCanAttacked
        {
            get
            {
                // Requires no attack or hit state on layer 1 and also IsCanAttack. A player
                // already playing a hit reaction does not restart it.
                return
                    !animator.GetCurrentAnimatorStateInfo(1).IsName("Attack1")
                    && !animator.GetCurrentAnimatorStateInfo(1).IsName("Punch2")
                    && !animator.GetCurrentAnimatorStateInfo(1).IsName("Attacked1")
                    && !animator.GetCurrentAnimatorStateInfo(1).IsName("Attacked2")
                    && !animator.GetCurrentAnimatorStateInfo(1).IsName("Punch3")
                    && IsCanAttack;
            }
        }

        /// <summary>
        /// 玩家本身对周围球形检测范围内的敌人造成伤害,不需要子弹
        /// </summary>
        public void AttackedEnemy(float distance, float attackedRadius)
        {
            AIUtility.PlayerAttack(this, distance, attackedRadius, DamageForceType.None, 0.0f);
        }

        public override ImpactData GetImpactData()
        {
            return new ImpactData(playerData.Camp, playerData.HP, playerData.AttackPower, playerData.Defense);
        }

        /// <summary>
        /// HP is lowered without a floor, so it can go below zero. The HP event is sent with
        /// FireNow, so listeners see the new value at once.
        /// </summary>
        public override void OnApplyDamage(Entity attacker, int damageHp, bool isPlayAnimation)
        {
            playerData.HP -= damageHp;
            //如果被动击退播放
            if (isPlayAnimation)
            {
                // Random.Range with int arguments excludes the maximum, so attackIdx is 1 or 2 and
                // the trigger is Attacked1 or Attacked2.
                int attackIdx = Random.Range(1, 3);
                if (IsCanAttacked)//如果是处于攻击状态是无法播放被攻击动画的
                {
                    animator.SetTrigger("Attacked" + attackIdx);
                }
            }

            GameEntry.Sound.PlaySoundMp3(3);
            PlayerHpChangeEventArgs ne = ReferencePool.Acquire<PlayerHpChangeEventArgs>();
            ne.Fill(playerData.HP, playerData.MaxHP, playerData.HPRatio);
            GameEntry.Event.FireNow(this, ne);
            // At zero or less, the game-over event is queued, the landing coroutine starts, and
            // OnDead plays the death animation and sound.
            if (playerData.HP <= 0)
            {
                GameEntry.Event.Fire(this, ReferencePool.Acquire<GameOverEventArgs>());
                StartCoroutine(WaitToDie());
                OnDead(attacker);
            }
        }

        protected override void OnDead(Entity attacker)
        {
            base.OnDead(attacker);
            animator.SetTrigger("Die");
            GameEntry.Sound.PlaySoundMp3(4);
        }
        #region buff属性
        /// <summary>
        /// 根据属性类型添加特定属性
        /// </summary>
        public void AddProperty(StagePropertyType stageProperty)
        {
            // The buff type is stored before the switch. Types not handled in the switch are still
            // recorded and still play the sound.
            stagePropertyType = stageProperty;
            switch (stageProperty)
            {
                case StagePropertyType.AddAttackPowerPercent300:
                    // Multiplies the current value, so repeated buffs compound: 10 becomes 30,
                    // then 90.
                    playerData.AttackPower *= 3;
                    UiToolTipUtility.ShowTooltip(this, "攻击增加300%.", 5f);
                    break;
                case StagePropertyType.AddDefensePercent300:
                    playerData.Defense *= 3;
                    UiToolTipUtility.ShowTooltip(this, "防御增加300%.", 5f);
                    break;
                case StagePropertyType.IgnoreDefense:
                    stagePropertyType = stageProperty;
                    UiToolTipUtility.ShowTooltip(this, "无视敌人防御.", 5f);
                    break;
                case StagePropertyType.SlowDownMoveSpeedPercent300:
                    // The slowdown acts on other listeners through the event. Nothing on the
                    // player changes except the stored type.
                    GameEntry.Event.Fire(this, ReferencePool.Acquire<PlayerSlowDownEventArgs>());
                    UiToolTipUtility.ShowTooltip(this, "目标敌人减速300%.", 5f);
                    break;
            }
            GameEntry.Sound.PlaySoundWav(14);
        }
        #endregion
        /// <summary>
        /// 当玩家死了 ，地面下落，如果碰到地面则失效隐藏所有实体
        /// </summary>
        private System.Collections.IEnumerator WaitToDie()
        {
            // Clearing IsFly when airborne means the next OnUpdate gives the jump button normal
            // gravity again, so the body falls.
            if (!IsGrounded() && jumpBtn != null) IsFly = false;//如果在空中
            while (!IsGrounded()) yield return null;//如果落到地上，继续下一步动作
            // Turning the controller off after landing stops it from moving the body any further.
            characterController.enabled = false;
            yield return new WaitForSeconds(3);
            GameEntry.Event.Fire(this, ReferencePool.Acquire<GameOverEventArgs>());
            HideEntitySafe();
        }

        /// <summary>
        /// Unity calls this on trigger contact. Touching the water pool layer queues a game-over
        /// event.
        /// </summary>
        private void OnTriggerEnter(Collider co)
        {
            if (co.gameObject.layer == Constant.Layer.WaterPoolLayer)
            {
                GameEntry.Event.Fire(this, ReferencePool.Acquire<GameOverEventArgs>());
            }
        }

        /// <summary>
        /// 设置动画的速度值
        /// </summary>
        private void SetMoveSpeedValue()
        {
            // The else-if is reached when etcJoystick or animator is null. Only a missing joystick
            // (including a destroyed one, which Unity treats as false) clears isGetJoystick so
            // OnUpdate looks it up again.
            if (etcJoystick != null && animator != null)
            {
                if (IsGrounded())
                    animator.SetFloat("MoveSpeed", etcJoystick.axisY.axisValue);
                else//此处的动画调节是正确的
                    animator.SetFloat("MoveSpeed", etcJoystick.axisY.axisValue);
            }
            else if (!etcJoystick)
            {
                isGetJoystick = false;
            }
        }

        /// <summary>
        /// On the first show, the helper components are added and the aircraft animators are found.
        /// When the object is shown again the PlayerAnimation already exists, so that block is
        /// skipped and both aircraft fields keep their earlier values. Only pa.Player is refreshed
        /// each time.
        /// </summary>
        private void InitAnimatorInfo()
        {
            animator = CachedTransform.Find("Model").GetComponent<Animator>();
            PlayerAnimation pa = animator.GetComponent<PlayerAnimation>();
            if (!pa)
            {
                pa = animator.gameObject.AddComponent<PlayerAnimation>();
                playerAircraftBody = animator.transform.parent.Find("Model/Bip001/Ring").GetComponent<Animator>();
                playerAircraftBody2 = animator.transform.parent.Find("FlyRing").GetComponent<Animator>();
                playerAircraftBody.gameObject.AddComponent<PlayerAircraftAnimation>().SetPlayer(this);
                playerAircraftBody2.gameObject.AddComponent<PlayerAircraftAnimation>().SetPlayer(this);
                if (!playerAircraftBody) Log.Warning("翅膀动画为空");
            }
            pa.Player = this;
            
        }

        private void ShowParticle(ParticleSystem[] particleSystems, bool isShow)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                //粒子效果播放居多
                if (isShow)
                    particleSystems[i].Play();
                else
                    particleSystems[i].Stop();
            }
        }

        /// <summary>
        /// Must match UnRegistGameEvent one to one. Both OnShow and OnHide call them, so a handler
        /// left out of either list would stay subscribed or never run.
        /// </summary>
        private void RegistGameEvent()
        {
            GameEntry.Event.Subscribe(PlayerJumpEventArgs.EventId, OnPlayerJump);
            GameEntry.Event.Subscribe(PlayerFlyEventArgs.EventId, OnPlayerFly);
            GameEntry.Event.Subscribe(PlayerAttack1EventArgs.EventId, OnPlayerAttack1);
            GameEntry.Event.Subscribe(PlayerAttack2EventArgs.EventId, OnPlayerAttack2);
            GameEntry.Event.Subscribe(PlayerSkill1EventArgs.EventId, OnPlayerSkill1);
            GameEntry.Event.Subscribe(PlayerSkill2EventArgs.EventId, OnPlayerSkill2);
            GameEntry.Event.Subscribe(PlayerSkill3EventArgs.EventId, OnPlayerSkill3);
            GameEntry.Event.Subscribe(PlayerUpEventArgs.EventId, OnPlayerUp);
            GameEntry.Event.Subscribe(PlayerDownEventArgs.EventId, OnPlayerDown);
            // Game over and game success share the same handler.
            GameEntry.Event.Subscribe(GameOverEventArgs.EventId, OnGameOver);
            GameEntry.Event.Subscribe(GameSuccessEventArgs.EventId, OnGameOver);
            GameEntry.Event.Subscribe(RestartGameEventArgs.EventId, OnGameRestart);
            GameEntry.Event.Subscribe(ReturnToMenuEventArgs.EventId, OnReturnToMenu);
        }

        private void UnRegistGameEvent()
        {
            GameEntry.Event.Unsubscribe(PlayerJumpEventArgs.EventId, OnPlayerJump);
            GameEntry.Event.Unsubscribe(PlayerFlyEventArgs.EventId, OnPlayerFly);
            GameEntry.Event.Unsubscribe(PlayerAttack1EventArgs.EventId, OnPlayerAttack1);
            GameEntry.Event.Unsubscribe(PlayerAttack2EventArgs.EventId, OnPlayerAttack2);
            GameEntry.Event.Unsubscribe(PlayerSkill1EventArgs.EventId, OnPlayerSkill1);
            GameEntry.Event.Unsubscribe(PlayerSkill2EventArgs.EventId, OnPlayerSkill2);
            GameEntry.Event.Unsubscribe(PlayerSkill3EventArgs.EventId, OnPlayerSkill3);
            GameEntry.Event.Unsubscribe(PlayerUpEventArgs.EventId, OnPlayerUp);
            GameEntry.Event.Unsubscribe(PlayerDownEventArgs.EventId, OnPlayerDown);
            GameEntry.Event.Unsubscribe(GameOverEventArgs.EventId, OnGameOver);
            GameEntry.Event.Unsubscribe(GameSuccessEventArgs.EventId, OnGameOver);
            GameEntry.Event.Unsubscribe(RestartGameEventArgs.EventId, OnGameRestart);
            GameEntry.Event.Unsubscribe(ReturnToMenuEventArgs.EventId, OnReturnToMenu);
        }

        public void ShowPunch1Effect(bool isShow)
        {
            punch1EffectGo.SetActive(isShow);
        }

        public void ShowPunch3Effect(bool isShow)
        {
            punch3EffectGo.SetActive(isShow);
        }

        public void ShowSkill3Effect1(bool isShow)
        {
            skill3EffectGo1.SetActive(isShow);
        }

        public void ShowSkill3Effect2(bool isShow)
        {
            skill3EffectGo2.SetActive(isShow);
        }
        /// <summary>
        /// ！变身时做的优化 【开始变身】假死，2个动画切换的过渡时间
        /// </summary>
        public void StartDeform()
        {
            isDeforming = true;
        }
        /// <summary>
        /// 变身2个动画结束过渡
        /// </summary>
        public void EndDeform()
        {
            isDeforming = false;
        }
        /// <summary>
        /// 进入变身姿态
        /// </summary>
        public void OnDeformState()
        {
            isInDeformingState = true;
        }
        /// <summary>
        /// 变身姿态结束
        /// </summary>
        public void UnDeformState()
        {
            isInDeformingState = false;
        }
        /// <summary>
        /// 隐藏
        /// </summary>
        public void HideBody()
        {
            ShowBodyInternal(false);
        }
        /// <summary>
        /// 播出
        /// </summary>
        public void ShowBody()
        {
            ShowBodyInternal(true);
        }
        //玩家显示根据传入的布标
        private void ShowBodyInternal(bool isShow)
        {
            Renderer[] playerRenderers = transform.Find("Model").GetComponentsInChildren<Renderer>();
            for (int i = 0; i < playerRenderers.Length; i++)
            {
                playerRenderers[i].enabled = isShow;
            }
            EnabledPlayerEngine(!isShow);
            EnabledNormalPerspective(isShow);//开启or关闭平摄模式
        }

        /// <summary>
        /// Acts only in flight mode 2. In other modes the engine objects are left as they are.
        /// </summary>
        private void EnabledPlayerEngine(bool enable)
        {
            if (flyIndex == 2)
            {
                for (int i = 0; i < playerEngine.Length; i++)
                {
                    playerEngine[i].gameObject.SetActive(enable);
                }
            }
        }

        /// <summary>
        /// Each flight mode hides its own aircraft animator: mode 1 plays "Hide" on the first one,
        /// and mode 2 plays "Hide2" on the second.
        /// </summary>
        private void HidePlayerAircraft()
        {
            if (flyIndex == 1)
            {
                PlayAircraftAnimation("Hide");
            }
            else if (flyIndex == 2)
            {
                PlayAircraftAnimation("Hide2", 2);
            }
        }
        /// <summary>
        /// 开启武器特效
        /// </summary>
        public void EnabledWeaponEffect(bool enable)
        {
            // Unity's null check also catches a destroyed effect object.
            if (!weaponEffect)
            {
                return;
            }
            weaponEffect.SetActive(enable);
        }

        /// <summary>
        /// 播放飞行动画
        /// </summary>
        public void PlayAircraftAnimation(string stateName, int index = 1)
        {
            if (index == 1)
            {
                playerAircraftBody.CrossFade(stateName, 0.01f);
            }
            else if (index == 2)
            {
                playerAircraftBody2.CrossFade(stateName, 0.01f);
            }
        }

        /// <summary>
        /// Fetches the jump button if it is missing. When it still cannot be found, the gravity is
        /// not stored anywhere, and later calls must apply it again.
        /// </summary>
        private void GetAndSetJumpGravity(float gravity)
        {
            GetEtcBtn(ref jumpBtn, "JumpBtn");
            if (jumpBtn != null)
                jumpBtn.axis.gravity = gravity;
        }
        /// <summary>
        /// 启用平摄性模式
        /// </summary>
        private void EnabledNormalPerspective(bool isNormal)
        {
            cameraFollowTimer = 0;
            isStartFollow = true;
            if (isNormal)
            {
                cameraTargetPosition = new Vector3(0, 1.15f, 0.4f);
                followDistance = 7;
                followHeight = 3;
            }
            else//平视
            {
                cameraTargetPosition = new Vector3(0, 3.66f, 0.4f);
                followDistance = 11.90f;
                followHeight = 2.64f;
            }
        }
    }
}
