/*
 * Drives the settings room. When launched with -return it jumps straight to the first tracked
 * world; otherwise it shows the scene root and fills a user list and an avatar list from saved
 * settings files, cloning a hidden template child for each entry. Selecting an entry, by a click
 * or by trigger enter, copies its values into the input fields, and a second selection of the same
 * entry within 0.4 seconds acts as a confirm. The public handlers validate these fields into new
 * settings objects, then either save them and rebuild a list, or make them global and enter a
 * scene or load an avatar. Validation errors appear in a text field that is cleared after four
 * seconds.
 */
using System;
using System.Collections;
using System.Linq;
using Nuro.VRWeb.Core.Rig;
using Nuro.VrWeb.Utils;
using Nuro.VRWeb.Tracking;
using Nuro.VRWeb.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRWeb.Core.HopperRoot;
using VRWeb.Core.Scene;

namespace Nuro.VRWeb.Player
{
    public class SettingsRoomManager : MonoBehaviour
    {
        #region SerializedMembers

        /// <summary>
        /// Child 0 is a hidden template that is cloned for each user entry; every other child is
        /// destroyed when the list is rebuilt.
        /// </summary>
        [SerializeField]
        private GameObject m_UserList;

        [SerializeField]
        private GameObject m_NoUserDefinedText;

        /// <summary>
        /// Uses the same template scheme as m_UserList, for avatar entries.
        /// </summary>
        [SerializeField]
        private GameObject m_AvatarList;

        [SerializeField]
        private GameObject m_NoAvatarDefinedText;

        [SerializeField]
        private TMP_InputField m_FirstNameInputField;

        [SerializeField]
        private TMP_InputField m_LastNameInputField;

        [SerializeField]
        private TMP_InputField m_HandleInputField;

        [SerializeField]
        private TMP_InputField m_InitialHostInputField;

        [SerializeField]
        private TMP_InputField m_AvatarResourceInputField;

        [SerializeField]
        private TMP_InputField m_AvatarPrefabNameInputField;

        [SerializeField]
        private TMP_Text m_CreateUserErrorText;

        [SerializeField]
        private TMP_Text m_CreateAvatarErrorText;

        /// <summary>
        /// Holds the UUID of the last selected user; ReadUserEntries keeps it when it parses as a
        /// GUID and generates a new one otherwise.
        /// </summary>
        [SerializeField]
        private TMP_Text m_GuidAlwaysInvisible;

        [SerializeField]
        private GameObject m_SceneRoot;

        #endregion SerializedMembers

        private CommandlineParser m_CommandlineParser;

        private string m_LastUUIDSelected;
        private string m_LastAvatarSelected;
        /// <summary>
        /// Shared by user and avatar selection, so a click on either list restarts the 0.4-second
        /// window for both.
        /// </summary>
        private float m_LastClickedTime;

        /// <summary>
        /// With -return, the room hands over to the first tracked world and stops here. Otherwise,
        /// or if the history is empty, it waits for RigScene before showing its content and loading
        /// preferences and both lists.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitUntil(() => HopperRoot.Get<CommandlineParser>() != null);
            m_CommandlineParser = HopperRoot.Get<CommandlineParser>();
            // TryToReturn runs only when the argument is present, and the argument's value is not
            // read.
            if (m_CommandlineParser.GetArg(m_CommandlineParser.Parameters, "-return") != null && TryToReturn(TrackHistory.Load()))
            {
                yield break;
            }

            Scene rigScene = SceneManager.GetSceneByName("RigScene");
            yield return new WaitUntil(() => rigScene.isLoaded);
            m_SceneRoot.SetActive(true);

            UserPreferences.Load();
            InitializeUserList();
            InitializeAvatarList();
        }

        /// <summary>
        /// Builds a minimal anonymous global user whose launch URI and UUID come from the first
        /// history entry, starts scene entry and returns true. With an empty history it logs a
        /// warning and returns false without touching the global settings.
        /// </summary>
        private bool TryToReturn(TrackHistory trackHistory)
        {
            if (trackHistory.IsTracklistEmpty)
            {
                Debug.LogWarning("TryToReturn() failed: TrackHistory is empty.");
                return false;
            }

            TrackHistoryEntry entry = trackHistory.TrackList[0];
            UserSettings.global = new UserSettings()
            {
                InitialLaunchUri = entry.Link,
                UUID = entry.Guid.ToString(),
                Handle = "anonymous"
            };

            Debug.Log("-return leads to World " + entry.Link);
            HopperRoot.Get<SceneHandler>().EnterScene();

            return true;
        }

