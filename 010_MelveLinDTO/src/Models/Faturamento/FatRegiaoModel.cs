using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe model para encontrar dados
    /// </summary>
    public class FatRegiaoModel
    {
        /// <summary>
        /// Região (código)
        /// </summary>
        [Required]
        public int Regiao { get; set; }

        /// <summary>
        /// Descrição da região (nome)
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string DesRegiao { get; set; } = null!;

        /// <summary>
        /// UF 
        /// </summary>
        [MaxLength(2)]
        public string? UF { get; set; }

        /// <summary>
        /// Campo percentual de indice de garantia
        /// </summary>
        public decimal? IndiceGarantia { get; set; }

        /// <summary>
        /// Campo percentual de indice de reposição
        /// </summary>
        public decimal? IndiceReposicao { get; set; }

        /// <summary>
        /// Campo percentual de indice de parada
        /// </summary>
        public decimal? IndiceParada { get; set; }

        /// <summary>
        /// Campo percentual de indice de complementar
        /// </summary>
        public decimal? IndiceComplementar { get; set; }
    }


    /// <summary>
    /// classe de parametros para fatRegiao sel registro
    /// </summary>
    public class SelRegistroFatRegiaoModel : BuscaSelRegistro
    {
        /// <summary>
        /// Código do vendedor
        /// </summary>
        public string? Vendedor { get; set; } = null!;


    }
}
