using System;
using System.Collections.Generic;
using System.Linq;

namespace BrowserSubProcess
{
    /// <summary>
    /// Holds the interface texts for every language in one dictionary. Each key is the language
    /// code, a dot and the text name, for example "en.copy".
    /// </summary>
    class LanguageHelper
    {
        /// <summary>
        /// Picks which language getText reads. Only "de", "en" and "cs" have entries, so any other value
        /// makes getText return empty strings.
        /// </summary>
        public static string language = "de";
        /// <summary>
        /// Shared by the whole process and filled once by Init.
        /// </summary>
        public static Dictionary<string, string> langs = new Dictionary<string, string>();
        
        /// <summary>
        /// Must run before getText, or every lookup returns an empty string.
        /// </summary>
        public static void Init()
        {
            // Dictionary.Add throws on a key that is already present, so a second call would fail
            // on the first entry. Returning early makes repeated calls harmless.
            if(langs.Count>0)
            {
                return;
            }

            langs.Add("de.newtab", "Öffne Link in neuem Tab");
            langs.Add("en.newtab", "Open link in new tab");
            langs.Add("cs.newtab", "Otevøít na nové kartì");

            langs.Add("de.copylink", "Link - Adresse kopieren");
            langs.Add("en.copylink", "Copy link address");
            langs.Add("cs.copylink", "Kopírovat adresu odkazu");

            langs.Add("de.saveimage", "Ausgewähltes Bild speichern");
            langs.Add("en.saveimage", "Save selected image");
            langs.Add("cs.saveimage", "Uložit vybraný obrázek");

            langs.Add("de.copy", "Kopieren");
            langs.Add("en.copy", "Copy");
            langs.Add("cs.copy", "Kopírovat");

            langs.Add("de.paste", "Einfügen");
            langs.Add("en.paste", "Paste");
            langs.Add("cs.paste", "Vložit");

            langs.Add("de.print", "Drucken");
            langs.Add("en.print", "Print");
            langs.Add("cs.print", "Print");

            langs.Add("de.404Title", "Seite konnte nicht geladen werden:");
            langs.Add("en.404Title", "Failed to load page:");
            langs.Add("cs.404Title", "Stránku se nezdaøilo naèíst:");

            langs.Add("de.404Description", "404 Resource derzeit nicht verfügbar.");
            langs.Add("en.404Description", "404 resource is not available.");
            langs.Add("cs.404Description", "404 Zdroj není k dispozici");

            langs.Add("de.500Title", "Seite konnte nicht geladen werden:");
            langs.Add("en.500Title", "Failed to load page:");
            langs.Add("cs.500Title", "Stránku se nezdaøilo naèíst:");

            langs.Add("de.500Description", "500 Interner Proxy Serverfehler.");
            langs.Add("en.500Description", "500 Internale Proxy server error.");
            langs.Add("cs.500Description", "500 Interní chyba proxy serveru.");

            langs.Add("de.523Title", "Seite konnte nicht geladen werden:");
            langs.Add("en.523Title", "Failed to load page:");
            langs.Add("cs.523Title", "Stránku se nezdaøilo naèíst:");

            langs.Add("de.523Description", "Der angegebene Servername steht derzeit nicht zur Verfügung.");
            langs.Add("en.523Description", "The provided server name is not available.");
            langs.Add("cs.523Description", "Zadaný název serveru není k dispozici.");

            langs.Add("de.501Title", "Not Implemented");
            langs.Add("en.501Title", "Not Implemented");
            langs.Add("cs.501Title", "Not Implemented");

            langs.Add("de.501Description", "Die Funktionalität, um die Anfrage zu bearbeiten, wird von diesem Server nicht bereitgestellt.");
            langs.Add("en.501Description", "The server either does not recognize the request method, or it lacks the ability to fulfill the request.");
            langs.Add("cs.501Description", "Server buï nerozpoznal požadavek nebo nemá možnost požadavek splnit.");

            langs.Add("de.502Title", "Bad Gateway");
            langs.Add("en.502Title", "Bad Gateway");
            langs.Add("cs.502Title", "Bad Gateway");

            langs.Add("de.502Description", "Der Server konnte seine Funktion als Gateway oder Proxy nicht erfüllen, weil er seinerseits eine ungültige Antwort erhalten hat.");
            langs.Add("en.502Description", "The server was acting as a gateway or proxy and received an invalid response from the upstream server.");
            langs.Add("cs.502Description", "Server, který funguje jako brána nebo proxy, obdržel neplatnou odpovìï od serveru na protistranì.");

            langs.Add("de.503Title", " Service nicht Verfügbar");
            langs.Add("en.503Title", " Service Unavailable");
            langs.Add("cs.503Title", "Služba je nedostupná");

            langs.Add("de.503Description", "Der Server steht temporär nicht zur Verfügung.");
            langs.Add("en.503Description", "The server is currently unavailable (because it is overloaded or down for maintenance). Generally, this is a temporary state.");
            langs.Add("cs.503Description", "Server je v souèasné dobì nedostupný (buï je pøetížen nebo byl odstaven z dùvodu údržby). Jde jen o doèasný stav.");

            langs.Add("de.504Title", "Gateway Time-out");
            langs.Add("en.504Title", "Gateway Time-out");
            langs.Add("cs.504Title", "Gateway Time-out");

            langs.Add("de.504Description", "Der Server konnte seine Funktion als Gateway oder Proxy nicht erfüllen, weil er innerhalb einer festgelegten Zeitspanne keine Antwort von seinerseits benutzten Servern oder Diensten erhalten hat.");
            langs.Add("en.504Description", "The server was acting as a gateway or proxy and did not receive a timely response from the upstream server.");
            langs.Add("cs.504Description", "Server, který funguje jako brána nebo proxy, neobdržel vèasnou odpovìï od serveru na protistranì.");

            langs.Add("de.505Title", "HTTP Version wird nicht unterstützt");
            langs.Add("en.505Title", "HTTP Version not supported");
            langs.Add("cs.505Title", "Verze HTTP není podporována");

            langs.Add("de.505Description", "Die benutzte HTTP-Version wird vom Server nicht unterstützt oder abgelehnt.");
            langs.Add("en.505Description", "The server does not support the HTTP protocol version used in the request.");
            langs.Add("cs.505Description", "Server nepodporuje verzi protokolu HTTP, která je použita v žádosti.");

            langs.Add("de.506Title", "Variant Also Negotiates");
            langs.Add("en.506Title", "Variant Also Negotiates");
            langs.Add("cs.506Title", "Variant Also Negotiates");

            langs.Add("de.506Description", "Die Inhaltsvereinbarung der Anfrage ergibt einen Zirkelbezug.");
            langs.Add("en.506Description", "Transparent content negotiation for the request results in a circular reference.");
            langs.Add("cs.506Description", "Obsah požadavku obsahuje nepovolený cyklický odkaz.");

            langs.Add("de.507Title", "Nicht genügent Speicher");
            langs.Add("en.507Title", "Insufficient Storage");
            langs.Add("cs.507Title", "Nedostaèné úložištì");

            langs.Add("de.507Description", "Die Anfrage konnte nicht bearbeitet werden, weil der Speicherplatz des Servers dazu zurzeit nicht mehr ausreicht.");
            langs.Add("en.507Description", "The server is unable to store the representation needed to complete the request.");
            langs.Add("cs.507Description", "Žádost nemohla být zpracována, protože úložný prostor serveru je nedostateèný.");

            langs.Add("de.508Title", "Loop Erkannt");
            langs.Add("en.508Title", "Loop Detected");
            langs.Add("cs.508Title", "Detekována smyèka");

            langs.Add("de.508Description", "Die Operation wurde nicht ausgeführt, weil die Ausführung in eine Endlosschleife gelaufen wäre.");
            langs.Add("en.508Description", "The server detected an infinite loop while processing the request.");
            langs.Add("cs.508Description", "Bìhem zpracování požadavku server zjistil nekoneènou smyèku.");

            langs.Add("de.509Title", " Bandbreitenlimit erreicht");
            langs.Add("en.509Title", " Bandwidth Limit Exceeded");
            langs.Add("cs.509Title", " Šíøka pásma pøekroèena");

            langs.Add("de.509Description", "Die Anfrage wurde verworfen, weil sonst die verfügbare Bandbreite überschritten würde.");
            langs.Add("en.509Description", "The request was thrown away because the available bandiwdth would be out of limits.");
            langs.Add("cs.509Description", "Žádost byla odmítnuta z dùvodu pøekroèení dostupné šíøky pásma.");

            langs.Add("de.510Title", "Nicht erweitert");
            langs.Add("en.510Title", "Not Extended");
            langs.Add("cs.510Title", "Není rozšíøeno");

            langs.Add("de.510Description", "Die Anfrage enthält nicht alle Informationen, die die angefragte Server-Extension zwingend erwartet.");
            langs.Add("en.510Description", "Further extensions to the request are required for the server to fulfill it.");
            langs.Add("cs.510Description", "Žádost neobsahuje všechny informace, které jsou nutné k rozšíøení serveru.");

            langs.Add("de.511Title", "Betzwerkauthentifizierung benötigt");
            langs.Add("en.511Title", "Network Authentication Required");
            langs.Add("cs.511Title", "Požadováné ovìøení sítì");

            langs.Add("de.511Description", "Der Client muss sich zuerst authentifizieren um Zugang zum Netzwerk zu erhalten.");
            langs.Add("en.511Description", "The client needs to authenticate to gain network access.");
            langs.Add("cs.511Description", "Klient musí být ovìøen pro získání pøístupu k síti.");

            // Each text name needs one entry per language; a language without the key gets an
            // empty string from getText, not a fallback to another language.
            langs.Add("de.CertificateTitle", "Seite konnte nicht geladen werden:");
            langs.Add("en.briCertificateTitle", "Failed to load page:");
            langs.Add("cs.briCertificateTitle", "Stránku se nezdaøilo naèíst:");
            
            langs.Add("de.CertificateDescription", "Das Zertifikat der Seite ist nicht gültig oder nicht korrekt zertifiziert.");
            langs.Add("en.CertificateDescription", "The certificate of the site is not valid or certified in the right way.");
            langs.Add("cs.CertificateDescription", "Certifikát stránky není platný nebo není certifikována správným zpùsobem.");

            langs.Add("de.quotaExceededTitle", "Guthaben aufgebraucht:");
            langs.Add("en.quotaExceededTitle", "Quota exceeded:");
            langs.Add("cs.quotaExceededTitle", "Kredit vyèerpán:");

            langs.Add("de.quotaExceededDescription", "Dein Guthaben ist abgelaufen, bitte kaufe neues." +
                "Um neues Guthaben zu kaufen klicke einfach auf den Guthaben Indikator oben rechts.");
            langs.Add("en.quotaExceededDescription", "Your quota is exceeded, please buy new quota." +
                "To buy new quota just click on the quota view on the top right.");
            langs.Add("cs.quotaExceededDescription", "Platnost kreditu je vyèerpána. Chcete-li koupit nový pøídìl, kliknìte na ikonu kreditu vpravo nahoøe.");

            langs.Add("de.error", "Fehler");
            langs.Add("en.error", "Error");
            langs.Add("cs.error", "Chyba");

            langs.Add("de.cantuseproxyTitle", "Seite konnte nicht geladen werden:");
            langs.Add("en.cantuseproxyTitle", "Failed to load page:");
            langs.Add("cs.cantuseproxyTitle", "Stránku se nezdaøilo naèíst:");

            langs.Add("de.cantuseproxy", "Bei der Benutzung des VPN Servers ist ein Fehler aufgetreten, auch könnte Ihr Quota abgelaufen sein oder Ihre Benutzerdaten stimmen nicht."+
                                        "Bitte pürfen Sie ihre Daten oder versuchen Sie es mit einen anderen Proxy Server.");
            langs.Add("en.cantuseproxy", "There is an error using this VPN, or within your login data, please check your login data, quota or try to use another VPN server.");
            langs.Add("cs.cantuseproxy", "Pøi použití tohoto VPN serveru nebo pøihlašovacích údajù se vyskytla chyba, zkontrolujte prosím pøihlašovací údaje, kredit nebo zkuste použít jiný VPN server.");

            langs.Add("de.noconnectionTitle", "Verbindung fehlgeschlagen:");
            langs.Add("en.noconnectionTitle", "Connection could not be established:");
            langs.Add("cs.noconnectionTitle", "Pøipojení nelze vytvoøit:");

            // Some texts use HTML entities and <br/> tags, so they are meant to be placed in HTML
            // pages, where the entities show as the intended letters.
            langs.Add("de.noconnectionDescription", "Es konnte keine Verbindung zu der Webseite hergestellt werden, bitte pr&uuml;fen Sie, ob Ihr Ger&auml;t mit dem In"+
                                                   "ternet verbunden ist.");
            langs.Add("en.noconnectionDescription", "No connection to the website could be established, please check if the device you are using is connected to the internet.");
            langs.Add("cs.noconnectionDescription", "Nebylo možné vytvoøit internetové pøipojení, zkontrolujte, zda je zaøízení, které používáte, pøipojeno k internetu.");

            // The "banking." part belongs to the text name, so callers pass
            // "banking.addtowhitelisttitle" to getText.
            langs.Add("en.banking.addtowhitelisttitle", "Attention!");
            langs.Add("de.banking.addtowhitelisttitle", "Achtung!");
            langs.Add("cs.banking.addtowhitelisttitle", "Upozornění!");

            langs.Add("en.banking.addtowhitelisttitlemalware", "Attention phishing!");
            langs.Add("de.banking.addtowhitelisttitlemalware", "Achtung Phishing!");
            langs.Add("cs.banking.addtowhitelisttitlemalware", "Pozor phishing!");

            // The literal # in these texts is not replaced in this class; whoever shows the text
            // has to put the site name in its place.
            langs.Add("en.banking.addtowhitelisttext", "The site (#) was checked against phishing and is safe but not known to the BankingBrowser yet!"+
                                                       "<br/>Do you want to mark it as save and add it to the whitelist?");
            langs.Add("de.banking.addtowhitelisttext", "Die Seite (#) wurde auf Phishing gepr&uuml;ft und ist sicher, aber dem BankingBrowser noch unbekannt!" +
                                                        "<br/>Wollen Sie die Seite als sicher markieren und zur Whitelist hinzuf&uuml;gen?");

            langs.Add("cs.banking.addtowhitelisttext", "Stránka (#) není bankovnímu prohlížeči známá! Chcete ji označit jako bezpečnou a přidat do whitelist? ");

            langs.Add("en.banking.ismalware", "The site (#) was identified as phishing!" +
                                              "<br/>Do you really want to mark it as save and add it to the whitelist?");
            langs.Add("de.banking.ismalware", "Die Seite (#) ist als Phishing identifiziert worden!" +
                                              "<br/>Wollen Sie die Seite als sicher markieren und zur Whitelist hinzuf&uuml;gen?");

            langs.Add("cs.banking.ismalware", "Na stránce (#) byl nalezen phishing! <br/> Opravdu Chcete ji označit jako bezpečnou a přidat do whitelist?");

            langs.Add("en.banking.ispossiblemalware", "The site (#) maybe contains phishing!" +
                  "<br/>Do you really want to mark it as save and add it to the whitelist?");
            langs.Add("de.banking.ispossiblemalware", "Die Seite (#) beinhaltet eventuell Phishing!" +
                                              "<br/>Wollen Sie die Seite als sicher markieren und zur Whitelist hinzuf&uuml;gen?");

            langs.Add("cs.banking.ispossiblemalware", "Stránka (#) mùže obsahovat phishing! <br/> Opravdu ji chcete oznaèit a pøidat do whitelist?");

            langs.Add("en.banking.siteissafe", "The site is safe");
            langs.Add("de.banking.siteissafe", "Die Seite ist sicher");
            langs.Add("cs.banking.siteissafe", "Stránka je bezpečná");

            langs.Add("en.banking.closetab", "Close Tab");
            langs.Add("de.banking.closetab", "Tab schlie&szlig;en");
            langs.Add("cs.banking.closetab", "Zavřít");

            langs.Add("de.banking.whitelisterror", "Seite unbekannt!");
            langs.Add("en.banking.whitelisterror", "Unknown website!");
            langs.Add("cs.banking.whitelisterror", "Neznámá stránka!");
        }

        /// <summary>
        /// Builds the key from the current language and the given name, for example language "cs"
        /// and name "error" give "cs.error". A missing key, or a missing dictionary, yields an
        /// empty string, never an exception.
        /// </summary>
        public static string getText(String variable)
        {
            if (langs != null && langs.ContainsKey(language + "." + variable))
                return langs[language + "." + variable];

            return "";
        }

    }
    
}
