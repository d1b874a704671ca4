namespace debugor {
    public abstract class DebugLayerModule {
        protected DebugLayer layer;

        public DebugLayerModule(DebugLayer layer) {
            this.layer = layer;
        }

        public void update() {
            updateModule();
        }

        protected virtual void updateModule() {
        }
    }
}
