/*
 * Spawns prebuilt buildings into the level by driving the player construction manager directly.
 * Each build routine looks up item definitions by id and samples the active terrain for a start
 * height. It places one root foundation from a throwaway template instance, then chains PlaceIn
 * calls that attach each new piece to a numbered placer on a piece placed earlier. PlaceIn sends
 * custom objects to a custom part placer; for construction details it reads a y rotation from a
 * temporary template made by GetConstructionTemplace and then destroys that template. The calls
 * must keep their written order, because each chained call uses an object returned by an earlier
 * one.
 */
using UnityEngine;
using Models;
using Models.Items;
using Models.MapConstructions;
using System.Collections;
using Controllers.Buildings;
using FactoryManager = Models.FactoryManager;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Derives from MonoBehaviour, which supplies Destroy and the coroutine support
    /// BuildAllConstructions relies on. Its only state is the spawn point and delay used by that
    /// coroutine, and StartTest is its public entry point.
    /// </summary>
    public class TestBuildingManager : MonoBehaviour
    {
        /// <summary>
        /// World-space start of the BuildAllConstructions layout. Only x and z matter: y is
        /// overwritten with the terrain height each time that routine runs, and the write stays in
        /// the field.
        /// </summary>
        private Vector3 _spawnPos = new Vector3(671, 0, 712);
        /// <summary>
        /// Seconds BuildAllConstructions waits after placing its first foundation. It yields only
        /// that once, so every later piece is placed in a single frame.
        /// </summary>
        private float installDelay = 0.1f;

        /// <summary>
        /// Builds three separate buildings synchronously in one call: brick at (18, 0, 80), wood at
        /// (18, 0, 100), and the brick and glass building at (40, 0, 80). The y of each point is
        /// replaced with the terrain height inside the builders. The game manager chain and an
        /// active terrain must already exist.
        /// </summary>
        public void StartTest()
        {
            BuildHouse(true, new Vector3(18, 0, 80));
            BuildHouse(false, new Vector3(18, 0, 100));
            Build2FloorBrickGlassHouse();
        }

        /// <summary>
        /// Coroutine version of a larger layout. Its body advances only when driven by
        /// StartCoroutine. It pauses once for installDelay after the root foundation and then
        /// places everything else in the same frame. Each assignment names a piece that later lines
        /// attach to, so a line can only move below the lines whose results it references.
        /// </summary>
        IEnumerator BuildAllConstructions()
        {
            // Resolved once and passed to every PlaceIn call. If any link in this chain is null,
            // the access throws before anything is placed.
            ConstructionManager constructionManager =
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;

            // Item definitions are looked up once by id, and the same ItemBase is reused for every
            // piece of that kind. Each detail placement still gets its own fresh template instance
            // from GetConstructionTemplace.
            ItemBase contBase = FactoryManager.ItemBasePool.GetItem("brick_foundation");
            ItemBase contBaseR = FactoryManager.ItemBasePool.GetItem("brick_foundation_rounded");
            ItemBase contWall = FactoryManager.ItemBasePool.GetItem("brick_wall");
            ItemBase contWallD = FactoryManager.ItemBasePool.GetItem("brick_wall_door");
            ItemBase contWallW = FactoryManager.ItemBasePool.GetItem("brick_wall_window");
            // The rounded walls, ceilings, roofs, stairs, window and door use the wood ids, while
            // the foundations and straight walls use the brick ids.
            ItemBase contWallWR = FactoryManager.ItemBasePool.GetItem("wood_wall_window_rounded");
            ItemBase contWallR = FactoryManager.ItemBasePool.GetItem("wood_wall_rounded");
            ItemBase contCeil = FactoryManager.ItemBasePool.GetItem("wood_ceiling");
            ItemBase contCeilR = FactoryManager.ItemBasePool.GetItem("wood_ceiling_rounded");
            ItemBase contRoofEdge = FactoryManager.ItemBasePool.GetItem("wood_roof_edge");
            ItemBase contRoofCor = FactoryManager.ItemBasePool.GetItem("wood_roof_rounded");
            ItemBase contRoof = FactoryManager.ItemBasePool.GetItem("wood_roof_flat");
            ItemBase contStairs = FactoryManager.ItemBasePool.GetItem("wood_stairs");
            ItemBase contWindow = FactoryManager.ItemBasePool.GetItem("wood_window");
            ItemBase contDoor = FactoryManager.ItemBasePool.GetItem("wood_door");

            // Replaces y with the active terrain's sampled height at this x and z so the root
            // foundation is set at ground level. There must be an active terrain for this call.
            _spawnPos.y = Terrain.activeTerrain.SampleHeight(_spawnPos);

            // The root foundation is placed from a template moved to the spawn point by hand
            // rather than through a placer, and the template is destroyed right after. contBase's
            // detail properties must be initialized, or GetConstructionTemplace returns null and
            // the next line throws.
            ConstructionTemplate contTemplace = GetConstructionTemplace(contBase);
            contTemplace.CachedTransform.position = _spawnPos;
            ConstructionObject mainBase = constructionManager.PlaceConstructionObjectFromTemplate(contTemplace.gameObject, contBase);
            Destroy(contTemplace.gameObject);
            // The single pause, installDelay seconds, before the chained placements start.
            yield return new WaitForSeconds(installDelay);

            // Four rounded foundations are chained through placer 0, each one on the foundation
            // placed just before it. Each template stays unturned.
            ConstructionObject contObj2 = PlaceIn(constructionManager, mainBase, 0, contBaseR, GetConstructionTemplace(contBaseR), 0);
            ConstructionObject contObj3 = PlaceIn(constructionManager, contObj2, 0, contBaseR, GetConstructionTemplace(contBaseR), 0);
            ConstructionObject contObj4 = PlaceIn(constructionManager, contObj3, 0, contBaseR, GetConstructionTemplace(contBaseR), 0);
            ConstructionObject contObj5 = PlaceIn(constructionManager, contObj4, 0, contBaseR, GetConstructionTemplace(contBaseR), 0);

            // A second run of rounded foundations starts from placer 2 of the main base.
            // rotationCount 1 turns each template once with DoLocalRotate before its y angle is
            // read, so these are placed at a different angle from the run above.
            ConstructionObject contObj6 = PlaceIn(constructionManager, mainBase, 2, contBaseR, GetConstructionTemplace(contBaseR), 1);
            ConstructionObject contObj7 = PlaceIn(constructionManager, contObj6, 0, contBaseR, GetConstructionTemplace(contBaseR), 1);
            ConstructionObject contObj8 = PlaceIn(constructionManager, contObj7, 0, contBaseR, GetConstructionTemplace(contBaseR), 1);
            ConstructionObject contObj9 = PlaceIn(constructionManager, contObj8, 0, contBaseR, GetConstructionTemplace(contBaseR), 1);

            // contObj1 is a plain foundation on placer 3 of the main base. contObj10, contObj100
            // and contObj200 branch from its placers 0, 2 and 3.
            ConstructionObject contObj1 = PlaceIn(constructionManager, mainBase, 3, contBase, GetConstructionTemplace(contBase), 0);

            ConstructionObject contObj10 = PlaceIn(constructionManager, contObj1, 0, contBase, GetConstructionTemplace(contBase), 0);

            ConstructionObject contObj100 = PlaceIn(constructionManager, contObj1, 2, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject contObj200 = PlaceIn(constructionManager, contObj1, 3, contBase, GetConstructionTemplace(contBase), 0);

            // The same parent gets two different rotations: placer 0 receives a template turned
            // once, and placer 2 an unturned one.
            ConstructionObject contObj300 = PlaceIn(constructionManager, contObj200, 0, contBaseR, GetConstructionTemplace(contBaseR), 1);
            ConstructionObject contObj400 = PlaceIn(constructionManager, contObj200, 2, contBaseR, GetConstructionTemplace(contBaseR), 0);

            // Walls and the stair piece attach to foundations through higher placer indices, up to
            // 8 here. Each index must exist in that object's PartPlacers, or the list lookup
            // throws.
            ConstructionObject cont2Obj1 = PlaceIn(constructionManager, mainBase, 4, contWall, GetConstructionTemplace(contWall), 0);

            ConstructionObject cont2Obj100 = PlaceIn(constructionManager, contObj2, 2, contWallWR, GetConstructionTemplace(contWallWR), 0);
            ConstructionObject cont2Obj700 = PlaceIn(constructionManager, contObj6, 6, contWallW, GetConstructionTemplace(contWallW), 0);
            ConstructionObject cont2Obj800 = PlaceIn(constructionManager, contObj7, 2, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont2Obj1000 = PlaceIn(constructionManager, contObj200, 3, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject cont2Obj1100 = PlaceIn(constructionManager, contObj1, 5, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject cont2Obj1200 = PlaceIn(constructionManager, contObj400, 2, contWallWR, GetConstructionTemplace(contWallWR), 0);
            ConstructionObject cont2Obj1300 = PlaceIn(constructionManager, contObj10, 2, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont2Obj1400 = PlaceIn(constructionManager, contObj100, 7, contWallD, GetConstructionTemplace(contWallD), 0);
            ConstructionObject cont2Obj1500 = PlaceIn(constructionManager, contObj6, 2, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont2Obj1600 = PlaceIn(constructionManager, contObj3, 8, contStairs, GetConstructionTemplace(contStairs), 0);

            // Ceilings attach to walls or to ceilings placed earlier, so this block must follow
            // the walls. Some parents, such as contObj1 and contObj400, are foundations whose
            // placer 2 was used for a wall or a ceiling.
            ConstructionObject cont3Obj1 = PlaceIn(constructionManager, cont2Obj1, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj100 = PlaceIn(constructionManager, cont2Obj100, 1, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj200 = PlaceIn(constructionManager, cont2Obj700, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj300 = PlaceIn(constructionManager, cont3Obj200, 0, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj400 = PlaceIn(constructionManager, contObj1, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj500 = PlaceIn(constructionManager, contObj300, 1, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj600 = PlaceIn(constructionManager, contObj9, 3, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj700 = PlaceIn(constructionManager, contObj200, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj800 = PlaceIn(constructionManager, contObj400, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj900 = PlaceIn(constructionManager, contObj3, 7, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj1000 = PlaceIn(constructionManager, contObj100, 7, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj1100 = PlaceIn(constructionManager, cont2Obj700, 7, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj1200 = PlaceIn(constructionManager, cont2Obj100, 4, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj1300 = PlaceIn(constructionManager, cont2Obj1000, 4, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj1400 = PlaceIn(constructionManager, cont2Obj1200, 1, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj1700 = PlaceIn(constructionManager, cont3Obj800, 0, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj1800 = PlaceIn(constructionManager, cont2Obj1400, 3, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj1900 = PlaceIn(constructionManager, cont3Obj900, 1, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj2000 = PlaceIn(constructionManager, cont3Obj1100, 4, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj2100 = PlaceIn(constructionManager, cont2Obj700, 4, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj2200 = PlaceIn(constructionManager, cont2Obj1200, 4, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj2300 = PlaceIn(constructionManager, cont2Obj1300, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj2400 = PlaceIn(constructionManager, cont3Obj100, 0, contCeilR, GetConstructionTemplace(contCeilR), 0);

            // Roof pieces chain off ceilings, walls and each other; for example, cont43 sits on
            // cont42, which sits on cont3Obj500. Every parent must have been placed successfully,
            // because PlaceIn indexes the parent's placer list directly.
            ConstructionObject cont41 = PlaceIn(constructionManager, cont3Obj1, 3, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont42 = PlaceIn(constructionManager, cont3Obj500, 0, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont43 = PlaceIn(constructionManager, cont42, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont44 = PlaceIn(constructionManager, cont3Obj1900, 1, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont45 = PlaceIn(constructionManager, cont44, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont46 = PlaceIn(constructionManager, cont3Obj1700, 0, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont47 = PlaceIn(constructionManager, cont3Obj1400, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont48 = PlaceIn(constructionManager, cont3Obj2200, 1, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont49 = PlaceIn(constructionManager, cont2Obj800, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont50 = PlaceIn(constructionManager, cont45, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont51 = PlaceIn(constructionManager, cont46, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont52 = PlaceIn(constructionManager, cont47, 1, contRoof, GetConstructionTemplace(contRoof), 0);

            // These calls pass no template. An item that takes the detail branch is therefore
            // placed at yRot 0, and the returned objects are not kept.
            PlaceIn(constructionManager, contObj300, 0, contWallW, null, 0);
            PlaceIn(constructionManager, contObj6, 2, contWindow, null, 0);
            PlaceIn(constructionManager, cont2Obj1400, 0, contWindow, null, 0);

            // The door goes on placer 0 of contObj100. By this point, a door wall (cont2Obj1400)
            // already sits on placer 7 of the same foundation.
            PlaceIn(constructionManager, contObj100, 0, contDoor, null, 0);
        }

        /// <summary>
        /// Builds foundations, walls, ceilings, a second row of walls and a roof in one synchronous
        /// call. useBrick switches only the foundations and the plain, door and window walls
        /// between brick and wood ids. Every rounded wall, ceiling, roof, stair, window and door
        /// always uses the wood id. For example, useBrick false looks up wood_foundation and
        /// wood_wall_door but still wood_wall_rounded.
        /// </summary>
        private void BuildHouse(bool useBrick, Vector3 startPoint)
        {
            ConstructionManager constructionManager =
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;

            ItemBase contBase = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_foundation" : "wood_foundation");
            ItemBase contBaseR = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_foundation_rounded" : "wood_foundation_rounded");
            ItemBase contWall = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_wall" : "wood_wall");
            ItemBase contWallD = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_wall_door" : "wood_wall_door");
            ItemBase contWallW = FactoryManager.ItemBasePool.GetItem(useBrick ? "brick_wall_window" : "wood_wall_window");
            ItemBase contWallWR = FactoryManager.ItemBasePool.GetItem("wood_wall_window_rounded");
            ItemBase contWallR = FactoryManager.ItemBasePool.GetItem("wood_wall_rounded");
            ItemBase contCeil = FactoryManager.ItemBasePool.GetItem("wood_ceiling");
            ItemBase contCeilR = FactoryManager.ItemBasePool.GetItem("wood_ceiling_rounded");
            ItemBase contRoofEdge = FactoryManager.ItemBasePool.GetItem("wood_roof_edge");
            ItemBase contRoofCor = FactoryManager.ItemBasePool.GetItem("wood_roof_rounded");
            ItemBase contRoof = FactoryManager.ItemBasePool.GetItem("wood_roof_flat");
            ItemBase contStairs = FactoryManager.ItemBasePool.GetItem("wood_stairs");
            ItemBase contWindow = FactoryManager.ItemBasePool.GetItem("wood_window");
            ItemBase contDoor = FactoryManager.ItemBasePool.GetItem("wood_door");

            // startPoint is a Vector3 passed by value, so setting y to the terrain height here
            // leaves the caller's vector unchanged.
            startPoint.y = Terrain.activeTerrain.SampleHeight(startPoint);

            // Same root-placement pattern as the coroutine: a hand-positioned template is placed
            // and then destroyed. No pause follows here.
            ConstructionTemplate contTemplace = GetConstructionTemplace(contBase);
            contTemplace.CachedTransform.position = startPoint;
            ConstructionObject mainBase =
                constructionManager.PlaceConstructionObjectFromTemplate(contTemplace.gameObject, contBase);
            Destroy(contTemplace.gameObject);


            // A shorter layout than the coroutine's: one rounded foundation on each of placers 0
            // and 2, the second turned once, then plain foundations branching from contObj1.
            ConstructionObject contObj2 = PlaceIn(constructionManager, mainBase, 0, contBaseR, GetConstructionTemplace(contBaseR), 0);
            ConstructionObject contObj6 = PlaceIn(constructionManager, mainBase, 2, contBaseR, GetConstructionTemplace(contBaseR), 1);

            ConstructionObject contObj1 = PlaceIn(constructionManager, mainBase, 3, contBase, GetConstructionTemplace(contBase), 0);

            ConstructionObject contObj10 = PlaceIn(constructionManager, contObj1, 0, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject contObj100 = PlaceIn(constructionManager, contObj1, 2, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject contObj200 = PlaceIn(constructionManager, contObj1, 3, contBase, GetConstructionTemplace(contBase), 0);

            ConstructionObject contObj300 = PlaceIn(constructionManager, contObj200, 0, contBaseR, GetConstructionTemplace(contBaseR), 1);
            ConstructionObject contObj400 = PlaceIn(constructionManager, contObj200, 2, contBaseR, GetConstructionTemplace(contBaseR), 0);

            // Walls go on foundation placers 2 to 8. Stairs here attach to contObj1 placer 8
            // instead of a rounded foundation.
            ConstructionObject cont2Obj1 = PlaceIn(constructionManager, mainBase, 4, contWall, GetConstructionTemplace(contWall), 0);

            ConstructionObject cont2Obj100 = PlaceIn(constructionManager, contObj2, 2, contWallWR, GetConstructionTemplace(contWallWR), 0);
            ConstructionObject cont2Obj700 = PlaceIn(constructionManager, contObj10, 6, contWallW, GetConstructionTemplace(contWallW), 0);
            ConstructionObject cont2Obj800 = PlaceIn(constructionManager, contObj300, 2, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont2Obj1000 = PlaceIn(constructionManager, contObj200, 5, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject cont2Obj1200 = PlaceIn(constructionManager, contObj400, 2, contWallWR, GetConstructionTemplace(contWallWR), 0);
            ConstructionObject cont2Obj1400 = PlaceIn(constructionManager, contObj100, 7, contWallD, GetConstructionTemplace(contWallD), 0);
            ConstructionObject cont2Obj1500 = PlaceIn(constructionManager, contObj6, 2, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont2Obj1600 = PlaceIn(constructionManager, contObj1, 8, contStairs, GetConstructionTemplace(contStairs), 0);

            // First ceilings hang from placer 2 or 1 of ground walls or from other ceilings.
            // cont3Obj300, cont3Obj400 and cont3Obj500 each chain from the one before, so their
            // order is fixed.
            ConstructionObject cont3Obj1 = PlaceIn(constructionManager, cont2Obj1, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj100 = PlaceIn(constructionManager, cont2Obj100, 1, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj200 = PlaceIn(constructionManager, cont2Obj700, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj300 = PlaceIn(constructionManager, cont3Obj200, 0, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj400 = PlaceIn(constructionManager, cont3Obj300, 1, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj500 = PlaceIn(constructionManager, cont3Obj400, 3, contCeilR, GetConstructionTemplace(contCeilR), 0);
            ConstructionObject cont3Obj600 = PlaceIn(constructionManager, cont2Obj1400, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject cont3Obj700 = PlaceIn(constructionManager, cont2Obj1500, 0, contCeilR, GetConstructionTemplace(contCeilR), 0);
            // Despite the cont3 names, these lines place walls. They stack on placer 4 of ceilings
            // and on placer 0 or 1 of ground walls, forming the second row the roof attaches to.
            ConstructionObject cont3Obj800 = PlaceIn(constructionManager, cont3Obj1, 4, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject cont3Obj900 = PlaceIn(constructionManager, cont3Obj100, 4, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont3Obj1000 = PlaceIn(constructionManager, cont3Obj200, 4, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject cont3Obj1100 = PlaceIn(constructionManager, cont3Obj300, 4, contWallWR, GetConstructionTemplace(contWallWR), 0);
            ConstructionObject cont3Obj1200 = PlaceIn(constructionManager, cont2Obj1000, 0, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject cont3Obj1300 = PlaceIn(constructionManager, cont2Obj1200, 0, contWallR, GetConstructionTemplace(contWallR), 0);
            ConstructionObject cont3Obj1400 = PlaceIn(constructionManager, cont2Obj1400, 0, contWallW, GetConstructionTemplace(contWallW), 0);
            ConstructionObject cont3Obj1500 = PlaceIn(constructionManager, cont2Obj1500, 1, contWallWR, GetConstructionTemplace(contWallWR), 0);

            // Roof pieces sit on the second-row walls just placed, and edges chain off the corner
            // pieces. cont49 is the flat roof on placer 0 of edge cont41.
            ConstructionObject cont41 = PlaceIn(constructionManager, cont3Obj800, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont42 = PlaceIn(constructionManager, cont3Obj900, 0, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont43 = PlaceIn(constructionManager, cont42, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont44 = PlaceIn(constructionManager, cont3Obj1100, 1, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont45 = PlaceIn(constructionManager, cont44, 0, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont46 = PlaceIn(constructionManager, cont3Obj1300, 0, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont47 = PlaceIn(constructionManager, cont3Obj1400, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject cont48 = PlaceIn(constructionManager, cont3Obj1500, 1, contRoofCor, GetConstructionTemplace(contRoofCor), 0);
            ConstructionObject cont49 = PlaceIn(constructionManager, cont41, 0, contRoof, GetConstructionTemplace(contRoof), 0);

            // Window and door items go in last, on walls that now exist. No template is passed,
            // and the results are ignored.
            PlaceIn(constructionManager, cont2Obj700, 0, contWindow, null, 0);
            PlaceIn(constructionManager, cont2Obj1400, 0, contDoor, null, 0);
            PlaceIn(constructionManager, cont3Obj1400, 0, contWindow, null, 0);
        }

        /// <summary>
        /// Builds a building with two rows of walls at x 40, z 80: brick below, mostly glass_wall
        /// above. It adds a three-tile balcony with railings, a roof, and fittings: electrics,
        /// lamps, windows, a door, pictures and kitchen cabinets. Ground walls go on foundation
        /// placers 4 to 7, ceilings on placer 2 of those walls, upper walls on placer 0 of them,
        /// and roof pieces on placer 2 of the upper walls.
        /// </summary>
        private void Build2FloorBrickGlassHouse()
        {
            Vector3 posForBuilding = new Vector3(40f, 0f, 80f);
            ConstructionManager constructionManager =
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;

            ItemBase contBase = FactoryManager.ItemBasePool.GetItem("brick_foundation");
            ItemBase contWall = FactoryManager.ItemBasePool.GetItem("brick_wall");
            ItemBase contWallD = FactoryManager.ItemBasePool.GetItem("brick_wall_door");
            ItemBase contWallW = FactoryManager.ItemBasePool.GetItem("brick_wall_window");
            ItemBase contCeil = FactoryManager.ItemBasePool.GetItem("wood_ceiling");
            ItemBase contStairs = FactoryManager.ItemBasePool.GetItem("wood_stairs");
            ItemBase contWallG = FactoryManager.ItemBasePool.GetItem("glass_wall");
            ItemBase contDoorS = FactoryManager.ItemBasePool.GetItem("sliding_glass_door");
            ItemBase contRoofEdge = FactoryManager.ItemBasePool.GetItem("wood_roof_edge");
            ItemBase contRailF = FactoryManager.ItemBasePool.GetItem("wood_railing_flat");
            ItemBase contRoofF = FactoryManager.ItemBasePool.GetItem("glass_roof_flat");
            ItemBase contRoofC = FactoryManager.ItemBasePool.GetItem("wood_roof_corner");
            ItemBase contElecControl = FactoryManager.ItemBasePool.GetItem("electrical_control_unit");
            ItemBase contElecSwitch = FactoryManager.ItemBasePool.GetItem("electrical_switch");
            ItemBase contElecGener = FactoryManager.ItemBasePool.GetItem("electrical_generator");
            ItemBase contElecTank = FactoryManager.ItemBasePool.GetItem("fuel_tank");
            ItemBase contLampInter = FactoryManager.ItemBasePool.GetItem("lamp_interior_1");
            ItemBase contLampRGB = FactoryManager.ItemBasePool.GetItem("lamp_interior_rgb_1");
            ItemBase contLampExter = FactoryManager.ItemBasePool.GetItem("lamp_exterior_1");
            ItemBase contWindow = FactoryManager.ItemBasePool.GetItem("wood_window");
            ItemBase contDoor = FactoryManager.ItemBasePool.GetItem("wood_door");
            ItemBase contPicture1 = FactoryManager.ItemBasePool.GetItem("wall_picture_1");
            ItemBase contPicture2 = FactoryManager.ItemBasePool.GetItem("wall_picture_2");
            ItemBase contPicture3 = FactoryManager.ItemBasePool.GetItem("wall_picture_3");
            ItemBase contPicture4 = FactoryManager.ItemBasePool.GetItem("wall_picture_4");
            ItemBase contPicture5 = FactoryManager.ItemBasePool.GetItem("wall_picture_5");
            ItemBase contPicture6 = FactoryManager.ItemBasePool.GetItem("wall_picture_6");
            ItemBase contPicture7 = FactoryManager.ItemBasePool.GetItem("wall_picture_7");
            ItemBase contPicture8 = FactoryManager.ItemBasePool.GetItem("wall_picture_8");
            ItemBase contPicture9 = FactoryManager.ItemBasePool.GetItem("wall_picture_9");
            ItemBase contPictureK1 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_1");
            ItemBase contPictureK2 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_2");
            ItemBase contPictureK3 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_3");
            ItemBase contPictureK4 = FactoryManager.ItemBasePool.GetItem("kitchen_cabinet_up_4");

            // This instantiates the template prefab directly, unlike GetConstructionTemplace, so
            // ResetRotation is not called. The instance is used only to carry the position and is
            // destroyed after placement.
            GameObject item = AssetResourcesManager.InstantiateFromReference(contBase.PrefabsProperties.TemplatePrefab, null, false);

            // Terrain height at x 40, z 80 becomes the root foundation's y.
            posForBuilding.y = Terrain.activeTerrain.SampleHeight(posForBuilding);
            item.transform.position = posForBuilding;

            ConstructionObject floorOne = constructionManager.PlaceConstructionObjectFromTemplate(item, contBase);
            Destroy(item);

            // Nine foundations in a chain, each on placer 3, 3, 2, 2, 1, 1, 0 or 3 of the one
            // before. floorEleven, the last, later receives the generator and fuel tank.
            ConstructionObject floorTwo = PlaceIn(constructionManager, floorOne, 3, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorThree = PlaceIn(constructionManager, floorTwo, 3, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorFour = PlaceIn(constructionManager, floorThree, 2, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorFifty = PlaceIn(constructionManager, floorFour, 2, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorSix = PlaceIn(constructionManager, floorFifty, 1, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorSeven = PlaceIn(constructionManager, floorSix, 1, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorEight = PlaceIn(constructionManager, floorSeven, 0, contBase, GetConstructionTemplace(contBase), 0);
            ConstructionObject floorEleven = PlaceIn(constructionManager, floorEight, 3, contBase, GetConstructionTemplace(contBase), 0);


            // Ground walls use placer 6 for those named Left, 5 for Right, 7 for Back and 4 for
            // the front. Each wall that later receives a wood_window (three, four, seven and the
            // face wall) is a contWallW piece.
            ConstructionObject floorOneWallLeft = PlaceIn(constructionManager, floorOne, 6, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorTwoWallLeft = PlaceIn(constructionManager, floorTwo, 6, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorThreeWallLeft = PlaceIn(constructionManager, floorThree, 6, contWallW, GetConstructionTemplace(contWallW), 0);

            ConstructionObject floorThreeWallRight = PlaceIn(constructionManager, floorThree, 5, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorFourWallRight = PlaceIn(constructionManager, floorFour, 5, contWallW, GetConstructionTemplace(contWallW), 0);
            ConstructionObject floorFiftyWallRight = PlaceIn(constructionManager, floorFifty, 5, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorFiftyWallBack = PlaceIn(constructionManager, floorFifty, 7, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorSixWallBack = PlaceIn(constructionManager, floorSix, 7, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorSevenWallBack = PlaceIn(constructionManager, floorSeven, 7, contWallW, GetConstructionTemplace(contWallW), 0);

            ConstructionObject floorSevenWallFront = PlaceIn(constructionManager, floorSeven, 4, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorOneDoorFace = PlaceIn(constructionManager, floorEight, 4, contWallD, GetConstructionTemplace(contWallD), 0);
            ConstructionObject floorOneWallFace = PlaceIn(constructionManager, floorOne, 4, contWallW, GetConstructionTemplace(contWallW), 0);

            // The stairs attach to placer 8 of floorFifty, the fifth foundation in the chain.
            ConstructionObject floorTwoStairs = PlaceIn(constructionManager, floorFifty, 8, contStairs, GetConstructionTemplace(contStairs), 0);

            // Ceilings hang from placer 2 of a ground wall. ceilingSixNext and the balcony instead
            // chain from other ceilings, so they must follow their parents.
            ConstructionObject ceilingOne = PlaceIn(constructionManager, floorOneWallLeft, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingTwo = PlaceIn(constructionManager, floorTwoWallLeft, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingThree = PlaceIn(constructionManager, floorThreeWallLeft, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingFour = PlaceIn(constructionManager, floorFourWallRight, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingSix = PlaceIn(constructionManager, floorSixWallBack, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingSeven = PlaceIn(constructionManager, floorSevenWallBack, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingEight = PlaceIn(constructionManager, floorOneDoorFace, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingOneFace = PlaceIn(constructionManager, floorOneWallFace, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject ceilingSixNext = PlaceIn(constructionManager, ceilingSix, 3, contCeil, GetConstructionTemplace(contCeil), 0);
            // The balcony is three ceilings chained from ceilingOneFace through placers 1, 2 and
            // 2. Flat railings then go on placers 4, 6 and 7 of those tiles.
            ConstructionObject balconyOne = PlaceIn(constructionManager, ceilingOneFace, 1, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject balconyTwo = PlaceIn(constructionManager, balconyOne, 2, contCeil, GetConstructionTemplace(contCeil), 0);
            ConstructionObject balconyThree = PlaceIn(constructionManager, balconyTwo, 2, contCeil, GetConstructionTemplace(contCeil), 0);

            ConstructionObject railingOneLeft = PlaceIn(constructionManager, balconyOne, 6, contRailF, GetConstructionTemplace(contRailF), 0);
            ConstructionObject railingThreeBack = PlaceIn(constructionManager, balconyThree, 7, contRailF, GetConstructionTemplace(contRailF), 0);
            ConstructionObject railingOneFront = PlaceIn(constructionManager, balconyOne, 4, contRailF, GetConstructionTemplace(contRailF), 0);
            ConstructionObject railingTwoFront = PlaceIn(constructionManager, balconyTwo, 4, contRailF, GetConstructionTemplace(contRailF), 0);
            ConstructionObject railingThreeFront = PlaceIn(constructionManager, balconyThree, 4, contRailF, GetConstructionTemplace(contRailF), 0);

            // Upper walls stack on placer 0 of the matching ground wall. The door face gets
            // sliding_glass_door, and the rest get glass_wall except the four brick ones over
            // walls three, four and five.
            ConstructionObject floorOneWallLeftUp = PlaceIn(constructionManager, floorOneWallLeft, 0, contWallG, GetConstructionTemplace(contWallG), 0);
            ConstructionObject floorTwoWallLeftUp = PlaceIn(constructionManager, floorTwoWallLeft, 0, contWallG, GetConstructionTemplace(contWallG), 0);
            ConstructionObject floorThreeWallLeftUp = PlaceIn(constructionManager, floorThreeWallLeft, 0, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorThreeWallRightUp = PlaceIn(constructionManager, floorThreeWallRight, 0, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorFourWallRightUp = PlaceIn(constructionManager, floorFourWallRight, 0, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorFiftyWallRightUp = PlaceIn(constructionManager, floorFiftyWallRight, 0, contWall, GetConstructionTemplace(contWall), 0);
            ConstructionObject floorFiftyWallBackUp = PlaceIn(constructionManager, floorFiftyWallBack, 0, contWallG, GetConstructionTemplace(contWallG), 0);
            ConstructionObject floorSixWallBackUp = PlaceIn(constructionManager, floorSixWallBack, 0, contWallG, GetConstructionTemplace(contWallG), 0);
            ConstructionObject floorSevenWallBackUp = PlaceIn(constructionManager, floorSevenWallBack, 0, contWallG, GetConstructionTemplace(contWallG), 0);
            ConstructionObject floorSevenWallFrontUp = PlaceIn(constructionManager, floorSevenWallFront, 0, contWallG, GetConstructionTemplace(contWallG), 0);
            ConstructionObject floorOneDoorFaceUp = PlaceIn(constructionManager, floorOneDoorFace, 0, contDoorS, GetConstructionTemplace(contDoorS), 0);
            ConstructionObject floorOneWallFaceUp = PlaceIn(constructionManager, floorOneWallFace, 0, contWallG, GetConstructionTemplace(contWallG), 0);

            // Corner pieces alternate rotationCount 0 and 1, so the second and fourth templates
            // are turned once before their angle is read. Edge pieces stay unturned.
            ConstructionObject roofCornerOne = PlaceIn(constructionManager, floorOneWallLeftUp, 2, contRoofC, GetConstructionTemplace(contRoofC), 0);
            ConstructionObject roofCornerTwo = PlaceIn(constructionManager, floorThreeWallLeftUp, 2, contRoofC, GetConstructionTemplace(contRoofC), 1);
            ConstructionObject roofCornerThree = PlaceIn(constructionManager, floorFiftyWallBackUp, 2, contRoofC, GetConstructionTemplace(contRoofC), 0);
            ConstructionObject roofCornerFour = PlaceIn(constructionManager, floorSevenWallBackUp, 2, contRoofC, GetConstructionTemplace(contRoofC), 1);
            ConstructionObject roofEdgeOne = PlaceIn(constructionManager, floorTwoWallLeftUp, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject roofEdgeTwo = PlaceIn(constructionManager, floorFourWallRightUp, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject roofEdgeThree = PlaceIn(constructionManager, floorSixWallBackUp, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);
            ConstructionObject roofEdgeFour = PlaceIn(constructionManager, floorOneDoorFaceUp, 2, contRoofEdge, GetConstructionTemplace(contRoofEdge), 0);

            // The flat glass roof attaches to placer 0 of roofEdgeFour, so it must come after that
            // edge.
            ConstructionObject floorEnd = PlaceIn(constructionManager, roofEdgeFour, 0, contRoofF, GetConstructionTemplace(contRoofF), 0);

            // From here every item is placed with no template. For items that take the custom
            // branch, PlaceIn returns null even when placement succeeds.
            PlaceIn(constructionManager, floorOneWallLeft, 1, contElecSwitch, null, 0);
            PlaceIn(constructionManager, floorTwoWallLeft, 1, contElecControl, null, 0);

            // One wall can hold several items on different placer indices: floorThreeWallLeft gets
            // a window on 0 and lamps on 7, 8 and 5.
            PlaceIn(constructionManager, floorThreeWallLeft, 0, contWindow, null, 0);
            PlaceIn(constructionManager, floorThreeWallLeft, 7, contLampExter, null, 0);
            PlaceIn(constructionManager, floorThreeWallLeft, 8, contLampInter, null, 0);
            PlaceIn(constructionManager, floorThreeWallLeft, 5, contLampRGB, null, 0);

            PlaceIn(constructionManager, floorFourWallRight, 0, contWindow, null, 0);
            PlaceIn(constructionManager, floorSevenWallBack, 0, contWindow, null, 0);
            PlaceIn(constructionManager, floorOneWallFace, 0, contWindow, null, 0);

            PlaceIn(constructionManager, floorOneDoorFace, 0, contDoor, null, 0);

            // Pictures share walls with the electrics: floorOneWallLeft already has the switch on
            // placer 1 and takes a picture on placer 0.
            PlaceIn(constructionManager, floorOneWallLeft, 0, contPicture1, null, 0);
            PlaceIn(constructionManager, floorTwoWallLeft, 0, contPicture2, null, 0);

            PlaceIn(constructionManager, floorThreeWallRight, 0, contPicture3, null, 0);
            PlaceIn(constructionManager, floorThreeWallRight, 1, contPicture4, null, 0);

            PlaceIn(constructionManager, floorFiftyWallRight, 1, contPicture5, null, 0);
            PlaceIn(constructionManager, floorSixWallBack, 1, contPicture6, null, 0);

            PlaceIn(constructionManager, floorSixWallBack, 0, contPicture7, null, 0);
            PlaceIn(constructionManager, floorSevenWallFront, 1, contPicture8, null, 0);

            PlaceIn(constructionManager, floorSevenWallFront, 0, contPicture9, null, 0);

            // The generator and fuel tank go on placers 0 and 1 of floorEleven, the last
            // foundation in the chain.
            PlaceIn(constructionManager, floorEleven, 0, contElecGener, null, 0);
            PlaceIn(constructionManager, floorEleven, 1, contElecTank, null, 0);

            // Kitchen cabinets go on upper walls, so this block depends on the upper-wall
            // placements above having returned objects.
            PlaceIn(constructionManager, floorThreeWallLeftUp, 1, contPictureK1, null, 0);
            PlaceIn(constructionManager, floorThreeWallRightUp, 1, contPictureK2, null, 0);
            PlaceIn(constructionManager, floorFourWallRightUp, 0, contPictureK3, null, 0);
            PlaceIn(constructionManager, floorFiftyWallRightUp, 0, contPictureK4, null, 0);
        }


        /// <summary>
        /// устанавливает объект в строение
        /// </summary>
        /// <param name="constructionManager"></param>
        /// <param name="placeIn">В какой объект устанавливать</param>
        /// <param name="placerIndex">Рейкаст-компонент на поверхности строения</param>
        /// <param name="itemToPlace">устанавливаемый объект</param>
        /// <param name="template"></param>
        /// <param name="rotationCount">Сколько раз повернуть шаблон перед установкой</param>
        private ConstructionObject PlaceIn(ConstructionManager constructionManager, ConstructionObject placeIn, int placerIndex, ItemBase itemToPlace, ConstructionTemplate template = null, int rotationCount = 0)
        {
            // Items whose custom properties are initialized take the custom branch, which ignores
            // template and rotationCount. All other items are treated as construction details. The
            // custom branch returns null whether or not the object is placed; only the detail
            // branch can hand back an object.
            if (itemToPlace.Construction.ConstructionCustomProperties.Initialized)
            {
                // placerIndex indexes the parent's custom placers here but its part placers in the
                // other branch. The same number can therefore pick different placers for the two
                // kinds of item, and it must be in range for the list used.
                ConstructionCustomPartPlacer placer = placeIn.CustomPartsPlacers[placerIndex];
                // A placer is used only when it accepts the item's construction type name and its
                // collider is enabled. Both are read at the moment of the call.
                if (placer.CanPlaceHere(itemToPlace.Construction.ConstructionCustomProperties.ConstructionTypeName) && placer.Collider.enabled)
                {
                    // The custom object is placed by the placer's MainObject, not by the
                    // construction manager passed in.
                    placer.MainObject.PlaceCustomObject(itemToPlace, placer);
                }
                else
                {
                    // A rejected placement only logs a warning. Building the message requires
                    // Names to have at least one entry.
                    Debug.LogWarning("Can't place " + itemToPlace.Names[0] + " in placer id = " + placerIndex);
                }
            }
            else
            {
                ConstructionPartPlacer placer = placeIn.PartPlacers[placerIndex];
                if (placer.CanPlaceHere(itemToPlace.Construction.ConstructionDetailProperties.ConstructionTypeName) && placer.Collider.enabled)
                {
                    // Without a template, the piece is placed at yRot 0.
                    float yRot = 0;
                    // The template is snapped to the placer and turned rotationCount times only to
                    // read the resulting y angle; it is destroyed here, or below when the placer
                    // check fails.
                    if (template != null)
                    {
                        // Turns are applied after SetCurrentPlacer, so they add to the
                        // placer-snapped orientation. rotationCount 0 keeps the snapped angle; 2
                        // applies DoLocalRotate twice.
                        template.SetCurrentPlacer(placer);
                        for (int i = 0; i < rotationCount; i++)
                            template.DoLocalRotate();
                        // Only the world y angle is carried over; any x or z angle of the template
                        // is not passed on.
                        yRot = template.CachedTransform.eulerAngles.y;
                        Destroy(template.gameObject);
                    }

                    // The object returned by the construction manager for this placer becomes
                    // PlaceIn's result.
                    return constructionManager.PlaceConstructionObjectOnSelectedPlacer(placer, itemToPlace, yRot);
                }
                else
                {
                    // The template is destroyed on failure too, so a caller never has to clean it
                    // up on the detail path.
                    if (template != null)
                    {
                        Destroy(template.gameObject);
                    }
                    Debug.LogWarning("Can't place " + itemToPlace.Names[0] + " in placer id = " + placerIndex);
                }
            }
            // Every custom-branch call and every rejected placement reaches this line.
            return null;
        }

        /// <summary>
        /// For items whose detail properties are initialized, returns a new template instance with
        /// its rotation reset; for other items, returns null. The caller owns the instance: PlaceIn
        /// destroys the one it is given, and the root placements destroy theirs themselves. Each
        /// call makes a new object, so every PlaceIn call needs its own template.
        /// </summary>
        private ConstructionTemplate GetConstructionTemplace(ItemBase item)
        {
            if (item.Construction.ConstructionDetailProperties.Initialized)
            {
                // Instantiated with no parent.
                GameObject tmp = AssetResourcesManager.InstantiateFromReference(item.PrefabsProperties.TemplatePrefab, null, false);
                ConstructionTemplate template = tmp.GetComponent<ConstructionTemplate>();
                // The reset happens before PlaceIn snaps the template and applies its turns.
                template.ResetRotation();
                return template;
            }
            return null;
        }
    }
}