        /// <summary>
        /// Shows either the list or the no-user text, depending on whether any user settings files
        /// exist, then fills the list over several frames. It is also called after saving a user,
        /// so the new file appears.
        /// </summary>
        private void InitializeUserList()
        {
            string[] userSettingsFileList = UserSettings.ListUserSettingsFileNames();

            bool usersExisting = userSettingsFileList.Length > 0;

            m_UserList.SetActive(usersExisting);
            m_NoUserDefinedText.SetActive(!usersExisting);

            if (usersExisting)
            {
                StartCoroutine(ListUsersInUI(userSettingsFileList));
            }
        }

        private void InitializeAvatarList()
        {
            string[] avatarSettingsFileList = AvatarSettings.ListAvatarSettingsFileNames();

            bool avatarExist = avatarSettingsFileList.Length > 0;

            m_AvatarList.SetActive(avatarExist);
            m_NoAvatarDefinedText.SetActive(!avatarExist);

            if (avatarExist)
            {
                StartCoroutine(ListAvatarsInUI(avatarSettingsFileList));
            }
        }

        /// <summary>
        /// Builds one entry per settings file, one file per frame; clicking an entry or entering
        /// its trigger selects that user.
        /// </summary>
        private IEnumerator ListUsersInUI(string[] userSettingsFilenameList)
        {
            // use template object to populate list
            GameObject buttonTemplate = m_UserList.transform.GetChild(0).gameObject;
            buttonTemplate.SetActive(false);
            buttonTemplate.name = "buttonTemplate";

            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // stable during this loop and index 0 keeps the template.
            for (int i = 1; i < m_UserList.transform.childCount; i++)
            {
                Destroy(m_UserList.transform.GetChild(i).gameObject);
            }
            foreach (string json in userSettingsFilenameList)
            {
                // A file that fails to load, or an entry that fails to set up, is passed over with
                // no message, and the loop moves on to the next file.
                try
                {
                    UserSettings userSettings = UserSettings.Load(json);

                    // The first loaded user becomes global when none exists or the current one has
                    // an empty launch URI. For example, with file A (empty URI) and then file B
                    // (with a URI), A is set, then B replaces it, and later files do not.
                    if (UserSettings.global == null || UserSettings.global.InitialLaunchUri == "")
                    {
                        UserSettings.global = userSettings;
                    }

                    GameObject el = Instantiate(buttonTemplate, buttonTemplate.transform.parent);
                    el.SetActive(true);

                    Button btn = el.GetComponentInChildren<Button>();
                    btn.onClick.RemoveAllListeners();
                    // The foreach variable is fresh on each iteration, so each button's callback
                    // holds its own settings.
                    btn.onClick.AddListener(() => OnUserSelected(userSettings));

                    TMP_Text text = el.GetComponentInChildren<TMP_Text>();
                    // The label falls back to first and last name when no handle is set.
                    if (string.IsNullOrEmpty(userSettings.Handle))
                    {
                        text.text = userSettings.FirstName + " " + userSettings.Lastname;
                    }
                    else
                    {
                        text.text = userSettings.Handle;
                    }
                    el.GetComponent<TriggerForwarder>().onTrigger.AddListener(
                        (c, t) =>
                        {
                            if (t == TriggerForwarder.TriggerType.OnEnter)
                            {
                                OnUserSelected(userSettings);
                            }
                        }
                    );
                }
                catch (Exception)
                {
                }

                yield return null;
            }
        }

        /// <summary>
        /// Rebuilds the avatar entries one file per frame, always placing the built-in default
        /// avatar, which has an empty URI, first.
        /// </summary>
        private IEnumerator ListAvatarsInUI(string[] avatarFilenameList)
        {
            // use template object to populate list
            m_AvatarList.transform.GetChild(0).gameObject.SetActive(false);

            for (int i = 1; i < m_AvatarList.transform.childCount; i++)
            {
                Destroy(m_AvatarList.transform.GetChild(i).gameObject);
            }

            // add default avatar to list
            CreateAvatarListEntry(new AvatarSettings()
            {
                PrivateAvatarPrefabName = "avatar 2.0",
                PrivateAvatarUri = ""
            });

            foreach (string json in avatarFilenameList)
            {
                AvatarSettings avatarSettings = AvatarSettings.Load(json);

                CreateAvatarListEntry(avatarSettings);

                yield return null;
            }
        }

