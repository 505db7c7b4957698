using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace AlbeLix.Helper;

/// <summary>
///     Helper class for everything related to network communication.
/// </summary>
public class InternetHelper
{
    /// <summary>
    /// Content type for url encoded paramters.
    /// </summary>
    public const string UrlEncoded = "application/x-www-form-urlencoded";

    /// <summary>
    /// Indicates that this request will create a new resource.
    /// </summary>
    public const string MethodPost = "POST";

    /// <summary>
    /// Indicates that this request reads data from a specified resource.
    /// </summary>
    public const string MethodGet = "GET";

    /// <summary>
    /// Property that is indicating if the Server of Obrotia are reachable.
    /// </summary>
    public static bool IsOnline
    {
        get
        {
            try
            {
                // If we are offline, or network is down then this call will fail
                string url = "https://obrotia.example/IsObrotiaOnline.txt";

                // Any failure here, whether DNS, timeout, TLS or HTTP error, is caught below and
                // reported as offline rather than thrown.
                using (WebClient client = new WebClient())
                {
                    string s = client.DownloadString(url);

                    // Only the exact body "yes" counts as online; surrounding whitespace or a
                    // trailing newline makes this false.
                    if (s == "yes")
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Open the given url with the default browser on windows operating system.
    /// </summary>
    /// <param name="website">Address to open with the default browser.</param>
    public static bool OpenUrl(string website)
    {
        // Set just before the bare-URL attempt so the inner catch can tell whether that attempt
        // already failed and must not be repeated.
        bool secondTry = false;

        try
        {
            try
            {
                string browserPath = GetDefaultBrowserPath();

                if (!string.IsNullOrEmpty(browserPath))
                {
                    System.Diagnostics.Process.Start(browserPath, website);
                }
                else
                {
                    secondTry = true;
                    System.Diagnostics.Process.Start(website);
                }
            }
            catch (Exception)
            {
                // When the bare-URL start was the call that failed, rethrowing skips a duplicate
                // attempt and goes straight to the outer fallbacks.
                if (secondTry)
                {
                    throw;
                }

                // Reached when the registry browser path failed to launch; the shell then resolves
                // the URL through its own association.
                System.Diagnostics.Process.Start(website);
            }
        }
        catch (Exception)
        {
            try
            {
                // Try to open on win 11 with edge
                if (WindowsVersionHelper.Version >= WindowsVersion.Win11)
                {
                    System.Diagnostics.Process.Start("microsoft-edge:" + website);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                try
                {
                    string explorerPath = GetInternetExplorerPath();

                    // If no Internet Explorer executable is found, nothing is started and the
                    // method still returns true, so true does not prove a browser opened.
                    if (!string.IsNullOrEmpty(explorerPath) && File.Exists(explorerPath))
                    {
                        System.Diagnostics.Process.Start(explorerPath, website);
                    }
                }
                catch (Exception)
                {
                    // This is the only path that returns false: every earlier attempt failed and
                    // starting Internet Explorer threw as well.
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Gets the internet explorer file path
    /// </summary>
    /// <returns>internet explorer file paths, if it cannot find it null is returned</returns>
    private static string GetInternetExplorerPath()
    {
        // The 64-bit Program Files folder is checked first; the x86 folder is only tried on 64-bit
        // systems when the first path is missing.
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Internet Explorer\\iexplore.exe");

        if (File.Exists(path))
        {
            return path;
        }
        else
        {
            if (WindowsVersionHelper.Is64bit())
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Internet Explorer\\iexplore.exe");
                if (File.Exists(path))
                {
                    return path;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Returns the path of the default browser on the windows system.
    /// </summary>
    /// <returns>a full path of the default browser as string or NULL</returns>
    private static string GetDefaultBrowserPath()
    {
        string browserPath = null;

        #region Get path by user default browser program

        // The per-user UserChoice key is read first, so a browser chosen by the user wins over the
        // machine-wide http handler below.
        RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\shell\Associations\UrlAssociations\http\UserChoice", false);

        // A present key without a "Progid" value makes ToString throw a NullReferenceException,
        // which this method does not catch; OpenUrl's catch handles it.
        string browserProgid = regKey?.GetValue("Progid").ToString();

        if (!string.IsNullOrEmpty(browserProgid))
        {
            regKey.Dispose();
            regKey = Registry.ClassesRoot.OpenSubKey(browserProgid + @"\shell\open\command");

            string command = regKey?.GetValue("").ToString();

            if (!string.IsNullOrEmpty(command))
            {
                // The command string usually holds the executable plus arguments such as "%1";
                // only the executable path is kept.
                PathHelper.GetPathAndArguments(command, out string path, out _);

                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    browserPath = path;
                }
            }
        }

        #endregion

        #region Get 32-bit path by global default browser program

        // The machine-wide http handler is consulted only when the user choice yields no existing
        // file.
        if (string.IsNullOrEmpty(browserPath))
        {
            regKey?.Dispose();
            regKey = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);

            string command = regKey?.GetValue("").ToString();

            if (!string.IsNullOrEmpty(command))
            {
                PathHelper.GetPathAndArguments(command, out string path, out _);

                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    browserPath = path;
                }
            }
        }

        #endregion

        regKey?.Dispose();
        return browserPath;
    }


    /// <summary>
    ///     Check if a given email is valid.
    ///     only a email with this format is valid: [word]@[word].[2 to 13 letters] 
    /// </summary>
    /// <param name="email">a email as <see langword="string" /> that will be checked.</param>
    /// <returns><see langword="true" /> if the email is valid.</returns>
    public static bool IsEmailValidRegex(string email)
    {
        // Null and empty input are rejected up front so the IndexOf call below never sees null.
        if (string.IsNullOrEmpty(email))
        {
            return false;
        }

        try
        {
            // Return true if email is in valid e-mail format.
            int index = email.IndexOf("@");
            // An "@" at position 0 (empty local part) or no "@" at all is invalid.
            if (index > 0)
            {
                if (email.Substring(0, index).Contains("+"))
                {
                    int index2 = email.Substring(0, index).IndexOf("+");
                    string mailSub = email.Substring(0, index2) + email.Substring(index);
                    // The pattern accepts a domain ending in 2 to 13 letters, or a bracketed
                    // IPv4-style literal ending in 1 to 3 digits.
                    return Regex.IsMatch(mailSub,
                                @"^([\w-\.%]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,13}|[0-9]{1,3})(\]?)$");
                }
                else
                {
                    return Regex.IsMatch(email,
                                @"^([\w-\.%]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,13}|[0-9]{1,3})(\]?)$");
                }
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Performs a simple web request with get method.
    /// </summary>
    /// <param name="url">The url must be an valid http or https address</param>
    /// <param name="parameters">The parameters that should attached to the url for the request</param>
    /// <param name="timeout">A timeout in milliseconds after the call should be aborted</param>
    /// <returns>The response of the server.</returns>
    public static async Task<string> GetRequest(string url, Dictionary<string, string> parameters = null, int timeout = 15000)
    {
        // Each call builds and disposes its own handler and client, so no connection is reused
        // between requests.
        HttpClientHandler handler = new HttpClientHandler
        {
            MaxAutomaticRedirections = 10
        };

        using (HttpClient httpClient = new HttpClient(handler))
        {
            httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);
            string baseUrl = BuildUrl(url, parameters);
            // The status code is not checked; an error page body is returned like a successful
            // one. A timeout surfaces as a TaskCanceledException.
            var response = await httpClient.GetAsync(baseUrl);
            return await response.Content.ReadAsStringAsync();
        }
    }

    /// <summary>
    /// Performs a simple web request with post method.
    /// </summary>
    /// <param name="url">The url must be an valid http or https address</param>
    /// <param name="parameters">The parameters should be posted to the url.</param>
    /// <param name="timeout">A timeout in milliseconds after the call should be aborted</param>
    /// <returns>The response of the server.</returns>
    public static async Task<string> PostRequest(string url, Dictionary<string, string> parameters = null, int timeout = 15000)
    {
        HttpClientHandler handler = new HttpClientHandler
        {
            MaxAutomaticRedirections = 10
        };

        using (HttpClient httpClient = new HttpClient(handler))
        {
            httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);
            // A null dictionary sends an empty form body instead of throwing.
            var content = new FormUrlEncodedContent(parameters ?? new Dictionary<string, string>());
            var response = await httpClient.PostAsync(url, content);
            return await response.Content.ReadAsStringAsync();
        }
    }

    /// <summary>
    /// Build url with encoded url parameters.
    /// </summary>
    public static string BuildUrl(string url, Dictionary<string, string> parameters)
    {
        // A null dictionary returns the URL unchanged; an empty one also does, because the loop
        // never runs.
        if (parameters == null)
        {
            return url;
        }

        // The URL is assumed to carry no query yet, since "?" is always added before the first
        // parameter.
        StringBuilder getRequest = new StringBuilder();
        getRequest.Append(url);

        bool firstParameter = true;

        foreach (string key in parameters.Keys)
        {
            if (firstParameter)
            {
                firstParameter = false;
                getRequest.Append("?");
            }
            else
            {
                getRequest.Append("&");
            }

            parameters.TryGetValue(key, out string value);

            // Null values are rejected because Uri.EscapeDataString throws on null; empty strings
            // pass and produce "key=".
            if (value == null)
            {
                throw new Exception("Parameter Hashmap corrupt!");
            }

            // Keys and values are percent-encoded separately, e.g. "a b"="x&y" becomes
            // "a%20b=x%26y".
            getRequest.Append(Uri.EscapeDataString(key));
            getRequest.Append("=");
            getRequest.Append(Uri.EscapeDataString(value));
        }

        return getRequest.ToString();
    }
}
