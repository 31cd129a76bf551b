/*
 * Holds two layouts of the top panel, normal and pad, and exposes one set of UI references.
 * Initialize picks the set from ApplicationController.inst.IsPad, activates that panel and
 * deactivates the other. It then copies the chosen references into the private fields. Awake calls
 * Initialize, and every property getter also calls it when needed. This means another object can
 * read a property before this Awake has run and still get the right layout. The choice is made
 * only once per instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopPanelFacade : MonoBehaviour
{
  /// <summary>
  /// Initialize sets this guard. Once it is set, later calls do nothing and the layout choice stays
  /// fixed.
  /// </summary>
  private bool initialized = false;

  public GameObject topPanelNormal;
  public GameObject topPanelPad;

  public Text headerTextNormal;
  public Text headerTextPad;
  public Text headerTimedTextNormal;
  public Text headerTimedTextPad;
	public Text timerTextNormal;
  public Text timerTextPad;
  public Text hintPriceTextNormal;
  public Text hintPriceTextPad;

  public GameObject shopBtnNormal;
  public GameObject shopBtnPad;
  public Button videoHintBtnNormal;
  public Button videoHintBtnPad;
  public GameObject hintBtnsContainerNormal;
  public GameObject hintBtnsContainerPad;
  public RectTransform hintBtnAnimNormal;
  public RectTransform hintBtnAnimPad;

  public GameObject borderHighlightNormal;
  public GameObject borderHighlightPad;
  public GameObject centerHighlightNormal;
  public GameObject centerHighlightPad;

  private Text headerText;
  private Text headerTimedText;
  private Text timerText;
  private Text hintPriceText;
  private GameObject shopBtn;
  private Button videoHintBtn;
  private GameObject hintBtnsContainer;
  private RectTransform hintBtnAnim;
  private GameObject borderHighlight;
  private GameObject centerHighlight;

  /// <summary>
  /// Each getter calls Initialize lazily, because Unity does not guarantee the order of Awake calls
  /// across objects. Without this, an early reader would get null.
  /// </summary>
  public Text HeaderText
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return headerText;
    }
  }

  public Text HeaderTimedText
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return headerTimedText;
    }
  }

	public Text TimerText
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return timerText;
    }
  }

  public Text HintPriceText
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return hintPriceText;
    }
  }

  public GameObject ShopBtn
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return shopBtn;
    }
  }

  public Button VideoHintBtn
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return videoHintBtn;
    }
  }

  public GameObject HintBtnsContainer
	{
		get
		{
			if (!initialized)
			{
			  Initialize();
			}

			return hintBtnsContainer;
		}
	}

  public RectTransform HintBtnAnim
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return hintBtnAnim;
    }
  }

  public GameObject BorderHighlight
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return borderHighlight;
    }
  }

  public GameObject CenterHighlight
  {
    get
    {
      if (!initialized)
      {
        Initialize();
      }

      return centerHighlight;
    }
  }

  /// <summary>
  /// Awake sets up the layout so it is in place even if no property is ever read.
  /// </summary>
  void Awake()
  {
    Initialize();
  }

  /// <summary>
  /// Initialize needs ApplicationController.inst to exist already. Both topPanelPad and
  /// topPanelNormal must be assigned, since both are toggled.
  /// </summary>
  void Initialize()
  {
    if (initialized)
    {
      return;
    }

    // Only one layout stays active. For example, on a pad headerText points to headerTextPad and
    // topPanelNormal is hidden.
    if (ApplicationController.inst.IsPad)
    {
      topPanelPad.SetActive(true);
      topPanelNormal.SetActive(false);

      headerText = headerTextPad;
      headerTimedText = headerTimedTextPad;
			timerText = timerTextPad;
      hintPriceText = hintPriceTextPad;

      shopBtn = shopBtnPad;
      videoHintBtn = videoHintBtnPad;
      hintBtnsContainer = hintBtnsContainerPad;
      hintBtnAnim = hintBtnAnimPad;
      borderHighlight = borderHighlightPad;
      centerHighlight = centerHighlightPad;
    }
    else
    {
      topPanelPad.SetActive(false);
      topPanelNormal.SetActive(true);

      headerText = headerTextNormal;
      headerTimedText = headerTimedTextNormal;
			timerText = timerTextNormal;
      hintPriceText = hintPriceTextNormal;

      shopBtn = shopBtnNormal;
      videoHintBtn = videoHintBtnNormal;
      hintBtnsContainer = hintBtnsContainerNormal;
      hintBtnAnim = hintBtnAnimNormal;
      borderHighlight = borderHighlightNormal;
      centerHighlight = centerHighlightNormal;
    }

    initialized = true;
  }
}
