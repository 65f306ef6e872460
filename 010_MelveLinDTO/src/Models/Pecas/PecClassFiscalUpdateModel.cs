/*
 * Request and result shapes for updating the fiscal classification of a vehicle. The request names
 * the company, the vehicle and the fiscal position, and the result returns the tax rates and
 * flags.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaClassFiscalVeiculoResult
    {
        public double? PctPisImporta { get; set; }
        public double? PctCofinsImporta { get; set; }
        public double? PctBasePis { get; set; }
        public double? PctBaseCofins { get; set; }
        public double? PctImpostoImportacao { get; set; }
        /// <summary>
        /// AliquotaIpi and TributaVeiculo are non-nullable, so they read 0 when not set; the other
        /// rates are nullable.
        /// </summary>
        public double AliquotaIpi { get; set; }
        public double? AliqMajoracaoCofins { get; set; }
        public int? Cest { get; set; }
        public int TributaVeiculo { get; set; }
    }

    public class AtualizaClassFiscalVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public string Veiculo { get; set; }

        [Required]
        public long PosicaoFiscal { get; set; }
        /// <summary>
        /// A string here, while PecClassFiscalBaseModel stores the segment code as an int.
        /// </summary>
        public string CodSegmentoNcm { get; set; }
    }
}
