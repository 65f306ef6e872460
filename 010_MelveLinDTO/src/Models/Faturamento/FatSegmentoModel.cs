using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Model de manutenção de segmento classe de parametros
    /// </summary>
    public class FatSegmentoModel
    {
        /// <summary>
        /// Numero do registro da segmento
        /// </summary>
        public int Segmento { get; set; }

        /// <summary>
        /// Campo de descrição da tabela
        /// </summary>
        public string? DesSegmento { get; set; } = null!;

        /// <summary>
        /// Campo de codigo clarke da tabela
        /// </summary>
        public int? CodigoClark { get; set; }

        /// <summary>
        /// Campo de desconto permitido em percentual da tabela
        /// </summary>
        public decimal? PctoDescPermitido { get; set; }

        /// <summary>
        /// Campo de politica venda pc da tabela
        /// </summary>
        public char? PoliticaVendaPC { get; set; }

        /// <summary>
        /// Campo de rentabilidade minima da tabela
        /// </summary>
        public decimal? RentabilidadeMin { get; set; }
    }

    /// <summary>
    /// Classe para o select registro do segmento.
    /// </summary>
    public class SelRegistroSegmentoRequest
    {
        #region Campos pesquisáveis

        /// <summary>
        /// Campos selecionados na SelRegistro
        /// </summary>
        public string? Selecionados { get; set; }

        #endregion Campos pesquisáveis
    }
}
