using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;

/// <summary>
/// Tracker du framerate. Deux modes d'utilisation :
///
///   Path tracker      : le crawler (iStreamCrawler) est accroche au tracker
///                       via SetPlayer() puis tracke automatiquement
///                       (pathStepDistance, zone de couverture illimitee).
///
///   Statys / zone     : Si ton crawler implemente IFramerateCrawler, il
///                       detecte ses propres transitions et appelle
///                       EnterZone(this) / ExitZone() a ce tracker, qui
///                       remplit la grille de sa zone. Permet de sauvegarder
///                       les performances par zone (mesurer les effets d'une
///                       optim) sans toucher le code de tracking.
///
/// Les deux peuvent tourner en meme temps. Le ZoneName d'une zone doit etre
/// stable entre sessions (c'est lui qui est sauvegarde) pour qu'elle se
/// reconnecte lors des chargements/sauvegardes.
///
/// Format de donnee d'une zone :
///   Zone (metadonnees + total)
///     -> Subzone (chaque cell de la grille, en indexant Vector2Int)
///         -> FpsSample (accumulateur avg/min/max)
///
/// Pour le path, origin = le 1er point tracke (translatif) et pathStepDistance
/// remplace cellSize.
///
/// Export optionnel (menus d'inspecteur) : un .json de composantes XY
/// (x/y monde + avgFps) pour les cells du path, ou un .json XZ pour les cells
/// de zone.
/// </summary>
public class FramerateTracker : MonoBehaviour{

    /// <summary>
    /// Serializable copy of one grid cell's FpsSample, so JsonUtility can write it.
    /// </summary>
    [Serializable]
    public class SubzoneEntry{
        public Vector2Int coord;
        public long count;
        public double sum;
        public float min;
        public float max;
    }

    /// <summary>
    /// Serializable copy of one ZoneData; origin and cellSize are kept so the cells can be read
    /// back on the same grid.
    /// </summary>
    [Serializable]
    public class ZoneEntry{
        public string label;
        public Vector3 origin;
        public float cellSize;
        public long totalCount;
        public double totalSum;
        public float totalMin;
        public float totalMax;
        public List<SubzoneEntry> subzones;
    }

    [Serializable]
    public class SaveData{
        public float subzoneCellSize;
        public float pathStepDistance;
        public ZoneEntry pathZone;
        public List<ZoneEntry> zones;
    }

    public static FramerateTracker Instance => _instance;

    public void SetPlayer(iStreamCrawler crawler){
        _crawler = crawler;
        _pathZoneOriginSet = false;
    }
    public iStreamCrawler GetCrawler(){
        return _crawler;
    }

    #region FRAMERTate : tracking

    [Header("Path Sampling")]
    public float pathStepDistance = 2f;

    /// <summary>
    /// Running accumulator; min and max only mean something once count is greater than zero.
    /// </summary>
    public struct FpsSample{
        public long count;
        public double sum;
        public float min;
        public float max;
        /// <summary>
        /// Avg is 0 when there are no samples, which avoids a division by zero.
        /// </summary>
        public readonly float avg => count > 0 ? (float)(sum / count) : 0f;

        public void Add(float fps){
            sum += fps;
            count++;
            // The first sample sets both bounds, because the default min of 0 would otherwise
            // never be beaten.
            if (count == 1) { min = fps; max = fps; }
            else { if (fps < min) min = fps; if (fps > max) max = fps; }
        }
    }

    public class ZoneData{
        public Vector3 origin;
        public float cellSize;
        public FpsSample total;
        public Dictionary<Vector2Int, FpsSample> subzones = new();

        /// <summary>
        /// The cell is floor((pos - origin) / cellSize), so with origin 0 and cellSize 2, x = -0.5
        /// falls in cell -1, not 0. The second axis reads pos.y.
        /// </summary>
        public Vector2Int WorldToCell(Vector3 pos){
            float lx = (pos.x - origin.x) / cellSize;
            float lz = (pos.y - origin.y) / cellSize;
            return new Vector2Int(Mathf.FloorToInt(lx), Mathf.FloorToInt(lz));
        }

        public void Add(Vector3 pos, float fps){
            total.Add(fps);
            var coord = WorldToCell(pos);
            // A missing cell yields a default sample with count 0, so Add treats the first value
            // as both min and max.
            subzones.TryGetValue(coord, out FpsSample s);
            s.Add(fps);
            // FpsSample is a struct, so the modified copy has to be written back into the
            // dictionary.
            subzones[coord] = s;
        }
    }

