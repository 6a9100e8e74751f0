/*
 * Loads prefabs from Resources, reads and writes encrypted, binary-serialized files under
 * "Contents/", and downloads text or textures through coroutines. Saving serializes with
 * BinaryFormatter, encrypts the bytes and hands them to PathHelper; loading resolves the
 * persistent path, reads, decrypts and deserializes. The download coroutines report through their
 * request objects, setting IsLoaded to true on every return path so that waiters finish.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Networking;

public class ResourceManager : MonoBehaviour
{
	public const string RootPath = "Contents/";

	public GameObject LoadPrefab(string prefabPath)
	{
		return Resources.Load<GameObject>(prefabPath);
	}

	public string LoadText(string filePath)
	{
		return LoadTextInFile(filePath);
	}

	/// <summary>
	/// Catches errors from LoadFile, such as a missing file, failed decryption or a stored object
	/// that is not a string, and returns null instead.
	/// </summary>
	public string LoadTextInFile(string filePath)
	{
		try
		{
			return LoadFile<string>(filePath);
		}
		catch(Exception exception)
		{
			Debug.LogWarning("Contents LoadText Failed: " + exception);
		}
		return null;
	}

	public T LoadFile<T>(string filePath)
	{
		// An empty resolved path counts as no file and gives default(T), which is null for
		// reference types.
		filePath = PathHelper.GetPersistentFile(Path.Combine(RootPath, filePath));
		if (string.IsNullOrEmpty(filePath))
		{
			Debug.LogWarning("LoadFile : " + filePath);
			return default(T);
		}

		// 읽기
		byte[] read = File.ReadAllBytes(filePath);
		// Must reverse the Encrypt step in SaveFile, or deserialization fails.
		byte[] dec = EncryptionHelper.Decrypt(read);
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		using (MemoryStream memoryStream = new MemoryStream(dec))
		{
			return (T)binaryFormatter.Deserialize(memoryStream);
		}
	}

	public bool SaveContentsText(string filePath, string text)
	{
		return SaveTextInFile(filePath, text);
	}

	public bool SaveTextInFile(string filePath, string text)
	{
		try
		{
			return SaveFile(filePath, text);
		}
		catch(Exception exception)
		{
			Debug.Log("SaveContentsText Error! : " + filePath + "\n" + exception);
		}
		return false;
	}

	public bool SaveFile<T>(string filePath, T data)
	{
		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			byte[] enc;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				binaryFormatter.Serialize(memoryStream, data);
				enc = EncryptionHelper.Encrypt(memoryStream.ToArray());
			}

			string path = Path.Combine(RootPath, filePath);
			// Backslashes that Path.Combine may produce are turned into forward slashes before
			// saving.
			return PathHelper.SaveData(path.Replace("\\", "/"), enc);
		}
		catch (Exception exception)
		{
			Debug.Log("SaveFile Error! : " + filePath + "\n" + exception);
		}

		return false;
	}

	public IEnumerator ProcessDownloadFile(DownloadRequest request, float timeout = 60f)
	{
		request.IsLoaded = false;
		request.Text = string.Empty;
		if (string.IsNullOrEmpty(request.Url))
		{
			Debug.Log("url is null");
			request.IsLoaded = true;
			yield break;
		}

		Debug.Log("downloading... :: " + request.Url);
		// Uses unscaled time so that Time.timeScale does not stretch the timeout; a start at 5s
		// with the default 60 gives up after 65s.
		float targetTime = Time.unscaledTime + timeout;
		using (WWW downloader = new WWW(request.Url))
		{
			while (downloader.isDone == false)
			{
				// Checked every frame so a failure ends the wait before isDone turns true.
				if (downloader.error != null)
				{
					Debug.Log("ProcessDownloadFile WWW ERROR :: " + downloader.error);
					request.IsLoaded = true;
					yield break;
				}

				if (Time.unscaledTime > targetTime)
				{
					Debug.Log("ProcessDownloadFile WWW ERROR :: timeout");
					request.IsLoaded = true;
					yield break;
				}

				yield return null;
			}

			// An error can also appear once the download is done.
			if (downloader.error != null)
			{
				Debug.Log("ProcessDownloadFile WWW ERROR :: " + downloader.error);
				request.IsLoaded = true;
				yield break;
			}

			// Every failure path leaves Text as the empty string set at the start.
			request.Text = downloader.text;
			request.IsLoaded = true;
		}
	}

	public IEnumerator ProcessLoadTextureFromUrl(Texture2DRequest request)
	{
		request.IsLoaded = false;
		request.Texture2D = null;
		if (string.IsNullOrEmpty(request.Url))
		{
			Debug.Log("url is null");
			request.IsLoaded = true;
			yield break;
		}

		Debug.Log("downloading... :: " + request.Url);
		using (UnityWebRequest downloader = new UnityWebRequest(request.Url))
		{
			// true asks for a readable texture.
			DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
			downloader.downloadHandler = texDl;
			yield return downloader.Send();

			// On error Texture2D stays null, so callers must check it as well as IsLoaded.
			if (downloader.isError == false)
			{
				request.Texture2D = texDl.texture;
				request.IsLoaded = true;
				yield break;
			}

			request.IsLoaded = true;
		}
	}
}
