/*
 * Builds the game's scenes and board prefabs in code and registers them by name. Register runs
 * once and adds a builder for each scene and a factory for each prefab key, so nothing is made
 * until a scene or prefab is asked for. Pieces, attachments, spirits and back cells share Visual
 * and Renderer for their looks, and every level goal shares LeftPanel, GoalBar, GoalFrame or
 * GoalCounter. GameplayScene wires the board, the level controller and its helpers in the order
 * they depend on each other, ending with the cheats.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.Scenes;
using static Example.Ui;

namespace Example
{
    /// <summary>
    /// The gameplay scene and the prefabs of the board: pieces, cells, particles, effects and the
    /// collect-pieces goal.
    /// </summary>
    public static class Gameplay
    {
        /// <summary>
        /// Prefix of every permanent-state asset path. For example, Piece adds kind "Normal" to
        /// give "Assets/Pieces/States/NormalPermanent.asset".
        /// </summary>
        private const string States = "Assets/Pieces/States/";
        /// <summary>
        /// The seven plain piece ids. The same ids also key the back cells, and with 50 added they
        /// key the flask pieces.
        /// </summary>
        private static readonly int[] NormalPieces = { 2, 3, 4, 5, 6, 7, 8 };

        /// <summary>
        /// Must run before any of these scenes or prefab keys is requested, since each key only
        /// exists once its factory is registered here.
        /// </summary>
        public static void Register()
        {
            // Each scene name is paired with the method that builds its objects when the scene is
            // loaded.
            SceneManager.AddToBuildList(nameof(SceneName.GameplayScene), GameplayScene);
            SceneManager.AddToBuildList(nameof(SceneName.PopupBugReportScreen), PopupBugReportScreen);
            // Button names come in pairs: the child object's name, then the controller's field it
            // fills.
            SceneManager.AddToBuildList(nameof(SceneName.WinScene), scene => GameEndScene<WinScreenController>(SceneName.WinScene, "ContinueButton", "continueButton"));
            // With two pairs, RestartButton fills restartButton and ReturnButton fills
            // returnButton.
            SceneManager.AddToBuildList(nameof(SceneName.LoseScene), scene => GameEndScene<LoseScreenController>(SceneName.LoseScene, "RestartButton", "restartButton", "ReturnButton", "returnButton"));
            // The additive pop-up scene holds nothing but a root with its scene state controller.
            SceneManager.AddToBuildList(nameof(SceneName.AdditivePopUpScreen), scene => new GameObject(nameof(SceneName.AdditivePopUpScreen)).Add<SceneStateController>());
            foreach (int id in NormalPieces)
            {
                // Each lambda captures its own copy of the id, so every registered factory builds
                // the piece it is keyed to.
                int pieceId = id;
                // Plain pieces have no damage definition and effect index -1. For example, id 4
                // gives key "Pieces/Piece_4", built with the Normal permanent state and the sprite
                // Piece_4.png.
                UnityEngine.Assets.RegisterPrefab("Pieces/Piece_" + id, () => Piece(pieceId, "Normal", null, -1));
            }
            // The colour bomb has its own permanent state and, like plain pieces, no damage
            // definition.
            UnityEngine.Assets.RegisterPrefab("Pieces/Piece_10", () => Piece(10, "ColorBomb", null, -1));
            // Pieces 11 and 12 are bonuses that share the area damage and visual effect index 1.
            // Piece 13 differs only in line damage and index 0.
            UnityEngine.Assets.RegisterPrefab("Pieces/Piece_11", () => Piece(11, "Bonus", "Assets/Pieces/AreaDamage.asset", 1));
            UnityEngine.Assets.RegisterPrefab("Pieces/Piece_12", () => Piece(12, "Bonus", "Assets/Pieces/AreaDamage.asset", 1));
            UnityEngine.Assets.RegisterPrefab("Pieces/Piece_13", () => Piece(13, "Bonus", "Assets/Pieces/LineDamage.asset", 0));
            // Attachments of these ids have no health or look of their own. Each loads the
            // permanent state named after it, such as "Attachment_1311.asset".
            foreach (int id in new[] { 1100, 1313, 1311, 1112, 1010, 1310, 1011 })
            {
                int attachmentId = id;
                UnityEngine.Assets.RegisterPrefab("Attachments/Attachment_" + id, () => Attachment(attachmentId));
            }
            // The ice holds for two hits; a blocker has four stages that collected unlockers wear down.
            UnityEngine.Assets.RegisterPrefab("Attachments/Attachment_20", () => Covering(20, null, 2));
            // The three blocker ids share the "Blocker" permanent state, while each keeps its own
            // sprite.
            foreach (int id in new[] { 30, 31, 32 })
            {
                int blockerId = id;
                UnityEngine.Assets.RegisterPrefab("Attachments/Attachment_" + id, () => Covering(blockerId, "Blocker", 4));
            }
            // Attachments 33 and 41 are plain attachments like the group above, each with its own
            // state asset.
            UnityEngine.Assets.RegisterPrefab("Attachments/Attachment_33", () => Attachment(33));
            // The path item moves along its path as it takes damage; the path's exit holds its piece.
            UnityEngine.Assets.RegisterPrefab("Attachments/Attachment_40", PathItem);
            UnityEngine.Assets.RegisterPrefab("Attachments/Attachment_41", () => Attachment(41));
            // The hole and the drop are built as pieces, with states "HolePermanent" and
            // "DropPermanent" and no damage definition.
            UnityEngine.Assets.RegisterPrefab("Pieces/Piece_100", () => Piece(100, "Hole", null, -1));
            UnityEngine.Assets.RegisterPrefab("Pieces/Piece_98", () => Piece(98, "Drop", null, -1));
            // The cell, particle and effect prefabs are built fresh by each call of their factory.
            UnityEngine.Assets.RegisterPrefab("Cells/Cell", Cell);
            UnityEngine.Assets.RegisterPrefab("Particles/CellsGridParticle", Particle);
            UnityEngine.Assets.RegisterPrefab("Effects/Effect", () => new GameObject("Effect").Add<Effect>().gameObject);
            // Each level goal's key maps to a builder that returns its root object, panels
            // included.
            UnityEngine.Assets.RegisterPrefab("LevelGoals/CollectPieces", CollectPiecesGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/Infinity", InfinityGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/CollectAnyPieces", CollectAnyPiecesGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/CollectScore", CollectScoreGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/Boss", BossGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/AnimatedPuzzle", AnimatedPuzzleGoal);
            UnityEngine.Assets.RegisterPrefab("AnimatedPuzzles/Puzzle_1", AnimatedPuzzle);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/Tetris", TetrisGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/Lines", LinesGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/Flasks", FlasksGoal);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/FlasksPicture", FlasksPicture);
            UnityEngine.Assets.RegisterPrefab("LevelGoals/Picture", PictureGoal);
            // The air and stone spirits strike 3 cells with cross or area damage. The water spirit
            // has no damage definition.
            UnityEngine.Assets.RegisterPrefab("Spirits/AirSpirit", () => SpiritPrefab<AirSpirit>("AirSpirit", "Assets/Pieces/CrossDamage.asset", 3).gameObject);
            UnityEngine.Assets.RegisterPrefab("Spirits/FireSpirit", FireSpiritObject);
            UnityEngine.Assets.RegisterPrefab("Spirits/StoneSpirit", () => SpiritPrefab<StoneSpirit>("StoneSpirit", "Assets/Pieces/AreaDamage.asset", 3).gameObject);
            UnityEngine.Assets.RegisterPrefab("Spirits/WaterSpirit", () => SpiritPrefab<WaterSpirit>("WaterSpirit", null, 3).gameObject);
            // The picture goal's copy of the board's back cells is a bare back cells grid.
            UnityEngine.Assets.RegisterPrefab("LevelGoals/PictureCopy", BackCellsGrid);
            // The ids are 2 to 8, then 0, 9, 10 and 11, which gives eleven back cells. For
            // example, id 9 gives key "BackCells/BackCell_9".
            foreach (int id in NormalPieces.Concat(new[] { 0, 9, 10, 11 }))
            {
                int backCellId = id;
                UnityEngine.Assets.RegisterPrefab("BackCells/BackCell_" + id, () => BackCell(backCellId));
            }
            foreach (int id in NormalPieces)
            {
                // Flask pieces take the plain ids plus 50. For example, id 2 becomes
                // "Pieces/Piece_52", with sprite Piece_52.png and the Normal state.
                int flaskId = id + 50;
                UnityEngine.Assets.RegisterPrefab("Pieces/Piece_" + flaskId, () => Piece(flaskId, "Normal", null, -1));
            }
            UnityEngine.Assets.RegisterPrefab("UI/PuzzleScoreGoal", () => new GameObject("PuzzleScoreGoal").Add<PuzzleScoreCounterGoalImage>().gameObject);
            // One draggable field is registered per level in the level config. The level config is
            // loaded here, at registration time.
            foreach (GameLevel level in Load<LevelConfig>("Assets/Configs/LevelConfig.asset").levels)
            {
                int id = level.id;
                // For example, a level with id 5 gives key "Level_5/DraggableField.prefab", whose
                // picture is Level_5.png.
                UnityEngine.Assets.RegisterPrefab("Level_" + id + "/DraggableField.prefab", () => GoalPicture(id));
            }
        }

        /// <summary>An element's look: its sprite and the animator that plays its states.</summary>
        private static PieceVisual Visual(GameObject go, string sprite)
        {
            // The look lives on a child named "Visual". With worldPositionStays false it sits at
            // the element's own origin.
            var visualObject = new GameObject("Visual");
            visualObject.transform.SetParent(go.transform, false);
            visualObject.Add<SpriteRenderer>().sprite = Load<Sprite>(sprite);
            var animator = visualObject.Add<Animator>();
            // Every piece and covering shares one animator controller and one visual-paths asset.
            animator.runtimeAnimatorController = Load<RuntimeAnimatorController>("Assets/Pieces/PieceAnimator.asset");
            var visual = visualObject.Add<PieceVisual>();
            visual.animator = animator;
            visual.data = Load<GameElementVisualPaths>("Assets/Pieces/PieceVisualPaths.asset");
            return visual;
        }

        /// <summary>
        /// Builds a piece named after its id. Kind picks the permanent state, damage is a
        /// damage-definition asset path or null, and effect is the visual effect index stored on
        /// the piece.
        /// </summary>
        private static GameObject Piece(int id, string kind, string damage, int effect)
        {
            var go = new GameObject("Piece_" + id);
            // The sprite path follows the id. For example, 11 gives
            // "Assets/Sprites/Pieces/Piece_11.png".
            PieceVisual visual = Visual(go, "Assets/Sprites/Pieces/Piece_" + id + ".png");
            // Every piece gets 1 health, so a single hit is enough to destroy it, unless a
            // covering attachment stands in front of it.
            var piece = go.Add<Piece>(
                ("stateMachine", go.Add<PieceStateMachine>(("permanentState", Load<StateMachine.State>(States + kind + "Permanent.asset")))),
                ("visual", visual),
                ("damageableComponent", go.Add<DamageableGridElement>(("maxHealth", 1), ("currentHealth", 1))),
                ("movementLogic", go.Add<RouteMovementLogic>(("movementConfig", Load<RouteMovementConfig>("Assets/Configs/RouteMovementConfig.asset")))));
            // With a null damage path the piece's damage definition is left as the component
            // starts.
            if (damage != null)
            {
                piece.damageEffectDefinition = Load<DamageEffectDefinition>(damage);
            }
            // Set even when it is -1, which is the value used for non-bonus pieces.
            piece.damageVisualEffectIndex = effect;
            return go;
        }

        /// <summary>A bonus combination's attachment: it passes the piece's events on and widens or swallows its blast.</summary>
        private static GameObject Attachment(int id, string permanentState = null)
        {
            var go = new GameObject("Attachment_" + id);
            // With no state given, the state asset is named after the id. For example, 1100 loads
            // "Assets/Pieces/States/Attachment_1100.asset".
            var stateMachine = go.Add<PieceStateMachine>(("permanentState", Load<StateMachine.State>(States + (permanentState ?? "Attachment_" + id) + ".asset")));
            // The attachment and its state machine share one object.
            go.Add<GridElementAttachment>().stateMachine = stateMachine;
            return go;
        }

        /// <summary>An attachment that covers its piece with a health and a look of its own: the ice, a blocker.</summary>
        private static GameObject Covering(int id, string permanentState, int health)
        {
            // The base attachment must exist first, because its GridElementAttachment is then
            // fetched to receive the health and the look.
            GameObject go = Attachment(id, permanentState);
            var covering = go.GetComponent<GridElementAttachment>();
            // Full health from the start. For example, the ice's 2 means a second hit removes it.
            covering.damageableComponent = go.Add<DamageableGridElement>(("maxHealth", health), ("currentHealth", health));
            // A covering's sprite is named by its id, so 31 loads Attachment_31.png.
            covering.visualComponent = Visual(go, "Assets/Sprites/Pieces/Attachment_" + id + ".png");
            return go;
        }

        private static GameObject PathItem()
        {
            // Builds on the plain attachment 40, then swaps in a path follower as its damage
            // component instead of a fixed health.
            GameObject go = Attachment(40);
            var item = go.GetComponent<GridElementAttachment>();
            // No health values are given here, unlike Covering.
            item.damageableComponent = go.Add<DamageablePathFollower>();
            item.visualComponent = Visual(go, "Assets/Sprites/Pieces/Attachment_40.png");
            return go;
        }

        private static GameObject Cell()
        {
            // A cell is just its sprite and its Cell component on one object.
            var go = new GameObject("Cell");
            go.Add<SpriteRenderer>().sprite = Load<Sprite>("Assets/Sprites/Cell.png");
            go.Add<Cell>();
            return go;
        }

        private static GameObject Particle()
        {
            // A grid particle moves along Bezier routes, with the same movement config that pieces
            // use for straight routes.
            var go = new GameObject("CellsGridParticle");
            go.Add<CellsGridParticle>();
            go.Add<RouteBezierMovementLogic>(("movementConfig", Load<RouteMovementConfig>("Assets/Configs/RouteMovementConfig.asset")));
            return go;
        }

        private static GameObject GoalPicture(int levelId)
        {
            // The root is named to match the DraggableField.prefab key. The picture sits on a
            // child at the root's origin.
            var go = new GameObject("DraggableField");
            var picture = new GameObject("Picture");
            picture.transform.SetParent(go.transform, false);
            picture.Add<SpriteRenderer>().sprite = Load<Sprite>("Assets/Sprites/Levels/Level_" + levelId + ".png");
            return go;
        }

        /// <summary>
        /// Label and Renderer both make a named child at the parent's origin and return the
        /// component they added.
        /// </summary>
        private static TextMeshPro Label(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.Add<TextMeshPro>();
        }

        private static T Renderer<T>(string name, Transform parent) where T : UnityEngine.Renderer
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.Add<T>();
        }

        /// <summary>The goal's left panel: the move counter where the goal counts moves, the score and the spirit indicator.</summary>
        private static LeftGamePanelManager LeftPanel(Transform root, bool withMoves)
        {
            // The panel is parented to the goal's root, so it is built and destroyed with that
            // goal.
            var panel = new GameObject("LeftGamePanel");
            panel.transform.SetParent(root, false);

            // Stays null when the goal counts no moves. The manager then receives a null move
            // counter.
            MoveCounterController moveCounter = null;
            if (withMoves)
            {
                var moves = new GameObject("Moves");
                moves.transform.SetParent(panel.transform, false);
                moveCounter = moves.Add<MoveCounterController>();
                // The counter gets both a number text and an endless-moves sprite under the same
                // Moves object.
                moveCounter.movesCountText = Label("MovesCount", moves.transform);
                moveCounter.endlessMovesText = Renderer<SpriteRenderer>("EndlessMoves", moves.transform);
            }
            // The Score object carries two indicators, a default one and a puzzle one, both handed
            // to the one score counter.
            var score = new GameObject("Score");
            score.transform.SetParent(panel.transform, false);
            var defaultScore = new GameObject("DefaultScore");
            defaultScore.transform.SetParent(score.transform, false);
            var defaultIndicator = defaultScore.Add<DefaultScoreIndicator>(("scoreCountLabel", Label("ScoreCount", defaultScore.transform)));
            var puzzleScore = new GameObject("PuzzleScore");
            puzzleScore.transform.SetParent(score.transform, false);
            var scoreBar = new GameObject("ProgressBar");
            scoreBar.transform.SetParent(puzzleScore.transform, false);
            var fill = scoreBar.Add<Image>();
            fill.sprite = Load<Sprite>("Assets/Sprites/UI/PuzzleScoreFill.png");
            // The puzzle score bar starts empty.
            fill.fillAmount = 0f;
            var goalArea = new GameObject("Goals");
            goalArea.transform.SetParent(scoreBar.transform, false);
            // The goal images list starts empty. New goal marks are made from the PuzzleScoreGoal
            // prefab under the Goals child.
            var puzzleProgress = scoreBar.Add<PuzzleScoreCounterProgressBar>(("fillImage", fill), ("goalArea", goalArea.transform),
                ("goalImagePrefab", Prefab<PuzzleScoreCounterGoalImage>("UI/PuzzleScoreGoal")), ("goalImages", new List<PuzzleScoreCounterGoalImage>()));
            var puzzleIndicator = puzzleScore.Add<PuzzleScoreIndicator>(("scoreCountLabel", Label("ScoreCount", puzzleScore.transform)),
                ("puzzleScoreCounterProgressBar", puzzleProgress));
            // The score counter reads the gameplay score config and drives both indicators.
            var scoreCounter = score.Add<ScoreCounterController>(
                ("gameplayScoreConfig", Load<GameplayScoreConfig>("Assets/Configs/GameplayScoreConfig.asset")),
                ("defaultScoreIndicator", defaultIndicator), ("puzzleScoreIndicator", puzzleIndicator));

            var spirit = new GameObject("SpiritBonusIndicator");
            spirit.transform.SetParent(panel.transform, false);
            // The spirits take the template's place and the slots beside it; the template goes once they are made.
            var spirits = Node("Spirits", spirit.transform).transform;
            // The template is an air spirit with no damage and 0 cells, so it never strikes on its
            // own.
            Spirit template = SpiritPrefab<AirSpirit>("SpiritTemplate", null, 0);
            template.transform.SetParent(spirits, false);
            // Builds four slots, Slot0 to Slot3, under the same Spirits node as the template.
            var slots = Enumerable.Range(0, 4).Select(i => Node("Slot" + i, spirits).transform).ToArray();
            var spiritIndicator = spirit.Add<SpiritBonusIndicator>(("progressBar", Renderer<SpriteRenderer>("ProgressBar", spirit.transform)),
                ("defSceneSpirit", template), ("transforms", slots), ("spiritsConfig", Load<SpiritsConfig>("Assets/Configs/SpiritsConfig.asset")),
                ("particleId", 1));
            Ui.Set(template, "SpiritBonusIndicator", spiritIndicator);

            // The manager ties together the three parts built above; the move counter may be null.
            var manager = panel.Add<LeftGamePanelManager>(("moveCounterController", moveCounter), ("scoreCounterController", scoreCounter),
                ("spiritBonusIndicator", spiritIndicator));

            return manager;
        }

        /// <summary>The goal's bar: its progress, the goal's icon and its count.</summary>
        private static LevelProgressController GoalBar(Transform root)
        {
            // The bar is its own canvas under the goal's root, with an image for progress, an
            // image for the icon, and a text.
            Canvas bar = Canvas("GoalBar", root);
            var progress = bar.gameObject.Add<LevelProgressController>();
            progress.progressBar = Node("ProgressBar", bar.transform).Add<Image>();
            progress.typeIconImage = Node("TypeIcon", bar.transform).Add<Image>();
            progress.countLabel = Text("Count", bar.transform);
            return progress;
        }

        /// <summary>The level's picture, uncovered as the goal's progress grows.</summary>
        private static GrayscaleLevelGoalImage GoalFrame(Transform root)
        {
            var frame = new GameObject("GoalFrame");
            frame.transform.SetParent(root, false);
            // The frame holds the goal sprite, a progress sprite and the sprite mask that limits
            // it, each on its own child.
            return frame.Add<GrayscaleLevelGoalImage>(
                ("goalSprite", Renderer<SpriteRenderer>("Goal", frame.transform)),
                ("goalSpriteProgressBar", Renderer<SpriteRenderer>("GoalProgress", frame.transform)),
                ("goalSpriteProgressBarMask", Renderer<SpriteMask>("GoalProgressMask", frame.transform)));
        }

        private static GameObject CollectPiecesGoal()
        {
            var root = new GameObject("CollectPiecesGoal");
            // The left panel is built with the move counter, since this goal counts moves.
            LeftGamePanelManager manager = LeftPanel(root.transform, true);
            LevelProgressController progress = GoalBar(root.transform);
            GrayscaleLevelGoalImage grayscale = GoalFrame(root.transform);

            // The panel, particle id and pieces config are given when the goal is added. The bar
            // and the frame are assigned after.
            var goal = root.Add<CollectPiecesLevelGoal>(("leftGamePanelManager", manager), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")));
            goal.progressController = progress;
            goal.levelGoalFrame = grayscale;
            return root;
        }

        /// <summary>Any destroyed piece counts; a text shows the count against the target.</summary>
        /// <summary>The goal's count as a text, "collected/target", with its icon hidden until the goal sets one.</summary>
        private static TextGoalCounterController GoalCounter(Transform root)
        {
            // Like GoalBar, the counter is a canvas of its own under the goal root.
            Canvas counter = Canvas("GoalCounter", root);
            Image icon = Node("Icon", counter.transform).Add<Image>();
            // The icon object starts inactive, so only the text shows until it is turned on.
            icon.gameObject.SetActive(false);
            return counter.gameObject.Add<TextGoalCounterController>(("text", Text("Count", counter.transform)), ("iconImage", icon));
        }

        private static GameObject CollectAnyPiecesGoal()
        {
            var root = new GameObject("CollectAnyPiecesGoal");
            // This goal uses the text counter in place of the bar and the frame.
            root.Add<CollectAnyPiecesLevelGoal>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")), ("textGoalController", GoalCounter(root.transform)));
            return root;
        }

        /// <summary>The tetris goal: matches in the spawn zone drop back cells onto the rows that rise from the bottom; full lines count.</summary>
        private static GameObject TetrisGoal()
        {
            var root = new GameObject("TetrisGoal");
            // Like the other text-counter goals, it has moves, particle id 1 and the shared pieces
            // config.
            root.Add<TetrisLevelGoalController>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")), ("textGoalController", GoalCounter(root.transform)));
            return root;
        }

        /// <summary>The lines goal: lines of back cells rise from the bottom; a match of a line's colour on it destroys it.</summary>
        private static GameObject LinesGoal()
        {
            var root = new GameObject("LinesGoal");
            // Built the same way as the tetris goal; only the controller type differs.
            root.Add<LinesGameGoalController>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")), ("textGoalController", GoalCounter(root.transform)));
            return root;
        }

        /// <summary>The flasks goal: a destroyed flask uncovers the picture's tiles around it; the goal is met when none is left.</summary>
        private static GameObject FlasksGoal()
        {
            var root = new GameObject("FlasksGoal");
            // The small picture is loaded by its prefab key, and the cross damage definition is
            // passed under the field name crossPatern.
            var goal = root.Add<FlasksLevelGoalController>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")),
                ("duplicateBackCellsGridPrefab", Load<GameObject>("LevelGoals/FlasksPicture")),
                ("config", Load<FlasksLevelGoalConfig>("Assets/Configs/FlasksLevelGoalConfig.asset")),
                ("crossPatern", Load<DamageEffectDefinition>("Assets/Pieces/CrossDamage.asset")));
            // The dissolve material is used together with the DissolveEffect that back cell 10
            // carries.
            goal.dissolveMaterial = Load<Material>("Assets/Materials/Dissolve.mat");
            // No goal bar here; the flasks goal has only the frame.
            goal.levelGoalFrame = GoalFrame(root.transform);
            return root;
        }

        /// <summary>The flasks goal's small copy of its picture: a preview until its page shows, then its tiles.</summary>
        private static GameObject FlasksPicture()
        {
            var root = new GameObject("FlasksPicture");
            // The preview sprite and the back cells grid are siblings under the root.
            Renderer<SpriteRenderer>("Preview", root.transform);
            BackCellsGrid().transform.SetParent(root.transform, false);
            var animator = root.Add<Animator>();
            animator.runtimeAnimatorController = Load<RuntimeAnimatorController>("Assets/Animations/FlasksPicture.asset");
            // The forwarder starts with a new, empty string event as its callback.
            root.Add<AnimationEventForwarder>(("animator", animator), ("callback", new AnimationEventForwarder.UnityEventString()));
            return root;
        }

        /// <summary>The picture goal: a match selects a part of the scrambled picture, the next swaps it with the selected one.</summary>
        private static GameObject PictureGoal()
        {
            var root = new GameObject("PictureGoal");
            // The picture's copy is the PictureCopy prefab, fetched as a BackgroundCellsGrid.
            root.Add<PictureLevelGoalController>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")),
                ("config", Load<PictureLevelGoalConfig>("Assets/Configs/PictureLevelGoalConfig.asset")),
                ("duplicateBackCellsGridPrefab", Prefab<BackgroundCellsGrid>("LevelGoals/PictureCopy")));
            return root;
        }

        private static GameObject BackCellsGrid()
        {
            var go = new GameObject("BackCells");
            // Every back cells grid shares the back cell types config, whether on the board, in
            // the flasks picture or as the picture copy.
            go.Add<BackgroundCellsGrid>().config = Load<BackCellTypesConfig>("Assets/Configs/BackCellTypesConfig.asset");
            return go;
        }

        /// <summary>A spirit: its animation's states by trigger, its damage and how many cells it strikes.</summary>
        private static T SpiritPrefab<T>(string name, string damage, int cells) where T : Spirit
        {
            var go = new GameObject(name);
            // Every spirit plays the same Spine skeleton data. Only the component type, the damage
            // and the cell count differ.
            go.Add<SkeletonAnimation>().skeletonDataAsset = Load<SkeletonDataAsset>("Assets/Spine/Spirit.asset");
            var triggers = go.Add<AnimationBetweenLevels.TriggerSystem>();
            // Each state becomes a trigger. For example, "Awake" gives trigger "awake", animation
            // "-Awake", and is the only one passed true.
            foreach (string state in new[] { "Start", "Awake", "Exit", "Empty" })
            {
                triggers.TriggerList.Add(new AnimationBetweenLevels.TriggerAnimation(state.ToLowerInvariant(), state == "Awake", "-" + state, 0,
                    AnimationBetweenLevels.TriggerAnimation.AnimationCompletedTriggerType.None, ""));
            }
            // A null damage path gives a null DamageEffect, as for the water spirit and the
            // panel's template.
            return go.Add<T>(("DamageEffect", damage == null ? null : Load<DamageEffectDefinition>(damage)), ("CellCount", cells));
        }

        /// <summary>The fire spirit throws a fireball along the cells that it strikes.</summary>
        private static GameObject FireSpiritObject()
        {
            // The fire spirit strikes 3 cells with area damage, like the stone spirit.
            FireSpirit fire = SpiritPrefab<FireSpirit>("FireSpirit", "Assets/Pieces/AreaDamage.asset", 3);
            GameObject fireball = Node("Fireball", fire.transform);
            fireball.Add<SpriteRenderer>().sprite = Load<Sprite>("Assets/Sprites/Fireball.png");
            fire.fireball = fireball.Add<RouteMovementLogic>(("movementConfig", Load<RouteMovementConfig>("Assets/Configs/RouteMovementConfig.asset")));
            // The fireball starts hidden under the spirit.
            fireball.SetActive(false);
            return fire.gameObject;
        }

        /// <summary>A back cell: the tile behind the board's cells that the tetris, lines, flasks and picture goals move.</summary>
        private static GameObject BackCell(int id)
        {
            var go = new GameObject("BackCell");
            // The sprite sits on its own child, so that the overlay can sit beside it.
            SpriteRenderer sprite = Renderer<SpriteRenderer>("Sprite", go.transform);
            sprite.sprite = Load<Sprite>("Assets/Sprites/BackCells/BackCell_" + id + ".png");
            // Only back cell 10 can dissolve; all others are plain sprites.
            if (id == 10)
            {
                // The flasks goal's small copy of its picture dissolves tile by tile.
                sprite.gameObject.Add<DissolveEffect>().spriteRenderer = sprite;
            }
            // Each back cell has a sprite, an overlay and route movement, which is how the goals
            // move it.
            go.Add<BackCell>(("sprite", sprite), ("overlaySprite", Renderer<SpriteRenderer>("Overlay", go.transform)),
                ("movementLogic", go.Add<RouteMovementLogic>(("movementConfig", Load<RouteMovementConfig>("Assets/Configs/RouteMovementConfig.asset")))));
            return go;
        }

        /// <summary>The score of the destroyed pieces fills the goal's bar and uncovers the level's picture.</summary>
        private static GameObject CollectScoreGoal()
        {
            var root = new GameObject("CollectScoreGoal");
            // Unlike the other goals, this one also reads the gameplay score config.
            var goal = root.Add<CollectScoreLevelGoal>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")),
                ("gameplayScoreConfig", Load<GameplayScoreConfig>("Assets/Configs/GameplayScoreConfig.asset")));
            // Both the bar and the frame are attached, as for the collect-pieces goal.
            goal.progressController = GoalBar(root.transform);
            goal.levelGoalFrame = GoalFrame(root.transform);
            return root;
        }

        /// <summary>The boss: a matching move of its colour takes a life; every few moves it attacks and drops its pieces on the board.</summary>
        private static GameObject BossGoal()
        {
            var root = new GameObject("BossGoal");
            // The boss, its animator and its two origin points are children of the goal root.
            GameObject boss = Node("Boss", root.transform);
            boss.Add<SpriteRenderer>().sprite = Load<Sprite>("Assets/Sprites/Boss.png");
            var bossAnimated = boss.Add<BossAnimated>();
            bossAnimated.animator = boss.Add<Animator>();
            bossAnimated.animator.runtimeAnimatorController = Load<RuntimeAnimatorController>("Assets/Animations/Boss.asset");
            // Attack and damage origins are empty children of the boss, so they move with it.
            bossAnimated.attackOriginTransform = Node("AttackOrigin", boss.transform).transform;
            bossAnimated.damageOriginTransform = Node("DamageOrigin", boss.transform).transform;
            // The goal is added after the boss is built, then given the boss, the bar and the
            // frame.
            var goal = root.Add<BossLevelGoal>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")));
            goal.progressController = GoalBar(root.transform);
            goal.levelGoalFrame = GoalFrame(root.transform);
            goal.bossAnimated = bossAnimated;
            return root;
        }

        /// <summary>The animated puzzle's goal: a swap's match of a ring's colour turns that ring a step.</summary>
        private static GameObject AnimatedPuzzleGoal()
        {
            var root = new GameObject("AnimatedPuzzleGoal");
            // The puzzle itself is placed at the PuzzlePosition child. The frame is passed in with
            // the other settings.
            root.Add<AnimatedPuzzleLevelGoal>(("leftGamePanelManager", LeftPanel(root.transform, true)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")),
                ("puzzlesConfig", Load<AnimatedPuzzleLevelGoalConfig>("Assets/Configs/AnimatedPuzzleLevelGoalConfig.asset")),
                ("puzzlePosition", Node("PuzzlePosition", root.transform).transform), ("levelGoalFrame", GoalFrame(root.transform)));
            return root;
        }

        /// <summary>Puzzle 1: two rings of four steps, turned by colours 2 and 3, each in place one step round from its start.</summary>
        private static GameObject AnimatedPuzzle()
        {
            var root = new GameObject("Puzzle_1");
            var rings = new List<AnimatedPuzzleElement>();
            // One ring is built for each colour. Each ring's colour is the piece id whose matches
            // turn it.
            foreach (int colour in new[] { 2, 3 })
            {
                GameObject ring = Node("Ring" + colour, root.transform);
                ring.Add<SpriteRenderer>().sprite = Load<Sprite>("Assets/Sprites/Puzzles/Ring" + colour + ".png");
                // A ring has 4 steps over 360 and 0.3 per step. It starts at step 3 and ends at 0,
                // which is one step on, since 3 + 1 wraps to 0 on four steps.
                rings.Add(ring.Add<RotatingPuzzleElement>(("maxSteps", 4), ("fullRange", 360f), ("timePerStep", 0.3f), ("startStep", 3),
                    ("endStep", 0), ("color", colour), ("targetTransform", ring.transform)));
            }
            // The rings go to the puzzle in the order they were built, colour 2 first.
            var puzzle = root.Add<AnimatedPuzzle>(("animatedPuzzleElements", rings.ToArray()));
            // The puzzle's animator gets no controller here.
            puzzle.animator = root.Add<Animator>();
            return root;
        }

        /// <summary>The endless goal: no moves to run out of, a bar of destroyed elements that refills with a higher target.</summary>
        private static GameObject InfinityGoal()
        {
            var root = new GameObject("InfinityGoal");
            // The left panel is built with false, so no move counter exists and the manager
            // receives null.
            var goal = root.Add<InfinityLevelGoal>(("leftGamePanelManager", LeftPanel(root.transform, false)), ("particleId", 1),
                ("piecesConfig", Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset")));
            goal.progressController = GoalBar(root.transform);
            // Besides the bar, this goal reads its own config and the config of additional game
            // elements. It has no frame.
            goal.infinityLevelGoalConfig = Load<InfinityLevelGoalConfig>("Assets/Configs/InfinityLevelGoalConfig.asset");
            goal.additionalGameElementsConfig = Load<AdditionalGameElementsConfig>("Assets/Configs/AdditionalGameElementsConfig.asset");
            return root;
        }

        /// <summary>The screen at a level's end: its animation plays, then its statistics and buttons show.</summary>
        private static void GameEndScene<T>(SceneName name, params string[] buttons) where T : GameEndScreenController
        {
            // The root is named after the scene value, such as "WinScene".
            GameObject root = new GameObject(name.ToString());
            root.Add<SceneStateController>();
            var animationObject = new GameObject("Animation");
            animationObject.transform.SetParent(root.transform, false);
            // The skeleton's animation name is set to "animation" when the component is added.
            var skeleton = animationObject.Add<SkeletonAnimation>(("_animationName", "animation"));
            skeleton.skeletonDataAsset = Load<SkeletonDataAsset>("Assets/Spine/GameEnd.asset");
            Canvas statistics = Canvas("Statistics", root.transform);
            var controller = root.Add<T>(("animObject", skeleton), ("statisticCanvas", statistics));
            // Steps over the pairs. An odd count would read past the end at buttons[i + 1] and
            // throw.
            for (int i = 0; i < buttons.Length; i += 2)
            {
                Ui.Set(controller, buttons[i + 1], Button(buttons[i], statistics.transform));
            }
            // Only the win screen gets the score and best-player texts; the lose screen's
            // statistics hold just its buttons.
            if (name == SceneName.WinScene)
            {
                // The level's score, and the best player's of all profiles on this level.
                statistics.gameObject.Add<StatisticCanvasController>(("currentScore", Text("Score", statistics.transform)),
                    ("bestPlayerName", Text("BestPlayerName", statistics.transform)), ("bestPlayerScore", Text("BestPlayerScore", statistics.transform)));
            }
            // The statistics canvas is hidden last, after its buttons and texts are in place.
            statistics.gameObject.SetActive(false);
        }

        /// <summary>
        /// The scene parameter is unused; every object is built under one root named after the
        /// scene.
        /// </summary>
        private static void GameplayScene(Scene scene)
        {
            GameObject root = new GameObject(nameof(SceneName.GameplayScene));
            root.Add<SceneStateController>();

            // The main camera and the grid camera are separate. The grid camera alone carries an
            // animator, which the grid receives.
            Camera main = MainCamera("MainCamera", root.transform);
            var gridCameraObject = new GameObject("GridCamera");
            gridCameraObject.transform.SetParent(root.transform, false);
            var gridCamera = gridCameraObject.Add<Camera>();
            var gridCamAnimator = gridCameraObject.Add<Animator>();
            gridCamAnimator.runtimeAnimatorController = Load<RuntimeAnimatorController>("Assets/Animations/GridCamera.asset");

            var board = new GameObject("Board");
            board.transform.SetParent(root.transform, false);
            // New pieces are parented under Pieces, which the grid gets as piecesRoot.
            var pieces = new GameObject("Pieces");
            pieces.transform.SetParent(board.transform, false);
            var selected = new GameObject("SelectedCell");
            selected.transform.SetParent(board.transform, false);
            // The selection animator sits on a Visual child of SelectedCell.
            var selectedVisual = new GameObject("Visual");
            selectedVisual.transform.SetParent(selected.transform, false);
            var selection = selected.Add<SelectedCellVisualController>(("visual", selectedVisual.Add<Animator>()));
            var reshuffle = new GameObject("Reshuffle");
            reshuffle.transform.SetParent(board.transform, false);
            var reshuffleAnimation = new GameObject("ReshuffleAnimation");
            reshuffleAnimation.transform.SetParent(reshuffle.transform, false);
            var reshuffleSkeleton = reshuffleAnimation.Add<SkeletonAnimation>();
            reshuffleSkeleton.skeletonDataAsset = Load<SkeletonDataAsset>("Assets/Spine/Reshuffle.asset");
            // The reshuffle animation starts hidden, and its skeleton is given to the grid.
            reshuffle.SetActive(false);

            // The spawner makes cells from the Cells/Cell prefab, so Register must have run before
            // this scene loads.
            var spawner = board.Add<GridElementSpawner>();
            spawner.cellPrefab = Prefab<Cell>("Cells/Cell");
            spawner.piecesConfig = Load<PiecesConfig>("Assets/Configs/PiecesConfig.asset");
            spawner.combineBonusesConfig = Load<CombineBonusesConfig>("Assets/Configs/CombineBonusesConfig.asset");
            // The grid is built after the selection and reshuffle objects, because it takes both
            // when it is added.
            var grid = board.Add<CellsGrid>(
                ("selectedCellVisualController", selection),
                ("config", Load<CellsConfig>("Assets/Configs/CellsConfig.asset")),
                ("prioritiesConfig", Load<EventQueuePriorities>("Assets/Configs/EventQueuePriorities.asset")),
                ("matchPatterns", Load<MatchPatternsConfig>("Assets/Configs/MatchPatternsConfig.asset")),
                ("swapPatterns", Load<SwapPatternsConfig>("Assets/Configs/SwapPatternsConfig.asset")),
                ("pathConfig", Load<GridPathElementsConfig>("Assets/Configs/GridPathElementsConfig.asset")),
                ("piecesRoot", pieces.transform), ("reshuffleAnim", reshuffleSkeleton), ("gridCamAnimator", gridCamAnimator));
            // The spawner is linked after the grid exists.
            grid.spawner = spawner;
            // The board's back cells sit under the board beside the pieces.
            BackCellsGrid().transform.SetParent(board.transform, false);
            // Click, swipe and suspend components share the board object with the grid.
            board.Add<ClickDetector>();
            board.Add<SwipeDetector>();
            board.Add<GridISuspendableObject>();

            var particles = new GameObject("Particles");
            particles.transform.SetParent(root.transform, false);
            var particlesController = particles.Add<CellsGridParticlesController>();
            particlesController.config = Load<CellsGridParticleConfig>("Assets/Configs/CellsGridParticleConfig.asset");

            // Empty anchors where the level controller places the goal and the goal bar.
            var goalPosition = new GameObject("GoalPosition");
            goalPosition.transform.SetParent(root.transform, false);
            var goalBarPosition = new GameObject("GoalBarPosition");
            goalBarPosition.transform.SetParent(root.transform, false);
            var sceneCanvas = Canvas("SceneCanvas", root.transform);
            // Both buttons open their scenes from the scene canvas, which is also handed to the
            // level controller.
            SceneButton("HelpButton", sceneCanvas.transform, SceneName.HelpGameplayScreen);
            SceneButton("BugReportButton", sceneCanvas.transform, SceneName.PopupBugReportScreen);

            // Level_8.json is the default level the loader is given.
            var loader = root.Add<LevelLoader>(("levelConfig", Load<LevelConfig>("Assets/Configs/LevelConfig.asset")),
                ("defaultLevel", Load<TextAsset>("Assets/Levels/Level_8.json")));
            // The level controller is added last among these, because it takes the grid, the
            // particles, the canvas and its handlers, some of them created inline here.
            var level = root.Add<LevelController>(
                ("positionForLevelGoalTransform", goalPosition.transform), ("positionForLevelGoalBarTransform", goalBarPosition.transform),
                ("cellsGrid", grid), ("gameStatisticHandler", root.Add<GameStatisticHandler>()), ("particlesController", particlesController),
                ("hintSwapController", root.Add<HintSwapController>()), ("specialHintGameplayController", root.Add<SpecialHintGameplayController>()),
                ("gameplayAchievementEventHandler", root.Add<GameplayAchievementEventHandler>(("levelData", Load<LevelData>("Assets/Configs/LevelData.asset")))),
                ("playlistConfig", Load<LevelPlaylistConfig>("Assets/Configs/LevelPlaylistConfig.asset")), ("sceneStateCanvas", sceneCanvas.gameObject));
            level.levelGoalsConfig = Load<LevelGoalsConfig>("Assets/Configs/LevelGoalsConfig.asset");
            // The loader and both cameras are assigned after the controller is added.
            level.levelLoader = loader;
            level.mainCamera = main;
            level.gridCamera = gridCamera;
            // The bug report needs the level controller, and the action recorder needs the bug
            // report, so they follow in this order.
            var bugReport = root.Add<BugReportController>(("levelController", level));
            root.Add<PlayerActionRecorder>(("bugReportController", bugReport));
            // The cursor light is made at the scene root, given the main camera, then moved under
            // the root.
            new GameObject("CursorLight").Add<CursorLightController>(("gameplayCamera", main)).transform.SetParent(root.transform, false);
            // The cheats are built last, since they need both the level and the grid.
            Cheats(root.transform, level, grid);
        }

        /// <summary>The bug report over the level: its description and the button that saves it with the level's report.</summary>
        private static void PopupBugReportScreen(Scene scene)
        {
            // This pop-up's root comes from SceneRoot, unlike the gameplay scene, which builds its
            // own root.
            GameObject root = SceneRoot(nameof(SceneName.PopupBugReportScreen));
            Canvas canvas = Canvas("Canvas", root.transform);
            TMP_InputField description = Input("DescriptionInput", canvas.transform);
            // The send button is given a new BugReportSender, its SendBugReportMail method and the
            // description field.
            Button("SendButton", canvas.transform, root.Add<BugReportSender>(), "SendBugReportMail", description);
            // Closing goes back to the gameplay scene.
            SceneButton("CloseButton", canvas.transform, SceneName.GameplayScene);
            Canvas actions = Canvas("PlayerActionCanvas", root.transform);
            var actionCanvas = actions.gameObject.Add<PlayerActionCanvasManager>();
            actionCanvas.Title = Node("Title", actions.transform).Add<Text>();
            actionCanvas.NextActionButton = Button("NextActionButton", actions.transform);
            // SetActive is called on the action canvas before it is handed to the bug report
            // canvas manager.
            actionCanvas.SetActive();
            root.Add<BugReportCanvasManager>().PlayerActionCanvasManager = actionCanvas;
        }

        /// <summary>
        /// The cheats: LeftControl+D shows them with the frame rate; each then takes LeftControl and
        /// its key, at the mouse's cell and with the text typed in CheatsInput.
        /// </summary>
        private static void Cheats(Transform parent, LevelController level, CellsGrid grid)
        {
            // The cheats use two canvases, one for the label, input and frame rate, and one for
            // actions.
            var debugCanvas = Canvas("DebugCanvas", parent);
            var actionsCanvas = Canvas("ActionsCanvas", parent);
            var label = Node("CheatsLabel", debugCanvas.transform).Add<Text>();
            var input = Node("CheatsInput", debugCanvas.transform).Add<InputField>();
            debugCanvas.gameObject.Add<Fps>();
            var debug = parent.gameObject.Add<DebugController>(("grid", grid), ("debugCanvas", debugCanvas), ("actionsCanvas", actionsCanvas),
                ("cheatsLabel", label), ("cheatsInput", input));
            // Every cheat needs LeftControl held with its key. The method is named by a string, so
            // renaming a target method such as _DebugWinLevel also means changing it here.
            DebugAction Action(KeyCode key, string description, UnityEngine.Object target, string method)
            {
                var action = new DebugAction { description = description, mainKey = key, modifierKeys = new[] { KeyCode.LeftControl }, callback = new DebugEvent() };
                action.callback.AddPersistentListener(target, method);
                return action;
            }
            // This toggle is kept apart from the action list, on the debug controller itself.
            debug.enableAction = Action(KeyCode.D, "Show or hide the cheats", debug, "ToggleDebug");
            // The level handles win, lose and go-to. The grid handles the piece, fade and
            // reshuffle cheats.
            debug.actions = new[]
            {
                Action(KeyCode.W, "Win the level", level, "_DebugWinLevel"),
                Action(KeyCode.L, "Lose the level", level, "_DebugLoseLevel"),
                Action(KeyCode.G, "Go to the level typed", level, "_DebugGoToLevel"),
                Action(KeyCode.X, "Destroy the piece under the mouse", grid, "_DebugDestroyPiece"),
                Action(KeyCode.F, "Flip the piece under the mouse to the id typed", grid, "_DebugFlipPiece"),
                Action(KeyCode.I, "Fade the pieces in", grid, "_DebugFadeIn"),
                Action(KeyCode.O, "Fade the pieces out", grid, "_DebugFadeOut"),
                Action(KeyCode.R, "Reshuffle the board", grid, "_DebugReshuffle")
            };
        }
    }
}
