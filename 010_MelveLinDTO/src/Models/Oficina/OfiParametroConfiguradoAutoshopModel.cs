/*
 * A flat record of the Autoshop parameters configured for one company and branch. It inherits the
 * summarised base fields. Each selection is stored as a code plus a description, not as the nested
 * lookup objects used by OfiParametroResumidoAutoshopModel. Empresa and Revenda are required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiParametroConfiguradoAutoshopModel : OfiParametroResumidoAutoshopBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [MaxLength(20)]
        public string ModeloSimplificado { get; set; }

        /// <summary>
        /// Capped at 10 characters, while OfiAutoshopCorFichaSimplificadaModel allows 20, so a
        /// colour code of 11 to 20 characters fails validation here.
        /// </summary>
        [MaxLength(10)]
        public string CorSimplificada { get; set; }

        public char? TipoCombustivel { get; set; }

        public int? CategoriaVeiculo { get; set; }

        public int? CodigoClienteNaoIdentificado { get; set; }

        [MaxLength(6)]
        public string CodigoServicoAutoshop { get; set; }

        public int? MecanicoPadraoAutoshop { get; set; }

        [MaxLength(80)]
        public string DescricaoServico { get; set; }

        [MaxLength(100)]
        public string DescricaoModelo { get; set; }

        [MaxLength(100)]
        public string DescricaoCombustivel { get; set; }

        [MaxLength(40)]
        public string DescricaoCategoria { get; set; }

        [MaxLength(70)]
        public string NomeClienteNaoIdentificado { get; set; }

        [MaxLength(40)]
        public string NomeMecanico { get; set; }

        [MaxLength(6)]
        public string TipoServicoOsInterna { get; set; }
        [MaxLength(6)]
        public string TipoServicoOsGarantia { get; set; }
    }
}
