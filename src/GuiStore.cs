/*
 * Shows the in-app store. Start scales it, hides the remove-ads and unlock-all buttons when those
 * tickets are already bought, shows the coin stock with digit grouping, hides the restore button,
 * and subscribes to restore success so both buttons are checked again. Released touches raycast
 * from the "GUI Camera" against Layer, and the name hit starts a coin pack, remove-ads or
 * unlock-all purchase, a restore, or goes back. The purchase callbacks refresh the label and hide
 * buttons for items now owned.
 */
using UnityEngine;

public class GuiStore : MonoBehaviour
{
    //raytrace
    //shows what gui button is selected
    [SerializeField]
        private LayerMask Layer;

    [SerializeField]
        private GameObject _btn_removeads;

    [SerializeField]
        private GameObject _btn_unlockall;

    [SerializeField]
        private GameObject _btn_restoreTransactions;

    [SerializeField]
    private TextMesh _labelMoney;

    // Use this for initialization
    void Start()
    {
        //ajustar la aplicacion a la plataforma seleccionada en configuration
        this.transform.localScale = new Vector3(Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);

        // Each button stays visible only while its ticket is not bought.
        _btn_removeads.SetActive(!Market.Store.Instance.FindTicket("removeads").IsBought());

        _btn_unlockall.SetActive(!Market.Store.Instance.FindTicket("unlockall").IsBought());

        // "n0" groups digits and drops decimals; for example, 150000 shows as "150,000" under an
        // English culture.
        _labelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");

        _btn_restoreTransactions.SetActive(false);
        listenRestoreTransactionsSuccess();
    }

    void Update()
    {
        leerTouch();
    }
    //****************************
    //Buttons Functions
    //****************************
    void buyUnlockAllSuccess(Market.ITransaction transaction)
    {
        Debug.Log("UnlockAll success");
        _btn_removeads.SetActive(false);
        // Unlock all also hides remove-ads, so neither offer is shown again on this screen.
        _btn_unlockall.SetActive(false);
    }
    
    void buyRemoveAdsSuccess(Market.ITransaction transaction)
    {
        Debug.Log("remove ads success");
        _btn_removeads.SetActive(false);
    }

    void buyCoinsSuccess(Market.ITransaction transaction)
    {
        Debug.Log("buy coins success");
        _labelMoney.text = Market.Store.Instance.FindCoin().Stock.ToString("n0");
        // The handler removes itself from this transaction's Success event, then hides remove-ads
        // after any coin pack purchase.
        transaction.Success -= buyCoinsSuccess;
        _btn_removeads.SetActive(false);
    }

    void listenRestoreTransactionsSuccess()
    {
        Debug.Log("restoreTransactionsSuccess");

        // After a restore, both tickets are read again, so buttons for restored items disappear.
        Market.Store.Instance.restoreTransactionSucceded += () =>
        {
            _btn_removeads.SetActive(!Market.Store.Instance.FindTicket("removeads").IsBought());
            _btn_unlockall.SetActive(!Market.Store.Instance.FindTicket("unlockall").IsBought());
        };

    }

    //****************************
    //BUTTONS
    //****************************
    void OnPointerDown(Vector3 position)
    {
        foreach (Camera camera in Camera.allCameras)
        {
            if (camera.name == "GUI Camera")
            {
                Ray ray = camera.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();

                if (Physics.Raycast(ray, out hit, 10.0f, Layer))
                {
                    var initialObject = hit.transform.gameObject;
                    switch (initialObject.name)
                    {
                        case "btn_buy1":
                            // Each pack passes a product id and a coin amount: 20000, 50000,
                            // 150000 and 350000 for packs 1 to 4.
                            Market.Store.Instance.BuyCoins("coins1", 20000, this.buyCoinsSuccess);
                            break;
                        case "btn_buy2":
                            Market.Store.Instance.BuyCoins("coins2", 50000, this.buyCoinsSuccess);
                            break;
                        case "btn_buy3":
                            Market.Store.Instance.BuyCoins("coins3", 150000, this.buyCoinsSuccess);
                            break;
                        case "btn_buy4":
                            Market.Store.Instance.BuyCoins("coins4", 350000, this.buyCoinsSuccess);
                            break;
                        case "btn_remove_ads":
                            Market.Store.Instance.buyRemoveAds(this.buyRemoveAdsSuccess);
                            break;
                        case "btn_unlock_all":
                            Market.Store.Instance.BuyUnlockAll(this.buyUnlockAllSuccess);
                            break;
                        case "btn_restoreTransactions":
                            Market.Store.Instance.restoreTransactions();
                            break;
						case "btn_back":
                            Application.LoadLevel("3_CarSelection");
                            break;
                        
                    }
                }
            }
        }
    }

    //****************************
    //ENTRADA
    //****************************

    void leerTouch()
    {
        //detect back Button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// Escape goes to mode selection, while btn_back goes to car selection.
			Application.LoadLevel("SceneModeSelection");      
        }

        foreach (Touch touchObject in Input.touches)
        {
            Vector3 screenPos = Vector3.zero;
            screenPos.x = touchObject.position.x;
            screenPos.y = touchObject.position.y;
            if (touchObject.phase == TouchPhase.Ended)
            {
                OnPointerDown(screenPos);
            }
        }
    }
}
