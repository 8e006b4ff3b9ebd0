/*
 * End-of-run screen, driven by InterfaceController through the InterfaceLayoutScreen calls.
 * AnimateIntro plays the tweens forward, fills the labels from ScoreController, and counts the
 * run's coins up with iTween. It also shows one reward object chosen by the total coins and picks
 * a random tip from an XML asset. AnimateExit reverses the tweens. The restart and exit buttons
 * switch the layout first and then call GameController.
 */
using UnityEngine;
using System.Xml;

public class InterfaceLayoutEndGame : MonoBehaviour, InterfaceLayoutScreen
{
    public  UITweener   backgroundTweener;
    public  UITweener   endLevelContainerTweener;
    public  UILabel     scoreCoinsLabel;
    public  UILabel     scoreDistanceLabel;
    public  UILabel     totalCoinsLabel;
    public  UILabel     dicasTituloLabel;
    public  UILabel     dicasTextoLabel;

    public  GameObject  conquista_1sandalha;
    public  GameObject  conquista_roupasNovas;
    public  GameObject  conquista_tenisNovo;
    public  GameObject  conquista_bicicletaNova;
    public  GameObject  conquista_videoGame;
    public  GameObject  conquista_computador;
    public  GameObject  conquista_viagemParaPraia;
    public  GameObject  conquista_moto;
    public  GameObject  conquista_carroUsado;
    public  GameObject  conquista_carroNovo;
    public  GameObject  conquista_veleiro;
    public  GameObject  conquista_suv;
    public  GameObject  conquista_lancha;
    public  GameObject  conquista_casaLegal;
    public  GameObject  conquista_milionario;

    /// <summary>
    /// The reward object shown last time; AnimateIntro hides it before activating the next one, so
    /// only one stays visible.
    /// </summary>
    public  GameObject  currentConquistaObject;

    // DICAS
    public  TextAsset   dicasXml;
    
    public  UISprite    jijo20percenteSprite;
    
    public void Init () 
    {
    }
    
