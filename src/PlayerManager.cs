/*
 * Keeps one save record, a SaveGameInfo stored as an XML string under the PlayerPrefs key
 * "saveGameInfo". Awake publishes the static instance and then either writes a fresh default
 * record or reads the stored one back. SaveGame copies the player's current position into the
 * record and writes the whole record again.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public  SaveGameInfo            saveGameInfo;
    public  static PlayerManager    instance;

    /// <summary>
    /// lives starts at 2. Awake copies it into maxLives before anything else can change it, so
    /// maxLives holds the starting count.
    /// </summary>
    internal int                    lives = 2;
    internal int                    maxLives;
    public  bool                    deleteSaveGame;

    private void Awake()
    {
        maxLives    = lives;
        instance    = this;
        // A new record is written when the key is missing or when deleteSaveGame is ticked. While
        // the flag is on, every launch discards the stored progress.
        if(!PlayerPrefs.HasKey("saveGameInfo")||deleteSaveGame) {
            Debug.Log("creating new savegame");

            XmlSerializer   xmlSerializer       = new XmlSerializer(typeof(SaveGameInfo));
            saveGameInfo                        = new SaveGameInfo();

            StringWriter    stringWriter        = new StringWriter();
            xmlSerializer.Serialize(stringWriter, saveGameInfo);

            string          stringOutput        = stringWriter.ToString();
            // Writing the default record at once means the key exists on the next launch, so that
            // launch takes the else branch.
            PlayerPrefs.SetString                   ("saveGameInfo",    stringOutput);
        }
        else {
            Debug.Log("getting old save game");

            XmlSerializer   xmlSerializer       = new XmlSerializer(typeof(SaveGameInfo));
            string          saveGameInfoString  = PlayerPrefs.GetString("saveGameInfo");
            saveGameInfo                        = (xmlSerializer.Deserialize(new StringReader(saveGameInfoString))) as SaveGameInfo;
        }
    }

    public void SaveGame()
    {
        Debug.Log("saving game");
        // Only the position is refreshed here. Other fields, such as the vocab lists appended by
        // PopUpObject.Pop, are changed in place on the same object before this runs.
        saveGameInfo.lastPosition                   = PlayerMovement.instance.transform.position;
        XmlSerializer       xmlSerializer           = new XmlSerializer(typeof(SaveGameInfo));
        StringWriter        stringWriter            = new StringWriter();
        xmlSerializer.Serialize(stringWriter, saveGameInfo);
        PlayerPrefs.SetString                       ("saveGameInfo",    stringWriter.ToString());
    }

    public void DeleteSaveGame()
    {
        // DeleteAll removes every PlayerPrefs key, not only "saveGameInfo". The in-memory
        // saveGameInfo stays as it is until the next Awake finds no key.
        PlayerPrefs.DeleteAll();
    }
}
