/*
 * Each frame shows a fixed intro text in French or English on the attached Text, following the
 * language flag of the GameManager found by name in Start. Unlike LangText, both strings are set
 * in code rather than in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class LangTextIntro : MonoBehaviour
{
    GameManager gm;
    Text text;
    /// <summary>
    /// The two strings hold the same game description and drawing credits in each language.
    /// </summary>
    private string FR = "Vous travaillez dans une usine de cravate.\n\nVotre rôle: confectionner des cravates et tuer les cravates maléfiques.\n\n\nCe vidéo jeu professionnel a été développé en partiellement en live sur Twitch avec l'aide des viewers.\n\nMerci à Lumenor, Piketta, Grisbald, Velunia, Tormic et Quillan pour les dessins des cravattes maléfiques.",
        EN = "You work in a tie factory.\n\nYour role: to make ties and kill evil ties.\n\n\nThis professional video game was developed partially live on Twitch with the help of viewers.\n\nThanks to Lumenor, Piketta, Grisbald, Velunia, Tormic and Quillan for the evil tie designs.";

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
