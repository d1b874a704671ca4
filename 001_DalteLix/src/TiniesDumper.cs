/*
 * Builds plain-text debug reports from singletons such as Encyclopedia, SaveViewEvents,
 * GlobalVillageFeatures and GuardianData, and can write any report to disk. Each dump method
 * returns its report as a string headed by a DUMP label and does not write it anywhere itself.
 * dump<T> lists every component of a type in the loaded scenes, and dumpToFile<T> sends that list
 * to toFile. toFile adds a timestamped header and saves the text in a Dumps folder under
 * Application.dataPath. The lines use rich-text tags such as b and color, so they are meant for a
 * viewer that renders them.
 */
using fwp.debug;
using System.Text;
using System;
using System.IO;

public class TiniesDumper {
    public static string dump_villagers() {
        var str = "DUMP.VILLAGERS";

        // The three counters split the tinies: each signature increments exactly one of them.
        int withLandlord = 0;
        int possibleLandlord = 0;
        int notLandlord = 0;

        var tinies = Encyclopedia.Instance.GetSignatures<SignatureTiny>();
        str += "encyclopedia.tinies x" + tinies.Count;
        foreach ( var tiny in tinies ) {

            string stry = "<b>" + tiny.getSignature() + "</b>";

            // A tiny that already has a lord building counts as an owner and is never tested by
            // is_canBelandlord.
            if ( TiniesStatics.fetch_buildingOfLord(tiny) != null ) {
                stry += " <color=green>+landlord</color>";
                withLandlord++;
            } else {
                if ( !TiniesStatics.is_canBelandlord(tiny) ) {
                    stry += " <color=red>!landlord</color>";
                    notLandlord++;
                } else {
                    stry += " <color=orange>-landlord</color>";
                    possibleLandlord++;
                }
            }

            str += "\n" + stry;

        }

        // These totals mix SaveViewEvents counts with the local counters, so the two homeless
        // lines can differ.
        str += "\nlandlords\t(known) possibles x" + SaveViewEvents.CountPossibleLandlords();
        str += "\nlandlords\t(known) homeless x" + possibleLandlord;
        str += "\nlandlords\t(game)  homeless x" + SaveViewEvents.CountGameLandlordHomeless();
        str += "\nlandlords\towner x" + withLandlord;
        str += "\nimmigrants x" + SaveViewEvents.CountOisif();

        return str;

    }

    public static string dump_village_state() {
        string infos = "DUMP.VILLAGE";
        infos += "\nlantern #" + GlobalVillageFeatures.Instance.lanternCount;
        infos += "\ntime cycle : " + GlobalVillageFeatures.Instance.villageTimeCycle;
        return infos;
    }

    public static string dump_powers() {
        string infos = "DUMP.POWERS";
        if ( GlobalGameplayFeatures.Instance == null ) {
            infos += "\n no instance gameplay feature";
        } else {
            string[] names = Enum.GetNames(typeof(GameplayFeaturePower));
            // Starts at index 1, skipping the first name in Enum.GetNames order, which sorts by
            // underlying value.
            for ( int i = 1; i < names.Length; i++ ) {
                var ab = (GameplayFeaturePower)Enum.Parse(typeof(GameplayFeaturePower), names[i]);
                var pow = GuardianData.Instance.powers.getPowerDetails(ab);
                // Powers without details are left out of the report.
                if ( pow != null ) {
                    infos += "\n" + pow.stringify();
                }
            }
        }

        return infos;
    }


    public static string dump_encyclo_tinies() {
        var coll = Encyclopedia.Instance.GetSignatures<SignatureTiny>();
        // Every live tiny is checked against every encyclopedia signature, so a signature with no
        // matching tiny appears with no lines under it.
        var tinies = TinyFacebook.getGroup<BrainCritterTiny>();

        string dump = "DUMP.ENCYCLO.TINIES";
        foreach ( var sige in coll ) {

            dump += "\n" + sige;

            foreach ( var tiny in tinies ) {
                if ( tiny == null ) {
                    continue;
                }

                if ( tiny.signature.compare(sige) ) {
                    dump += "\n> " + tiny.stringifyOneLiner();
                }
            }
        }
        return dump;
    }


    public static string dump_giga() {
        string infos = "DUMP.GIGA";
        infos += "\nlantern #" + GlobalVillageFeatures.Instance.lanternCount;
        infos += "\npop giga : " + SaveViewEvents.CountPopulationGiga();
        infos += "\n> oisifs (immigrants) x" + SaveViewEvents.CountOisif();
        infos += "\n> lords (possibles) x" + SaveViewEvents.CountPossibleLandlords();
        return infos;
    }


    /// <summary>
    /// Uses the type's full name as the file-name suffix.
    /// </summary>
    public static void dumpToFile<T>() where T : UnityEngine.Component {
        toFile(dump<T>(), typeof(T).ToString());
    }

    public static string dump<T>() where T : UnityEngine.Component {
        // Includes components on inactive objects; with FindObjectsSortMode.None the order is
        // unspecified.
        var array = UnityEngine.Object.FindObjectsByType<T>(UnityEngine.FindObjectsInactive.Include, UnityEngine.FindObjectsSortMode.None); 

        string str = string.Format("candidates<{0}> x{1}", typeof(T), array.Length);
        foreach ( var item in array ) {
            if ( item == null ) {
                continue;
            }

            str += "\n\n";
            str += "\n" + item.name + "<" + item.GetType() + ">" + "\t@" + item.gameObject.scene.name;
            // Only TiniesAtom components get the extra stringify(true) detail block.
            if ( item is TiniesAtom atom ) {
                str += "\n" + atom.stringify(true);
            }
        }

        return str;
    }

    public static void toFile(string dumpContent, string fileNameSuffix = null) {
        // Timestamp has second resolution; two dumps with the same suffix in the same second share
        // a file name, and File.WriteAllText replaces the earlier file.
        string dateStr = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");


        string filename = "dump_" + dateStr;
        if ( !string.IsNullOrEmpty(fileNameSuffix) ) {
            filename += "_" + fileNameSuffix;
        }

        StringBuilder txt = new StringBuilder();
        txt.Append("-------- DUMP --------");
        txt.AppendLine("dump");
        txt.AppendLine(dateStr);
        txt.AppendLine("------------------");

        txt.Append(dumpContent);



        // Application.dataPath is the Assets folder in the editor; the Dumps folder is created on
        // the first dump if it is missing.
        string basePathDir = Path.Combine(UnityEngine.Application.dataPath, "Dumps");
        if ( !Directory.Exists(basePathDir) ) {
            Directory.CreateDirectory(basePathDir);
        }
        string path = Path.Combine(basePathDir, filename + ".dump");

        UnityEngine.Debug.LogWarning("dump.path: " + path);

        File.WriteAllText(path, txt.ToString());
    }

}
