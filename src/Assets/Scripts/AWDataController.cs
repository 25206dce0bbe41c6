/*
 * Keeps a small record of watch-earned and cash bonds in an encrypted file under
 * Application.persistentDataPath, and moves it between disk and game state. ReadFile creates the
 * file with defaults when it is absent, then decrypts and parses it. WriteFile and CreateFile
 * serialize the public fields with JsonUtility and encrypt the text. CheckDataChanges credits
 * pending earned bonds to AccountManager_Script.CurrentClientsReclaimed once, then clears the
 * pending state and saves. File errors are reported through MainController.instance.ConsoleOutPut
 * instead of being thrown.
 */
using System;
using System.IO;
using UnityEngine;
[Serializable]
public class AWDataModel
{
    private const string AW_FILE_NAME = "encAWData.dat";

    public double awEarnedBonds;

    public double awCashBonds;

    public bool awWatchOpened;

    public bool awCheckChanges;

    private string _myJSONDecrypt;

    public AWDataModel()
    {
    }

    /// <summary>
    /// On success this returns a new instance parsed from the file, not this one, so callers must
    /// keep the returned object; on any exception it returns this instance unchanged.
    /// </summary>
    public AWDataModel ReadFile()
    {
        try
        {
            if (!File.Exists(Application.persistentDataPath + "/encAWData.dat"))
            {
                this.CreateFile();
            }
            return this.ToObject(File.ReadAllText(Application.persistentDataPath + "/encAWData.dat"));
        }
        catch (Exception ex)
        {
            MainController.instance.ConsoleOutPut("[Load_AWFileContent] " + ex.StackTrace + ", " + ex.Message, true, "AppleWatch", "AWDataModel");
            return this;
        }
    }

    public void CreateFile()
    {
        this.awEarnedBonds = 0.0;
        // A new file starts with cash bonds copied from the current reclaimed-clients total and no
        // pending earnings.
        this.awCashBonds = AccountManager_Script.CurrentClientsReclaimed;
        this.awWatchOpened = false;
        this.awCheckChanges = false;
        try
        {
            File.WriteAllText(Application.persistentDataPath + "/encAWData.dat", this.ToJSON());
        }
        catch (Exception ex)
        {
            MainController.instance.ConsoleOutPut("[Create_AWFileContent] " + ex.StackTrace + ", " + ex.Message, true, "AppleWatch", "CreateFile");
        }
    }

    public void WriteFile()
    {
        try
        {
            File.WriteAllText(Application.persistentDataPath + "/encAWData.dat", this.ToJSON());
        }
        catch (Exception ex)
        {
            MainController.instance.ConsoleOutPut("[Write_AWFileContent] " + ex.StackTrace + ", " + ex.Message, true, "AppleWatch", "WriteFile");
        }
    }

    public void UpdateFileData(double bondsExpended)
    {
        // Adds the argument to the stored cash bonds and saves at once, so a negative value lowers
        // them.
        this.awCashBonds += bondsExpended;
        this.WriteFile();
    }

    public void CheckDataChanges()
    {
        if (this.awCheckChanges)
        {
            AccountManager_Script.CurrentClientsReclaimed += this.awEarnedBonds;
            AnalyticController.instance.SaveAppleWatchIsUsed();
            if (this.awEarnedBonds > 0.0)
            {
                CanvasScreenMessage_script.Instance.Show(Language.GetText("BOND_AW_CONGRATS", new object[]
                {
                    Renmera_script.niceNumber(this.awEarnedBonds, true, true, false, string.Empty, false)
                }), null);
                AnalyticController.instance.SaveAppleWatchBondEarning(Renmera_script.niceNumber(this.awEarnedBonds, true, true, false, string.Empty, false));
            }
            // The amount and flag are cleared before saving so the same bonds are not credited
            // again on the next check.
            this.awEarnedBonds = 0.0;
            this.awCheckChanges = false;
            this.WriteFile();
        }
    }

    public string ToJSON()
    {
        return this.EncryptJSON(JsonUtility.ToJson(this));
    }

    public AWDataModel ToObject(string myJson)
    {
        this._myJSONDecrypt = this.DecryptJSON(myJson);
        // When the decrypted text equals FALSE, the current instance is returned without parsing.
        if (string.Compare(this._myJSONDecrypt, "FALSE") != 0)
        {
            return JsonUtility.FromJson<AWDataModel>(this._myJSONDecrypt);
        }
        return this;
    }

    private string EncryptJSON(string myJSON)
    {
        return Renmera_script.encryptWithSignature(myJSON);
    }

    private string DecryptJSON(string myJSON)
    {
        return Renmera_script.decryptWithSignature(myJSON);
    }
}
