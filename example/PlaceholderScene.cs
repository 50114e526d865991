// The host's part: the blank placeholder scene and player object that Unity's scene and the
// player's prefab would give, built once for the process.
using UnityEngine;

namespace SupperHero.Example
{
    public static class PlaceholderScene
    {
        public static ETCJoystick Joystick { get; private set; }

        public static ETCButton JumpButton { get; private set; }

        public static GameObject Monster { get; private set; }

        public static Collider Water { get; private set; }

        /// <summary>
        /// Builds the camera, the ground, a monster box ahead, a pool of water and the controls, and
        /// lets the entity component load the player placeholder as the "Player" asset.
        /// </summary>
        public static void Build()
        {
            if (Joystick) return;
            new GameObject("Main Camera").AddComponent<Camera>();
            Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), Constant.Layer.BuildingLayer);
            Monster = Box("Monster", new Vector3(0, 1, 10), new Vector3(1, 2, 1), Constant.Layer.MonsterLayer).gameObject;
            Water = Box("Water", new Vector3(0, -0.5f, -20), new Vector3(10, 1, 10), Constant.Layer.WaterPoolLayer);
            Joystick = new GameObject("Joystick").AddComponent<ETCJoystick>();
            JumpButton = new GameObject("JumpBtn").AddComponent<ETCButton>();
            GameEntry.Entity.AssetLoader = name => name == "Player" ? BuildPlayer() : null;
        }

        /// <summary>
        /// The values a stage gives the player, standing at position.
        /// </summary>
        public static PlayerData NewPlayerData(int entityId, Vector3 position)
        {
            return new PlayerData(entityId, 1)
            {
                Position = position, Camp = CampType.Player, HP = 100, MaxHP = 100, AttackPower = 10, Defense = 5,
                MoveSpeed = 6, RotateSpeed = 120, FlyMoveSpeed = 10, FlySpeed = 0.5f, MinFlyHeight = 1, MaxFlyHeight = 3,
            };
        }

        /// <summary>
        /// Shows a player through GameEntry.Entity, as the game's procedure does.
        /// </summary>
        public static Player ShowPlayer(PlayerData data)
        {
            GameEntry.Entity.ShowEntity<Player>(data.Id, "Player", data);
            return (Player)GameEntry.Entity.GetEntity(data.Id);
        }

        /// <summary>
        /// Shows player 2 on MonsterLayer 3 units ahead of the start, a target for the melee hit.
        /// </summary>
        public static PlayerData ShowTarget()
        {
            PlayerData data = NewPlayerData(2, new Vector3(0, 1, 3));
            ShowPlayer(data).gameObject.layer = Constant.Layer.MonsterLayer;
            return data;
        }

        private static BoxCollider Box(string name, Vector3 position, Vector3 size, int layer)
        {
            BoxCollider box = new GameObject(name) { layer = layer }.AddComponent<BoxCollider>();
            box.transform.position = position;
            box.size = size;
            return box;
        }

        private static GameObject BuildPlayer()
        {
            GameObject root = new GameObject("Player");
            GameObject model = Add(root, "Model");
            model.AddComponent<Animator>();
            model.AddComponent<Renderer>();
            Add(Add(model, "Bip001"), "Ring").AddComponent<Animator>();
            Add(root, "FlyRing").AddComponent<Animator>();
            GameObject effects = Add(root, "Effects");
            foreach (string effect in new[] { "Punch1Effect", "Punch3Effect", "Skill3Effect1", "Skill3Boom" })
            {
                Add(effects, effect).SetActive(false);
            }
            Add(root, "SightStart", new Vector3(0, 0.5f, 0.5f));
            Add(root, "SightEnd", new Vector3(0, 0.5f, 20));
            Add(root, "WeaponL", new Vector3(-0.5f, 0.8f, 0.5f)).AddComponent<WeaponPoint>();
            Add(root, "WeaponR", new Vector3(0.5f, 0.8f, 0.5f)).AddComponent<WeaponPoint>();
            Add(root, "EngineL").AddComponent<PlayerEngine>().gameObject.SetActive(false);
            Add(root, "EngineR").AddComponent<PlayerEngine>().gameObject.SetActive(false);
            Add(root, "WeaponEffect").AddComponent<ParticleScaler>();
            Add(root, "Shadow").AddComponent<ProjectorShadowDummy>();
            return root;
        }

        private static GameObject Add(GameObject parent, string name, Vector3 localPosition = default(Vector3))
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = localPosition;
            return child;
        }
    }
}
