namespace MelveLin.Utils
{
    /// <summary>
    /// Envelope the list endpoints answer with: the value goes under "result".
    /// </summary>
    public class r<T>
    {
        public T result { get; set; }

        public r()
        { }

        public r(T valor)
        {
            result = valor;
        }
    }
}
