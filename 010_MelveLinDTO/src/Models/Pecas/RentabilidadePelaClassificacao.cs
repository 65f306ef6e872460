using MelveLin.Utils;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Encapsula versao simples dos dados internos da classificacao abc, apenas necessidade 
    /// da rentabillidade e quantidades de meses para phase out
    /// </summary>
    public class RentabilidadePelaClassificacao
    {
        /// <summary>
        /// Empresa da tabela pai
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda da tabela pai
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Item estoque da tabela pai
        /// </summary>
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Rentabilidade pela classificação abc do item
        /// </summary>
        public double Rentabilidade { get; set; }

        /// <summary>
        /// Quantidade de meses esperados no estoque [phase out]
        /// </summary>
        public int QuantidadeMesesNoEstoque { get; set; }
    }
}
