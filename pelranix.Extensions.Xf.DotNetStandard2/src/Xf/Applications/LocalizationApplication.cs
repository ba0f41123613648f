using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.Applications
{
    /// <summary>
    /// Xamarin.Froms-Applicationklasse mit Unterstützung für mehrsprachigem Anzeigen der Benutzeroberfläche.
    /// </summary>
    public abstract class LocalizationApplication : Application
    {
        /// <summary>
        /// Null means no language has been chosen yet, so CurrentLanguage falls back to
        /// DefaultLanguage.
        /// </summary>
        string m_CurrentLanguage;
        /// <summary>
        /// Gets the available languages.
        /// </summary>
        /// <value>The available languages.</value>
        public abstract List<string> AvailableLanguages { get;}
        /// <summary>
        /// Gets the default language.
        /// </summary>
        /// <value>The default language.</value>
        public abstract string DefaultLanguage {get;}
        /// <summary>
        /// Gets a value indicating whether [do before create after mainwindow at start up].
        /// Legt fest, ob DoBeforeCreateAfterMainwindow() direkt im Konstruktur oder später im Ereignis OnStart() aufgerufen wird.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [do before create after mainwindow at start up]; otherwise, <c>false</c>.
        /// </value>
        public abstract bool DoBeforeCreateAfterMainwindow_AtStartUp { get; }
        /// <summary>
        /// Erstellt das Hauptwindows (MainPage) der Anwendung
        /// </summary>
        protected abstract Page CreateMainPage();
        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        /// <value>The current language.</value>
        public string CurrentLanguage
        {
            get
            {
                // A null field reads as DefaultLanguage, but SetCurrentLanguage still compares
                // against null, so setting DefaultLanguage first time raises LanguageChanged.
                if (m_CurrentLanguage == null)
                {
                    return DefaultLanguage;
                }
                return m_CurrentLanguage;
            }
            set
            {
                SetCurrentLanguage(value, true);
            }
        }
        /// <summary>
        /// Tritt beim Ändern der Sprache ein.
        /// </summary>
        public event EventHandler LanguageChanged;
        /// <summary>
        /// Löst eine Ereignis LanguageChanged aus
        /// </summary>
        /// <param name="byUser">true, wen diese Sprachänderung durch den Benutzer direkt ausgelöst wird</param>
        protected virtual void OnLanguageChanged(bool byUser = true)
        {
            // Passes null instead of EventArgs.Empty, so handlers must not rely on the args.
            LanguageChanged?.Invoke(this, null);

            // LanguageChanged always fires first; LanguageChangedByUser follows only for
            // user-driven changes.
            if (byUser)
                OnLanguageChangedByUser();
        }
        /// <summary>
        /// Tritt auf, wenn der Benutzer eine neue Sprache selektier
        /// </summary>
        public event EventHandler LanguageChangedByUser;
        /// <summary>
        /// Löst ein Ereignis LanguageChangedByUser aus.
        /// </summary>
        protected virtual void OnLanguageChangedByUser()
        {
            LanguageChangedByUser?.Invoke(this, null);
        }    
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationApplication"/> class.
        /// </summary>
        public LocalizationApplication()
        {            
            // Runs from the base constructor, before a derived constructor body has run, so
            // overrides used here must not depend on derived fields.
            if(!DoBeforeCreateAfterMainwindow_AtStartUp)
                DoBeforeCreateAfterMainwindow();
        }        
        /// <summary>
        /// Nächste Sprache aus der Liste der verfügbaren Sprachen auswählen.
        /// Alle darstellende Seiten und Controls, die das Interface ILocalizationPage bzw ILocalizationControl
        /// oder LocalizationPage bzw LocalizationControl implementieren, werden neu interpretiert.
        /// </summary>
        /// <param name="byUser">true, wenn die Sprache durch den Benutzer aktiv ausgeswählt wird.</param>
        public void NextLanguage(bool byUser = true)
        {
            // A current language missing from the list gives -1 and restarts at the first entry;
            // the last entry wraps to the first. With three languages, index 1 moves to 2 and
            // index 2 moves to 0. An empty list throws on the indexer.
            int index = AvailableLanguages.IndexOf(CurrentLanguage);
            if (index < 0)
                index = 0;
            else if (index >= AvailableLanguages.Count - 1)
                index = 0;
            else
                ++index;

            // Goes through SetCurrentLanguage, so a one-entry list never raises an event.
            SetCurrentLanguage(AvailableLanguages[index], byUser);
        }
        /// <summary>
        /// Liest bzw schreibt die momentan aktive Sprache.
        /// Alle darstellende Seiten und Controls, die das Interface ILocalizationPage bzw ILocalizationControl
        /// oder LocalizationPage bzw LocalizationControl implementieren, werden neu interpretiert.
        /// </summary>
        /// <param name="value">Die neue Sprache.</param>
        /// <param name="byUser">true, wenn die Sprache durch den Benutzer aktiv ausgeswählt wird.</param>
        public virtual void SetCurrentLanguage(string value, bool byUser = true)
        {
            // Only an actual change of the stored value raises events; setting the same string
            // again is ignored.
            if (m_CurrentLanguage != value)
            {
                m_CurrentLanguage = value;
                OnLanguageChanged(byUser);
            }
        }
        /// <summary>
        /// Aktualisiert Sprache
        /// Alle darstellende Seiten und Controls, die das Interface ILocalizationPage bzw ILocalizationControl
        /// oder LocalizationPage bzw LocalizationControl implementieren, werden neu interpretiert.
        /// </summary>
        /// <param name="byUser">true, wenn die Sprache durch den Benutzer aktiv ausgeswählt wird.</param>
        public void RefreshLanguage(bool byUser = false)
        {

            // Raises LanguageChanged without changing the value, so pages re-read their texts;
            // byUser defaults to false here.
            OnLanguageChanged(byUser);
        }
        /// <summary>
        /// Wird vor Anlegen der neuen Hauptwindow (MainWindow) aufgerufen.
        /// </summary>
        protected virtual void BeforeMainWindowCreate()
        {           
        }
        /// <summary>
        /// Wird nach der Neuanlage der neuen Hauptwindow (MainWindow), aber vor der direkten
        /// Anzeige des Windows aufgerufen.
        /// </summary>
        protected virtual void AfterMainWindowCreate()
        {
        }
        /// <summary>
        /// Wird unmittelbar nach der Zuweisung der MainPage aufgerufen.
        /// </summary>
        protected virtual void AfterMainWindowAssigned()
        {
            // Re-applies the language to the newly assigned MainPage; overrides should call base
            // to keep this.
            RefreshLanguage();
        }
                
        /// <summary>
        /// With the startup flag set, the main page is built here instead of in the constructor.
        /// </summary>
        protected override void OnStart()
        {
            if (DoBeforeCreateAfterMainwindow_AtStartUp)
                DoBeforeCreateAfterMainwindow();
        }

        protected override void OnSleep()
        {           
        }

        protected override void OnResume()
        {
        }
        /// <summary>
        /// Erstellt das Hauptwindows (MainWindow) der Anwendung
        /// </summary>
        void DoBeforeCreateAfterMainwindow()
        {
            // Order matters: before hook, create page, after-create hook while still unassigned,
            // assign MainPage, then refresh the language.
            BeforeMainWindowCreate();
            Page mainPage = CreateMainPage();
            AfterMainWindowCreate();
            MainPage = mainPage;
            AfterMainWindowAssigned();
        }
    }
}
