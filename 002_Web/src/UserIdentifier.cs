/*
 * Persists the player's guest ID and unique ID to local storage, encrypted with the password from
 * CipherKey. Load is a coroutine. On first run it writes the default empty values so that a file
 * exists, then reads the file back and copies the loaded fields into the singleton Body. A user
 * counts as new while both IDs are empty.
 */
using UnityEngine;
using System.Collections;

public class UserIdentifier : Singleton<UserIdentifier.Body>
{
    [System.Serializable]
    public class Body
    {
        public static Body Instance { get { return Singleton<Body>.Instance; } }

        private Obfuscate cipherKey_ = null;

        public string guestId_ = string.Empty;
        public string uniqueId_ = string.Empty;

        public bool IsNewUser
        {
            get
            {
                return string.IsNullOrEmpty(guestId_) && string.IsNullOrEmpty(uniqueId_);
            }
        }

        public IEnumerator Load(SaveLoadResult result = null)
        {
            // 初回はデフォルト値で保存
            if (!SaveLoadUtility.Exist<UserIdentifier.Body>())
            {
                // Waits for the save to finish so the load below finds a file.
                yield return Save();
            }

            using (var loadSync = SaveLoadUtility.LoadByLocal<UserIdentifier.Body>(password: CipherKey.Data))
            {
                yield return loadSync;

                if (loadSync.IsSucceed)
                {
                    // On failure the current fields stay as they were; callers learn the outcome
                    // only through result.
                    Copy.Shallow(loadSync.Result, this);
                }

                if (result != null)
                {
                    result.IsSucceed = loadSync.IsSucceed;
                }
            }
        }

        public SaveRequest<UserIdentifier.Body> Save()
        {
            return SaveLoadUtility.SaveByLocal<UserIdentifier.Body>(this, password: CipherKey.Data);
        }

        public void Clear()
        {
            // Resets this instance in place to the field values of a newly constructed Body, so
            // existing references to the singleton stay valid.
            Copy.Shallow(new UserIdentifier.Body(), this);
        }

        public Obfuscate CipherKey
        {
            get
            {
                // Loaded on first access and cached for every later save and load.
                if (cipherKey_ == null)
                {
                    cipherKey_ = ResourceLoader.Load<Obfuscate>("Key/UserIdentifierObfuscate", ResourceLoader.DataFolder.Root);
                }

                return cipherKey_;
            }
        }
    }
}
