/*
 * Keeps a scrollable, virtualized tree view of the scene hierarchy in sync with UI events. A flat,
 * depth-first list of objects arrives through setAllElements and is turned into HierarchyElement
 * records with generations, expanded flags and two id lookups. updateElementsVisibility then
 * filters that list down to rows whose ancestors are all expanded. showContent instantiates or
 * reuses pooled row objects only for the slice that fits the viewport at the current scrollbar
 * value. Search results, selection, next/previous match and scene-wide expand or collapse all
 * change flags on the shared records and then rebuild visibility and rows.
 */
using Altom.AltUnityDriver;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Input = UnityEngine.Input;
using Random = UnityEngine.Random;

public class HierarchyController : MonoBehaviour
{
    public GameObject ParentElementPrefab;
    public GameObject ChildElementPrefab;
    public GameObject Content;
    public HierarchyData HierarchyData;
    public ScrollRect ScrollRect;
    public SearchData SearchData;

    /// <summary>
    /// Shared by every instance; counts the search results that map to an element in the current
    /// tree.
    /// </summary>
    public static int NrOfAllMatches;

    /// <summary>
    /// Full depth-first list, with each scene directly followed by its objects; match navigation
    /// indexes into this list, not the visible one.
    /// </summary>
    private List<HierarchyElement> hierarchyElements;
    /// <summary>
    /// Rows currently on screen, each named with its element Id as a string so selection code can
    /// find a row by name.
    /// </summary>
    private List<GameObject> activeGameObjects;
    private Queue<GameObject> poolParentElements;
    private Queue<GameObject> poolChildElements;
    /// <summary>
    /// Keyed by TransformId; used to walk parent chains through TransformParentId.
    /// </summary>
    private Dictionary<int, HierarchyElement> hierarchyByTransformId;
    private Dictionary<int, HierarchyElement> hierarchyById;
    private HierarchyElement selectedHierarchyElement;
    /// <summary>
    /// Subset of hierarchyElements, in the same order, whose ancestors are all expanded; a row's
    /// index here fixes its vertical position.
    /// </summary>
    private List<HierarchyElement> listVisibleElements;

    /// <summary>
    /// Pixel height of one row, used both for row positions and for the total content height.
    /// </summary>
    private readonly int ELEMENT_HEIGHT = 20;
    private int indexOfNextMatch;
    /// <summary>
    /// One-based ordinal of the current match shown as "n of total"; zero before navigation starts.
    /// </summary>
    private int nrOfCurrentMatch;

    /// <summary>
    /// Set by a right click on a scene and read later when the menu's expand or collapse event
    /// arrives.
    /// </summary>
    private int idOfSceneToExpandOrCollapseChildren;

    /// <summary>
    /// Collections are created here so they exist before Start registers handlers that use them.
    /// </summary>
    protected void Awake()
    {
        hierarchyElements = new List<HierarchyElement>();
        hierarchyByTransformId = new Dictionary<int, HierarchyElement>();
        hierarchyById = new Dictionary<int, HierarchyElement>();
        poolParentElements = new Queue<GameObject>();
        poolChildElements = new Queue<GameObject>();
        activeGameObjects = new List<GameObject>();
        listVisibleElements = new List<HierarchyElement>();
    }

    protected void Start()
    {
        // Placeholder size until the first call to updateElementsVisibility sets the real height.
        Content.transform.GetComponent<RectTransform>().sizeDelta = Vector2.one * 1000;
        HierarchyData.ScrollWidth = ScrollRect.viewport.rect.width;

        ScrollRect.verticalScrollbar.onValueChanged.AddListener(scrollMoved);
        UiEvents.Instance.OnAllElementsChanged.AddListener(setAllElements);
        // The three OnSelectedElementChanged listeners run in the order they are added, so the
        // selection is updated before getPath reads selectedHierarchyElement.
        UiEvents.Instance.OnSelectedElementChanged.AddListener(SelectAltUnityElement);
        UiEvents.Instance.OnConnectionLost.AddListener(onConnectionLost);
        UiEvents.Instance.OnElementExpandToggled.AddListener(ToggleExpanded);
        UiEvents.Instance.OnScreensizeChanged.AddListener(screenSizeChanged);
        UiEvents.Instance.OnSelectedElementChanged.AddListener(getPath);
        UiEvents.Instance.OnValueInSearchbarChanged.AddListener(searchTextInHierarchy);
        UiEvents.Instance.OnDeselectElement.AddListener(deselectElement);
        UiEvents.Instance.OnFindNextMatch.AddListener(findNextMatch);
        UiEvents.Instance.OnFindPreviousMatch.AddListener(findPreviousMatch);
        UiEvents.Instance.OnSelectedElementChanged.AddListener(getAltId);
        UiEvents.Instance.OnHighlightColorChanged.AddListener(changeSelectedHierarchyElementsHighlightColor);
        UiEvents.Instance.OnMatchingElementsResponse.AddListener(onMatchingElementsReceived);
        UiEvents.Instance.OnRightClickSceneInHierarchy.AddListener(onRightClickScene);
        UiEvents.Instance.OnExpandChildrenInScene.AddListener(onExpandAllChildrenInScene);
        UiEvents.Instance.OnCollapseChildrenInScene.AddListener(onCollapseAllChildrenInScene);
    }

