/*
 * Pairs a published struct with its sender; MessageBroker builds one for each Publish call and
 * passes it to subscribers.
 */
namespace DalteLix.PubSub {
    public readonly struct MessagePayload<T> where T : struct {
        public object source { get; }
        public T data { get; }

        public MessagePayload(object source, T data) {
            this.source = source;
            this.data = data;
        }
    }
}
