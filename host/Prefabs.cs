// The prefabs the scenes hand to the scripts' fields (bike, wall, cameras, powerups, effects, arenas,
// ...) and the plain pieces they are made of. Call them only while a scene is being built (between
// Engine.BeginBuild and EndBuild, as Scenes.Build runs): each builds its object tree and takes it out
// of the scene with Engine.MakePrefab, so only Instantiate wakes copies of it. Art, sounds and
// materials are blank placeholders named after what they stand for. Sizes and tuning values no
// script fixes are choices.
using UnityEngine;

namespace Host {
    public static class Prefabs {
        // ---- placeholders and pieces ----

        public static Texture2D Texture(string name) { return new Texture2D { name = name }; }
        public static Material Material(string name) { return new Material { name = name }; }
        public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

        /// <summary>An empty object under parent (a root when null) at that local position.</summary>
        public static GameObject Node(string name, GameObject parent, Vector3 localPosition) {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A renderer with its own placeholder material.</summary>
        public static MeshRenderer Look(GameObject go) {
            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.material = Material(go.name);
            return r;
        }

        /// <summary>A box of that size (its transform's scale) with a collider, shown when shown.</summary>
        public static GameObject Block(string name, GameObject parent, Vector3 localPosition, Vector3 size, string tag, int layer, bool trigger, bool shown) {
            GameObject go = Node(name, parent, localPosition);
            go.transform.localScale = size;
            go.tag = tag;
            go.layer = layer;
            go.AddComponent<BoxCollider>().isTrigger = trigger;
            if (shown) Look(go);
            return go;
        }

        // ---- effects ----

        /// <summary>The lightning bolt a bike draws to a wall beside it (BikeScript.bolt).</summary>
        public static GameObject Bolt() {
            GameObject bolt = Node("Bolt", null, Vector3.zero);
            bolt.AddComponent<LineRenderer>().material = Material("Bolt");
            bolt.AddComponent<AudioSource>();
            bolt.AddComponent<LightningBolt>();
            return Engine.MakePrefab(bolt);
        }

        public static GameObject Flash() {
            GameObject go = Node("Flash", null, Vector3.zero);
            Flash flash = go.AddComponent<Flash>();
            flash.lightSource = go.AddComponent<Light>();
            flash.duration = 0.25f;
            flash.initialIntensity = 1;
            flash.finalRange = 10;
            return Engine.MakePrefab(go);
        }

        /// <summary>A burst of particles (a bike blowing up, lava sparks, a split wall, a picked powerup).</summary>
        public static Explosion Explosion(string name, int particles) {
            GameObject go = Node(name, null, Vector3.zero);
            Look(go);
            Explosion explosion = go.AddComponent<Explosion>();
            explosion.emitter = go.AddComponent<ParticleEmitter>();
            explosion.explodeSoundEmitter = go.AddComponent<AudioSource>();
            explosion.particleNumber = particles;
            Engine.MakePrefab(go);
            return explosion;
        }

        public static GameObject FireTrail() {
            GameObject go = Node("FireTrail", null, Vector3.zero);
            Look(go);
            FireTrail trail = go.AddComponent<FireTrail>();
            trail.emitter = go.AddComponent<ParticleEmitter>();
            trail.emitter.minEmission = trail.emitter.maxEmission = 20;
            return Engine.MakePrefab(go);
        }

        // ---- the bike and its walls ----

        /// <summary>One trail segment (tagged "Walls") with its thicker ghost.</summary>
        public static GameObject Wall() {
            GameObject ghost = Node("Wall Ghost", null, Vector3.zero);
            Look(ghost);
            Engine.MakePrefab(ghost);
            GameObject wall = Node("Wall", null, Vector3.zero);
            wall.tag = "Walls";
            Look(wall);
            wall.AddComponent<BoxCollider>();
            wall.AddComponent<StaticAnimator>();
            WallScript script = wall.AddComponent<WallScript>();
            script.ghost = ghost;
            script.explosion = Explosion("Wall Explosion", 50);
            // The pieces a cut makes are copies of the wall (WallScript.Split).
            script.wallPrefab = wall;
            return Engine.MakePrefab(wall);
        }

        /// <summary>The settings of each powerup type, indexed by PowerupType (data[i].ptype == i).</summary>
        public static PowerupData[] PowerupData() {
            PowerupData[] data = new PowerupData[(int)PowerupType.NumOf];
            string[] messages = { "Acceleration!", "Super jump!", "Juggernaut!", "Ghost!", "Brakes!", "Bullet time!", "Extra life!" };
            for (int i = 0; i < data.Length; i++) {
                GameObject go = Node("Powerup Data " + (PowerupType)i, null, Vector3.zero);
                PowerupData d = go.AddComponent<PowerupData>();
                d.ptype = (PowerupType)i;
                d.color = Material(go.name);
                d.message = messages[i];
                d.length = 5;
                d.wallScaleFactor = 1;
                d.timeFactor = 1;
                data[i] = d;
                Engine.MakePrefab(go);
            }
            // What each type does (the amounts are choices).
            data[(int)PowerupType.Acceleration].accelerationBonus = 15;
            data[(int)PowerupType.Acceleration].hasTrail = true;
            data[(int)PowerupType.Acceleration].trailColor = new Color(1, 0.5f, 0);
            data[(int)PowerupType.Jump].jumpBonus = 10;
            data[(int)PowerupType.Jump].length = 1;
            data[(int)PowerupType.Juggernaut].juggernauted = true;
            data[(int)PowerupType.Ghost].ghosted = true;
            data[(int)PowerupType.Brakes].accelerationBonus = -15;
            data[(int)PowerupType.Brakes].length = 2;
            data[(int)PowerupType.BulletTime].timeSlowed = true;
            data[(int)PowerupType.BulletTime].timeFactor = 0.5f;
            data[(int)PowerupType.BulletTime].length = 3;
            data[(int)PowerupType.BulletTime].hasCountdown = true;
            data[(int)PowerupType.OneUp].length = 0;
            return data;
        }

        /// <summary>The bike (tagged "Player"): BikeScript, UsesPowerups, ObstacleDetector, SpeedFire and a
        /// NetworkView observing the BikeScript on the root; the body "Light_Wheel_Main_Body_GEO" with
        /// its StaticAnimator, the lights "Light_Wheel_Lights_GEO" and the engine sound as children.</summary>
        public static GameObject Bike(PowerupData[] powerupData) {
            // The project's layer collision matrix: a bike rides on its colour's layer (9 to 12, see
            // GameModerator.layerMap) together with the walls it is still laying, which it does not hit.
            for (int layer = 9; layer <= 12; layer++) Physics.IgnoreLayerCollision(layer, layer);
            GameObject bike = Node("Bike", null, Vector3.zero);
            bike.tag = "Player";
            BoxCollider box = bike.AddComponent<BoxCollider>();
            box.size = new Vector3(BikeScript.bikeBoxSizeX, BikeScript.bikeBoxSizeY, BikeScript.bikeBoxSizeZ);
            box.isTrigger = true;
            Look(bike);
            AudioSource audio = bike.AddComponent<AudioSource>();
            BikeScript script = bike.AddComponent<BikeScript>();
            UsesPowerups powerups = bike.AddComponent<UsesPowerups>();
            ObstacleDetector detector = bike.AddComponent<ObstacleDetector>();
            SpeedFire fire = bike.AddComponent<SpeedFire>();
            bike.AddComponent<DoNotSpawnOnThis>();
            bike.AddComponent<NetworkView>().observed = script;
            GameObject body = Node("Light_Wheel_Main_Body_GEO", bike, Vector3.zero);
            Look(body);
            body.AddComponent<StaticAnimator>();
            Look(Node("Light_Wheel_Lights_GEO", bike, Vector3.zero));
            GameObject engine = Node("Engine Sound", bike, Vector3.zero);
            engine.AddComponent<AudioSource>();
            engine.AddComponent<BikeSound>();

            script.wall = Wall();
            script.explosion = Explosion("Explosion", 200);
            script.lavaSparks = Explosion("Lava Sparks", 20);
            script.fireTrailPrefab = FireTrail();
            script.flash = Flash();
            script.bolt = Bolt();
            script.powerups = powerups;
            script.obstacleDetector = detector;
            script.audioSource = audio;
            script.wallMaterial = Material("Wall");
            script.ghostedMaterial = Material("Ghosted Wall");
            script.wallGhostMaterial = Material("Wall Ghost");
            powerups.bikeScript = script;
            powerups.powerupData = powerupData;
            detector.bikeScript = script;
            fire.targetBike = script;
            fire.firePrefab = script.fireTrailPrefab.GetComponent<FireTrail>();
            fire.fireThreshold = 45;
            fire.maxFire = 70;
            return Engine.MakePrefab(bike);
        }

        /// <summary>A powerup (tagged "Powerup", with its NetworkView and Beacon) whose model takes the
        /// colour of its type's data.</summary>
        public static GameObject Powerup(PowerupData[] data) {
            GameObject root = Node("Powerup", null, new Vector3(0, 1, 0));
            root.tag = "Powerup";
            BoxCollider box = root.AddComponent<BoxCollider>();
            box.size = new Vector3(2, 2, 2);
            box.isTrigger = true;
            root.AddComponent<NetworkView>();
            root.AddComponent<Beacon>();
            GameObject model = Node("Model", root, Vector3.zero);
            Powerup powerup = root.AddComponent<Powerup>();
            powerup.model = Look(model);
            powerup.Static = model.AddComponent<StaticAnimator>();
            powerup.data = data;
            powerup.explosion = Explosion("Powerup Explosion", 50);
            powerup.explosionEnabled = true;
            powerup.explosionColor = Color.white;
            return Engine.MakePrefab(root);
        }

        // ---- cameras, score, music ----

        /// <summary>The camera that follows a player's bike (CameraScript with its CameraEffects).</summary>
        public static GameObject PlayerCamera() {
            GameObject go = Node("Player Camera", null, Vector3.zero);
            go.AddComponent<Camera>();
            CameraScript script = go.AddComponent<CameraScript>();
            script.cameraEffects = go.AddComponent<CameraEffects>();
            script.hudTexture = Texture("hudTexture");
            script.leftTicks = new Texture2D[0];
            script.rightTicks = new Texture2D[0];
            return Engine.MakePrefab(go);
        }

        /// <summary>The camera hovering over a game without players.</summary>
        public static GameObject NoPlayerCamera() {
            GameObject go = Node("No Player Camera", null, Vector3.zero);
            go.AddComponent<Camera>();
            go.AddComponent<HoveringCamera>();
            return Engine.MakePrefab(go);
        }

        public static GameObject ScoreManager() {
            GameObject go = Node("Score Manager", null, Vector3.zero);
            go.AddComponent<ScoreManager>();
            return Engine.MakePrefab(go);
        }

        /// <summary>The music player, tagged "Music Player", with its three race tracks.</summary>
        public static GameObject MusicPlayer() {
            GameObject go = Node("Music Player", null, Vector3.zero);
            go.tag = "Music Player";
            go.AddComponent<AudioSource>();
            MusicPlayer player = go.AddComponent<MusicPlayer>();
            player.track1 = Clip("track1");
            player.track2 = Clip("track2");
            player.track3 = Clip("track3");
            player.menuTrack = Clip("menuTrack");
            player.screams = new AudioClip[0];
            return Engine.MakePrefab(go);
        }

        // ---- arenas ----

        /// <summary>Half the side of an arena's square floor in metres; the spawn points sit inside it.</summary>
        public const float ArenaHalfSize = 60;
        /// <summary>The height at which bikes ride: their box (1.68 high) just clears the floor at 0.</summary>
        public const float RidingHeight = 0.9f;

        public static readonly string[] ArenaNames = { "Grid", "Lava Pits", "Sand Dunes", "Forcefields", "The Edge" };

        /// <summary>Arena index % 5 of the five kinds: a plain grid, lava pools, sand patches, forcefields
        /// with a spinning bar, and one whose far side has no wall, where bikes fall off the edge (with
        /// pads that flip them). The pools, patches, fields and pads lie across the lanes of the first
        /// two spawn points (x = -20 and x = 20).</summary>
        public static GameObject Arena(int index) {
            int kind = index % ArenaNames.Length;
            GameObject arena = Node(ArenaNames[kind], null, Vector3.zero);
            ArenaDesc desc = arena.AddComponent<ArenaDesc>();
            desc.arenaName = ArenaNames[kind];
            desc.minimapTracking = kind % 2 == 1;
            float h = ArenaHalfSize;
            if (kind == 4) {
                // The floor stops 10 m short of the open side; 2 m past it, once a bike has left the
                // floor, the fall begins, and a bike that falls into the death volume below (from
                // 30 m down, deep enough that no frame's fall steps over it) is out.
                Block("Floor", arena, new Vector3(0, -0.5f, -5), new Vector3(2 * h, 1, 2 * h - 10), "Untagged", 0, false, true);
                Block("Edge", arena, new Vector3(0, 2, h - 4), new Vector3(2 * h, 6, 8), "TriggersFall", 2, true, false);
                Block("Abyss", arena, new Vector3(0, -530, 0), new Vector3(10 * h, 1000, 10 * h), "Death", 2, true, false);
                Block("Flip Pad", arena, new Vector3(20, 0, 30), new Vector3(6, 1, 6), "Flip", 2, true, true);
                Block("Flip Pad", arena, new Vector3(-20, 0, 30), new Vector3(6, 1, 6), "Flip", 2, true, true);
            } else {
                Block("Floor", arena, new Vector3(0, -0.5f, 0), new Vector3(2 * h, 1, 2 * h), "Untagged", 0, false, true);
                ArenaWall(arena, "North Wall", new Vector3(0, 2, h + 0.5f), new Vector3(2 * h + 2, 6, 1));
            }
            ArenaWall(arena, "South Wall", new Vector3(0, 2, -h - 0.5f), new Vector3(2 * h + 2, 6, 1));
            ArenaWall(arena, "East Wall", new Vector3(h + 0.5f, 2, 0), new Vector3(1, 6, 2 * h + 2));
            ArenaWall(arena, "West Wall", new Vector3(-h - 0.5f, 2, 0), new Vector3(1, 6, 2 * h + 2));
            for (int side = -1; side <= 1; side += 2) {
                Vector3 lane = new Vector3(20 * side, 0, 0);
                if (kind == 1) {
                    // Lava sits on the lava layer (17) the bikes' lava rays look for.
                    Lava lava = Pool(arena, "Lava Pool", lane, "Lava", 17).AddComponent<Lava>();
                    lava.baseMaterial = lava.renderer.material;
                    lava.overlayMaterial = Material("Lava Overlay");
                } else if (kind == 2) {
                    // Sand is on Unity's "Ignore Raycast" layer (2): no obstacle for the bikes' senses.
                    Pool(arena, "Sand", lane, "Sand", 2);
                } else if (kind == 3) {
                    Forcefield(arena, "Forcefield", lane + new Vector3(0, 2, 0), 2 + side);
                }
            }
            if (kind == 3) {
                GameObject bar = Block("Spinning Bar", arena, new Vector3(0, 1, 0), new Vector3(8, 2, 1), "Untagged", 0, false, true);
                Spinning spinning = bar.AddComponent<Spinning>();
                spinning.rotate = true;
                spinning.rotationSpeed = 30;
            }
            return Engine.MakePrefab(arena);
        }

        public static GameObject[] Arenas(int count) {
            GameObject[] arenas = new GameObject[count];
            for (int i = 0; i < count; i++) arenas[i] = Arena(i);
            return arenas;
        }

        /// <summary>Arena walls (tagged "Arena Wall") are on the arena bounds layer (22) the bikes look ahead for.</summary>
        static void ArenaWall(GameObject arena, string name, Vector3 position, Vector3 size) {
            Block(name, arena, position, size, "Arena Wall", 22, false, true);
        }

        /// <summary>A 20 m square, 1 m deep trigger the bikes ride into.</summary>
        static GameObject Pool(GameObject arena, string name, Vector3 position, string tag, int layer) {
            return Block(name, arena, position, new Vector3(20, 1, 20), tag, layer, true, true);
        }

        /// <summary>A 20 m wide barrier across the way, on at first, that switches off and on every
        /// pulseFreq (2) seconds, the first time after firstSwitch seconds.</summary>
        static void Forcefield(GameObject arena, string name, Vector3 position, float firstSwitch) {
            GameObject go = Block(name, arena, position, new Vector3(20, 6, 0.5f), "Forcefield", 0, true, true);
            go.AddComponent<StaticAnimator>();
            Forcefield field = go.AddComponent<Forcefield>();
            field.audioSource = go.AddComponent<AudioSource>();
            field.ambientSound = Clip("forcefield hum");
            field.timeToTransition = firstSwitch;
        }

        /// <summary>The tutorial's arena: a plain grid eight times as large, room for its wall and maze.</summary>
        public static GameObject TutorialArena() {
            GameObject arena = Node("Tutorial Arena", null, Vector3.zero);
            arena.AddComponent<ArenaDesc>().arenaName = "Tutorial";
            float h = 8 * ArenaHalfSize;
            Block("Floor", arena, new Vector3(0, -0.5f, 0), new Vector3(2 * h, 1, 2 * h), "Untagged", 0, false, true);
            ArenaWall(arena, "North Wall", new Vector3(0, 2, h + 0.5f), new Vector3(2 * h + 2, 6, 1));
            ArenaWall(arena, "South Wall", new Vector3(0, 2, -h - 0.5f), new Vector3(2 * h + 2, 6, 1));
            ArenaWall(arena, "East Wall", new Vector3(h + 0.5f, 2, 0), new Vector3(1, 6, 2 * h + 2));
            ArenaWall(arena, "West Wall", new Vector3(-h - 0.5f, 2, 0), new Vector3(1, 6, 2 * h + 2));
            return Engine.MakePrefab(arena);
        }

        /// <summary>The tutorial's low wall across the bike's way (it is placed at the bike's height,
        /// facing its way), with the objective the bike reaches by jumping over it.</summary>
        public static GameObject TutorialJumpWall() {
            GameObject wall = Node("Tutorial Jump Wall", null, Vector3.zero);
            Block("Low Wall", wall, new Vector3(0, 0.5f - RidingHeight, 0), new Vector3(30, 1, 0.5f), "Untagged", 0, false, true);
            Block("Objective", wall, new Vector3(0, 0, 5), new Vector3(30, 4, 1), "Objective", 2, true, false);
            return Engine.MakePrefab(wall);
        }

        /// <summary>The tutorial's maze: a walled lane ahead with the objective at its far end.</summary>
        public static GameObject TutorialMaze() {
            GameObject maze = Node("Tutorial Maze", null, Vector3.zero);
            Block("Left Wall", maze, new Vector3(-5, 1, 10), new Vector3(1, 3, 40), "Untagged", 0, false, true);
            Block("Right Wall", maze, new Vector3(5, 1, 10), new Vector3(1, 3, 40), "Untagged", 0, false, true);
            Block("Objective", maze, new Vector3(0, 0, 30), new Vector3(9, 4, 1), "Objective", 2, true, false);
            return Engine.MakePrefab(maze);
        }

        /// <summary>An obstacle RandomSpawnZone places: a 4 m block that shows with static.</summary>
        public static RandomSpawn RandomSpawn() {
            GameObject block = Block("Random Block", null, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), "Untagged", 0, false, true);
            block.AddComponent<StaticAnimator>();
            Engine.MakePrefab(block);
            GameObject go = Node("Random Spawn", null, Vector3.zero);
            RandomSpawn spawn = go.AddComponent<RandomSpawn>();
            spawn.prefab = block;
            spawn.radius = 3;
            Engine.MakePrefab(go);
            return spawn;
        }