    public void ToggleExpanded(int id)
    {
        HierarchyElement element = getHierarchyElement(id);
        element.Expanded = !element.Expanded;
        updateElementsVisibility();
    }

    /// <summary>
    /// Clears the old row highlight first, then marks the new element; a null element only
    /// refreshes the inspector.
    /// </summary>
    public void SelectHierarchyElement(HierarchyElement elementToSelect, bool scrollIntoView)
    {
        deselectElement(selectedHierarchyElement);
        selectedHierarchyElement = elementToSelect;
        if (elementToSelect == null)
        {
            InspectorController.Instance.OnRefresh();
            return;
        }
        if (scrollIntoView)
        {
            // Ancestors are expanded first because expandAncestors rebuilds listVisibleElements
            // right away, and the scroll position depends on the element being in that list.
            if (isAncestorCollapsed(selectedHierarchyElement))
            {
                expandAncestors(elementToSelect.Id);
            }
            ScrollElementIntoView(elementToSelect.Id);
        }

        selectedHierarchyElement.Selected = true;
        // Only a row already on screen is highlighted here; rows created later read Selected from
        // the record in Setup.
        foreach (GameObject gameObject in activeGameObjects)
        {
            if (gameObject.name.Equals(selectedHierarchyElement.Id.ToString()))
            {
                gameObject.GetComponent<ElementController>().SetSelected(true);
                break;
            }
        }
    }

    public void SelectAltUnityElement(AltUnityObject selectedElement, bool scrollIntoView)
    {
        HierarchyElement elementToSelect = null;
        if (selectedElement != null)
        {
            elementToSelect = getHierarchyElement(selectedElement.id);
        }
        SelectHierarchyElement(elementToSelect, scrollIntoView);
    }

    public void ScrollElementIntoView(int elementId)
    {

        HierarchyElement element = getHierarchyElement(elementId);
        // Leaves the scrollbar alone when the element already has an active row.
        if (element != null && activeGameObjects.Count(o => o.name.Equals(elementId.ToString())) == 0)
        {
            float elementIndex = listVisibleElements.IndexOf(element);
            // Maps the visible index onto the scrollbar, where 1 is the top: index 10 of 21
            // visible rows gives 1 - 10/20 = 0.5.
            ScrollRect.verticalScrollbar.value = 1 - (elementIndex / (listVisibleElements.Count - 1));
        }
    }

    /// <summary>
    /// Returns every active row to a pool by its IsExpandable flag and hides it, leaving
    /// activeGameObjects empty for the next fill.
    /// </summary>
    private void deleteAllHierarchyChildren()
    {
        foreach (GameObject gameObject in activeGameObjects)
        {
            if (!gameObject.GetComponent<ElementController>().IsExpandable)
            {
                poolChildElements.Enqueue(gameObject);
            }
            else
            {
                poolParentElements.Enqueue(gameObject);
            }
            gameObject.SetActive(false);
        }

        activeGameObjects.Clear();
    }

    private void onCollapseAllChildrenInScene()
    {
        expandSceneChildren(false);
    }

    private void onExpandAllChildrenInScene()
    {
        expandSceneChildren(true);
    }

    private void onRightClickScene(int sceneId, string sceneName)
    {
        Direction direction = calculateMenuDirection();
        UiEvents.Instance.OnShowHierarchyMenu.Invoke(Input.mousePosition, sceneName, direction);
        // Remembered for expandSceneChildren, which runs when the menu raises expand or collapse.
        idOfSceneToExpandOrCollapseChildren = sceneId;
    }

