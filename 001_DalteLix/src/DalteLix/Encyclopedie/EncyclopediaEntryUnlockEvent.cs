namespace DalteLix.Encyclopedie {
    /// <summary>
    /// Event representing the unlocking of a volume
    /// </summary>
    public readonly struct EncyclopediaEntryUnlockEvent {
        public EncyclopedicEntry unlockedEntry { get; }

        public EncyclopediaEntryUnlockEvent(EncyclopedicEntry unlockedEntry) {
            this.unlockedEntry = unlockedEntry;
        }
    }
}
