/*
 * Holds the result screen's parts, filled in from outside: the count, combo and percent texts, the
 * grade image with one sprite per grade, the full-combo marker and the next button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultUIController : MonoBehaviour
{
    public Text PerfectText;
    public Text GoodText;
    public Text BadText;
    public Text MissText;
    public Text ComboText;
    public Text PercentText;
    public GameObject FullCombo;
    public Image Grade;
    public Sprite GradeS;
    public Sprite GradeA;
    public Sprite GradeB;
    public Sprite GradeC;
    public Sprite GradeD;
    public Sprite GradeF;
    public Button nextButton;
    public LevelController levelController;

    // nextButton's click handler: loads the scene after this one.
    public void NextLevel(){
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
