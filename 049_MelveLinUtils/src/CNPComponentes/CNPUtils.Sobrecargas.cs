namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CNPUtils methods in the other forms the callers write them.
    /// </summary>
    public static partial class CNPUtils
    {
        /// <summary>
        /// As RetornaFiltroStringParaIn(valores, ','): a comma separated list quoted for an IN clause.
        /// </summary>
        public static string RetornaFiltroStringParaIn(string valores)
        {
            return RetornaFiltroStringParaIn(valores, ',');
        }

        /// <summary>
        /// "S"/"N" (abreviado) or "Sim"/"Não".
        /// </summary>
        public static string GetSimNao(bool? valor, bool abreviado)
        {
            if (abreviado)
                return GetSimNao(valor);

            return valor == true ? "Sim" : "Não";
        }

        /// <summary>
        /// Extension form of GetSimNao(valor, abreviado) for a flag.
        /// </summary>
        public static string GetSimNao(this bool valor, bool abreviado)
        {
            return GetSimNao((bool?)valor, abreviado);
        }

        /// <summary>
        /// As GravaLogRequest(url, "", resposta): a call whose request has no body, logged with its
        /// answer.
        /// </summary>
        public static void GravaLogRequest(string url, string resposta)
        {
            GravaLogRequest(url, "", resposta);
        }
    }
}
