/*
 * Runs the car selection panel. On enable it shows the coin balance and slides the car frames in
 * with DOTween. A click either selects an unlocked car and slides out to the next panel, or opens
 * a dialog to unlock it for 30 coins or after a video request. The isOperating flag blocks Escape
 * and clicks while frames animate or the dialog is open. Unlock state comes from PlayerData as a
 * list of 0 and 1 per car and is refetched after each unlock.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectCar : MonoBehaviour
{
    public static SelectCar Instance;

    [SerializeField]
    private Text txtCoin;
    [SerializeField]
    private RectTransform[] carFrames;
    [SerializeField]
    private CarFacade[] carFacades;
    [SerializeField]
    private GameObject nextPanel;

    [Header("UnlockDialog")]
    [SerializeField]
    private GameObject unlockDialog;
    [SerializeField]
    private Button btnCost;

    private int selectId;

    //汽车是否已解锁
    private List<int> carKeys;
    //是否正在操作
    private bool isOperating;
    private void Awake()
    {
        // Assigned on every Awake, so a later instance replaces an earlier one.
        Instance = this;
    }
    private void OnEnable()
    {
        txtCoin.text = PlayerData.Instance.Coin.ToString();
        unlockDialog.SetActive(false);
        StartCoroutine(IntoPanel());
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isOperating)
        {
            StartCoroutine(ExitPanel(false));
        }
    }

    //进入面板
    private IEnumerator IntoPanel()
    {
        //获取已解锁汽车
        carKeys = PlayerData.Instance.GetCarKeys();
        isOperating = true;
        // carKeys has three entries, so carFrames and carFacades must not exceed three and must
        // share indices with the car ids.
        for (int i = 0; i < carFrames.Length; i++)
        {
            UpdateMessage(i);
            Vector3 pos = carFrames[i].localPosition;
            pos.x = 0;
            carFrames[i].DOLocalMove(pos, 1);
            // Breaking before the last wait clears isOperating as soon as the last tween starts;
            // with three frames, input returns after 0.4 seconds while that slide runs for another
            // second.
            if (i == (carFrames.Length - 1)) break;
            yield return new WaitForSeconds(0.2f);
        }
        isOperating = false;
    }

    //退出面板
    private IEnumerator ExitPanel(bool isNext)
    {
        isOperating = true;
        for (int i = (carFrames.Length - 1); i >= 0; i--)
        {
            Vector3 pos = carFrames[i].localPosition;
            pos.x = 700;
            carFrames[i].DOLocalMove(pos, 1);
            if (i == 0) break;
            yield return new WaitForSeconds(0.2f);
        }
        // Lets the last slide, which lasts 1 second, finish before the panel is swapped.
        yield return new WaitForSeconds(1);
        isOperating = false;
        if (isNext)
        {
            PanelManager.Instance.ShowPanel(nextPanel);
        }
        else
        {
            PanelManager.Instance.HidePanel();
        }
    }

    //更新显示
    private void UpdateMessage(int id)
    {
        if (carKeys[id] == 0)
        {
            carFrames[id].Find("Facade").GetComponent<Image>().sprite = carFacades[id].locked;
            carFrames[id].Find("Locked").gameObject.SetActive(true);
        }
        else
        {
            carFrames[id].Find("Facade").GetComponent<Image>().sprite = carFacades[id].unlocked;
            carFrames[id].Find("Locked").gameObject.SetActive(false);
        }
    }

    //按钮点击
    public void BtnClick(int id)
    {
        // Guards against stray ids and ignores clicks during animations or while the dialog is
        // open.
        if (id < 0 || id >= carFrames.Length || isOperating) return;
        AudioManager.Instance.PlayBtnAudio();
        if (carKeys[id] == 0)
        {
            ShowUnlockDialog(id);
        }
        else
        {
            SelectTheCar(id);
        }
    }

    //解锁汽车
    private void UnlockCar(int id)
    {
        PlayerData.Instance.AddCarId(id);
        carKeys = PlayerData.Instance.GetCarKeys();
        UpdateMessage(id);
    }

    //选择汽车
    private void SelectTheCar(int id)
    {
        PlayerData.Instance.CarId = id;
        StartCoroutine(ExitPanel(true));
    }

    //显示对话框
    private void ShowUnlockDialog(int id)
    {
        selectId = id;
        unlockDialog.SetActive(true);
        isOperating = true;
        // The coin button is enabled only when the balance covers the 30 coins.
        if (PlayerData.Instance.Coin >= 30)
        {
            btnCost.interactable = true;
        }
        else
        {
            btnCost.interactable = false;
        }
    }
    //退出对话框
    public void CloseUnlockDialog()
    {
        AudioManager.Instance.PlayBtnAudio();
        unlockDialog.SetActive(false);
        isOperating = false;
    }
    //花费解锁
    public void UnlockByCost()
    {
        AudioManager.Instance.PlayBtnAudio();
        // Relies on the dialog disabling btnCost below 30 coins; 45 coins become 15 and are saved
        // at once by the setter.
        PlayerData.Instance.Coin -= 30;
        txtCoin.text = PlayerData.Instance.Coin.ToString();
        CloseUnlockDialog();
        UnlockCar(selectId);
    }
    //免费解锁
    public void UnlockByFree()
    {
        // The unlock follows right after the request, as ShowVideoStatic returns nothing to wait
        // on.
        SDK_Manager.instance.ShowVideoStatic(); 
        AudioManager.Instance.PlayBtnAudio();
        CloseUnlockDialog();
        UnlockCar(selectId);
    }
}
