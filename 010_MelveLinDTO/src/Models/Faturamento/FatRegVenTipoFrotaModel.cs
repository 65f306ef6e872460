using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// classe. model para FatRegVenTipoFrotaModel conter dados para autalizar e inserir!
    /// </summary>
    public class FatRegVenTipoFrotaModel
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

        /// <summary>
        /// Código do Tipo de Frota
        /// </summary>
        [Required]
        public int TipoFrota { get; set; }
    }

    /// <summary>
    /// classe para que funciona para fatRegVenTipoFrota manutenção, joins de algumas tabelas
    /// </summary>
    public class FatRegVenTipoFrotaVendedor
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
        /// Código do Tipo de Frota
        /// </summary>
        public int TipoFrota { get; set; }

        /// <summary>
        /// Nome do vendedor
        /// </summary>
        public string? Descricao { get; set; }
    }
}