        /// <summary>
        /// Clones the template under the same parent and wires both click and trigger enter to
        /// OnAvatarSelected; any failure is shown in the avatar error text for four seconds.
        /// </summary>
        private void CreateAvatarListEntry(AvatarSettings avatarSettings)
        {
            // use template object to populate list
            GameObject buttonTemplate = m_AvatarList.transform.GetChild(0).gameObject;

            try
            {
                GameObject el = Instantiate(buttonTemplate, buttonTemplate.transform.parent);
                el.SetActive(true);
                Button btn = el.GetComponentInChildren<Button>();
                btn.onClick.AddListener(() => OnAvatarSelected(avatarSettings));

                TMP_Text text = el.GetComponentInChildren<TMP_Text>();

                if (string.IsNullOrEmpty(avatarSettings.PrivateAvatarPrefabName))
                {
                    text.text = "no name";
                }
                else
                {
                    text.text = avatarSettings.PrivateAvatarPrefabName;
                }

                el.GetComponent<TriggerForwarder>().onTrigger.AddListener(
                    (c, t) =>
                    {
                        if (t == TriggerForwarder.TriggerType.OnEnter)
                        {
                            OnAvatarSelected(avatarSettings);
                        }
                    }
                );
            }
            catch (Exception e)
            {
                m_CreateAvatarErrorText.text = "failed to create entry for avatar " + avatarSettings.PrivateAvatarPrefabName + ".\n" + e.Message;
                StartCoroutine(DelayedClearText(m_CreateAvatarErrorText, 4));
            }
        }

        /// <summary>
        /// A second selection of the same UUID within 0.4 seconds enters the world; for example,
        /// selecting at 10.0 and again at 10.3 passes because 10.0 &gt; 9.9. Otherwise the time and
        /// UUID are recorded and the user's values fill the form.
        /// </summary>
        private void OnUserSelected(UserSettings userSettings)
        {
            if (m_LastUUIDSelected == userSettings.UUID && m_LastClickedTime > Time.time - 0.4f)
            {
                OnButtonEnterWorld();
                return;
            }

            m_LastClickedTime = Time.time;
            m_LastUUIDSelected = userSettings.UUID;

            m_FirstNameInputField.text = userSettings.FirstName;
            m_LastNameInputField.text = userSettings.Lastname;
            m_HandleInputField.text = userSettings.Handle;
            m_InitialHostInputField.text = userSettings.InitialLaunchUri;
            // Stored so that ReadUserEntries reuses this user's UUID rather than creating a new
            // identity.
            m_GuidAlwaysInvisible.text = userSettings.UUID;
        }

        /// <summary>
        /// Follows the same double-selection rule as OnUserSelected, but entries are matched by
        /// prefab name, so two saved avatars with the same name count as one here.
        /// </summary>
        private void OnAvatarSelected(AvatarSettings avatarSettings)
        {
            if (m_LastAvatarSelected == avatarSettings.PrivateAvatarPrefabName && m_LastClickedTime > Time.time - 0.4f)
            {
                OnSelectAvatar();
                return;
            }

            m_LastClickedTime = Time.time;
            m_LastAvatarSelected = avatarSettings.PrivateAvatarPrefabName;

            m_AvatarResourceInputField.text = avatarSettings.PrivateAvatarUri;
            m_AvatarPrefabNameInputField.text = avatarSettings.PrivateAvatarPrefabName;
        }

        /// <summary>
        /// Reads the form fields, not the selected entry, so edits made after selecting are
        /// applied; invalid fields leave the current avatar unchanged.
        /// </summary>
        public void OnSelectAvatar()
        {
            AvatarSettings avatarSettings = ReadAvatarEntries();

            if (avatarSettings == null)
            {
                return;
            }

            AvatarSettings.global = avatarSettings;

            // set avatar
            UserRig.Instance.LoadAvatar();
        }

        /// <summary>
        /// Enters a scene with the form's user data; if validation fails nothing changes and the
        /// error text explains why.
        /// </summary>
        public void OnButtonEnterWorld()
        {
            UserSettings userSettings = ReadUserEntries();

            if (userSettings == null)
            {
                return;
            }

            UserSettings.global = userSettings;

            HopperRoot.Get<SceneHandler>().EnterScene();
        }

