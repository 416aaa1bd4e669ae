/*
 * Drives the car garage: a car index kept in DataManager selects which car object is shown and
 * which the camera follows. Each change runs mUpdate, which sets the arrows, the buy button, its
 * price label, the play button and the locked panel from that index. A car can be played if it is
 * the first one, has been bought, or the build is a Web build. Cars at or past maxCars can be
 * neither played nor bought.
 */
using UnityEngine;
using UnityEngine.UI;

public class Garage : CustomUnitySingleton<Garage>
{

	public GameObject menuPanel;
	public GameObject garageObject;
	public GameObject buyButton;
	public Text buyLabel;
	public GameObject playButton;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject[] carsArray;
	public GameObject lockedCarPanel;
	public EVP.VehicleCameraController camera;
	GameObject currentCar;
	public GameObject coinIndicator;

	void Start() {
		playButton.GetComponent<Button>().onClick.AddListener(clickNext);
		buyButton.GetComponent<Button>().onClick.AddListener(clickBuy);            
		leftButton.GetComponent<Button>().onClick.AddListener(clickLeft);
		rightButton.GetComponent<Button>().onClick.AddListener(clickRight);
	}
	/// <summary>
	/// Only the selected car is activated, and the camera targets it.
	/// </summary>
	void OnEnable() {
		this.coinIndicator.gameObject.SetActive(true);

		this.camera.gameObject.SetActive(true);

		CustomUnitySingleton<UserInterface>.Instance.setPanelEnabled();
		CustomUnitySingleton<UserInterface>.Instance.setBasePanel(this.menuPanel);
		this.garageObject.SetActive(true);
		for (int i = 0; i < this.carsArray.Length; i++) {
			this.carsArray[i].SetActive(i == this.carIndex);
			if (i == this.carIndex) this.camera.SetTarget(this.carsArray[i].transform);
		}
		this.mUpdate();
	}

	void OnDisable() {
		if (this.garageObject != null) {
			this.garageObject.SetActive(false);
		}

		if (this.camera != null) {
			this.camera.gameObject.SetActive(false);
		}

		this.coinIndicator.gameObject.SetActive(false);
	}

	/// <summary>
	/// Locked or unbought cars do not start a race.
	/// </summary>
	void clickNext() {
		if (this.isCarFree) {
			CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Game, null, null);
		}
	}

	void clickRight() {
		// Moves one car right and stops at the last one. The left handler mirrors this and stops
		// at 0.
		if(this.carIndex < this.carsArray.Length - 1) {
			this.carsArray[this.carIndex].SetActive(false);
			this.carsArray[++this.carIndex].SetActive(true);
			this.mUpdate();
		}
	}

	void clickLeft() {
		if(this.carIndex > 0) {
			this.carsArray[this.carIndex].SetActive(false);
			this.carsArray[--this.carIndex].SetActive(true);
			this.mUpdate();           
		}
	}

	/// <summary>
	/// Refreshes every control from the shared car index. The price label is set even while the buy
	/// button is hidden.
	/// </summary>
	void mUpdate() {
		DataManager.Instance.currentCar = this.carIndex;
		this.leftButton.SetActive(this.carIndex != 0);
		this.rightButton.SetActive(this.carIndex != this.carsArray.Length - 1);
		this.buyButton.SetActive(this.isCarBuyable);
		this.buyLabel.text = "Buy for " + this.carPrice;
		this.playButton.SetActive(this.isCarFree);
		this.lockedCarPanel.SetActive(this.carIndex >= this.maxCars);
	}

	void clickBuy() {
		// With enough diamonds, the price is deducted and the car recorded as bought. Otherwise
		// the store panel opens and nothing is spent.
		if (DataManager.Instance.persistentObject.diamonds >= this.carPrice) {
			DataManager.Instance.persistentObject.diamonds -= this.carPrice;
			DataManager.Instance.buyNewCar(this.carIndex);
			this.mUpdate();
			return;
		}
        
		CustomUnitySingleton<UserInterface>.Instance.goToPanel(CustomUnitySingleton<UserInterface>.Instance.storePanel);
	}

	bool isCarFree {
		get {
			// Example: with maxCars 16, car 3 is free only if it was bought or the build is Web,
			// and car 16 is never free.
			return (this.carIndex == 0 ||
				DataManager.Instance.persistentObject.boughtCars[this.carIndex] ||
				CustomUnitySingletonPersistent<GameManager>.Instance.gameType == GameManager.GameType.Web) && (this.carIndex < this.maxCars);
		}
	}

	bool isCarBuyable {
		get {
			// Within maxCars, this is true exactly when isCarFree is false.
			return (this.carIndex != 0 &&
				!DataManager.Instance.persistentObject.boughtCars[this.carIndex] &&
				CustomUnitySingletonPersistent<GameManager>.Instance.gameType != GameManager.GameType.Web) && (this.carIndex < this.maxCars);
		}
	}

	/// <summary>
	/// Reads and writes DataManager.currentCar, so the selection persists outside this component.
	/// </summary>
	int carIndex {
		get {
			return DataManager.Instance.currentCar;
		}
		set {
			DataManager.Instance.currentCar = value;
		}
	}

	int carPrice {
		get {
			return CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.localItemsSettings.carSkinsPrices[this.carIndex].priceDiamonds;
		}
	}

	public int maxCars {
		get {
			// The unlocked car count grows by two per game update level. Example: level 1 gives 14
			// + 2 = 16, capped at the number of car objects.
			return Mathf.Clamp(14 + 2 * CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.gameUpdateLevel, 0, this.carsArray.Length);
		}
	}
}
