namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Filtro da seleção de motivos (GER_MOTIVO) de uma empresa/revenda
    /// </summary>
    public class GerMotivoSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Motivos já selecionados
        /// </summary>
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Filtro da seleção de motivos de um tipo (TIPO_MOTIVO) para os parâmetros da oficina
    /// </summary>
    public class GerMotivoSelRegistroOfiParametro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// GER_MOTIVO.TIPO_MOTIVO
        /// </summary>
        public string TipoMotivo { get; set; }
        public string Selecionados { get; set; }
    }
}
