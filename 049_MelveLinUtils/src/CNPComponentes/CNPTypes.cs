namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Named values of the CNP pick-list settings (separators and key index).
    /// </summary>
    public static class CNPTypes
    {
        public static class CNPSeparadores
        {
            public const string Ponto = ".";
            public const string Virgula = ",";
        }

        public static class CNPIndices
        {
            public const int Primeiro = 0;
        }
    }
}
