/*
 * Runs the instrument panel for the current CarId: Piano0, Piano1 or Gita is shown, and a random
 * sheet is picked on each enable. ClickKey plays a single key with its visual effect. ClickAuto
 * starts AutoPlaying, which walks the chosen sheet at one step per 0.5 s and starts the same
 * effect coroutines. ResumeCar hides the panel and hands control back to GM so driving can
 * continue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MIManager : MonoBehaviour
{
    [SerializeField] private Sprite[] dogHeads;

    private bool isPlayEnable = true;

    [Header("Piano0")]
    [SerializeField] private Image[] piano0Effects;

    [SerializeField] private Image[] piano0Dogs;

    [SerializeField] private AudioClip[] mP0Clips;

    [Header("Piano1")]
    [SerializeField] private GameObject[] piano1Effects;

    [SerializeField] private Image[] piano1Dogs;

    [SerializeField] private AudioClip[] mP1Clips;

    [Header("Gita")]

    [SerializeField] private Image[] gitaImgs;

    [SerializeField] private AudioClip[] mGClips;

    [SerializeField] private GameObject handTips;

    [Header("MI")]
    [SerializeField] private GameObject[] MIs;

    [Header("Sheet")]
    [SerializeField] private GameObject[] sheets;

    /// <summary>
    /// Tracks the position in currentSheet. ClickKey, ClickAuto and OnEnable all reset it, so a
    /// manual key press also rewinds automatic play.
    /// </summary>
    private int sheetIndex;

    /// <summary>
    /// Each sheet lists steps, one per 0.5 s during auto play. A non-zero value plays the key at
    /// index value minus one, so 3 plays key 2, and 0 is a rest.
    /// </summary>
    public class MusicSheet
    {
        public static int[] pug = new int[] { 1, 1, 1, 2, 3, 0, 3, 3, 3, 4, 5, 0, 6, 6, 5, 4, 3, 0, 5, 5, 2, 3, 1, 0 };

        public static int[] smallStar = new int[]
        {
            1, 1, 5, 5, 6, 6, 5, 0,
            4, 4, 3, 3, 2, 2, 1, 0,
            5, 5, 4, 4, 3, 3, 2, 0,
            5, 5, 3, 3, 3, 3, 2, 0,
            1, 1, 5, 5, 6, 6, 5, 0,
            4, 4, 3, 3, 2, 2, 1, 0,
        };

        public static int[] painter = new int[]
        {
            5, 3, 5, 3, 5, 3, 1, 0,
            2, 4, 3, 2, 5, 0, 0, 0,

            5, 3, 5, 3, 5, 3, 1, 0,
            2, 4, 3, 2, 1, 0, 0, 0,

            2, 2, 4, 4, 3, 2, 5, 0,
            2, 4, 3, 2, 5, 0, 0, 0,

            5, 3, 5, 3, 5, 3, 1, 0,
            2, 4, 3, 2, 1, 0, 0, 0
        };

        public static int[] bee = new int[]
        {
             5, 3, 3, 0, 4, 2, 2, 0, 1, 2, 3, 4, 5,  5,  5,  0,
             5, 3, 3, 0, 4, 2, 2, 0, 1, 3, 5, 5, 3,  0,  0,  0,
             2, 2, 2, 2, 2, 3, 4, 0, 3, 3, 3, 3, 3,  4,  5,  0,
             5, 3, 3, 0, 4, 2, 2, 0, 1, 3, 5, 5, 1, 0, 0, 0,
        };
    }


    /// <summary>
    /// Points to one of the MusicSheet arrays, chosen in OnEnable by the same index as the visible
    /// sheet object.
    /// </summary>
    private int[] currentSheet;

    /// <summary>
    /// Copy of CarId taken on enable. It selects both the visible instrument and which effect
    /// coroutine a key starts.
    /// </summary>
    private int miId;

    #region 分类别初始化
    // 钢琴0的初始化
    private void InitPiano0()
    {
        // piano0Effects and piano0Dogs are indexed together. dogHeads[1] is shown while a key
        // plays, and dogHeads[0] otherwise.
        for (int i = 0; i < piano0Effects.Length; i++)
        {
            piano0Effects[i].enabled = false;
            piano0Dogs[i].sprite = dogHeads[0];
        }
    }

    //钢琴0特效的播放
    IEnumerator Piano0Effect(int id)
    {
        AudioManager.Instance.PlayEffect(mP0Clips[id], true);
        float fTime = 0;
        piano0Effects[id].enabled = true;
        Color color = piano0Effects[id].color;
        color.a = 1;
        piano0Effects[id].color = color;
        piano0Dogs[id].sprite = dogHeads[1];
        // The loop runs for frames that add up to about 0.1 s, which at 60 fps is six frames.
        // Alpha drops slightly each frame, then the image is hidden.
        while (fTime < 0.1f)
        {
            color.a = Mathf.Lerp(color.a, 0, 0.1f * Time.deltaTime);
            piano0Effects[id].color = color;
            yield return null;
            fTime += Time.deltaTime;
        }
        piano0Effects[id].enabled = false;
        piano0Dogs[id].sprite = dogHeads[0];
    }

    // 钢琴1的初始化
    private void InitPiano1()
    {
        for (int i = 0; i < piano1Effects.Length; i++)
        {
            piano1Effects[i].SetActive(false);
            piano1Dogs[i].sprite = dogHeads[0];
        }
    }

    //钢琴1特效的播放
    IEnumerator Piano1Effect(int id)
    {
        // Instead of fading an image, this toggles an effect object and holds dogHeads[1] for 0.1
        // s.
        AudioManager.Instance.PlayEffect(mP1Clips[id], true);
        piano1Effects[id].SetActive(true);
        piano1Dogs[id].sprite = dogHeads[1];
        yield return new WaitForSeconds(0.1f);
        piano1Effects[id].SetActive(false);
        piano1Dogs[id].sprite = dogHeads[0];
    }

    //吉他特效的播放
    IEnumerator GitaEffect(int id)
    {
        float fTime = 0;
        float offset = 0;
        // Replays the clip every frame for about 0.1 s while the pan value oscillates between -1
        // and 1; each image gets its own material once.
        while (fTime < 0.1f)
        {
            AudioManager.Instance.PlayEffect(mGClips[id], true);
            // PingPong over 0..2 minus 1 sweeps the pan from -1 to 1 and back every 0.01 s.
            offset = Mathf.PingPong(fTime * 20 * 20, 2f) - 1;
            if (gitaImgs[id].material == gitaImgs[id].defaultMaterial)
            {
                gitaImgs[id].material = new Material(Shader.Find("CustomEffect/Pan"));
            }
            gitaImgs[id].material.SetFloat("_Value", offset);
            yield return null;
            fTime += Time.deltaTime;
        }
        gitaImgs[id].material.SetFloat("_Value", 0);        
    }

    #endregion

    private void OnEnable()
    {
        //随机乐谱
        int index = Random.Range(0, sheets.Length);
        // miId is read from CarId on each enable, so a different car on the next visit changes the
        // instrument.
        miId = PlayerData.Instance.CarId;
        sheetIndex = 0;
        handTips.SetActive(false);
        for (int i = 0; i < MIs.Length; i++)
        {
            if (i == miId)
            {
                MIs[i].SetActive(true);
            }
            else
            {
                MIs[i].SetActive(false);
            }
        }
        //初始化
        switch (miId)
        {
            case 0:
                InitPiano0();
                break;
            case 1:
                InitPiano1();
                break;
            // Gita needs no reset here, because GitaEffect creates its material on first use and
            // sets _Value back to 0 itself.
            case 2:
                //吉他不需要初始化
                break;
        }


        for (int i = 0; i < sheets.Length; i++)
        {
            if (i == index)
            {
                sheets[i].SetActive(true);
            }
            else
            {
                sheets[i].SetActive(false);
            }
        }
        // The sheets objects must be in the same order as these cases: 0 pug, 1 smallStar, 2
        // painter, 3 bee.
        switch (index)
        {
            case 0:
                currentSheet = MusicSheet.pug;
                break;
            case 1:
                currentSheet = MusicSheet.smallStar;
                break;
            case 2:
                currentSheet = MusicSheet.painter;
                break;
            case 3:
                currentSheet = MusicSheet.bee;
                break;

        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ResumeCar();
        }
    }

    public void ClickKey(int id)
    {
        // StopCoroutine with a name stops only coroutines started by name, as ClickAuto does, so a
        // manual key press cancels auto play.
        StopCoroutine("AutoPlaying");
        sheetIndex = 0;
        switch (miId)
        {
            case 0:
                StartCoroutine(Piano0Effect(id));
                break;
            case 1:
                StartCoroutine(Piano1Effect(id));
                break;
            case 2:
               
                    StartCoroutine(GitaEffect(id));
                
                break;
        }
    }


    /// <summary>
    /// 自动演奏GM的MI
    /// </summary>
    public void ClickAuto()
    {
        AudioManager.Instance.PlayBtnAudio();
        // Starts again from step 0 after stopping any previous run, so repeated clicks never run
        // two sequences at once.
        sheetIndex = 0;
        StopCoroutine("AutoPlaying");
        StartCoroutine("AutoPlaying");
    }

    public void ResumeCar()
    {
        SDK_Manager.instance.ShowInsert();
        AudioManager.Instance.PlayBtnAudio();
        // Deactivating this object also stops its running coroutines, including AutoPlaying,
        // before GM.ResumeOperating re-enables driving.
        this.gameObject.SetActive(false);
        GM.Instance.ResumeOperating();
    }

    private IEnumerator AutoPlaying()
    {
        isPlayEnable = false;
        // For example, bee has 64 steps, so a full run takes 32 s, and smallStar's 48 steps take
        // 24 s.
        while (sheetIndex < currentSheet.Length)
        {
            int id = currentSheet[sheetIndex];
            // A zero step only waits, which gives a 0.5 s rest.
            if (id != 0)
            {
                switch (miId)
                {
                    case 0:
                        StartCoroutine(Piano0Effect(id - 1));
                        break;
                    case 1:
                        StartCoroutine(Piano1Effect(id - 1));
                        break;
                    case 2:
                        StartCoroutine(GitaEffect(id - 1));
                        break;
                }
            }       

            yield return new WaitForSeconds(0.5f);
            sheetIndex++;
        }
        isPlayEnable = true;
        Debug.Log("complete");
        // handTips appears only after a sheet finishes, and OnEnable hides it again.
        handTips.SetActive(true);
    }
}
