/*
 * Groups the data of one OS: Contato, status fields, the ServicoExterno, ServicoInterno,
 * ServicoGarantia and ServicoRevisao values, DataEmissao and PoliticaPreco. Each Vencimento and
 * Autorizante pair is suffixed E, I, G, R or Pms, and the dates are nullable, so an absent date is
 * null rather than DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class DadosOsCdtMecanicoModel
    {
        public long Contato { get; set; }

        public int SituacaoOs { get; set; }

        public string SituacaoLancamento { get; set; }

        public int ServicoExterno { get; set; }

        public int ServicoInterno { get; set; }

        public int ServicoGarantia { get; set; }

        public int ServicoRevisao { get; set; }

        /// <summary>
        /// Nullable, unlike its four sibling Servico fields.
        /// </summary>
        public int? ServicoPmsScania { get; set; }

        public DateTime DataEmissao { get; set; }

        public int? PoliticaPreco { get; set; }

        public DateTime? VencimentoOsE { get; set; }

        public string AutorizanteOsE { get; set; }

        public DateTime? VencimentoOsI { get; set; }

        public string AutorizanteOsI { get; set; }

        public DateTime? VencimentoOsG { get; set; }

        public string AutorizanteOsG { get; set; }

        public DateTime? VencimentoOsR { get; set; }

        public string AutorizanteOsR { get; set; }

        public DateTime? VencimentoOsPms { get; set; }

        public string AutorizanteOsPms { get; set; }
    }
}