        // ---- the objects of a game scene ----

        /// <summary>SpawnPoint1 to SpawnPoint4, in a pinwheel 40 m out, each heading past the centre.</summary>
        public static void SpawnPoints() {
            Vector3[] positions = { new Vector3(-20, RidingHeight, -40), new Vector3(20, RidingHeight, 40), new Vector3(-40, RidingHeight, 20), new Vector3(40, RidingHeight, -20) };
            float[] headings = { 0, 180, 90, 270 };
            for (int i = 0; i < 4; i++) {
                GameObject point = Node("SpawnPoint" + (i + 1), null, positions[i]);
                point.transform.rotation = Quaternion.Euler(0, headings[i], 0);
                point.AddComponent<SpawnPoint>();
            }
        }

        public static InfluenceMap InfluenceMap() { return Node("Influence Map", null, Vector3.zero).AddComponent<InfluenceMap>(); }

        /// <summary>"PowerupFactory": spawns a powerup every 5 s on the arena's floor.</summary>
        public static PowerupFactory PowerupFactory(GameObject powerupPrefab) {
            PowerupFactory factory = Node("PowerupFactory", null, Vector3.zero).AddComponent<PowerupFactory>();
            factory.powerupPrefab = powerupPrefab;
            factory.meanSpawnInterval = 5;
            factory.arenaSizeX = factory.arenaSizeZ = 2 * ArenaHalfSize - 20;
            factory.forbiddenZones = new Rect[0];
            return factory;
        }

