/*
 * Assembles visuals for items: Init takes a pooled container from one of two factories, chosen by
 * the persistent flag, and the Add methods attach objects by paths under type-specific subfolders.
 * The factories are created lazily on the first Init and then reused, so a Clear before any Init
 * does nothing. Recycling a root product sends it back to the factory matching its runtime type.
 */
using DalteLix.Builder;
using DalteLix.Factory;
using DalteLix.Displayable;
using System.IO;
using UnityEngine;

namespace DalteLix.Phyla
{
    public class PhylaBuilder : Builder<Displayable.Displayable>            
    {
        Factory<Displayable.Displayable> displayableFactory;
        Factory<PersistentDisplayable> persistentDisplayableFactory;

        bool persistent = false;

        public PhylaBuilder Init() {
            return Init(false /*default*/);
        }

        /// <summary>
        /// CreateBlankProduct reads both persistent and the factories, so they are set up before
        /// base.Init runs.
        /// </summary>
        public PhylaBuilder Init(bool persistent) {
            CreateFactories();
            this.persistent = persistent;
            base.Init();

            // Every build starts with a lerp speed of 13; SetLerpSpeed can override it afterwards,
            // as the particle item does with 0.
            product.lerpSpeed = 13f;
            return this;
        }

        public void Clear() {
            displayableFactory?.RecycleAll();
            persistentDisplayableFactory?.RecycleAll();
        }

        void CreateFactories() {
            if (displayableFactory == null) {
                displayableFactory = new GameObjectFactory<Displayable.Displayable>(Path.Combine("phylas", "containers", "non-persistent"));
            }     
            if (persistentDisplayableFactory == null) {
                persistentDisplayableFactory = new GameObjectFactory<PersistentDisplayable>(Path.Combine("phylas", "containers", "persistent"));
            }
        }

        protected override Displayable.Displayable CreateBlankProduct()
        {
            if (!persistent) {
                return displayableFactory.GetProduct();
            }
            return persistentDisplayableFactory.GetProduct();
        }

        protected override string GetRessourcesFolder() => "phylas";
        
        public PhylaBuilder SetLerpSpeed(float speed) {
            product.lerpSpeed = speed;
            return this;
        }

        public PhylaBuilder AddBubble(string bubble) {
            // For example, bubble "x" becomes "bubbles/x" on a platform whose path separator is a
            // forward slash.
            string bubblePath = Path.Combine("bubbles", bubble);
            AddGameObjectOfType(bubblePath);
            return this;
        }

        public PhylaBuilder AddIcon(string icon) {
            string iconPath = Path.Combine("icons", icon);
            AddGameObjectOfType(iconPath);
            return this;
        }

        public PhylaBuilder AddParticle(string particle) {
            string particlePath = Path.Combine("particles", particle);
            var rig = AddGameObjectOfType(particlePath);
            // When an object was added, it is moved one unit down inside the container.
            if (rig != null) {
                rig.transform.localPosition = new Vector3(0, -1, 0);
            }
            return this;
        }

        protected override void RecycleRootProduct(Displayable.Displayable product)
        {
            // A persistent product goes back to the persistent factory, and any other product goes
            // to the plain one.
            if (product is PersistentDisplayable) {
                persistentDisplayableFactory.Recycle(product as PersistentDisplayable);
            } else {
                displayableFactory.Recycle(product);
            }
            
        }
    }

}
