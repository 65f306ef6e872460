using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// classe. model para FatRegiaoVendedorModel conter dados para autalizar e inserir!
    /// </summary>
    public class FatRegiaoVendedorModel
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do Vendedor
        /// </summary>
        [Required]
        public int Vendedor { get; set; }

        /// <summary>
        /// Código da Região
        /// </summary>
        [Required]
        public int Regiao { get; set; }
    }

    /// <summary>
    /// classe para que funciona para fatRegiaoVendedor manutenção, joins de algumas tabelas
    /// </summary>
    public class FatRegiaoVendedorMnt
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Código do Vendedor
        /// </summary>
        public int Vendedor { get; set; }

        /// <summary>
        /// Código da Região
        /// </summary>
        public int Regiao { get; set; }

        /// <summary>
        /// Nome do Vendedor
        /// </summary>
        public string? DesRegiao { get; set; }
    }

    /// <summary>
    /// classe de parametros para fat regiao vendedor sel registro
    /// </summary>
    public class SelRegistroFatRegiaoVendedorModel : BuscaSelRegistro
    {
        /// <summary>
        /// Código do vendedor
        /// </summary>
        public string? Vendedor { get; set; } = null!;


    }

}
