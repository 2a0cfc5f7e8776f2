/*
 * Passes the component and assembly names shown in this row to ElementInfoController when the row
 * is selected.
 */
using TMPro;
using UnityEngine;

public class ComponentController : MonoBehaviour
{
	public TMP_InputField Name;
	public TMP_InputField AssemblyNameValue;

	public void SelectComponent()
	{
		ElementInfoController.Instance.OnSelectComponent(Name.text, AssemblyNameValue.text);
	}
}
