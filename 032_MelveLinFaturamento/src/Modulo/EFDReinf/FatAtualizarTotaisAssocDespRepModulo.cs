using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    /// <summary>
    /// Totals of the transfers to sports associations (R-2030/R-2040): per association, the total
    /// transferred is the sum of the gross values of its resources, the total withheld the sum of
    /// their withheld values, and the total not withheld the sum of the values of its suspension
    /// processes. Values come and go as text in the pt-BR form ("1234,56").
    /// </summary>
    public class FatAtualizarTotaisAssocDespRepModulo : BaseModulo
    {
        public FatAtualizarTotaisAssocDespRepModulo() : this(null) { }

        public FatAtualizarTotaisAssocDespRepModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<FatAtualizarTotaisAssocDespRep> AtualizarTotaisAssociacaoDesportivaRepasse(FatEvtAssocDespRepRequest request)
        {
            var retorno = new List<FatAtualizarTotaisAssocDespRep>();

            if (request?.RECURSOSREP == null)
                return retorno;

            foreach (RECURSOSREP repasse in request.RECURSOSREP)
            {
                var totais = new FatAtualizarTotaisAssocDespModel
                {
                    CnpjAssocDesp = repasse.CNPJASSOCDESP,
                    VlrTotalRep = repasse.INFORECURSO?.Sum(x => x.VLRBRUTO.ToDecimal() ?? 0) ?? 0,
                    VlrTotalRet = repasse.INFORECURSO?.Sum(x => x.VLRRETAPUR.ToDecimal() ?? 0) ?? 0,
                    VlrTotalNRet = repasse.INFOPROC?.Sum(x => x.VLRNRET.ToDecimal() ?? 0) ?? 0
                };

                retorno.Add(new FatAtualizarTotaisAssocDespRep
                {
                    CnpjAssocDesp = totais.CnpjAssocDesp,
                    VlrTotalRep = FormatarValor(totais.VlrTotalRep),
                    VlrTotalRet = FormatarValor(totais.VlrTotalRet),
                    VlrTotalNRet = FormatarValor(totais.VlrTotalNRet)
                });
            }

            return retorno;
        }

        private static string FormatarValor(decimal valor)
            => valor.ToString("0.00", new CultureInfo("pt-BR"));
    }
}
