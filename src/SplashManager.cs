/*
 * Fills the splash screen with one randomly chosen quote and its author, then shows the splash
 * objects.
 */
using UnityEngine;
using TMPro;

public class SplashManager : MonoBehaviour
{
    #region VARIABLES
    public GameObject objectsSplash;
    public TextMeshProUGUI txtQuote;
    public TextMeshProUGUI txtAutor;
    [HideInInspector]
    public string[] quotes = {
        "“En las cajas de lápices guardan sus sueños los niños.“",
        "“Si no puedo dibujarlo, es que no lo entiendo.“",
        "“Para dibujar hay que cerrar los ojos y cantar.”"
    };
    string[] autors = {
        "RAMÓN GÓMEZ DE LA SERNA",
        "ALBERT EINSTEIN",
        "PABLO PICASSO"
    };
    #endregion

    private void Awake() {
        Global.splashManager = this;
    }

    public void ConfigureSplash()
    {
        // Random.Range with ints excludes the upper bound, so numRnd is 0..2; autors is read at
        // the same index and must be at least as long as quotes.
        int numRnd = Random.Range(0, quotes.Length);
        txtQuote.text = quotes[numRnd];
        txtAutor.text = autors[numRnd];
        objectsSplash.SetActive(true);
    }
}