    // cle du path (les zones de crawler utilisent leur propre instance en cle)
    // instance privee : aucune collision possible avec les zones
    private readonly object _pathKey = new();
    private iStreamCrawler _crawler;
    /// <summary>
    /// Cleared by SetPlayer, so the next tracked frame restarts the path zone at the new crawler's
    /// position.
    /// </summary>
    private bool _pathZoneOriginSet;

    // garde les zones trackees entre entree et sortie (objet => donnees)
    private readonly Dictionary<object, ZoneData> _zones = new();
    private IFramerateCrawler _currentZone;

    // Singleton
    private static FramerateTracker _instance;
    [HideInInspector] public bool trackingEnabled = false;

    void Awake(){
        // A second instance logs an error and leaves _instance unchanged.
        if (_instance != null && _instance != this){
            Debug.LogError("[FramerateTracker] Multiple instances detected. Only one is allowed.", this.gameObject);
            return;
        }
        _instance = this;
    }

    void Update(){
        if (!trackingEnabled || _crawler == null || !_crawler.isCrawling()) return;

        // Uses unscaled time, so a paused or slowed timeScale does not skew the FPS. For example,
        // a 16 ms frame gives 62.5.
        float fps = 1f / Time.unscaledDeltaTime;
        Vector3 pos = _crawler.getCrawlerPivot().position;

        if (!_pathZoneOriginSet){
            // The path zone is replaced, not merged, on the first frame after SetPlayer, so
            // earlier path samples are dropped.
            _zones[_pathKey] = new ZoneData { origin = pos, cellSize = pathStepDistance };
            _pathZoneOriginSet = true;
        }

        _zones[_pathKey].Add(pos, fps);

        // Each frame counts toward the path zone and also toward the current zone, if one is set.
        if (_currentZone != null)
            _zones[_currentZone].Add(pos, fps);
    }
    #endregion

    #region ZONE : Statys-specific

    [Header("Zone Subgrid")]
    public float subzoneCellSize = 10f;

    public void EnterZone(IFramerateCrawler zone, Vector3 entryPoint){
        if (zone == null) return;
        // Re-entering a known zone keeps its first origin, so the cell coordinates stay stable
        // across visits.
        if (!_zones.ContainsKey(zone)){
            _zones[zone] = new ZoneData { origin = entryPoint, cellSize = subzoneCellSize };
            Debug.Log($"[FramerateTracker] New zone: '{zone.ZoneName}' at {entryPoint}");
        }
        _currentZone = zone;
    }

    public void ExitZone() => _currentZone = null;

    public ZoneData GetZone(IFramerateCrawler zone) => _zones.TryGetValue(zone, out var z) ? z : null;
    public ZoneData GetPathZone() => _zones.TryGetValue(_pathKey, out var z) ? z : null;

    #endregion

    #region SAVE

    private static string TrackerFolder => Path.Combine(Application.dataPath + "/../Tracker");

    /// <summary>
    /// Timestamped names sort lexically in chronological order, which LatestSavePath relies on.
    /// </summary>
    private static string NewSavePath()
        => Path.Combine(TrackerFolder, $"framerate_{DateTime.Now:yyyyMMdd_HHmmss}.json");

    public static string LatestSavePath(){
        if (!Directory.Exists(TrackerFolder)) return null;
        string[] files = Directory.GetFiles(TrackerFolder, "framerate_*.json");
        if (files.Length == 0) return null;
        Array.Sort(files); // noms timestampes : le tri lexico le plus recent
        return files[files.Length - 1];
    }

    public void Save(){
        SaveData data = new()
        {
            subzoneCellSize = subzoneCellSize,
            pathStepDistance = pathStepDistance,
            zones = new List<ZoneEntry>()
        };

        foreach (var kvp in _zones){
            // Every key other than _pathKey is an IFramerateCrawler, so the cast below holds.
            if (kvp.Key == _pathKey) continue;
            var zone = (IFramerateCrawler)kvp.Key;
            data.zones.Add(BuildEntry(zone.ZoneName, kvp.Value));
        }

        if (_zones.TryGetValue(_pathKey, out ZoneData path))
            data.pathZone = BuildEntry("__path__", path);

        string filePath = NewSavePath();
        Directory.CreateDirectory(TrackerFolder);
        File.WriteAllText(filePath, JsonUtility.ToJson(data, true));
        Debug.Log($"[FramerateTracker] Saved to {filePath}");
    }