    /// <summary>
    /// Picks the quadrant of the mouse relative to this object's position, so the menu can open
    /// toward the side with more room.
    /// </summary>
    private Direction calculateMenuDirection()
    {
        if (Input.mousePosition.x < transform.position.x)
        {
            if (Input.mousePosition.y < transform.position.y)
            {
                return Direction.BottomLeft;
            }
            return Direction.TopLeft;
        }
        else
        {
            if (Input.mousePosition.y < transform.position.y)
            {
                return Direction.BottomRight;
            }
            return Direction.TopRight;
        }
    }

    private void expandSceneChildren(bool shouldExpand)
    {
        HierarchyElement scene = getHierarchyElement(idOfSceneToExpandOrCollapseChildren);
        // Expanding opens the scene too; collapsing leaves the scene's own flag as it was and only
        // collapses its objects.
        scene.Expanded = shouldExpand || scene.Expanded;
        int indexOfScene = hierarchyElements.IndexOf(scene);
        int childIndex = indexOfScene + 1;
        // Walks forward until the next scene, which relies on a scene's objects being stored right
        // after it.
        while (childIndex < hierarchyElements.Count && !hierarchyElements[childIndex].IsScene)
        {
            hierarchyElements[childIndex++].Expanded = shouldExpand;
        }
        deleteAllHierarchyChildren();
        updateElementsVisibility();
    }

    private void onConnectionLost(ConnectionLostReason reason)
    {
        // On any reason except InspectorDestroyed, the rows are hidden and the visible list
        // emptied; hierarchyElements itself is kept.
        if (reason != ConnectionLostReason.InspectorDestroyed)
        {
            deleteAllHierarchyChildren();
            listVisibleElements.Clear();
        }
    }

    private void setAllElementsUnmatched()
    {
        foreach (HierarchyElement element in hierarchyElements)
        {
            element.Matched = false;
        }
        NrOfAllMatches = 0;
    }
    /// <summary>
    /// Clears the match text and all flags and redraws, then asks for a new search only when the
    /// value is non-empty; results come back through onMatchingElementsReceived.
    /// </summary>
    private void searchTextInHierarchy()
    {
        UiEvents.Instance.OnSetCurrentMatchOutOfAllMatches.Invoke("");
        setAllElementsUnmatched();
        updateElementsVisibility();
        if (!string.IsNullOrEmpty(SearchData.SearchValue))
        {
            InspectorController.Instance.OnSearchChanged(SearchData.Selector, SearchData.SearchValue);
        }
    }

    private void deselectElement()
    {
        deselectElement(selectedHierarchyElement);
    }

    private void deselectElement(HierarchyElement hierarchyElement)
    {
        if (hierarchyElement != null)
        {
            hierarchyElement.Selected = false;
            foreach (GameObject gameObject in activeGameObjects)
            {
                if (gameObject.name.Equals(hierarchyElement.Id.ToString()))
                {
                    gameObject.GetComponent<ElementController>().SetSelected(false);
                    break;
                }
            }
        }
    }

    private void screenSizeChanged()
    {
        StartCoroutine(showContentDelayed());
        // The coroutine only reads the scrollbar at the end of the frame, so the width stored here
        // is already current by then.
        HierarchyData.ScrollWidth = ScrollRect.viewport.rect.width;
    }

    private void scrollMoved(float scrollValue)
    {
        showContent(scrollValue);
    }

    /// <summary>
    /// Waits for the end of the frame so the sizes just set are read before rows are laid out.
    /// </summary>
    IEnumerator showContentDelayed()
    {
        yield return new WaitForEndOfFrame();
        showContent(ScrollRect.verticalScrollbar.value);
    }

