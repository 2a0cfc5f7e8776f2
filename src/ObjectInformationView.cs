/*
 * Fills the object information fields from an AltUnityObject: name, id, world coordinates and
 * screen coordinates. Passing null blanks every field. SetObjectInformation always clears Path and
 * AltId, so SetPath and SetAltId must be called after it.
 */
using Altom.AltUnityDriver;
using TMPro;
using UnityEngine;


public class ObjectInformationView : MonoBehaviour
{
    public TMP_InputField ObjectName;
    public TMP_InputField ObjectId;
    public TMP_InputField ObjectWorldX;
    public TMP_InputField ObjectWorldY;
    public TMP_InputField ObjectWorldZ;
    public TMP_InputField ObjectScreenX;
    public TMP_InputField ObjectScreenY;
    public TMP_InputField ObjectScreenZ;
    public TMP_InputField Path;
    public TMP_InputField AltId;

    public void SetObjectInformation(AltUnityObject altUnityObject)
    {
        if (altUnityObject == null)
        {
            ObjectName.text = "";
            ObjectId.text = "";
            ObjectWorldX.text = "";
            ObjectWorldY.text = "";
            ObjectWorldZ.text = "";
            ObjectScreenX.text = "";
            ObjectScreenY.text = "";
            ObjectScreenZ.text = "";
            Path.text = "";
            AltId.text = "";

        }
        else
        {
            ObjectName.text = altUnityObject.name;
            ObjectId.text = altUnityObject.id.ToString();
            // Coordinates show one decimal in the current culture, for example 12.345 gives
            // "12.3".
            ObjectWorldX.text = altUnityObject.worldX.ToString("0.0");
            ObjectWorldY.text = altUnityObject.worldY.ToString("0.0");
            ObjectWorldZ.text = altUnityObject.worldZ.ToString("0.0");
            ObjectScreenX.text = altUnityObject.x.ToString("0.0");
            ObjectScreenY.text = altUnityObject.y.ToString("0.0");
            ObjectScreenZ.text = altUnityObject.z.ToString("0.0");
            // Path and AltId are cleared so values from the previous object are not shown.
            Path.text = "";
            AltId.text = "";
        }
    }

    internal void SetPath(string path)
    {
        Path.text = path;
    }

    internal void SetAltId(string id)
    {
        AltId.text = id;
    }
}