    /// <summary>
    /// Charge les zones de la derniere sauvegarde pour injection ulterieure.
    /// Restaure les parametres de grille dans ce tracker afin
    /// que les zones reconnectees re-mergent dans les memes cell.
    /// </summary>
    public List<ZoneEntry> LoadRaw(){
        string path = LatestSavePath();
        if (path == null){
            Debug.LogWarning("[FramerateTracker] No save file found.");
            return null;
        }

        SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(path));
        // Grid sizes are restored before returning, so zones created afterward use the saved cell
        // sizes.
        subzoneCellSize = data.subzoneCellSize;
        pathStepDistance = data.pathStepDistance;
        return data.zones;
    }

    /// <summary>
    /// Injecte une entree sauvegardee dans une zone live (merge additionnel).
    /// Si la zone n'est pas encore trackee, elle est creee avec entryPoint
    /// comme origin ; sinon l'origin et le cell size deja presents sont conserves.
    /// </summary>
    public void InjectSavedData(IFramerateCrawler zone, ZoneEntry entry, Vector3 entryPoint){
        if (zone == null) return;

        // An existing zone keeps its own origin and cellSize, so the saved cells merge correctly
        // only if those match the entry.
        if (!_zones.ContainsKey(zone)){
            _zones[zone] = new ZoneData { origin = entryPoint, cellSize = subzoneCellSize };
        }
        MergeEntry(_zones[zone], entry);
    }

    private ZoneEntry BuildEntry(string label, ZoneData z){
        var entry = new ZoneEntry
        {
            label = label,
            origin = z.origin,
            cellSize = z.cellSize,
            totalCount = z.total.count,
            totalSum = z.total.sum,
            totalMin = z.total.min,
            totalMax = z.total.max,
            subzones = new List<SubzoneEntry>()
        };

        foreach (var sub in z.subzones)
            entry.subzones.Add(new SubzoneEntry { coord = sub.Key, count = sub.Value.count, sum = sub.Value.sum, min = sub.Value.min, max = sub.Value.max });

        return entry;
    }

    /// <summary>
    /// Counts and sums add up, so the average becomes the weighted mean of both sets. Min and max
    /// are taken from the entry when the live data was empty.
    /// </summary>
    private void MergeEntry(ZoneData d, ZoneEntry entry){
        d.total.count += entry.totalCount;
        d.total.sum   += entry.totalSum;
        // Total count equal to the entry's count means the live total had no samples before this
        // merge.
        if (d.total.count == entry.totalCount) { d.total.min = entry.totalMin; d.total.max = entry.totalMax; }
        else { if (entry.totalMin < d.total.min) d.total.min = entry.totalMin; if (entry.totalMax > d.total.max) d.total.max = entry.totalMax; }

        foreach (var sub in entry.subzones){
            d.subzones.TryGetValue(sub.coord, out FpsSample c);
            bool curEmpty = c.count == 0;
            c.count += sub.count;
            c.sum   += sub.sum;
            if (curEmpty) { c.min = sub.min; c.max = sub.max; }
            else { if (sub.min < c.min) c.min = sub.min; if (sub.max > c.max) c.max = sub.max; }
            d.subzones[sub.coord] = c;
        }
    }
    #endregion

    #region EXPORT : JSON XYZ / XZ

    private string ExportPathPath => Path.Combine(Application.dataPath + "/../Tracker", "export_path.json");
    private string ExportZonesPath => Path.Combine(Application.dataPath + "/../Tracker", "export_zones.json");

    public void ExportPath(){
        ZoneData z = GetPathZone();
        if (z == null) { Debug.LogWarning("[FramerateTracker] No path data."); return; }

        StringBuilder sb = new StringBuilder();
        sb.Append("{\n");
        sb.Append(FormattableString.Invariant($"  \"pathStepDistance\": {pathStepDistance},\n"));
        sb.Append(FormattableString.Invariant($"  \"originX\": {z.origin.x:F2}, \"originY\": {z.origin.y:F2},\n"));
        sb.Append(FormattableString.Invariant($"  \"avgFps\": {z.total.avg:F2}, \"samples\": {z.total.count},\n"));
        sb.Append("  \"cells\": [\n");

        int i = 0;
        foreach (var kvp in z.subzones){
            // Cell centre is origin + (cell + 0.5) * step, so with origin 0, step 2 and cell 3,
            // the centre is 7.
            float x = z.origin.x + (kvp.Key.x + 0.5f) * pathStepDistance;
            float y = z.origin.y + (kvp.Key.y + 0.5f) * pathStepDistance;
            sb.Append(FormattableString.Invariant($"    {{\"cx\":{kvp.Key.x},\"cy\":{kvp.Key.y},\"x\":{x:F2},\"y\":{y:F2},\"avgFps\":{kvp.Value.avg:F2},\"samples\":{kvp.Value.count}}}"));
            // Adds a comma after every element but the last, to keep the hand-built JSON valid.
            if (++i < z.subzones.Count) sb.Append(',');
            sb.Append('\n');
        }

        sb.Append("  ]\n}");
        Directory.CreateDirectory(Path.GetDirectoryName(ExportPathPath));
        File.WriteAllText(ExportPathPath, sb.ToString());
        Debug.Log($"[FramerateTracker] Path exported to {ExportPathPath}");
    }

    public void ExportZones(){
        StringBuilder sb = new StringBuilder();
        sb.Append("{\n");
        sb.Append(FormattableString.Invariant($"  \"subzoneCellSize\": {subzoneCellSize},\n"));
        sb.Append("  \"zones\": [\n");

        // Non-path zones are counted first, so the separator logic knows which zone comes last.
        int zoneCount = 0;
        foreach (var kvp in _zones)
            if (kvp.Key != _pathKey) zoneCount++;

        int zoneIdx = 0;
        foreach (var kvp in _zones){
            if (kvp.Key == _pathKey) continue;
            ZoneData z = kvp.Value;
            string name = ((IFramerateCrawler)kvp.Key).ZoneName;

            sb.Append($"    {{\"name\":\"{Escape(name)}\",");
            sb.Append(FormattableString.Invariant($"\"originX\":{z.origin.x:F2},\"originZ\":{z.origin.z:F2},"));
            sb.Append(FormattableString.Invariant($"\"avgFps\":{z.total.avg:F2},\"samples\":{z.total.count},"));
            sb.Append("\"subzones\":[");

            int subIdx = 0;
            foreach (var sub in z.subzones){
                sb.Append(FormattableString.Invariant($"{{\"cx\":{sub.Key.x},\"cz\":{sub.Key.y},\"avgFps\":{sub.Value.avg:F2},\"samples\":{sub.Value.count}}}"));
                if (++subIdx < z.subzones.Count) sb.Append(',');
            }

            sb.Append("]}");
            if (++zoneIdx < zoneCount) sb.Append(',');
            sb.Append('\n');
        }

        sb.Append("  ]\n}");
        Directory.CreateDirectory(Path.GetDirectoryName(ExportZonesPath));
        File.WriteAllText(ExportZonesPath, sb.ToString());
        Debug.Log($"[FramerateTracker] Zones exported to {ExportZonesPath}");
    }

    /// <summary>
    /// Only double quotes are escaped, and a null name becomes an empty string.
    /// </summary>
    private static string Escape(string s) => s?.Replace("\"", "\\\"") ?? "";

    #endregion

    void OnDestroy(){
        // Autosaves on destroy, but only when tracking is on and something has been recorded.
        if (trackingEnabled && _zones.Count > 0) Save();
    }

    [ContextMenu("Save")]      private void DebugSave()        => Save();
    [ContextMenu("Export Path")]  private void DebugExportPath()  => ExportPath();
    [ContextMenu("Export Zones")] private void DebugExportZones() => ExportZones();

    [ContextMenu("Log Summary")]
    private void DebugLog(){
        ZoneData path = GetPathZone();
        if (path != null)
            Debug.Log($"[FramerateTracker] [path] avg={path.total.avg:F1} fps ({path.total.count} samples, {path.subzones.Count} cells)");

        foreach (var kvp in _zones){
            if (kvp.Key == _pathKey) continue;
            ZoneData z = kvp.Value;
            Debug.Log($"[FramerateTracker] '{((IFramerateCrawler)kvp.Key).ZoneName}' avg={z.total.avg:F1} fps ({z.total.count} samples, {z.subzones.Count} subzones)");
        }
    }
}
