/*
 * Holds the requests of a service order: a summary of active requests, cancelled request rows, and
 * the row type used in the active list. The summary repeats one block for each service kind
 * (external, internal, revision and warranty), each with a service number, end date, due date and
 * authoriser. Only the dates and the nested list can be null; the service numbers read 0 when
 * absent.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoManutencaoSolicitacoesAtivasModel
    {
        public int ServicoExterno { get; set; }
        public DateTime? DtaFimExterno { get; set; }
        public DateTime? VencimentoOsE { get; set; }
        public string AutorizanteOsE { get; set; }
        public int ServicoInterno { get; set; }
        public DateTime? DtaFimInterno { get; set; }
        public DateTime? VencimentoOsI { get; set; }
        public string AutorizanteOsI { get; set; }
        public int ServicoRevisao { get; set; }
        public DateTime? DtaFimRevisao { get; set; }
        public DateTime? VencimentoOsR { get; set; }
        public string AutorizanteOsR { get; set; }
        public int ServicoGarantia { get; set; }
        public DateTime? DtaFimGarantia { get; set; }
        public DateTime? VencimentoOsG { get; set; }
        public string AutorizanteOsG { get; set; }
        public int Contato { get; set; }


        /// <summary>
        /// Declared with ? and not initialised, so it is null until filled.
        /// </summary>
        public List<OfiSolicitacoes>? OfiSolicitacaosAtivas { get; set; }
    }

    public class ObterOrdemServicoManutencaoSolicitacoesCanceladasModel
    {
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        public string TipoServico { get; set; }
        public string TipoServicoOs { get; set; }
        public string DesMotivo { get; set; }
        public string DesCancelamento { get; set; }
    }
    public class OfiSolicitacoes
    {
        public int NroSolicitacao { get; set; }
        public int NroOrcamento { get; set; }
        public string DesSolicitacao { get; set; }
        public string TipoServico { get; set; }
        public string TipoServicoOs { get; set; }
        public string ReclameClienteRenault { get; set; }
        public string DesDiagnostico { get; set; }
        /// <summary>
        /// ContadorCupomFiscal and NumeroCoo are plain ints and read 0 when not set.
        /// </summary>
        public int ContadorCupomFiscal { get; set; }
        public int NumeroCoo { get; set; }
        public string CodCccReclamacao { get; set; }
    }
}
