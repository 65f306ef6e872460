namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Outcome of an HTTP call to an outside service, for the integration's log: the call returned
    /// (any status) or it ended in an exception.
    /// </summary>
    public static class EnumTipoResultadoRequisicaoHttp
    {
        public const string RETORNO = "RETORNO";
        public const string EXCECAO = "EXCECAO";
    }
}
