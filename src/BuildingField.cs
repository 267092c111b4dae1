/*
 * Keeps a field building's plot models in line with ProductionManager. Each plot shows an empty,
 * growing or ready model named Field_<item>_<stage>, and SetFields works out which plots must
 * change and swaps their prefabs through ChangeModel. A swap triggers harvest particles with a
 * falling sign, or ready particles. During production placement, the empty plot nearest the
 * pointer is enlarged, and ResetHighlightForProduction undoes that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingField : BuildingMoveable
{
    [SerializeField]
    private GameObject particleHarvest;
    [SerializeField]
    private GameObject particleFinished;
    [SerializeField]
    private List<Field> fields;

    [System.Serializable]
    private class Field
    {
        [SerializeField]
        public Transform FieldTrans;
        [SerializeField]
        public Transform SignTrans;
    }

    /// <summary>
    /// Starts true, so ChangeState calls before LateStart are ignored. Afterwards it is true only
    /// during the frame SetFields waits.
    /// </summary>
    private bool isChangingState = true;

    public override void LateStart()
    {
        isChangingState = false;
        if (!isChangingState) StartCoroutine(SetFields());

        foreach (Field field in fields)
        {
            // Moves each sign by up to ±0.2 units and gives it a random spin, so the plots don't
            // look identical.
            field.SignTrans.position += new Vector3(-0.2f + 0.4f * Random.value, 0, -0.2f + 0.4f * Random.value);
            field.SignTrans.localEulerAngles = new Vector3(180, 0, 360 * Random.value);
        }
    }

    public override void ChangeState(BuildingActionState buildingState)
    {
        if (buildingState == BuildingActionState.Production && !isChangingState) StartCoroutine(SetFields());
    }

    private IEnumerator SetFields()
    {
        isChangingState = true;
        // Waiting one frame with the flag set folds any ChangeState calls from the same frame into
        // this single run, which then reads the latest productions.
        yield return null;
        isChangingState = false;

        List<ProductionManager.Production> productions = ProductionManager.Productions.FindAll(obj => obj.BuildingID == data.ID);
        List<string> fieldNames = new List<string>();
        foreach (ProductionManager.Production production in productions)
        {
            // Stage 2 marks a production whose duration has run out, stage 1 one still running.
            // Plots without a production get Field_0_0.
            fieldNames.Add("Field_" + production.ItemID + "_" + (production.Duration <= 0 ? "2" : "1"));
        }
        while (fieldNames.Count < fields.Count) fieldNames.Add("Field_0_0");

        List<int> modelIndices = new List<int>();
        // A plot already showing a wanted model keeps it and uses up one matching name. The other
        // plots are queued and take the leftover names in order. Example: plots [Field_5_1,
        // Field_0_0, Field_0_0] with wanted [Field_5_2, Field_7_1, Field_0_0]: plot 1 keeps its
        // empty model, and plots 0 and 2 become Field_5_2 and Field_7_1.
        for (int i = 0; i < fields.Count; i++) if (!fieldNames.Remove(fields[i].FieldTrans.name)) modelIndices.Add(i);

        for (int i = 0; i < modelIndices.Count; i++) ChangeModel(modelIndices[i], fieldNames[i]);

        // Runs only on the player's own farm, not while visiting a friend.
        if(GameManager.ActualVisitedFriendID == null)
            SetFinishedDisplay(ProductionManager.Productions.Exists(obj => obj.BuildingID == data.ID.Value && obj.Duration <= 0));
    }

    private void ChangeModel(int modelID, string newModelName)
    {
        if (fields[modelID].FieldTrans.name != newModelName)
        {
            // Switching to the empty model plays harvest particles and drops the sign; any other
            // switch hides the sign.
            bool wasEmpty = newModelName == "Field_0_0";
            bool isHarvestable = newModelName.EndsWith("2", System.StringComparison.Ordinal);

            // Falls back to a fixed prefab when the named one is not in Resources.
            GameObject fieldPref = (GameObject)Resources.Load("Fields/" + newModelName) ?? (GameObject)Resources.Load("Fields/Field_24_2");
            // Keeps the plot's place and scale, just above the ground, but takes the prefab's
            // rotation.
            Vector3 pos = new Vector3(fields[modelID].FieldTrans.position.x, 0.01f, fields[modelID].FieldTrans.position.z);
            Quaternion rot = fieldPref.transform.rotation;
            Vector3 scale = fields[modelID].FieldTrans.localScale;

            Destroy(fields[modelID].FieldTrans.gameObject);
            fields[modelID].FieldTrans = ((GameObject)Instantiate(fieldPref, pos, rot)).transform;
            fields[modelID].FieldTrans.name = newModelName;
            fields[modelID].FieldTrans.parent = transform;
            fields[modelID].FieldTrans.localScale = scale;

            if (wasEmpty)
            {
                Instantiate(particleHarvest, fields[modelID].FieldTrans.transform.position, Quaternion.identity);
                StartCoroutine(ShowFieldSignCoroutine(modelID));
            }
            else
            {
                fields[modelID].SignTrans.gameObject.SetActive(false);
                if (isHarvestable)
                {
                    GameObject particle = Instantiate(particleFinished, pos, particleFinished.transform.rotation) as GameObject;
                    // Parented to the plot, so it is destroyed along with the plot at its next
                    // swap.
                    particle.transform.parent = fields[modelID].FieldTrans;
                }
            }
            if (GameManager.ActualGameState == GameManager.GameState.Production && GameManager.SelectedBuilding == this)
            {
                // Keeps the new model on the highlight layer while this building is selected for
                // production.
                fields[modelID].FieldTrans.gameObject.layer = LayerMask.NameToLayer("SelectedBuilding");
            }
        }
    }

    public void HighlightFieldForProduction()
    {
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer("Floor");

        // Hits the floor under the last input position; without a hit nothing changes.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(InputManager.LastPosition), out hit, Mathf.Infinity, layerMask))
        {
            // Puts occupied plots first and empty ones after, with farther empties before nearer
            // ones, so the empty plot closest to the hit ends up last. This permanently reorders
            // fields.
            fields.Sort((x, y) =>
            {
                if (x.FieldTrans.name != "Field_0_0" && y.FieldTrans.name != "Field_0_0" || x == y) return 0;
                if (x.FieldTrans.name != "Field_0_0") return -1;
                if (y.FieldTrans.name != "Field_0_0") return 1;
                return Vector3.Distance(hit.point, x.FieldTrans.position) < Vector3.Distance(hit.point, y.FieldTrans.position) ? 1 : -1;
            });

            if (fields.Exists(obj => obj.FieldTrans.name == "Field_0_0"))
            {
                // That last plot is enlarged 1.25× and lifted to 0.025; every other plot is reset.
                fields[fields.Count - 1].FieldTrans.localScale = Vector3.one * 1.25f;
                fields[fields.Count - 1].FieldTrans.position = new Vector3(fields[fields.Count - 1].FieldTrans.position.x, 0.025f, fields[fields.Count - 1].FieldTrans.position.z);
            }

            for (int i = fields.Count - 2; i >= 0; i--)
            {
                fields[i].FieldTrans.localScale = Vector3.one;
                fields[i].FieldTrans.position = new Vector3(fields[i].FieldTrans.position.x, 0.01f, fields[i].FieldTrans.position.z);
            }
        }
    }

    public void ResetHighlightForProduction()
    {
        for (int i = 0; i < fields.Count; i++)
        {
            fields[i].FieldTrans.localScale = Vector3.one;
            fields[i].FieldTrans.position = new Vector3(fields[i].FieldTrans.position.x, 0.01f, fields[i].FieldTrans.position.z);
        }
    }

    private IEnumerator ShowFieldSignCoroutine(int modelID)
    {
        Transform sign = fields[modelID].SignTrans;
        sign.gameObject.SetActive(true);
        sign.position = fields[modelID].FieldTrans.position + new Vector3(-0.2f + 0.4f * Random.value, 8 + 5 * Random.value, -0.2f + 0.4f * Random.value);
        sign.localEulerAngles = new Vector3(180, 0, 360 * Random.value);

        // The sign starts 8–13 units up and falls 8 units per second; from 10 units it lands in
        // about 1.25 s, then rests at 0.02.
        while (sign.position.y > 0.03)
        {
            sign.position -= new Vector3(0, 8 * Time.deltaTime, 0);
            yield return null;
        }
        sign.position = new Vector3(sign.position.x, 0.02f, sign.position.z);
    }
}
