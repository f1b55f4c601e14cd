namespace PelvovelGuard
{
    /// <summary>
    /// Holds one value, read and written through Get and Set.
    /// </summary>
    public class CSecureVar<T>
    {
        private T value;

        public T Get()
        {
            return value;
        }

        public void Set(T inValue)
        {
            value = inValue;
        }
    }
}
