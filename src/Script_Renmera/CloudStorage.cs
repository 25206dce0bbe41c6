/*
 * Base for key-value cloud storage: subclasses write and read keys, cache values locally, and
 * report results through onCloudStorageReceivedKey.
 */
using UnityEngine;
using System.Collections.Generic;
public abstract class AbstractCloudStorage
{
	public Dictionary<string, object> keyDataCache = null;
	private EasyMobile.SavedGame mySavedGame;
	public delegate void CloudStorageReceivedKey (object value);
	public event CloudStorageReceivedKey onCloudStorageReceivedKey;

	protected void Init() {
		// Subclasses must call Init before AddToCache, otherwise the cache is null.
		this.keyDataCache = new Dictionary<string, object>(5);
	}

	public abstract void WriteKey(string key, string value);
	public abstract void WriteKey(string key, float value);

	public abstract void ReadKey(string key);

	protected void AddToCache(string key, object value)
	{
		if (!this.keyDataCache.ContainsKey(key))
		{
			// Upsert: a repeated key replaces the stored value.
			this.keyDataCache.Add(key, value);
		}
		else
		{
			this.keyDataCache[key] = value;
		}
	}

	protected virtual void RetrievedKeyFromServer(object data)
	{
		// By default, subscribers receive a boxed false.
		CallReceivedDataTrigger(false);
	}

	protected void CallReceivedDataTrigger(object value)
	{
		if (this.onCloudStorageReceivedKey != null)
			this.onCloudStorageReceivedKey(value);
	}
}
