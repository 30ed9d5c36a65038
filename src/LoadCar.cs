/*
 * Drives the car-assembly panel, where the player drags a body or a wheel from the part panel onto
 * the outline in the complete panel for the current CarId. Pointer down picks the part under the
 * pointer and shows a half-transparent copy named shadow, and drag moves that copy. Pointer up
 * checks whether the copy landed on Line and advances count through the body, the first wheel and
 * the second wheel. After the second wheel the Game scene loads, and OnDisable resets both panels
 * for the next visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadCar :MonoBehaviour ,IPointerDownHandler,IDragHandler,IPointerUpHandler
{
    [SerializeField] private GameObject[] completePanels;

    [SerializeField] private GameObject[] partPanels;

    /// <summary>
    /// Set once the last wheel is attached, so that Escape cannot close the panel while the scene
    /// load is pending.
    /// </summary>
    private bool isOperating;

    [SerializeField] private AudioClip linkAudio;
    
    private GameObject shadow;

    private Image selectPartImg;

    /// <summary>
    /// Holds -1 when nothing is being dragged, 0 for the body and 1 for a wheel. OnPointerUp
    /// ignores releases while it is -1.
    /// </summary>
    private int partFlag = -1;

    /// <summary>
    /// Counts the parts attached so far, from 0 to 2. The body must come first, then either wheel
    /// part fills Wheel01 and the next one fills Wheel02.
    /// </summary>
    private int count = 0;

    private void OnEnable()
    {
        isOperating = false;
        for (int i = 0; i < completePanels.Length; i++)
        {
            if (i == PlayerData.Instance.CarId)
            {
                completePanels[i].SetActive(true);
                partPanels[i].SetActive(true);
            }
            else
            {
                completePanels[i].SetActive(false);
                partPanels[i].SetActive(false);
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isOperating)
            {
                PanelManager.Instance.HidePanel();
            }
        }
    }

    private void OnDisable()
    {
        // Only the current car's panels are reset, so CarId must match the value used in OnEnable.
        InitCompletePanel(completePanels[PlayerData.Instance.CarId]);
        InitPartPanel(partPanels[PlayerData.Instance.CarId]);
        partFlag = -1;
        count = 0;
    }

    private void InitCompletePanel(GameObject panel)
    {
        var tr = panel.GetComponent<RectTransform>();
        var line = tr.Find("Line").GetComponent<Image>();
        var color = line.color;
        color.a = 1;
        line.color = color;
        tr.Find("Body").GetComponent<Image>().enabled = false;
        tr.Find("Wheel01").GetComponent<Image>().enabled = false;
        tr.Find("Wheel02").GetComponent<Image>().enabled = false;

    }

    private void InitPartPanel(GameObject panel)
    {
        var tr = panel.GetComponent<RectTransform>();
        tr.Find("BodyPart").GetComponent<Image>().enabled = true;
        tr.Find("WheelPart01").GetComponent<Image>().enabled = true;
        tr.Find("WheelPart02").GetComponent<Image>().enabled = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        // RaycastAll sorts hits front to back, so results[0] is the top-most UI element. Anything
        // whose name lacks "Part" is ignored.
        if (results.Count <= 0)
        {
            return;
        }
        if (!results[0].gameObject.name.Contains("Part"))
        {
            return;
        }
        AudioManager.Instance.PlayBtnAudio();
        RectTransform tr;
        Image img;
        // The shadow object is created on first use under this panel and reused afterwards, hidden
        // between drags.
        if (shadow == null)
        {
            shadow = new GameObject("shadow");
            shadow.transform.SetParent(GetComponent<RectTransform>());
            tr  =shadow.AddComponent<RectTransform>();
            img = shadow.AddComponent<Image>();
        }
        else
        {
            shadow.SetActive(true);
            tr = shadow.GetComponent<RectTransform>();
            img = shadow.GetComponent<Image>();

        }
        selectPartImg = results[0].gameObject.GetComponent<Image>();
        tr.position = eventData.position;
        img.sprite = selectPartImg.sprite;
        img.SetNativeSize();
        // Turning off raycastTarget keeps the shadow from being the top hit on release, so the
        // drop test sees what lies beneath it.
        img.raycastTarget = false;
        Color color = img.color;
        color.a = 0.5f;
        img.color = color;
        if (results[0].gameObject.name.Equals("BodyPart"))
        {
            tr.localScale = new Vector3(1.8f,1.8f,1f);
            partFlag = 0;
        }
        else if (results[0].gameObject.name.Contains("WheelPart"))
        {
            tr.localScale = Vector3.one;
            partFlag = 1; 
        }
        // The source part stays hidden while dragged and is shown again unless the drop attaches
        // it.
        selectPartImg.enabled = false;

    }
    
    public void OnDrag(PointerEventData eventData)
    {
        if (shadow == null)
        {
            return;
        }
        shadow.GetComponent<RectTransform>().position = eventData.position;
        //拖出来的物体 要跟手
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (partFlag == -1)
        {
            return;
        }
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);

        // Releasing over no UI element puts the part back and clears the drag.
        if (results.Count <= 0)
        {
            shadow.SetActive(false);
            selectPartImg.enabled = true;
            partFlag = -1;
            return;
        }

        shadow.SetActive(false);
        if (results[0].gameObject.name.Equals("Line"))
        {
            // Until the body is on, a wheel dropped on Line is returned to the part panel.
            if (count == 0 && partFlag != 0)
            {
                selectPartImg.enabled = true;
                return;
            }
            // Line's parent holds the Body, Wheel01 and Wheel02 images, the same children that
            // InitCompletePanel resets.
            var tr = results[0].gameObject.GetComponent<RectTransform>().parent;
            switch (count)
            {
                case 0:
                    tr.Find("Body").GetComponent<Image>().enabled = true;
                    var color = results[0].gameObject.GetComponent<Image>().color;
                    // Hides the outline once the body is in place. Line still takes raycasts while
                    // transparent, so wheels are dropped on it too.
                    color.a = 0;
                    results[0].gameObject.GetComponent<Image>().color = color;
                    count = 1;
                    break;
                case 1:
                    tr.Find("Wheel01").GetComponent<Image>().enabled = true;
                    StartCoroutine(LinkEffect(tr.Find("Wheel01/Effect").gameObject));
                    count = 2;
                    break;
                case 2:
                    tr.Find("Wheel02").GetComponent<Image>().enabled = true;
                    StartCoroutine(LinkEffect(tr.Find("Wheel02/Effect").gameObject));
                    isOperating = true;
                    // The 0.5 s delay matches LinkEffect, so the second wheel's effect finishes
                    // before Game loads.
                    Invoke("LoadGameScene", 0.5f);
                    break;
            }
        }
        else
        {
            selectPartImg.enabled = true;
        }
        partFlag = -1;
    }

    private void LoadGameScene() => SceneManager.LoadScene("Game");

    /// <summary>
    /// 链接特效
    /// </summary>
    /// <param name="effect">目标对象</param>
    /// <returns></returns>
    private IEnumerator LinkEffect(GameObject effect)
    {
        AudioManager.Instance.PlayEffect(linkAudio,true,0.7f);
        effect.SetActive(true);
        yield return new WaitForSeconds(.5f);
        effect.SetActive(false);
    }
}
