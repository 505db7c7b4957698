/*
 * Window geometry, language, update and expiry settings stored as a JSON file. Load or Load<T>
 * reads the file and records its path on the instance, so that a later Save writes back to the
 * same file. All of these calls share one static lock.
 */
using AlbeLix.Interfaces;
using System;
using System.IO;

namespace AlbeLix.Models {
  public class BaseSettings : ISettings {
    protected string SettingsPath;
    public string Language { get; set; }
    public double Version { get; set; }

    public double? MainWindowWidth { get; set; }
    public double? MainWindowHeight { get; set; }

    public double? MainWindowLeft { get; set; }
    public double? MainWindowTop { get; set; }
    public bool IsAutomaticUpdateEnabled { get; set; } = true;
    public bool ReplaceSettingsOnRestart { get; set; } = false;
    public bool IsMainWindowMaximized { get; set; }
    public bool IsExpired { get; set; }

    /// <summary>
    /// The parameterless constructor leaves SettingsPath null until Load sets it.
    /// </summary>
    public BaseSettings(string path) {
      SettingsPath = path;
    }

    public BaseSettings() { }

    /// <summary>
    /// The lock is static, so saves and loads on any instance or subclass never run at the same
    /// time, even for different files.
    /// </summary>
    protected static readonly object Lock = new object();

    public virtual void Save() {
      lock (Lock) {
        Helper.SerializationHelper.JsonSerializeToFile(this, SettingsPath);
      }
    }

    /// <summary>
    /// Returns null when the file does not exist, and also when deserialization yields null.
    /// </summary>
    public static BaseSettings Load(string filePath) {
      lock (Lock) {
        if (File.Exists(filePath)) {
          var settings = Helper.SerializationHelper.JsonDeserializeFromFile<BaseSettings>(filePath);
          if (settings != null) {
            settings.SettingsPath = filePath;
          }

          return settings;
        }

        return null;
      }
    }

    /// <summary>
    /// Deserializes as T so that a subclass's extra properties are read. It uses the same path and
    /// null rules as Load.
    /// </summary>
    public static T Load<T>(string filePath) where T : BaseSettings {
      lock (Lock) {
        if (File.Exists(filePath)) {
          var settings = Helper.SerializationHelper.JsonDeserializeFromFile<T>(filePath);
          if (settings != null) {
            settings.SettingsPath = filePath;
          }
          
          return settings;
        }

        return null;
      }
    }
  }
}
