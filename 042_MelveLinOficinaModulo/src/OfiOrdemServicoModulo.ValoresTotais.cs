/*
 * Computes service order totals and reads order header data from OFI_ORDEM_SERVICO through
 * DbContext, always filtered by empresa and revenda. ValorTotalOSPorTipo is the entry point: it
 * either returns only the franchise value of one order or falls through to the per-contact total,
 * optionally applying the franchise to the order first. The remaining methods are single queries,
 * and some accept an optional transaction so they can run inside a caller's unit of work.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;


namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        public OfiValorOrdemServicoDoContatoModel ValorTotalOSPorTipo(int empresa, int revenda, long contato, long nroOs, char? tipoServicoOS, bool? aplicaValorFranquia = false)
        {
            // The franchise-only path needs both type 'F' and a positive order number; for example
            // 'F' with nroOs 0 skips it and takes the normal flow.
            if (tipoServicoOS == 'F' && nroOs > 0)
            {
                return new OfiValorOrdemServicoDoContatoModel()
                {
                    ValorTotal = ValorTotalFraquiaOS(empresa, revenda, nroOs.ToString()),    // Ordem de garantia calcular somente o valor da fraquia
                    NumerosOrdemServico = RetornaListaOSPorContato(empresa, revenda, contato)
                };
            }

            // Calculo do valor das franquias 

            if ((nroOs > 0) && (aplicaValorFranquia ?? false))
            {
                // Runs before ValorTotalOSPorContato, so the total below is computed after the
                // franchise has been applied to this order; a null aplicaValorFranquia counts as
                // false.
                this.AplicaValorFranquiaNaOrdemServico(empresa, revenda, nroOs, null);
            }

            // Fluxo normal
            return ValorTotalOSPorContato(empresa, revenda, contato, tipoServicoOS);
        }

        public decimal ValorTotalFraquiaOS(int empresa, int revenda, string numerosOS)
        {
            // Returns the franchise minus its discount, with nulls read as zero; for example
            // VAL_FRANQUIA 500 and DESCONTO_FRANQUIA 50 give 450.
            string SQLCommand = @" select coalesce(VAL_FRANQUIA,0) - coalesce(DESCONTO_FRANQUIA,0) ValFranquia
                                     FROM OFI_ORDEM_SERVICO
                                    WHERE EMPRESA = :empresa
                                      AND REVENDA = :revenda
                                      AND NRO_OS  in ( :numerosOS )";

            return DbContext.ExecuteScalar<decimal>(SQLCommand, new { empresa, revenda, numerosOS });
        }

        public decimal ValorTotalFraquiaItensOS(int empresa, int revenda, long nroOS)
        {
            // Adds the parts and services franchise amounts, nulls as zero; for example 300 plus
            // 200 gives 500.
            string SQLCommand = @" select coalesce(VAL_FRANQUIA_PECAS, 0) + coalesce(VAL_FRANQUIA_SERVICOS, 0) ValFranquia
                                     FROM OFI_ORDEM_SERVICO
                                    WHERE EMPRESA = :empresa
                                      AND REVENDA = :revenda
                                      AND NRO_OS  = :nroOS ";

            return DbContext.ExecuteScalar<decimal>(SQLCommand, new { empresa, revenda, nroOS });
        }


        public OrdemServicoDataResult ObterDadosOrdemServico(int empresa, int revenda, long contato, int nroOS = -1, IDbTransaction transaction = null)
        {
            var sqlCommand = @"SELECT
                     EMPRESA    Empresa
                    ,REVENDA    Revenda
                    ,NRO_OS     NroOs
                    ,CONTATO    Contato
                    ,SITUACAO_OS SituacaoOs
                    ,SITUACAO_LANCAMENTO SituacaoLancamento
                    ,SERVICO_EXTERNO ServicoExterno
                    ,SERVICO_INTERNO ServicoInterno
                    ,SERVICO_REVISAO ServicoRevisao
                    ,SERVICO_GARANTIA ServicoGarantia
                    ,SERVICO_PMS_SCANIA ServicoPmsScania
                    ,ORDEM_PRODUCAO OrdemProducao
                    ,SITUACAO_XENTRY SituacaoXentry
                FROM OFI_ORDEM_SERVICO
                WHERE EMPRESA = :empresa 
                AND REVENDA = :revenda 
                AND CONTATO = :contato";
            // The default -1 leaves the order number unfiltered, so any value from 0 upward,
            // including 0, narrows the query to that order.
            if (nroOS > -1)
            {
                sqlCommand += " AND NRO_OS = :nroOS";
            }
            // nroOS is always passed as a parameter, even when the appended filter is absent.
            return DbContext.Obter<OrdemServicoDataResult>(sqlCommand, new { empresa, revenda, contato, nroOS }, transaction);
        }


        public int? ObterNroOs(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var sqlCommand = "select NRO_OS FROM OFI_ORDEM_SERVICO  WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato";
            return DbContext.ObterScalar<int?>(sqlCommand, new { empresa, revenda, contato }, transaction);
        }
    }
}
