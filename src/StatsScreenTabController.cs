/*
 * A stats-screen tab whose selected flag sets its colours at Start. enableTab and disableTab
 * update the flag and play the matching Animator state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsScreenTabController : MonoBehaviour 
{
  [SerializeField] TextMeshProUGUI text;
  [SerializeField] Image image;
  public bool selected = false;

  Animator animator;


  void Start () 
  {
    animator = GetComponent<Animator>();
    toggleTab();
	}
	
	public void enableTab()
  {
    selected = true;
    animator.Play("enable");
  }

  public void disableTab()
  {
    selected = false;
    animator.Play("disable");
  }

  /// <summary>
  /// Runs only from Start, so the hex colours reflect the starting value of selected. After that,
  /// the Animator states handle the look.
  /// </summary>
  void toggleTab()
  {
    Color c = new Color();

    if(selected)
    {
      ColorUtility.TryParseHtmlString("#999933", out c);
      image.color = c;
      ColorUtility.TryParseHtmlString("#4F4F1A", out c);
      text.color = c;
    }
    else
    {
      ColorUtility.TryParseHtmlString("#4F5D66", out c);
      image.color = c;
      ColorUtility.TryParseHtmlString("#3F4C59", out c);
      text.color = c;
    }
  }
}