    //
    //      INTERFACE LAYOUT SCREEN
    //
    public void AnimateIntro () 
    {
        // ENABLE TWEENERS
        backgroundTweener.enabled           = true;
        endLevelContainerTweener.enabled    = true;
        
        // PLAY FORWARD
        backgroundTweener.PlayForward ();
        endLevelContainerTweener.PlayForward ();

        // SET BUTTON DELAY
        backgroundTweener.delay = 0.8f;
        endLevelContainerTweener.delay = 0.8f;

        // a is the total coin count, b the coins from this run and c the distance; a decides both
        // the reward tier and the total label.
        int a = Singleton<ScoreController>.Instance.ReturnTotalCoins ();
        int b = Singleton<ScoreController>.Instance.ReturnCurrentTotalCoins ();
        float c = Singleton<ScoreController>.Instance.ReturnCurrentTotalDistance ();

		// The total is shown with a fixed ,00 suffix, so 250 becomes 250,00.
		totalCoinsLabel.text = a + ",00";
		// For the Jijo character an extra sprite appears and the run's coin label aligns right;
		// for other characters it is centred.
		if (Singleton<CharacterTeamController>.Instance.GetCurrentCharacter () == Character.Jijo)
		{
			jijo20percenteSprite.enabled = true;
            scoreCoinsLabel.alignment = NGUIText.Alignment.Right;
		}
		else
		{
			jijo20percenteSprite.enabled = false;
            scoreCoinsLabel.alignment = NGUIText.Alignment.Center;
		}

        // The label starts at 0. When the run earned coins, iTween counts from 0 to b over 3
        // seconds after a 1.5 second delay, calling tweenCoinParam on this object by name on each
        // update. When b is 0, no tween runs and the label stays at 0.
        scoreCoinsLabel.text = "0";
        if (b > 0)
        {
            iTween.ValueTo (gameObject, iTween.Hash ("from", 0, "to", b, "time", 3f, "delay", 1.5f, "onupdatetarget", gameObject, "onstart", "tweenCoinParamStart", "onupdate", "tweenCoinParam", "easetype", iTween.EaseType.linear));
        }
        // The distance is truncated to a whole number, so 152.9 shows as 152.
        scoreDistanceLabel.text = (int) c + string.Empty;

        // CHECK CONQUISTA
        if (currentConquistaObject != null)
        {
            currentConquistaObject.SetActive (false);
        }

        // Tiers are checked from the lowest, and together they cover every integer, so one branch
        // always matches. For example, a = 250 fails the first two tests and passes a > 100 && a <
        // 301, which shows conquista_tenisNovo. A zero or negative total falls into the first
        // tier.
        if (a <= 20)
        {
			currentConquistaObject = conquista_1sandalha;
		}
        
        else if (a > 20 && a < 101)
        {
            currentConquistaObject = conquista_roupasNovas;
        }
        
        else if (a > 100 && a < 301)
        {
            currentConquistaObject = conquista_tenisNovo;
        }

        else if (a > 300 && a < 801)
        {
            currentConquistaObject = conquista_bicicletaNova;
        }

        else if (a > 800 && a < 1501)
        {
            currentConquistaObject = conquista_videoGame;
        }

        else if (a > 1500 && a < 3001)
        {
            currentConquistaObject = conquista_computador;
        }

        else if (a > 3000 && a < 6001)
        {
            currentConquistaObject = conquista_viagemParaPraia;
        }

        else if (a > 6000 && a < 10001)
        {
            currentConquistaObject = conquista_moto;
        }

        else if (a > 10000 && a < 15001)
        {
            currentConquistaObject = conquista_carroUsado;
        }

        else if (a > 15000 && a < 40001)
        {
            currentConquistaObject = conquista_carroNovo;
        }

        else if (a > 40000 && a < 80001)
        {
            currentConquistaObject = conquista_veleiro;
        }
        
        else if (a > 80000 && a < 180001)
        {
            currentConquistaObject = conquista_suv;
        }
        
        else if (a > 180000 && a < 400001)
        {
            currentConquistaObject = conquista_lancha;
        }

        else if (a > 400000 && a < 1000001)
        {
            currentConquistaObject = conquista_casaLegal;
        }

        else if (a > 1000000)
        {
            currentConquistaObject = conquista_milionario;
        }
        
        currentConquistaObject.SetActive (true);

        // Dicas
        LoadTips ();
    }

    public void tweenCoinParamStart ()
    {
    }     
    
    /// <summary>
    /// Called by name from the iTween ValueTo in AnimateIntro with each intermediate value.
    /// </summary>
    public void tweenCoinParam (int param)
    {
        scoreCoinsLabel.text = string.Empty + param;
    }
    
    public void AnimateExit () 
    {
        // reset delays
        backgroundTweener.delay = 0f;
        endLevelContainerTweener.delay = 0f;

        // PLAY REVERSE
        backgroundTweener.PlayReverse ();
        endLevelContainerTweener.PlayReverse ();
    }

    // Dicas

    public void LoadTips() {
        XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
        xmlDoc.LoadXml(dicasXml.text); // load the file.
       
        // Takes the document's second top-level node as the tip list, which requires another node,
        // such as an XML declaration, before the root element.
        XmlNode dicasNode = xmlDoc.ChildNodes[1];

        int dicas_size = dicasNode.ChildNodes.Count;
        // With int arguments Random.Range excludes the upper bound, so the index runs from 0 to
        // dicas_size - 1.
        int sortedtip = Random.Range(0, dicas_size);

        // The second child of each tip node supplies the text shown.
        dicasTextoLabel.text = dicasNode.ChildNodes[sortedtip].ChildNodes[1].InnerText;
    }

    public void Tick ()
    {
    }
    
    //
    //      BUTTONS
    //

    public void RestartGame_Callback ()
    {
        // The layout switches first; GameController then resets the character, the pools and the
        // level.
        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.Game);
        Singleton<GameController>.Instance.RestartGame ();
    }

    public void ExitGame_Callback ()
    {
        Singleton<InterfaceController>.Instance.ShowLayout (LayoutScreen.Home);
        Singleton<GameController>.Instance.ExitGame ();
    }
}
