namespace AlbeLix.Interfaces
{
    /// <summary>
    /// Interface für die Settings.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Sprachkürzel
        /// </summary>
        string Language { get; set; }

        /// <summary>
        /// Version der BalanceTime-Settings
        /// </summary>
        double Version { get; set; }

        /// <summary>
        /// Ist die automatische updatesuche aktiv
        /// </summary>
        bool IsAutomaticUpdateEnabled { get; set; }

        /// <summary>
        /// MainWindow Breite
        /// </summary>
        double? MainWindowWidth { get; set; }

        /// <summary>
        /// MainWindow Höhe
        /// </summary>
        double? MainWindowHeight { get; set; }

        /// <summary>
        /// MainWindow x-Position
        /// </summary>
        double? MainWindowLeft { get; set; }

        /// <summary>
        /// MainWindow y-Position
        /// </summary>
        double? MainWindowTop { get; set; }

        /// <summary>
        /// Ob das Programm im Vollbild (ggf. mit Slideplayer) gestartet wurde
        /// </summary>
        bool IsMainWindowMaximized { get; set; }

        /// <summary>
        /// Abgelaufen
        /// </summary>
        bool IsExpired { get; set; }

        /// <summary>
        /// Settings ersetzen beim neustart
        /// </summary>
        bool ReplaceSettingsOnRestart { get; set; }

        /// <summary>
        /// Speichert die aktuellen Einstellungen
        /// </summary>
        void Save();
    }
}
