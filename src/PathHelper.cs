/*
 * Builds full paths under Unity's persistent data folder, looks files up there, and writes byte
 * data to them.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 기기 저장 경로 도우미
/// </summary>
public static class PathHelper
{
    public static string persistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// 저장 폴더 안의 파일 전체 경로, 없으면 null
    /// </summary>
    public static string GetPersistentFile(string _relPath)
    {
        string _path = Path.Combine(persistentDataPath, _relPath);
        // Returns null, not the combined path, when the file does not exist.
        return File.Exists(_path) ? _path : null;
    }

    public static bool SaveData(string _relPath, byte[] _data)
    {
        try
        {
            FileInfo _file = new FileInfo(Path.Combine(persistentDataPath, _relPath));
            // Creates any missing parent folders first; any exception is logged and reported as
            // false.
            _file.Directory.Create();
            File.WriteAllBytes(_file.FullName, _data);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("SaveData 에러 : " + e.Message);
        }
        return false;
    }
}
