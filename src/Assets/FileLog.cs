using UnityEngine;
using System.IO;

/// <summary>
/// Log файл для записи ошибок
/// </summary>
public class FileLog : MonoBehaviour
{
    private const string m_fileName = "HappyRoom_fatality_log.txt"; // файлик в котором логируем ошибки

    private static StreamWriter m_file;

    private void Start()
    {
    }

    private void Update()
    {
    }

}
