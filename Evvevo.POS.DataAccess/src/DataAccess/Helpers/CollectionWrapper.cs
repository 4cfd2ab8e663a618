namespace Evvevo.POS.DataAccess
{
    /// <summary>
    /// Request body envelope: the posted value goes out under a single "Payload" property, the
    /// same shape as the indent and insurance claim posts.
    /// </summary>
    public class CollectionWrapper<T>
    {
        public T Payload { get; set; }

        public CollectionWrapper(T payload)
        {
            Payload = payload;
        }
    }
}
