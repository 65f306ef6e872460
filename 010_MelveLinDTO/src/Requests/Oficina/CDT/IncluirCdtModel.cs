/*
 * Request shapes for adding a CDT entry. FiltroIncluirCdtModel pairs Mecanico with Empresa and
 * Revenda, and IncluirCdtModel extends it with the period, the OS link, sections, hour type and
 * service.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroIncluirCdtModel: BaseManutencaoCdtModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        public int Mecanico { get; set; }
    }

    public class IncluirCdtModel : FiltroIncluirCdtModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataInicial { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public DateTime DataFinal { get; set; }

        /// <summary>
        /// NroOs and NroLancamento are nullable here, unlike in AlterarCdtModel, so the request
        /// binds without them.
        /// </summary>
        public int? NroOs { get; set; }

        public int? NroLancamento { get; set; }

        public decimal Tpr { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public string TipoServico { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int SecaoMecanico { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int SecaoExecutado { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public char TipoHora { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public bool FecharServico { get; set; }

        public long? Servico { get; set; }

        /// <summary>
        /// Nullable decimal, while Tpr above is a plain decimal that defaults to 0.
        /// </summary>
        public decimal? HoraPadrao { get; set; }
    }
}