    /// <summary>
    /// Rebuilds listVisibleElements from the expanded flags, sets the content height to match, and
    /// schedules a row refresh.
    /// </summary>
    private void updateElementsVisibility()
    {
        // determine visible elements - with ancestors expanded
        HashSet<int> visible = new HashSet<int>();
        for (int i = 0; i < hierarchyElements.Count; i++)
        {
            if (isAncestorCollapsed(hierarchyElements[i]) == false)
            {
                visible.Add(hierarchyElements[i].Id);
            }
        }
        // store visible elements
        listVisibleElements.Clear();
        for (int i = 0; i < hierarchyElements.Count; i++)
        {
            if (visible.Contains(hierarchyElements[i].Id))
                listVisibleElements.Add(hierarchyElements[i]);
        }
        // Width 100 is temporary; showContent replaces it with the widest row's preferred width.
        Content.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, ELEMENT_HEIGHT * listVisibleElements.Count);
        StartCoroutine(showContentDelayed());
    }

    /// <summary>
    /// Works out which slice of listVisibleElements fits the viewport and recreates only those
    /// rows.
    /// </summary>
    private void showContent(float scrollValue)
    {
        RectTransform contentRectTransform = Content.transform.GetComponent<RectTransform>();
        RectTransform scrollRectTransform = ScrollRect.transform.GetComponent<RectTransform>();

        int indStart = 0;
        if (contentRectTransform.sizeDelta.y - scrollRectTransform.rect.height > 0)
        {
            // Scroll value 1 is the top, so 1 - scrollValue measures the distance scrolled down.
            // With 50 rows (height 1000) and a 200-pixel viewport, the range is 800; at value 0.5
            // the offset is 400, so rows start at index 20.
            indStart = (int)(Mathf.Lerp(0, contentRectTransform.sizeDelta.y - scrollRectTransform.rect.height, 1 - scrollValue) / ELEMENT_HEIGHT);
        }
        // Rounds up so a partly visible row at the bottom is still drawn; 200/20 gives 10 rows, so
        // indices 20 to 29 in the example.
        int elementsToDisplay = Mathf.CeilToInt(scrollRectTransform.rect.height / ELEMENT_HEIGHT);
        int indEnd = Mathf.Min(indStart + elementsToDisplay, listVisibleElements.Count);
        deleteAllHierarchyChildren();
        setElements(indStart, indEnd);
        float maxWidth = 0;
        foreach (GameObject gO in activeGameObjects)
        {
            float preferedGOWidth = gO.GetComponent<LayoutElement>().preferredWidth;
            if (maxWidth < preferedGOWidth)
            {
                maxWidth = preferedGOWidth;
            }
        }
        contentRectTransform.sizeDelta = new Vector2(maxWidth, contentRectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Fills rows indStart to indEnd - 1 from the pools, creating a new one under Content only when
    /// the pool it draws from is empty.
    /// </summary>
    private void setElements(int indStart, int indEnd)
    {
        for (int i = indStart; i < indEnd; i++)
        {
            GameObject gameObject;
            System.Func<Queue<GameObject>, GameObject, Transform, GameObject> getObjectFromQueue =
                delegate (Queue<GameObject> poolElements, GameObject prefab, Transform transform)
                {
                    return poolElements.Count > 0 ?
                        poolElements.Dequeue() : Instantiate(prefab, transform);
                };

            if (isExpandable(i))
            {
                gameObject = getObjectFromQueue(poolChildElements, ChildElementPrefab, Content.transform);
            }
            else
            {
                gameObject = getObjectFromQueue(poolParentElements, ParentElementPrefab, Content.transform);
            }

            gameObject.SetActive(true);
            // Placed at absolute positions from the visible index: row 20 sits at y = -400,
            // matching the content height set in updateElementsVisibility.
            gameObject.transform.SetAsLastSibling();
            gameObject.transform.localPosition = new Vector3(0, -i * ELEMENT_HEIGHT);
            // The Id name is what SelectHierarchyElement, deselectElement and
            // ScrollElementIntoView compare against.
            gameObject.name = listVisibleElements[i].Id.ToString();
            ElementController elementController = gameObject.GetComponent<ElementController>();
            elementController.HierarchyElement = listVisibleElements[i];
            elementController.Setup();
            activeGameObjects.Add(gameObject);
        }
    }

    /// <summary>
    /// Must run after createHierarchyElements, which still reads the old list and old id map to
    /// carry over expanded flags.
    /// </summary>
    private void setTree(List<HierarchyElement> hierarchyElements)
    {
        this.hierarchyElements.Clear();
        this.hierarchyElements = hierarchyElements;

        // Holds the shallowest generation of the current disabled run, or -1 when no run is open.
        int generationDisabled = -1;
        for (int i = 0; i < hierarchyElements.Count; i++)
        {
            if (shouldBeDisplayedAsDisabled(i, ref generationDisabled))
            {
                hierarchyElements[i].Enabled = false;
            }
        }

        hierarchyByTransformId.Clear();
        // ToDictionary throws on a duplicate key, so TransformIds and Ids must be unique in the
        // new list.
        hierarchyByTransformId = this.hierarchyElements.ToDictionary(e => e.TransformId, e => e);
        hierarchyById.Clear();
        hierarchyById = this.hierarchyElements.ToDictionary(e => e.Id, e => e);
    }

    /// <summary>
    /// Converts the flat, depth-first list into records, turning entries with id and transformId
    /// both 0 into scene headers.
    /// </summary>
    private List<HierarchyElement> createHierarchyElements(List<AltUnityObjectLight> altUnityObjects)
    {
        List<HierarchyElement> hierarchyElements = new List<HierarchyElement>();
        Dictionary<int, int> dictionaryParentGeneration = new Dictionary<int, int>();
        HierarchyElement currentSceneObject = null;
        foreach (AltUnityObjectLight altUnityObject in altUnityObjects)
        {
            // Objects whose parent was not seen get generation 0 before any scene and 1 after one.
            int generation = currentSceneObject == null ? 0 : 1;
            if (altUnityObject.id == 0 && altUnityObject.transformId == 0)
            {
                // Scene entries get fresh ids that are written back into the input list.
                // transformId is drawn after id is stored, so the two never collide with each
                // other or with ids seen so far.
                altUnityObject.id = getRandomId(altUnityObjects);
                altUnityObject.transformId = getRandomId(altUnityObjects);
                currentSceneObject = new HierarchyElement(altUnityObject.id, altUnityObject.name, altUnityObject.transformId, altUnityObject.transformId, 0, altUnityObject.enabled);
                hierarchyElements.Add(currentSceneObject);
                // Scene ids change on every refresh, so the old scene with the same name supplies
                // its expanded state; without one, the setting decides.
                HierarchyElement oldElement = this.hierarchyElements.Find(element => element.Name.Equals(currentSceneObject.Name) && element.IsScene);
                currentSceneObject.Expanded = oldElement != null ? oldElement.Expanded : !InspectorController.Instance.SettingsData.ColapseHierarchyAtRefresh;
                continue;
            }

            if (dictionaryParentGeneration.ContainsKey(altUnityObject.transformParentId))
            {
                generation = dictionaryParentGeneration[altUnityObject.transformParentId] + 1;
                // Depth is one more than the parent's: under scene S, root A is 1, so its child B
                // is 2. Add throws if a transformId repeats.
                dictionaryParentGeneration.Add(altUnityObject.transformId, generation);
            }
            else
            {
                dictionaryParentGeneration.Add(altUnityObject.transformId, generation);
            }
            if (currentSceneObject != null && altUnityObject.transformParentId == 0)
            {
                // Root objects are linked to the scene they follow, which lets parent walks reach
                // the scene.
                altUnityObject.transformParentId = currentSceneObject.TransformId;
            }

            HierarchyElement element = new HierarchyElement(altUnityObject.id, altUnityObject.name, altUnityObject.transformId, altUnityObject.transformParentId, generation, altUnityObject.enabled);
            hierarchyElements.Add(element);
            // Keeps each object's expanded state across refreshes by matching on Id in the
            // previous map.
            element.Expanded = hierarchyById.ContainsKey(element.Id) ? hierarchyById[element.Id].Expanded : !InspectorController.Instance.SettingsData.ColapseHierarchyAtRefresh;
        }

        dictionaryParentGeneration.Clear();

        return hierarchyElements;
    }

    private void setAllElements(List<AltUnityObjectLight> altUnityObjects)
    {
        List<HierarchyElement> hierarchyElements = createHierarchyElements(altUnityObjects);
        setTree(hierarchyElements);

        searchTextInHierarchy();
    }

    private void onMatchingElementsReceived(List<AltUnityObject> matches)
    {
        NrOfAllMatches = 0;
        // Results whose id is not in the tree are skipped, so NrOfAllMatches counts only matches
        // that can be selected.
        foreach (AltUnityObject match in matches.Where(m => hierarchyById.ContainsKey(m.id)))
        {
            hierarchyById[match.id].Matched = true;
            NrOfAllMatches++;
        }
        handleFirstMatch();
        updateElementsVisibility();
    }

    private HierarchyElement getHierarchyElement(int elementId)
    {
        if (hierarchyById.ContainsKey(elementId))
        {
            return hierarchyById[elementId];
        }

        return null;
    }

    /// <summary>
    /// Relies on depth-first order. A disabled element opens a run at its generation, and later
    /// deeper elements are shown disabled. For example, disabled at generation 1 marks following
    /// generations 2 and 3, until an element at generation 1 or shallower ends the run.
    /// </summary>
    private bool shouldBeDisplayedAsDisabled(int index, ref int generationDisabled)
    {
        if (!hierarchyElements[index].Enabled)
        {
            if (generationDisabled == -1 || generationDisabled > hierarchyElements[index].Generation)
            {
                generationDisabled = hierarchyElements[index].Generation;
            }
            return true;
        }
        else if (generationDisabled != -1)
        {
            if (hierarchyElements[index].Generation <= generationDisabled)
            {
                generationDisabled = -1;
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the element is last, or when the next element in the full list is not
    /// deeper, that is, when nothing nests under it.
    /// </summary>
    private bool isExpandable(int index)
    {
        int realIndex = hierarchyElements.FindIndex(element => element == listVisibleElements[index]);
        if (realIndex == hierarchyElements.Count - 1)
        {
            return true;
        }
        if (hierarchyElements[realIndex].Generation >= hierarchyElements[realIndex + 1].Generation)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks parent links upward, returning true at the first ancestor that is not expanded. A
    /// scene points to itself, so the walk stops there after checking it.
    /// </summary>
    private bool isAncestorCollapsed(HierarchyElement element)
    {
        if (element.TransformId == element.TransformParentId)
        {
            return false;
        }
        for (int i = element.TransformParentId; hierarchyByTransformId.ContainsKey(i); i = hierarchyByTransformId[i].TransformParentId)
        {
            if (!getHierarchyElement(hierarchyByTransformId[i].Id).Expanded)
            {
                return true;
            }
            if (i == hierarchyByTransformId[i].TransformParentId)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads selectedHierarchyElement rather than the argument, so it depends on
    /// SelectAltUnityElement having run first. The scene is left out: for scene S &gt; A &gt; B
    /// with B selected the path is "/A/B".
    /// </summary>
    private void getPath(AltUnityObject altUnityObject, bool fromScreenshot)
    {
        if (altUnityObject == null)
        {
            return;
        }

        string path = "/" + selectedHierarchyElement.Name;
        int index = selectedHierarchyElement.TransformParentId;
        while (hierarchyByTransformId.ContainsKey(index))
        {
            HierarchyElement elementInHierarchy = hierarchyByTransformId[index];
            if (index == elementInHierarchy.TransformParentId)
            {
                break;
            }
            path = "/" + elementInHierarchy.Name + path;
            index = elementInHierarchy.TransformParentId;
        }

        UiEvents.Instance.OnObjectPathChanged.Invoke(path);
    }

    private void getAltId(AltUnityObject altUnityObject, bool fromScreenshot)
    {
        if (altUnityObject == null)
        {
            return;
        }
        InspectorController.Instance.OnGetAltID(altUnityObject);
    }

    /// <summary>
    /// Also changes selectedHierarchyElement, then opens every ancestor up to and including the
    /// scene, and redraws.
    /// </summary>
    private void expandAncestors(int elementId)
    {
        selectedHierarchyElement = getHierarchyElement(elementId);

        for (int i = selectedHierarchyElement.TransformParentId; hierarchyByTransformId.ContainsKey(i); i = hierarchyByTransformId[i].TransformParentId)
        {
            getHierarchyElement(hierarchyByTransformId[i].Id).Expanded = true;
            if (i == hierarchyByTransformId[i].TransformParentId)
            {
                break;
            }
        }
        updateElementsVisibility();
    }

    private void handleFirstMatch()
    {
        // Starting from index 0, findNextMatch moves forward before testing, so element 0 is only
        // reached after wrapping around.
        nrOfCurrentMatch = 0;
        indexOfNextMatch = 0;
        if (NrOfAllMatches == 0)
        {
            UiEvents.Instance.OnSetCurrentMatchOutOfAllMatches.Invoke("0 of 0");
            return;
        }

        findNextMatch();
    }

    /// <summary>
    /// Moves forward circularly to the next matched element. It stops only if at least one element
    /// is Matched, which handleFirstMatch ensures for the first call.
    /// </summary>
    private void findNextMatch()
    {
        do
        {
            indexOfNextMatch = ++indexOfNextMatch % hierarchyElements.Count;
        } while (!hierarchyElements[indexOfNextMatch].Matched);

        // Wraps the ordinal from total back to 1; with 3 matches the sequence is 1, 2, 3, 1.
        nrOfCurrentMatch = nrOfCurrentMatch == NrOfAllMatches ? 1 : ++nrOfCurrentMatch % (NrOfAllMatches + 1);
        setMatchTextAndSelectHierarchyElement();
    }

    private void findPreviousMatch()
    {
        do
        {
            // Adding Count before subtracting keeps the index non-negative, so index 0 moves to
            // Count - 1.
            indexOfNextMatch = (hierarchyElements.Count + indexOfNextMatch - 1) % hierarchyElements.Count;
        } while (!hierarchyElements[indexOfNextMatch].Matched);

        // Wraps 1 back to the total; with 3 matches, going backward from 1 gives 3, then 2.
        nrOfCurrentMatch = nrOfCurrentMatch == 1 ? NrOfAllMatches : --nrOfCurrentMatch % (NrOfAllMatches + 1);
        setMatchTextAndSelectHierarchyElement();
    }

    private void setMatchTextAndSelectHierarchyElement()
    {
        UiEvents.Instance.OnSetCurrentMatchOutOfAllMatches.Invoke(nrOfCurrentMatch.ToString() + " of " + NrOfAllMatches.ToString());
        SelectHierarchyElement(hierarchyElements[indexOfNextMatch], true);
        // The inspector call goes through Debouncer.Debounce with the element's Id.
        StartCoroutine(Debouncer.Debounce(InspectorController.Instance.OnSelectInHierarchy, hierarchyElements[indexOfNextMatch].Id));
    }

    /// <summary>
    /// Redraws the rows and asks for a new screenshot of the selected element so the new color is
    /// shown.
    /// </summary>
    private void changeSelectedHierarchyElementsHighlightColor()
    {
        if (selectedHierarchyElement == null)
        {
            return;
        }
        updateElementsVisibility();
        InspectorController.Instance.OnGetScreenshot(selectedHierarchyElement.Id);
    }

    /// <summary>
    /// Draws until the value matches no id or transformId in the list; Random.Range with int bounds
    /// never returns int.MaxValue.
    /// </summary>
    private int getRandomId(List<AltUnityObjectLight> altUnityObjects)
    {
        int generatedId = 0;
        bool generating = true;
        while (generating)
        {
            generating = false;
            generatedId = Random.Range(int.MinValue, int.MaxValue);
            foreach (AltUnityObjectLight altUnityObject in altUnityObjects)
            {
                if (altUnityObject.id == generatedId || altUnityObject.transformId == generatedId)
                {
                    generating = true;
                    break;
                }
            }
        }
        return generatedId;
    }
}
public class HierarchyElement
{
    public int Id { get => id; set { id = value; } }
    public string Name { get => name; set { name = value; } }
    public int TransformId { get => transformId; set { transformId = value; } }
    public int TransformParentId { get => transformParentId; set { transformParentId = value; } }
    public int Generation { get => generation; set { generation = value; } }
    public bool Enabled { get => enabled; set { enabled = value; } }
    public bool Selected { get => selected; set { selected = value; } }
    public bool Matched { get => matched; set { matched = value; } }
    public bool Expanded { get => expanded; set { expanded = value; } }
    public bool IsScene { get => isScene; set { isScene = value; } }

    private int id;
    private string name;
    private int transformId;
    private int transformParentId;
    private int generation;
    private bool enabled;
    private bool selected;
    private bool matched;
    private bool expanded;
    private bool isScene;

    public HierarchyElement(int id, string name, int transformId, int transformParentId, int generation, bool enabled)
    {
        this.id = id;
        this.name = name;
        this.transformId = transformId;
        this.transformParentId = transformParentId;
        this.generation = generation;
        this.enabled = enabled;
        // Computed once at construction: only an element that is its own parent at generation 0
        // counts as a scene; later changes to the ids do not update it.
        isScene = transformParentId == transformId && generation == 0;
    }
}