        /// <summary>
        /// Saves the form's user, then rebuilds the list so the file shows up.
        /// </summary>
        public void OnCreateNewUser()
        {
            UserSettings.Save(ReadUserEntries());
            InitializeUserList();
        }

        public void OnCreateNewAvatar()
        {
            AvatarSettings avatarSettings = ReadAvatarEntries();

            if (avatarSettings == null)
            {
                return;
            }
            // The default avatar is never saved here, since ListAvatarsInUI always adds it itself.
            if (avatarSettings.PrivateAvatarPrefabName == "avatar 2.0")
            {
                return;
            }

            AvatarSettings.Save(avatarSettings);
            InitializeAvatarList();
        }

        public void OnButtonExit()
        {
            ApplicationHelper.CloseApplication();
        }

        /// <summary>
        /// Validates the form and returns a new UserSettings, or returns null after showing an
        /// error for four seconds; first and last name are both required.
        /// </summary>
        public UserSettings ReadUserEntries()
        {
            // read user data and create text message
            string firstName = m_FirstNameInputField.text;
            string lastName = m_LastNameInputField.text;
            string handle = m_HandleInputField.text;
            string initialHost = m_InitialHostInputField.text;
            string avatarResource = m_AvatarResourceInputField.text;
            string prefabName = m_AvatarPrefabNameInputField.text;
            string readGuid = m_GuidAlwaysInvisible.text;

            if (firstName == "" || lastName == "")
            {
                m_CreateUserErrorText.text = "<color=red>Please give a first and last name to create a user profile!</color>";
                StartCoroutine(DelayedClearText(m_CreateUserErrorText, 4));
                return null;
            }

            // Char.IsLetterOrDigit also accepts non-Latin letters, while spaces, hyphens and
            // punctuation are rejected; for example, Ab-c fails.
            if (firstName.Any(ch => !Char.IsLetterOrDigit(ch)) || lastName.Any(ch => !Char.IsLetterOrDigit(ch)))
            {
                m_CreateUserErrorText.text = "<color=red>The user name may not contain any special characters</color>\nPlease only use a-z, A-Z, 0-9!";
                StartCoroutine(DelayedClearText(m_CreateUserErrorText, 4));
                return null;
            }

            // Guid.Parse throws for empty or malformed text, so unless the hidden field holds a
            // valid GUID, a fresh one is made in the braced B format.
            bool storedUUIDIsInvalid = false;
            try
            {
                System.Guid.Parse(readGuid);
            }
            catch (Exception)
            {
                storedUUIDIsInvalid = true;
            }

            UserSettings userSettings = new UserSettings()
            {
                // generate new GUID or use existing
                UUID = storedUUIDIsInvalid ? System.Guid.NewGuid().ToString("B") : readGuid,
                FirstName = firstName,
                Lastname = lastName,
                Handle = handle,
                InitialLaunchUri = initialHost
            };

            return userSettings;
        }

        /// <summary>
        /// Returns settings for the default avatar whenever its name is typed, ignoring the
        /// resource field. Otherwise both fields must be non-empty, with the resource checked
        /// first, and null is returned after the error is shown.
        /// </summary>
        public AvatarSettings ReadAvatarEntries()
        {
            var readResource = m_AvatarResourceInputField.text;
            var readPrefabname = m_AvatarPrefabNameInputField.text;

            if (readPrefabname == "avatar 2.0")
            {
                return new AvatarSettings()
                {
                    PrivateAvatarUri = "",
                    PrivateAvatarPrefabName = "avatar 2.0"
                };
            }

            if (readResource == "")
            {
                m_CreateAvatarErrorText.text = "<color=red>Please provide an asset bundle link!</color>";
                StartCoroutine(DelayedClearText(m_CreateAvatarErrorText, 4));
                return null;
            }
            if (readPrefabname == "")
            {
                m_CreateAvatarErrorText.text = "<color=red>Please provide an avatar prefab name!</color>";
                StartCoroutine(DelayedClearText(m_CreateAvatarErrorText, 4));
                return null;
            }

            AvatarSettings avatarSettings = new AvatarSettings()
            {
                PrivateAvatarUri = readResource,
                PrivateAvatarPrefabName = readPrefabname
            };

            return avatarSettings;
        }

        /// <summary>
        /// Clears the field after delay seconds of scaled game time, whatever the field shows at
        /// that moment.
        /// </summary>
        IEnumerator DelayedClearText(TMP_Text textField, float delay)
        {
            yield return new WaitForSeconds(delay);
            textField.text = "";
        }
    }
}
