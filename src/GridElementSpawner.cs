/*
 * Creates grid pieces and attachments from per-id object pools and picks the piece id that a
 * random spawn uses. Awake builds one pool per definition in piecesConfig. Before
 * SpawnRandomNormalPiece is called, other code registers special-piece providers with
 * SetGetSpecialPieceId, sets attachment providers with SetGetSpecialAttachmentId, and sets the id
 * range with SetSpawnablePiecesRange. A random spawn asks the providers in order and falls back to
 * a random spawnable id. It adds an attachment when the summed attachment id is non-zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class GridElementSpawner : MonoBehaviour
{
    public delegate int? MaybeGetSpecialPieceId(bool initalSpawn, bool increaseCounter, GridPosition spawnPosition);
    /// <summary>
    /// SpawnRandomNormalPiece asks providers in list order, and the first non-null answer ends the
    /// search.
    /// </summary>
    public List<MaybeGetSpecialPieceId> GetSpecialPieceId = new List<MaybeGetSpecialPieceId>();
    public delegate int? MaybeGetSpecialAttachmnetId(bool initalSpawn, int pieceId);
    public event MaybeGetSpecialAttachmnetId GetSpecialAttachmentId;

    public Cell cellPrefab;
    public Piece piecePrefab;
    public PiecesConfig piecesConfig;
    public CombineBonusesConfig combineBonusesConfig;

    private int[] spawnablePieceIds;
    private PoolManager poolManager;

    private void Awake()
    {
        this.poolManager = new PoolManager();
        foreach (var item in piecesConfig.definitions)
        {
            var pool = new ObjectPool(item.prefab.GetComponent<IPoolableGameObject>(), 1, transform);
            // Pools are keyed by DefintionId, the same key SpawnPiece, SpawnAttachment and the
            // despawn methods use.
            this.poolManager.objectPools.Add(item.data.DefintionId, pool);
        }
    }

    public void SetGetSpecialPieceId(params MaybeGetSpecialPieceId[] methods)
    {
        // Appends, so repeated calls add providers after the existing ones.
        this.GetSpecialPieceId.AddRange(methods);
    }

    public void SetGetSpecialAttachmentId(params MaybeGetSpecialAttachmnetId[] methods)
    {
        // Replaces any earlier handler. Enumerable.Sum over int? skips nulls and gives 0 when all
        // are null, so providers answering null and 3 give 3.
        GetSpecialAttachmentId = (bool initalSpawn, int pieceId) =>
        {
            return methods.Select(x => x(initalSpawn, pieceId)).Sum();
        };
    }

    public void SetSpawnablePiecesRange(int[] pieceIds)
    {
        this.spawnablePieceIds = pieceIds;
    }

    public int GetRandomSpawnableColor()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
        // come up; an unset or empty range fails here.
        int randomPiece = spawnablePieceIds[UnityEngine.Random.Range(0, spawnablePieceIds.Length)];
        return this.piecesConfig.FindPieceDataById(randomPiece).MatchColor;
    }

    public Cell SpawnCell()
    {
        return Instantiate(cellPrefab);
    }

    public Piece SpawnPiece(int id)
    {
        // Searches definitions linearly. An id with no definition throws below, while a failure in
        // pooling or Init is logged and gives null.
        foreach(var item in piecesConfig.definitions)
        {
            if (item.data.DefintionId == id)
            {
                try{
                    var piece = this.poolManager.objectPools[id].SpawnGameObject() as Piece;
                    piece.Init(item.data);
                    return piece;
                }catch 
                {
                    Debug.LogError("Can't spawn piece with id " + id); 
                    return null;
                }
            }
        }
        throw new Exception("Does not contain piece definition for id " + id);
    }

    public GridElementAttachment SpawnAttachment(int id)
    {
        foreach (var item in piecesConfig.definitions)
        {
            if (item.data.DefintionId == id)
            {
                var attachment = this.poolManager.objectPools[id].SpawnGameObject() as GridElementAttachment;
                attachment.Init(item.data);
                return attachment;
            }
        }
        throw new Exception("Does not contain attachment definition for id " + id);
    }

    public Piece SpawnRandomNormalPiece(bool initalSpawn, GridPosition spawnPosition)
    {
        int? special = null;
        foreach(var item in GetSpecialPieceId)
        {
            // Passing increaseCounter true lets providers count this spawn toward their limits.
            special = item(initalSpawn, true, spawnPosition);
            if(special != null)
            {
                break;
            }
        }

        // A random id is drawn even when a provider answered, so a random number is still
        // consumed.
        int randomPiece = spawnablePieceIds[UnityEngine.Random.Range(0, spawnablePieceIds.Length)];

        // A provider answering 0 ends the search but is treated the same as no special piece.
        if(special != null && special != 0)
        {
            randomPiece = (int)special;
        }

        var result = SpawnPiece(randomPiece);

        // Throws if SetGetSpecialAttachmentId was never called, since the event then has no
        // handler.
        var attachmentId = GetSpecialAttachmentId(initalSpawn, randomPiece);

        if(attachmentId != 0)  
        {
            GridElementAttachment attachment = SpawnAttachment((int)attachmentId);
            result.AddAttachment(attachment, false);
            attachment.transform.localScale = Vector3.one;
        }

        return result;
    }

    public Tuple<int, int> GetCombineBounsesResult(int firstId, int secondId)
    {
        // Order of ids matters, because the config matches the exact ordered pair.
        Tuple<int, int> combine = combineBonusesConfig.GetComboResult(firstId, secondId);
        if(combine == null)
        {
            throw new Exception("Can't combine bonuses with ids " + firstId + " " + secondId);
        }
        return combine;
    }

    public void DespawnPiece(Piece piece)
    {
        int id = piece.GetDefinitionData().DefintionId;
        this.poolManager.objectPools[id].DespawnGameObject(piece);
    }

    public void DespawnAttachment(GridElementAttachment attachment)
    {
        int id = attachment.GetDefinitionData().DefintionId;
        this.poolManager.objectPools[id].DespawnGameObject(attachment);
        // Scale is reset to one after the attachment goes back to the pool, as on spawn.
        attachment.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Checking the type spawns an object from the pool and gives it straight back.
    /// </summary>
    public bool IsAttachment(int id)
    {
        var element = this.poolManager.objectPools[id].SpawnGameObject();
        this.poolManager.objectPools[id].DespawnGameObject(element);
        return element is GridElementAttachment;
    }
}
