/*
 * Moves a group of players to a linked target teleporter once the right number of them stand on
 * this one. Players entering the trigger are gathered in a list, and when a key is required only
 * those holding a component named after the key color count. Update jumps when the list size
 * equals telePlayerCount: it swaps room visibility by message, stacks arrivals by height, locks
 * the target and may make the target demand a key. setTarget must run before a jump, since Update
 * uses targetTeleporter.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class teleporterControllerScript : MonoBehaviour
{
    public int telePlayerCount;

    public Transform @base;

    public Transform beam;

    public Material disabledMaterial;

    public Material activeMaterial;

    public Transform keyPrefab;

    /// <summary>
    /// Percent chance, tested against Random.Range(0, 100), which yields 0 to 99, so 90 means 90 of
    /// 100 outcomes.
    /// </summary>
    public int keyRequiredChance;

    public int minimumKeyDistance;

    public int lockedTimeout;

    private bool teleporterLocked;

    private bool keyRequired;

    private string requiredKeyColor;

    private Transform targetTeleporter;

    private UnityScript.Lang.Array currentCollidingPlayers;

    public Material[] materials;

    private gameSettingsScript gameSettings;

    public teleporterControllerScript()
    {
        telePlayerCount = 2;
        keyRequiredChance = 90;
        minimumKeyDistance = 10;
        lockedTimeout = 20;
        currentCollidingPlayers = new UnityScript.Lang.Array();
    }

    public virtual void Start()
    {
        // Needs an object named "Game Manager" with a gameSettingsScript; its materials supply the
        // key colors by material name.
        gameSettings = (gameSettingsScript) GameObject.Find("Game Manager").GetComponent("gameSettingsScript");
        materials = gameSettings.materials;
        if (UnityEngine.Random.Range(0, 100) < keyRequiredChance) {
            Material material = materials[UnityEngine.Random.Range(0, materials.Length)];
            setKeyRequired(material.name);
        }

        transform.SendMessageUpwards("hideRoom");
    }

    public virtual void Update()
    {
        // The count must match exactly: with telePlayerCount 2, a third player on the pad blocks
        // the jump until someone leaves.
        if (!teleporterLocked && telePlayerCount == this.currentCollidingPlayers.length) {
            targetTeleporter.SendMessageUpwards("changeRoomColour");
            targetTeleporter.SendMessageUpwards("showRoom");
            transform.SendMessageUpwards("hideRoom");
            // Arrivals are offset upward one unit each, so the first lands at the target's height
            // plus 0, the second plus 1, and so on.
            int arrivalHeight = 0;
            foreach (Transform player in this.currentCollidingPlayers) {
                // The key component is named as the color plus " key"; each traveller holding it
                // loses it.
                if (player.gameObject.GetComponent(RuntimeServices.op_Addition(requiredKeyColor, " key"))) {
                    UnityEngine.Object.Destroy(player.gameObject.GetComponent(RuntimeServices.op_Addition(requiredKeyColor, " key")));
                }

                keyRequired = false;
                player.position = targetTeleporter.position;
                Vector3 position = player.position;
                position.y = position.y + arrivalHeight;
                player.position = position;
                arrivalHeight++;
            }

            targetTeleporter.SendMessage("lockTeleporter");
            // keyRequired here is this pad's own flag, which the loop clears; the target's
            // setKeyRequired ignores the call if it already needs a key.
            if (UnityEngine.Random.Range(0, 100) < keyRequiredChance && !keyRequired) {
                Material material = materials[UnityEngine.Random.Range(0, materials.Length)];
                targetTeleporter.SendMessage("setKeyRequired", material.name);
            }

            // Emptying the list stops the same group from triggering again on the next frame.
            currentCollidingPlayers.Clear();
        }
    }

    /// <summary>
    /// Disables the beam for lockedTimeout seconds, then restores it through unlockTeleporter.
    /// </summary>
    public virtual System.Collections.IEnumerator lockTeleporter()
    {
        teleporterLocked = true;
        beam.renderer.material = disabledMaterial;
        yield return new WaitForSeconds(lockedTimeout);
        unlockTeleporter();
    }

    public virtual void unlockTeleporter()
    {
        teleporterLocked = false;
        beam.renderer.material = activeMaterial;
    }

    public virtual void setTarget(Transform target)
    {
        targetTeleporter = target;
    }

    public virtual void setKeyRequired(string keyColor)
    {
        // Repeat calls are ignored, so an existing key color and key object are kept.
        if (this.keyRequired)
            return;
        
        this.keyRequired = true;
        this.requiredKeyColor = keyColor;
        // The base takes the material whose name matches the color; if none matches it keeps its
        // material, but a key is still created.
        for (int i = 0; i < materials.Length; i++) {
            if (materials[i].name == keyColor)
                @base.renderer.material = materials[i];
        }

        createKey();
    }

    public virtual void createKey()
    {
        // The key room is a random child of the grandparent, which may be this teleporter's own
        // room.
        Transform keyRoom = this.transform.parent.parent.GetChild(UnityEngine.Random.Range(0, this.transform.parent.parent.childCount));
        UnityScript.Lang.Array freeTiles = new UnityScript.Lang.Array();
        foreach (Transform tile in keyRoom) {
            // A tile is free floor only if it is on the Floor layer and tagged neither Occupied
            // nor Teleporter.
            bool isFreeFloor = tile.tag != "Occupied" && tile.tag != "Teleporter" && tile.gameObject.layer == LayerMask.NameToLayer("Floor");
            if (isFreeFloor) {
                freeTiles.Push(tile);
            }
        }

        // With fewer than two free tiles no key is placed, and no key is required.
        if (freeTiles.length < 2) {
            keyRequired = false;
            return;
        }

        Transform keyTile = (Transform) freeTiles[UnityEngine.Random.Range(0, freeTiles.length)];
        Transform key = (Transform) UnityEngine.Object.Instantiate(keyPrefab, keyTile.position, keyTile.rotation);
        key.name = RuntimeServices.op_Addition(requiredKeyColor, " access key");
        key.parent = this.transform.parent.parent;
        key.SendMessage("setColor", requiredKeyColor);
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        // Players lacking the required key are ignored, so they never count toward
        // telePlayerCount.
        if (collider.gameObject.layer == LayerMask.NameToLayer("Player") && (!this.keyRequired || (this.keyRequired && collider.gameObject.GetComponent(RuntimeServices.op_Addition(requiredKeyColor, " key"))))) {
            bool alreadyColliding = false;
            // The duplicate check keeps repeated enter events for one player from raising the
            // count.
            foreach (Transform player in this.currentCollidingPlayers) {
                if (player == collider.gameObject.transform) {
                    alreadyColliding = true;
                }
            }

            if (!alreadyColliding) {
                currentCollidingPlayers.Push(collider.gameObject.transform);
            }
        }
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
            // Removal ignores the key test, so any player leaving is dropped from the list.
            currentCollidingPlayers.Remove(collider.gameObject.transform);
        }
    }

    public virtual void Main()
    {
    }
}
