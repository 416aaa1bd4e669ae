using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Reads the game's settings one worksheet at a time: from the copy kept with LocalDataManager when
/// it holds the worksheet, else from the spreadsheet service at the address in the environment
/// variable SPREADSHEET_SERVICE_URL. A worksheet is a JSON array of rows.
/// </summary>
public static class GoogleSpreadsheetUtils
{
	const string serviceUrlSetting = "SPREADSHEET_SERVICE_URL";

	public class GetDataResult
	{
		public string status;
		public string responseString;
	}

	public class ContainerData
	{
		public string key;
		public string value1;
		public string value2;
	}

	public class ContainerDataCollection
	{
		public ContainerData[] container;
	}

	class Requests
	{
		public int pending;
		public string status = "OK";
		public Action<GetDataResult> onEnd;
	}

	static readonly Dictionary<LocalDataManager, Requests> requests = new Dictionary<LocalDataManager, Requests>();
	// The last good answer of each worksheet, which a failed fetch answers with, so the game keeps
	// what it had.
	static readonly Dictionary<string, string> lastAnswers = new Dictionary<string, string>();

	static Requests requestsOf(LocalDataManager owner)
	{
		Requests r;
		if (!requests.TryGetValue(owner, out r))
			requests[owner] = r = new Requests();
		return r;
	}

	/// <summary>
	/// Answers at once from owner.localDataStrings[index] when it holds the worksheet; otherwise
	/// fetches it and keeps it there.
	/// </summary>
	public static void getDataFromSpreadsheet(LocalDataManager owner, int index, string worksheetName, string spreadsheetId, string password, Action<GetDataResult> onResult)
	{
		if (index < owner.localDataStrings.Count && !string.IsNullOrEmpty(owner.localDataStrings[index]))
		{
			answer(owner, index, worksheetName, new GetDataResult { status = "OK", responseString = owner.localDataStrings[index] }, onResult);
			return;
		}
		requestsOf(owner).pending++;
		owner.StartCoroutine(fetch(owner, index, worksheetName, spreadsheetId, password, onResult));
	}

	static IEnumerator fetch(LocalDataManager owner, int index, string worksheetName, string spreadsheetId, string password, Action<GetDataResult> onResult)
	{
		string serviceUrl = Environment.GetEnvironmentVariable(serviceUrlSetting);
		WWW www = new WWW(serviceUrl + "?id=" + Uri.EscapeDataString(spreadsheetId) + "&pass=" + Uri.EscapeDataString(password) + "&sheet=" + Uri.EscapeDataString(worksheetName));
		yield return www;

		GetDataResult result = new GetDataResult { status = "OK", responseString = www.text };
		if (string.IsNullOrEmpty(serviceUrl))
			result.status = "Error: " + serviceUrlSetting + " is not set";
		else if (!string.IsNullOrEmpty(www.error))
			result.status = "Error: " + worksheetName + ": " + www.error + " " + www.text;
		Requests r = requestsOf(owner);
		if (result.status != "OK")
		{
			Debug.Log(result.status);
			r.status = result.status;
			lastAnswers.TryGetValue(worksheetName, out result.responseString);
		}
		answer(owner, index, worksheetName, result, onResult);

		if (--r.pending == 0)
			endLoadData(r);
	}

	static void answer(LocalDataManager owner, int index, string worksheetName, GetDataResult result, Action<GetDataResult> onResult)
	{
		while (owner.localDataStrings.Count <= index)
			owner.localDataStrings.Add(null);
		owner.localDataStrings[index] = result.responseString;
		if (result.responseString != null)
			lastAnswers[worksheetName] = result.responseString;
		try
		{
			onResult(result);
		}
		catch (Exception e)
		{
			Debug.Log("Data error: " + worksheetName + ": " + e.Message);
		}
	}

	/// <summary>
	/// Calls back once every request of this owner has answered, with the last error if any.
	/// </summary>
	public static void onEndLoadData(LocalDataManager owner, Action<GetDataResult> onEnd)
	{
		Requests r = requestsOf(owner);
		r.onEnd += onEnd;
		if (r.pending == 0)
			endLoadData(r);
	}

	static void endLoadData(Requests r)
	{
		Action<GetDataResult> onEnd = r.onEnd;
		GetDataResult result = new GetDataResult { status = r.status };
		r.onEnd = null;
		r.status = "OK";
		if (onEnd != null)
			onEnd(result);
	}

	static ContainerData[] rows(string json)
	{
		return string.IsNullOrEmpty(json) ? new ContainerData[0] : JsonConvert.DeserializeObject<ContainerData[]>(json);
	}

	/// <summary>
	/// Each row's key names a field of the object, and value1 is its value.
	/// </summary>
	public static void parseArrayDataToObject(object target, string json)
	{
		foreach (ContainerData row in rows(json))
			Utils.SetField(target, row.key, row.value1);
	}

	/// <summary>
	/// Each row's key names an AdCode field of the object, and value1 and value2 are its values.
	/// </summary>
	public static void parseArrayDataToAdCodes(object target, string json)
	{
		foreach (ContainerData row in rows(json))
		{
			System.Reflection.FieldInfo field = target.GetType().GetField(row.key);
			if (field == null)
				Debug.Log("Data error: no field " + row.key + " in " + target.GetType().Name);
			else
				field.SetValue(target, new LocalDataObject.AdCode { value1 = row.value1, value2 = row.value2 });
		}
	}

	/// <summary>
	/// Each row is one element, its columns named as the element's fields.
	/// </summary>
	public static void parseArrayDataToList<T>(ref T[] list, string json)
	{
		if (!string.IsNullOrEmpty(json))
			list = JsonConvert.DeserializeObject<T[]>(json);
	}

	/// <summary>
	/// Each row is one item's prices: key is its name, value1 its price in coins and value2 in
	/// diamonds.
	/// </summary>
	public static void parseArrayDataToItemPrices(ref LocalDataObject.LocalItemsSettings.ItemPrices[] list, string json)
	{
		List<LocalDataObject.LocalItemsSettings.ItemPrices> items = new List<LocalDataObject.LocalItemsSettings.ItemPrices>();
		foreach (ContainerData row in rows(json))
			items.Add(new LocalDataObject.LocalItemsSettings.ItemPrices { name = row.key, priceCoins = int.Parse(row.value1), priceDiamonds = int.Parse(row.value2) });
		list = items.ToArray();
	}

	/// <summary>
	/// Each row is a text's key and one column a language: dictionary[key][language] is the text.
	/// </summary>
	public static void parseArrayDataToDictionary(Dictionary<string, Dictionary<string, string>> dictionary, string json)
	{
		if (string.IsNullOrEmpty(json))
			return;
		foreach (Dictionary<string, string> row in JsonConvert.DeserializeObject<Dictionary<string, string>[]>(json))
		{
			string key = row["key"];
			row.Remove("key");
			dictionary[key] = row;
		}
	}
}
