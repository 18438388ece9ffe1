/*
 * Each frame shows the attached Text's FR or EN string, following the GameManager language flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangText : MonoBehaviour
{
    GameManager gm;
    Text text;
    [SerializeField]
    private string FR, EN;

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        text = GetComponent<Text>();
    }

    void Update()
    {
        text.text = (gm.getLangFr() ? FR : EN);
    }
}
