/*
 * Carries import settings: a demand reference year and base date, start and end dates for the
 * portfolio file, vehicle, service-order and credit-limit loads, parts groups and a default
 * supplier.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class PlrApiDadosImportarResponse
    {
        public int? AnoReferenciaDemanda { get; set; }
        public DateTime? DataBaseCalculoDemanda { get; set; }

        public DateTime? ArquivoCarteiraDataInicial { get; set; }
        public DateTime? ArquivoCarteiraDataFinal { get; set; }

        public DateTime? VeiculoDataMovimentacaoInicial { get; set; }
        public DateTime? VeiculoDataMovimentacaoFinal { get; set; }

        public DateTime? OrdemServicoDataAberturaInicial { get; set; }
        public DateTime? OrdemServicoDataAberturaFinal { get; set; }

        public DateTime? LimiteCreditoDataInicial { get; set; }
        public DateTime? LimiteCreditoDataFinal { get; set; }
        /// <summary>
        /// A single-character flag that is null when unset.
        /// </summary>
        public char? LimiteCreditoCargaInicial { get; set; }

        public string GrupoPecasPlrApi { get; set; }
        /// <summary>
        /// Not nullable, so it reads 0 when no default supplier is given.
        /// </summary>
        public int FornecedorPadraoPlrApi { get; set; }
    }
}
