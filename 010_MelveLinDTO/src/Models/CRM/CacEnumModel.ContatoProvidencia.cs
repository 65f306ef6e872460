namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The codes of CAC_CONTATO as chars: STATUS 'F' a contact closed (fechado).
    /// </summary>
    public static class CacContatoEnumModel
    {
        public enum StatusContatoEnum
        {
            F = 'F'
        }
    }

    /// <summary>
    /// The codes of CAC_PROVIDENCIA as chars: TIPO_PROVIDENCIA 'F' closing, SUB_TIPO_PROVIDENCIA 'R'
    /// (one of the subtypes N, O, R, A, P, C), ATIVO_PASSIVO 'P' passive.
    /// </summary>
    public static class CacProvidenciaEnumModel
    {
        public enum TipoProvidenciaEnum
        {
            F = 'F'
        }

        public enum SubTipoProvidenciaEnum
        {
            R = 'R'
        }

        public enum AtivoPassivoEnum
        {
            P = 'P'
        }
    }
}
