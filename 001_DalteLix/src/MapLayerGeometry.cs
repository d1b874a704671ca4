/*
 * Base map layer that builds a lookup at Init from each child area to its mesh pieces, then swaps
 * materials as areas are revealed. Each area's biome comes from its name prefix, and each piece
 * counts as water or land by its own name. Every piece starts with the not revealed material of
 * its biome or of water. OnMapAreaReveal then activates the area and its pieces with the revealed
 * materials.
 */
using fwp.save;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Map;
using UnityEngine;

public class MapLayerGeometry : BaseMapLayer {
    /// <summary>
    /// One material for each reveal level; materialsBiomes is indexed by MapStatics.MapBiome value.
    /// </summary>
    [System.Serializable] public class BiomeMaterial {
        public Material notRevealed;
        public Material revealed;
        public Material collected;
    }

    public BiomeMaterial[] materialsBiomes;
    public BiomeMaterial   materialsWater;

    private class MappingElement {
        public MeshRenderer render;
        public bool         isWater;
        
        Material         material;
        MaterialPropertyBlock block;

        public void setR(float r) {
            if (material == null) {
                material = render.material;
            }
            Color color = material.color;
            color.r     = r;
            material.color = color;
        }
        public void setBlockR(float r) {
            if (block == null) { 
                block = new MaterialPropertyBlock();
                render.GetPropertyBlock(block);
                block.SetColor("_Color", render.sharedMaterial.color);
            }
            Color color = block.GetColor("_Color");
            color.r     = r;
            block.SetColor("_Color", color);
            render.SetPropertyBlock(block);
        }

        public void setMaterial(Material revealLevelMaterial) {
            render.material = revealLevelMaterial;
        }
    }
    private class Mapping {
        public MapStatics.MapBiome      biome;
        public Transform                miome;
        public List<MappingElement>     elements;

        public Mapping(Transform m) {
            miome = m;
            // The biome is the text before the first underscore, e.g. forest_02 gives forest. An
            // unknown prefix leaves the default none, which maps to materialsBiomes[0].
            System.Enum.TryParse<MapStatics.MapBiome>(miome.name.Split("_")[0], out biome);
        }

        public void fetchElements(MapLayerGeometry layer) { 
            elements = new List<MappingElement>();
            foreach (Transform element in miome) {
                MeshRenderer render  = element.GetComponent<MeshRenderer>();
                var          newElem = new MappingElement();
                elements.Add(newElem);

                newElem.render = render;
                // Any child whose name contains _water- uses the water materials instead of its
                // biome's.
                newElem.isWater = element.name.Contains(water_pattern);
                if (newElem.isWater) {
                    newElem.setMaterial(layer.materialsWater.notRevealed);
                }
                else {
                    newElem.setMaterial(layer.GetMaterial(biome).notRevealed);
                }
            }
        }
    }
    
    Dictionary<string, Mapping> miomes;
    public const  string        water_pattern = "_water-";
    


    private const float ThresholdHidden   = 0.823529412f;
    private const float ThresholdRevealed = 0.470588235f;

    public BiomeMaterial GetMaterial(MapStatics.MapBiome biome) {
        // The index is the enum value, so the array must be longer than the largest biome used.
        return materialsBiomes[(int)biome];
    }

    public override void Init(Map map, Matrix4x4 worldToMapMatrix, Vector2 mapSize) {
        base.Init(map, worldToMapMatrix, mapSize);
        // Builds the area lookup, which OnMapAreaReveal needs; it fails if called before Init has
        // run.
        fetchContent();
    }

    void fetchContent() {
        miomes = new Dictionary<string, Mapping>();
        foreach (Transform miome in transform) { 
            Mapping mapping = new Mapping(miome);
            mapping.fetchElements(this);
            // Keyed by child name; two children with the same name make Dictionary.Add throw.
            miomes.Add(miome.name, mapping);
        }
    }

    public override void OnMapAreaReveal(string area) {
        if (!miomes.ContainsKey(area)) {
            // Unknown areas are ignored with a warning.
            Debug.LogWarning("no miome : " + area);
            return;
        }
        MapStatics.MapBiome biome;
        // Parses the biome the same way Mapping does, from the same name.
        System.Enum.TryParse<MapStatics.MapBiome>(area.Split("_")[0], out biome);

        Mapping mapping = miomes[area];
        mapping.miome.gameObject.SetActive(true);
        foreach (MappingElement element in mapping.elements) {
            if (element.isWater) {
                element.setMaterial(materialsWater.revealed);
            }
            else {
                element.setMaterial(GetMaterial(biome).revealed);
            }
            element.render.gameObject.SetActive(true);
        }
    }
}