        /// <summary>"RandomSpawner": reveals an obstacle every 5 s somewhere on the arena's floor.</summary>
        public static RandomSpawnZone RandomSpawner() {
            RandomSpawnZone zone = Node("RandomSpawner", null, Vector3.zero).AddComponent<RandomSpawnZone>();
            float h = ArenaHalfSize - 10;
            zone.spawnArea = new Rect(-h, -h, 2 * h, 2 * h);
            zone.spawnTime = 5;
            zone.spawns = new RandomSpawn[] { RandomSpawn() };
            return zone;
        }

        public static MiniMapCamera MiniMapCamera(string name) {
            GameObject go = Node(name, null, Vector3.zero);
            go.AddComponent<Camera>();
            return go.AddComponent<MiniMapCamera>();
        }

        /// <summary>"Moderator" (a GameModerator or a subclass) with its sound source and textures.</summary>
        public static GameModerator Moderator(System.Type type) {
            GameObject go = Node("Moderator", null, Vector3.zero);
            go.AddComponent<AudioSource>();
            return (GameModerator)Placeholders(go.AddComponent(type));
        }

        /// <summary>Hands a Loader (or a subclass) its prefabs: the five arenas, the tutorial's, the bike,
        /// the cameras, the score manager, the music player, the control textures and the screams.</summary>
        public static void FillLoader(Loader loader, PowerupData[] powerupData, MiniMapCamera minimap1, MiniMapCamera minimap2) {
            loader.arenas = Arenas(loader.numDeathMatchArenas);
            loader.tutorialArena = TutorialArena();
            loader.tutorialJumpwall = TutorialJumpWall();
            loader.tutorialMaze = TutorialMaze();
            loader.bike = Bike(powerupData);
            loader.playerCamera = PlayerCamera();
            loader.noPlayerCamera = NoPlayerCamera();
            loader.scoreManager = ScoreManager();
            loader.musicPlayer = MusicPlayer();
            loader.minimapCamera1 = minimap1;
            loader.minimapCamera2 = minimap2;
            Placeholders(loader);
        }

        /// <summary>Gives every texture and sound field of the script left empty a placeholder named after
        /// the field (so an image-only GUI button drawn with it reads as that name).</summary>
        public static Component Placeholders(Component script) {
            foreach (System.Reflection.FieldInfo f in script.GetType().GetFields()) {
                if (f.GetValue(script) != null) continue;
                if (f.FieldType == typeof(Texture2D)) f.SetValue(script, Texture(f.Name));
                else if (f.FieldType == typeof(AudioClip)) f.SetValue(script, Clip(f.Name));
            }
            return script;
        }
    }
}
