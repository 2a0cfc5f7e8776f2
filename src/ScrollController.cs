/*
 * Virtualizes a vertical list: only the rows inside the viewport, plus one row above, exist as
 * GameObjects. Each row is placed at its own offset in a content rect sized for the whole list. An
 * IScrollableElements component on this object supplies the data, prefab, sizes and row setup.
 * Scroll and screen-size changes refresh on the next frame, and element changes refresh at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScrollController : MonoBehaviour
{
    public ScrollRect ScrollRect;
    public GameObject Content;
    IScrollableElements scrollableElements;

    /// <summary>
    /// Holds deactivated row objects that are reused before any new one is instantiated.
    /// </summary>
    Queue<GameObject> elementsQueue;
    /// <summary>
    /// Row objects now shown, in list order starting at indexStart.
    /// </summary>
    List<GameObject> visibleElements;
    Mask mask;

    protected void Awake()
    {
        elementsQueue = new Queue<GameObject>();
        visibleElements = new List<GameObject>();

        scrollableElements = GetComponent<IScrollableElements>();
        scrollableElements.ElementsChanged.AddListener(elementsChanged);
    }
    public void Start()
    {
        mask = GetComponentInChildren<Mask>();

        ScrollRect.verticalScrollbar.onValueChanged.AddListener(scrollMoved);
        UiEvents.Instance.OnScreensizeChanged.AddListener(screenSizeChanged);
    }

    protected void OnDestroy()
    {
        UiEvents.Instance.OnScreensizeChanged.RemoveListener(screenSizeChanged);
    }

    private void screenSizeChanged()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(updateScrollContent(ScrollRect.verticalScrollbar.value));
        }
    }

    private void elementsChanged()
    {
        showContent(ScrollRect.verticalScrollbar.value);
    }

    private IEnumerator updateScrollContent(float scrollValue)
    {
        // The refresh runs one frame later, using the scroll value captured now.
        yield return null;
        showContent(scrollValue);
    }

    private void scrollMoved(float scrollValue)
    {
        StartCoroutine(updateScrollContent(scrollValue));
    }

    private void showContent(float scrollValue)
    {
        var elementHeight = scrollableElements.GetElementHeight();
        var numberOfElements = scrollableElements.GetElements().Count();
        ScrollRect.verticalScrollbar.numberOfSteps = numberOfElements;

        RectTransform contentRect = (RectTransform)Content.transform;
        RectTransform viewPortRect = (RectTransform)ScrollRect.transform;

        contentRect.sizeDelta = new Vector2(scrollableElements.GetElementMaxWidth(), numberOfElements * elementHeight);

        int indexStart = 0;

        if (contentRect.sizeDelta.y - viewPortRect.rect.height > 0)
        {
            // A scrollValue of 1 is the top. With 100 rows of 20 px the content is 2000 high; with
            // a 200 viewport the range is 1800. A value of 0.5 gives 900/20 = row 45, and one row
            // above makes it 44.
            indexStart = (int)(Mathf.Lerp(0, contentRect.sizeDelta.y - viewPortRect.rect.height, 1 - scrollValue) / elementHeight);
            if (indexStart > 0)
            {
                //show one element above
                indexStart--;
            }
        }


        // Rounding up counts a partly visible row. With 200/20 = 10, indexEnd is 54, capped at the
        // last index. An empty list gives -1.
        int nrVisibleElems = Mathf.CeilToInt(viewPortRect.rect.height / elementHeight);
        int indexEnd = Mathf.Min(indexStart + nrVisibleElems, numberOfElements - 1);

        // If the count matches, the shown objects are bound again in place. Otherwise they all
        // return to the pool and are dequeued in order. An empty list gives a count of 0, so every
        // shown row is pooled.
        if (indexEnd - indexStart + 1 != visibleElements.Count)
        {
            //nr elements visible changed.
            deleteElements();
            setElements(indexStart, indexEnd);
        }
        else
        {
            setElements(indexStart, indexEnd, true);
        }
    }

    private void deleteElements()
    {
        foreach (GameObject elem in visibleElements)
        {
            elem.SetActive(false);
            elementsQueue.Enqueue(elem);
        }
        visibleElements.Clear();
    }

    private void setElements(int indexStart, int indexEnd, bool useSameObjects = false)
    {
        int i = 0;
        foreach (var element in scrollableElements.GetElements())
        {
            if (i >= indexStart && i <= indexEnd)
            {
                GameObject elem;
                if (useSameObjects)
                {
                    // Needs visibleElements to match indexStart..indexEnd in count and order,
                    // which the count check in showContent ensures.
                    elem = visibleElements[i - indexStart];
                }
                else
                {
                    elem = elementsQueue.Count > 0 ? elementsQueue.Dequeue() : Instantiate(scrollableElements.GetElementPrefab(element), Content.transform);
                    elem.SetActive(true);
                    elem.transform.SetAsLastSibling();
                    visibleElements.Add(elem);
                }

                // Rows stack downward from the content origin: row i sits at -i × height.
                elem.transform.localPosition = new Vector3(0, -i * scrollableElements.GetElementHeight());
                scrollableElements.Setup(element, elem);
            }
            // Stops once past indexEnd, so the rest of a long list is never enumerated.
            if (i > indexEnd)
            {
                break;
            }
            i++;
        }
    }
}
