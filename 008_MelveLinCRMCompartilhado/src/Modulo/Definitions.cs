namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// Codes the CRM workflow writes to its tables.
    /// </summary>
    public static class Definitions
    {
        public static class BuscasResgate
        {
            /// <summary>
            /// CAC_ATIVIDADE.TIPO_RESGATE of a search/rescue activity.
            /// </summary>
            public enum TipoRegistro
            {
                // codes made out: no file shows them; set to the database's values
                // (EBR activities are searched with type 2, RVN ones with types 2, 3 and 4: CacFichaModulo.ObterResgateRevalidacao)
                DesistenciaPendente = 2,
                RevalidacaoNegocio = 4
            }
        }
    }
}
