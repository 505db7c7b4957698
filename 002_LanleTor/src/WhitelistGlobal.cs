/*
 * Keeps a default whitelist of site entries plus a working copy, loads the default from a
 * per-language JSON file, and can build those files from built-in domain lists. loadDefault fills
 * urlWhiteListDefault once and then replaces currentWhiteList with a copy of it. ResetWhiteList
 * makes the same copy, and Addentrytowhitelist changes only the copy. createDefault merges a
 * shared domain set with each per-language set and hands every merge to createlist, which probes
 * each domain, fetches a title and favicon, and writes the entries as JSON. Because createlist
 * clears and refills urlWhiteListDefault, after createDefault that set holds the last list
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace LanleTor
{
    public class WhitelistGlobal
    {
        /// <summary>
        /// Shared by loadDefault, createlist and ResetWhiteList. loadDefault replaces this set,
        /// while createlist clears it in place.
        /// </summary>
        public static HashSet<WhiteListEntry> urlWhiteListDefault = new HashSet<WhiteListEntry>();
        /// <summary>
        /// Rebuilt as a separate set by loadDefault and ResetWhiteList, so entries added here never
        /// reach the default set.
        /// </summary>
        public static HashSet<WhiteListEntry> currentWhiteList = new HashSet<WhiteListEntry>();

        public static void loadDefault(string path, string language)
        {
            // Loading happens only while the default set is empty, so once it holds entries, later
            // calls, even for another language, just recopy it. A null set makes the comparison
            // false and also skips loading.
            if (urlWhiteListDefault?.Count == 0)
            {
                // For example, path "C:\app" with language "de" gives "C:\app\Resources\Wlde.dat",
                // and a path already ending in a backslash gets no second one.
                path = path.EndsWith("\\") ? path + @"Resources\Wl" + language+ ".dat" : path + @"\Resources\Wl" + language + ".dat";
                FileStream fs = null;
                StreamReader re = null;
                string res = null;
                try
                {
                    // A missing or unreadable file is ignored, leaving res null and the default
                    // set as it was.
                    fs = new FileStream(path, FileMode.Open,FileAccess.Read);
                    re = new StreamReader(fs);
                    res = re.ReadToEnd();
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Both readers are closed whether or not reading succeeded.
                    re?.Close();
                    fs?.Close();
                }

                if (res != null)
                {
                    try
                    {
                        // A JSON null deserializes to null, which is replaced by an empty set.
                        urlWhiteListDefault = JsonConvert.DeserializeObject<HashSet<WhiteListEntry>>(res) ?? new HashSet<WhiteListEntry>();
                        var breakvalue = true;
                        // Removing from a HashSet inside foreach would invalidate the enumerator.
                        // So each null found ends the scan and starts a new one, until a full pass
                        // finds none.
                        while (breakvalue)
                        {
                            breakvalue = false;
                            foreach (var a in urlWhiteListDefault)
                            {
                                if (a == null)
                                {
                                    urlWhiteListDefault.Remove(a);
                                    breakvalue = true;
                                    break;
                                }
                            }
                        }
                        foreach (WhiteListEntry wle in urlWhiteListDefault)
                        {
                            // Domains are lowercased to match Addentrytowhitelist. An entry with a
                            // null domain throws here, and the catch leaves the entries after it
                            // as loaded.
                            wle.domain = wle.domain.ToLower();
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            // Runs whether or not loading took place, so every call resets the working copy.
            currentWhiteList = new HashSet<WhiteListEntry>(urlWhiteListDefault);
           
        }

    /// <summary>
    /// Merged with the shared set in createDefault to build Wlcs.dat.
    /// </summary>
    public static HashSet<string> urlWhiteListDefaultForCreationcs = new HashSet<string>()
        {
            "chip.cz",
            "airbank.cz",
            "gutmann.at",
            "creditas.cz",
            "citibank.cz",
            "commerzbank.cz",
            "ceb.cz",
            "cnb.cz",
            "csas.cz",
            "cmss.cz",
            "cmzrb.cz",
            "csob.cz",
            "db.com",
            "equabank.cz",
            "erasvet.cz",
            "expobank.cz",
            "fio.cz",
            "hsbc.cz",
            "hypotecnibanka.cz",
            "ingbank.cz",
            "jtbank.cz",
            "kb.cz",
            "mbank.cz",
            "modrapyramida.cz",
            "moneta.cz",
            "oberbank.cz",
            "postovabanka.sk",
            "ppfbanka.cz",
            "rsts.cz",
            "rb.cz",
            "home.saxo",
            "sberbankcz.cz",
            "wspk.cz",
            "burinka.cz",
            "unicreditbank.cz",
            "vr-bank.cz",
            "wuestenrot.cz",
        };

        /// <summary>
        /// Shared base merged into every language file by createDefault. A literal written twice is
        /// kept once, because the collection is a HashSet.
        /// </summary>
        public static HashSet<string> urlWhiteListDefaultForCreation = new HashSet<string>()
        {
            "localhost",
            "127.0.0.1",
            "google.com",
            "google.ac",
            "google.ad",
            "google.ae",
            "google.af",
            "google.ag",
            "google.ai",
            "google.al",
            "google.am",
            "google.ao",
            "google.ar",
            "google.as",
            "google.at",
            "google.au",
            "google.az",
            "google.ba",
            "google.bd",
            "google.be",
            "google.bf",
            "google.bg",
            "google.bh",
            "google.bi",
            "google.bj",
            "google.bn",
            "google.bo",
            "google.br",
            "google.bs",
            "google.bt",
            "google.bw",
            "google.by",
            "google.bz",
            "google.ca",
            "google.kh",
            "google.cc",
            "google.cd",
            "google.cf",
            "google.cat",
            "google.cg",
            "google.ch",
            "google.ci",
            "google.ck",
            "google.cl",
            "google.cm",
            "google.cn",
            "google.co",
            "google.co",
            "google.cr",
            "google.cu",
            "google.cv",
            "google.cx",
            "google.cy",
            "google.cz",
            "google.de",
            "google.dj",
            "google.dk",
            "google.dm",
            "google.do",
            "google.dz",
            "google.ec",
            "google.ee",
            "google.eg",
            "google.es",
            "google.et",
            "google.eu",
            "google.fi",
            "google.fj",
            "google.fm",
            "google.fr",
            "google.ga",
            "google.ge",
            "google.gf",
            "google.gg",
            "google.gh",
            "google.gi",
            "google.gl",
            "google.gm",
            "google.gp",
            "google.gr",
            "google.gt",
            "google.gy",
            "google.hk",
            "google.hn",
            "google.hr",
            "google.ht",
            "google.hu",
            "google.id",
            "google.iq",
            "google.ie",
            "google.il",
            "google.im",
            "google.in",
            "google.io",
            "google.is",
            "google.it",
            "google.je",
            "google.jm",
            "google.jo",
            "google.jp",
            "google.ke",
            "google.ki",
            "google.kg",
            "google.kr",
            "google.kw",
            "google.kz",
            "google.la",
            "google.lb",
            "google.lc",
            "google.li",
            "google.lk",
            "google.ls",
            "google.lt",
            "google.lu",
            "google.lv",
            "google.ly",
            "google.ma",
            "google.md",
            "google.me",
            "google.mg",
            "google.mk",
            "google.ml",
            "google.mm",
            "google.mn",
            "google.ms",
            "google.mt",
            "google.mu",
            "google.mv",
            "google.mw",
            "google.mx",
            "google.my",
            "google.mz",
            "google.na",
            "google.ne",
            "google.nf",
            "google.ng",
            "google.ni",
            "google.nl",
            "google.no",
            "google.np",
            "google.nr",
            "google.nu",
            "google.nz",
            "google.om",
            "google.pk",
            "google.pa",
            "google.pe",
            "google.ph",
            "google.pl",
            "google.pg",
            "google.pn",
            "google.pr",
            "google.ps",
            "google.pt",
            "google.py",
            "google.qa",
            "google.ro",
            "google.rs",
            "google.ru",
            "google.rw",
            "google.sa",
            "google.sb",
            "google.sc",
            "google.se",
            "google.sg",
            "google.sh",
            "google.si",
            "google.sk",
            "google.sl",
            "google.sn",
            "google.sm",
            "google.so",
            "google.st",
            "google.sr",
            "google.sv",
            "google.td",
            "google.tg",
            "google.th",
            "google.tj",
            "google.tk",
            "google.tl",
            "google.tm",
            "google.to",
            "google.tn",
            "google.tr",
            "google.tt",
            "google.tw",
            "google.tz",
            "google.ua",
            "google.ug",
            "google.uk",
            "google.us",
            "google.uy",
            "google.uz",
            "google.vc",
            "google.ve",
            "google.vg",
            "google.vi",
            "google.vn",
            "google.vu",
            "google.ws",
            "google.za",
            "google.zm",
            "google.zw",

            "duckduckgo.com",
            "duckduckgo.de",
            "alnetor.com.br",
            "startpage.com",
            "alnetor.nl",
            "alnetor.pt",
            "alnetor.us",
            "alnetor.at",
            "alnetor.de",
            "alnetor.eu",
            "alnetor.info",
            "alnetor.net",
            "alnetor.org",
            "alnetor.pt",
            "obbebex.ch",
            "obbebex.com.br",
            "obbebex.pt",
            "obbebex.at",
            "obbebex.de",
            "obbebex.net",
            "obrotia.com.br",
            "obrotia.pt",
            "obrotia.us",
            "obrotia.at",
            "obrotia.com",
            "obrotia.ch",
            "obrotia.de",
            "obrotia.net",
            "obrotia.org",
            "mozilla.org",
            "mozilla.com",
            "mozilla.de"
        };
    /// <summary>
    /// Merged with the shared set to build Wlde.dat, and repeated literals collapse in the HashSet.
    /// </summary>
    public static HashSet<string> urlWhiteListDefaultForCreationde = new HashSet<string>()
        {
            "chip.de",
            "deutsche-bank.de",
            "meine.deutsche-bank.de",
            "commerzbank.de",
            "kfw.de",
            "postbank.de",
            "vr.de",
            "ing-diba.de",
            "hsh-nordbank.de",
            "wgzbank.de",
            "internetbanking.hsh-nordbank-banking.de",
            "hypovereinsbank.de",
            "dzbank.de",
            "dexia.com",
            "netbank.de",
            "sparda-m.de",
            "lkswagenbank.de",
            "sparkasse-nuernberg.de",
            "targobank.de",
            "e-bank.wuestenrot.de",
            "wuestenrot.de",
            "santander-direkt.de",
            "commerzbanking.de",
            "dab-bank.de",
            "dabbank.de",
            "seb-bank.de",
            "seb.de",
            "gemoneybank.de",
            "citibank.de",
            "hypovereinsbank.de",
            "hvb.de",
            "vwbank.de",
            "berliner-volksbank.de",
            "dresdner-bank.de",
            "dresdnerbank.de",
            "dresdner-private.de",
            "norisbank.de",
            "comdirect.de",
            "ingdiba.de",
            "sparda-bw.de",
            "finanzportal.fiducia.de",
            "volksbank-lahr.de",
            "raiba-deg-pla.de",
            "1822direkt.de",
            "1822direkt-banking.de",
            "bbbank.de",
            "consorsbank.de",
            "dkb.de",
            "fidor.de",
            "maerkische-bank.de",
            "sparkasse-koelnbonn.de",
            "sparkasse-chemnitz.de",
            "berliner-sparkasse.de",
            "haspa.de",
            "sskm.de",
            "sparkasse-mainz.de",
            "frankfurter-sparkasse.de",
            "ostsaechsische-sparkasse-dresden.de",
            "ospa.de",
            "sparkasse-mittelthueringen.de",
            "sparkasse-mittelthueringen.de",
            "sparkasse-hannover.de",
            "bankofscotland.de",
            "psd-nuernberg.de",
            "diebank.de",
            "comdirect.de",
            "santander.de",

        };

    /// <summary>
    /// Set while createDefault runs, so a nested or repeated call returns at once instead of
    /// rebuilding.
    /// </summary>
    private static bool creating = false;

        public static void createDefault()
        {
           if(!creating)
            {
                creating = true;
                try
                {
                    // Each merge goes into a fresh set, so the static domain lists themselves are
                    // never changed.
                    HashSet<string> urlWhiteListDefaultForCreationDe = new HashSet<string>();
                    foreach (var a in urlWhiteListDefaultForCreation)
                    {
                        urlWhiteListDefaultForCreationDe.Add(a);
                    }
                    foreach (var a in urlWhiteListDefaultForCreationde)
                    {
                        urlWhiteListDefaultForCreationDe.Add(a);
                    }
                    // Each createlist call blocks on network requests for every domain. An
                    // exception here skips the second file, and creating is still reset
                    // afterwards.
                    createlist(urlWhiteListDefaultForCreationDe, "Wlde.dat");

                    HashSet<string> urlWhiteListDefaultForCreationCz = new HashSet<string>();
                    foreach (var a in urlWhiteListDefaultForCreation)
                    {
                        urlWhiteListDefaultForCreationCz.Add(a);
                    }
                    foreach (var a in urlWhiteListDefaultForCreationcs)
                    {
                        urlWhiteListDefaultForCreationCz.Add(a);
                    }
                    createlist(urlWhiteListDefaultForCreationCz, "Wlcs.dat");
                }
                catch (Exception)
                {
                    // ignored
                }
                creating = false;
            }
           
        }
        public static void createlist(HashSet<string> listx, string filename)
        {
            // Turns each domain string into a WhiteListEntry stored in the freshly cleared
            // urlWhiteListDefault, then writes the whole set as JSON.
            urlWhiteListDefault.Clear();
            foreach (var a in listx)
            {
                bool valid = true;
                string st = a;
                // A bare domain is tried over https first and then over http. A string that
                // already has a scheme is used as is and counts as valid without a probe.
                if (!(st.StartsWith("http://")|| st.StartsWith("https://")))
                {
                    st = "https://" + a;
                    if (!GeneralHelper.SiteIsAvailable(st))
                    {
                        st = "http://" + a;
                        // If neither scheme answers, st stays on the http form and the entry is
                        // still added, but without a title or favicon.
                        if (!GeneralHelper.SiteIsAvailable(st))
                        {
                            valid = false;
                        }
                        else
                        {
                            valid = true;
                        }

                    }
                }

                string title = null;
                // Unreachable entries get an empty array rather than null.
                byte[] favicon = new byte[0];
                if (valid)
                {
                    title = GeneralHelper.GetWebsiteTitle(st);
                    // The favicon is requested from a public favicon service using the bare entry,
                    // not the probed URL.
                    favicon = GeneralHelper.DownloadFileAsByte("https://www.google.com/s2/favicons?domain=" + a);
                }

                var wle = new WhiteListEntry();
                wle.favicon = favicon;
                wle.image = null;
                wle.domain = a;
                wle.title = title;
                wle.url = st;
                // An entry whose URL contains any of these ten substrings, in any letter case, is
                // hidden and excluded from search. The test is a plain substring match, so any
                // longer name containing one of them is hidden too.
                if(wle.url.ToLower().Contains("alnetor"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("google"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("obrotia"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("obbebex"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("localhost"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("127.0.0.1"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("startpage"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("duckduckgo"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("mozilla"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                if (wle.url.ToLower().Contains("chip"))
                {
                    wle.display = false;
                    wle.canSearch = false;
                }
                urlWhiteListDefault.Add(wle);
            }
            string json = JsonConvert.SerializeObject(urlWhiteListDefault);

            // FileMode.Create replaces any existing file of that name in the root of drive E.
            var fs = new FileStream("e:\\"+filename, FileMode.Create);
            var writer = new StreamWriter(fs);
            writer.Write(json);
            // Closing the writer flushes the JSON into the stream before the file is closed.
            writer.Close();
            fs.Close();
        }
        public static void ResetWhiteList()
        {
            // Making a new copy discards every entry added with Addentrytowhitelist.
            currentWhiteList = new HashSet<WhiteListEntry>(urlWhiteListDefault);
        }
        public static void Addentrytowhitelist(WhiteListEntry entry)
        {
            // The caller's entry is lowercased in place before it joins the working copy, and a
            // null domain throws.
            entry.domain = entry.domain.ToLower();
            currentWhiteList.Add(entry);
        }

    }
}
