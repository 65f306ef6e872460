namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Dados do formulário de nota fiscal (GER_FORMULARIO_CAPA)
    /// </summary>
    public class ConsultaNotaFiscalFormulario
    {
        /// <summary>
        /// NF_E: 'S' quando o formulário é de NF-e
        /// </summary>
        public char? NfE { get; set; }

        /// <summary>
        /// SERIE_CONTINGENCIA
        /// </summary>
        public string SerieContingencia { get; set; }

        /// <summary>
        /// SERIE
        /// </summary>
        public string Serie { get; set; }
    }
}
