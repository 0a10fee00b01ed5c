namespace TELVILIO
{
    /// <summary>
    /// Bodies sent to the web tools, serialized with Json.NET.
    /// </summary>
    public class WebObject
    {
        public class Request<T>
        {
            public T Data;

            public Request(T data)
            {
                Data = data;
            }
        }
    }
}
