/*
 * Prepares a service order (O.S.) for closing and sending to the cash front: it loads parameters
 * and items, derives the order totals, validates the client and the additional-data rows in
 * FAT_DADO_ADICIONAL, records the closing of the service type on the order, and gathers tax values
 * into one result. The methods share state held in the partial class (Empresa, Revenda, Contato,
 * NroOs, TipoServicoOs, Request, DbTransaction and the totals), and every query here runs inside
 * DbTransaction. InicializaProcessosFechamentoOs sets Request and the totals, so it must run
 * before the steps that read them. Validation failures are raised as
 * BeltaroParametrosRequestInvalidos.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class ProcessaFechamentoOsModulo : BaseModulo, IProcessaFechamentoOsModulo
    {

        private void ObrigaClienteOutros(int Cliente)
        {
            // The query yields 'S' only when FISJUR is 'O' and the client is not foreign; a null
            // CLIENTE_ESTRANGEIRO counts as 'N', so a foreign client gets 'N' whatever its FISJUR.
            string GetCliente = @" select case coalesce(CLIENTE_ESTRANGEIRO, 'N') when 'S' 
                                                                              then 'N'
                                                                              else case FISJUR when 'O' then 'S' else 'N' end
                                           end BloqueiaOutros
                                      from FAT_CLIENTE
                                     where CLIENTE = :Cliente";
            var BloqueiaCliente = this.DbContext.ObterScalar<string>(GetCliente, new { Cliente }, transaction: DbTransaction);
            // Only the exact value 'S' blocks the client; any other result lets the call return
            // without effect.
            if (BloqueiaCliente == "S")
            {
                throw new BeltaroParametrosRequestInvalidos("Não é possível enviar um contato para cliente do tipo Outros e não estrangeiros para o Frente de Caixa devido a marcação do parâmetro [Bloquear emissão de notas fiscais para o tipo de clientes Outros] em Configuração - Cadastros - Empresas e Revendas, aba [Parâmetros], subaba [Geral].");
            }
        }

        private void VerificaObservacaoAdicional()
        {
            // The O.S. observation becomes the invoice-header observation stored in
            // FAT_DADO_ADICIONAL for this contact and service-type origin.
            string GetObservacao = @"SELECT OBSERVACAO ObservacaoCapaNota
                                       FROM OFI_ORDEM_SERVICO
                                      WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND CONTATO = :Contato
                                        AND NRO_OS = :NroOs";
            string ObservacaoCapaNota = this.DbContext.ObterScalar<string>(GetObservacao, new { Empresa, Revenda, Contato, NroOs }, transaction: DbTransaction);

            // A null or empty observation skips every write, so an existing OBSERVACAO_CAPA_NOTA
            // is left as it was.
            if (!string.IsNullOrEmpty(ObservacaoCapaNota))
            {
                // Longer text is cut to its first 400 characters, e.g. a 450-character observation
                // keeps characters 0 to 399.
                ObservacaoCapaNota = ObservacaoCapaNota.Length > 400 ? ObservacaoCapaNota.Substring(0, 400) : ObservacaoCapaNota;

                GetObservacao = @" SELECT COUNT(0)
                                     FROM FAT_DADO_ADICIONAL
                                    WHERE EMPRESA = :Empresa
                                      AND REVENDA = :Revenda
                                      AND CONTATO = :Contato
                                      AND ORIGEM IN ( :TipoServicoOs )";
                // A count of zero means no row for this origin yet, so one is inserted; otherwise
                // the existing rows are updated.
                if (this.DbContext.ObterScalar<int>(GetObservacao, new { Empresa, Revenda, Contato, TipoServicoOs = TipoServicoOsString }, transaction: DbTransaction) <= 0)
                {
                    GetObservacao = @"INSERT INTO FAT_DADO_ADICIONAL(EMPRESA, REVENDA, CONTATO, ORIGEM, OBSERVACAO_CAPA_NOTA)
                                      VALUES(:Empresa, :Revenda, :Contato, :TipoServicoOs, :ObservacaoCapaNota)";
                }
                else
                {
                    GetObservacao = @"UPDATE FAT_DADO_ADICIONAL
                                         SET OBSERVACAO_CAPA_NOTA = :ObservacaoCapaNota
                                       WHERE EMPRESA = :Empresa
                                         AND REVENDA = :Revenda
                                         AND CONTATO = :Contato
                                         AND ORIGEM IN ( :TipoServicoOs )";
                }
                // Any database error is rethrown as BeltaroParametrosRequestInvalidos carrying
                // only its message, so callers handle it like a validation failure.
                try
                {
                    this.DbContext.Execute(GetObservacao, new { Empresa, Revenda, Contato, TipoServicoOs = TipoServicoOsString, ObservacaoCapaNota }, transaction: DbTransaction);
                }
                catch (System.Exception ex)
                {
                    throw new BeltaroParametrosRequestInvalidos(ex.Message);
                }
            }
        }

        private void VerificaDadosAdicionais()
        {
            // First checks for additional data under the O.S. service-type origin.
            string GetDadosAdic = @" select count(0)
                                       from FAT_DADO_ADICIONAL
                                      where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CONTATO = :Contato
                                        and ORIGEM in ( :TipoServicoOs )";
            bool TemDadosAdic = this.DbContext.ObterScalar<int>(GetDadosAdic, new { Empresa, Revenda, Contato, TipoServicoOs = TipoServicoOsString }, transaction: DbTransaction) > 0;
            if (!TemDadosAdic)
            {
                GetDadosAdic = @" select count(0)
                                    from FAT_DADO_ADICIONAL
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato
                                     and ORIGEM in ('P')";
                // With no row for the service type, a row under origin 'P' also counts as
                // additional data.
                TemDadosAdic = this.DbContext.ObterScalar<int>(GetDadosAdic, new { Empresa, Revenda, Contato }, transaction: DbTransaction) > 0;

                // The 'P' rows are deleted even when found, yet TemDadosAdic keeps the count taken
                // before the delete. Example: no service-type row and one 'P' row gives true, the
                // 'P' row is removed and no error follows.
                GetDadosAdic = @"DELETE FAT_DADO_ADICIONAL 
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO in ( :Contato )
                                    and ORIGEM = 'P' ";
                this.DbContext.Execute(GetDadosAdic, new { Empresa, Revenda, Contato }, transaction: DbTransaction);
            }

            // AlteraIndicPresençaConformeUF is only called when no additional data was found,
            // because && short-circuits; if it returns false, closing stops with error 2631.
            if (!TemDadosAdic && !AlteraIndicPresençaConformeUF())
            {
                throw new BeltaroParametrosRequestInvalidos("[Erro 2631] Ocorreu um erro na atualização do indicador de presença desta O.S.! Verifique se o Indicador de presença está correto, clicando no botão < Inf. Adicionais>!");
            }
        }

        private void AtualizaSituacaoTipoServicoNaOS()
        {
            // For brand SCA with a maintenance contract, the PMS variant does the update and this
            // method adds nothing.
            if (Parametros.Revenda.Marca == "SCA" && Request.ScaContratoManutencao == 'S')
            {
                AtualizaSituacaoTipoServicoPmsNaOS();
                return;
            }

            string Update = "update OFI_ORDEM_SERVICO set ";

            // The service-type letter picks which situation, user, date and transaction columns
            // the update writes.
            switch (TipoServicoOs)
            {
                case 'I':
                    Update += @"SERVICO_INTERNO = :Situacao,
                                 USU_FECHAMENTO_INT = :Usuario,
                                 DTA_FECHAMENTO_INT = :DataFechamento,
                                 TRANSACAO_INTERNA = :TransacaoNF ";
                    break;
                case 'E':
                    Update += @"SERVICO_EXTERNO = :Situacao,
                                 USU_FECHAMENTO_EXT = :Usuario,
                                 DTA_FECHAMENTO_EXT = :DataFechamento,
                                 TRANSACAO_EXTERNA = :TransacaoNF ";
                    break;
                case 'G':
                    Update += @"SERVICO_GARANTIA = :Situacao,
                                 USU_FECHAMENTO_GAR = :Usuario,
                                 DTA_FECHAMENTO_GAR = :DataFechamento,
                                 TRANSACAO_GARANTIA = :TransacaoNF ";
                    break;
                case 'R':
                    Update += @"SERVICO_REVISAO = :Situacao,
                                 USU_FECHAMENTO_REV = :Usuario,
                                 DTA_FECHAMENTO_REV = :DataFechamento,
                                 TRANSACAO_REVISAO = :TransacaoNF ";
                    break;
                case 'F':
                    // Franchise has no transaction column, so TransacaoNF is passed to the update
                    // but not used for 'F'.
                    Update += @"SITUACAO_FRANQUIA = :Situacao,
                                 USU_FECHAMENTO_FRANQUIA = :Usuario,
                                 DTA_FECHAMENTO_FRANQUIA = :DataFechamento ";
                    break;
                // For 'H', and for any unlisted type, there is no column to set, so no update
                // is run.
                case 'H':
                default:
                    return;
            }

            Update += @"where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS = :NroOs";

            // Situacao 8 is written with the current local time as the closing date.
            this.DbContext.Execute(Update, new { Empresa, Revenda, NroOs, Situacao = 8, Usuario, DataFechamento = System.DateTime.Now, TransacaoNF }, this.DbTransaction, true);
        }

        public void InicializaProcessaFechamentoOs(ProcessaFechamentoOsRequest processaFechamentoOsRequest, DbTransaction transaction = null)
        {
            InicializaProcessosFechamentoOs(processaFechamentoOsRequest, transaction);

            // Example: items totalling 100 with franchise deductions of 150 give -50, which is
            // rejected.
            if (TotGeral < 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Total da O.S. negativo. Não é possível enviar para o frente de caixa.");
            }
        }

        public void InicializaProcessosFechamentoOs(ProcessaFechamentoOsRequest processaFechamentoOsRequest, DbTransaction transaction = null)
        {
            // An already set transaction is kept; the passed one is adopted only when none is set
            // yet.
            if (this.DbTransaction == null && transaction != null)
            {
                this.DbTransaction = transaction;
            }

            Request = processaFechamentoOsRequest;

            bool ignoraClienteValido = false;

            // An order number of zero or less makes ObterParametros skip the client validity
            // check.
            if (Request.NroOs <= 0)
            {
                ignoraClienteValido = true;
            }

            ObterParametros(ignoraClienteValido);

            List<FechaOsItensOsModel> itensOS = ObterItensOs(false, 0);

            // A franchise-type order is totalled by the franchise value alone, ignoring the items.
            if (TipoServicoOs == 'F')
            {
                TotGeral = Parametros.OrdemServico.ValFranquia;
            }
            else
            {
                // Otherwise the total is the items' value plus IPI, minus both franchise parts.
                // Example: items (100 + 10 IPI) and (50 + 0) with part franchise 20 and service
                // franchise 30 give 160 - 50 = 110. With no items the sum is 0 and the total is
                // the negated franchise.
                TotGeral = itensOS.Select(x => x)
                              .Sum(x => x.ValTotal + x.ValIpi) -
                              (Parametros.OrdemServico.ValFranquiaPecas + Parametros.OrdemServico.ValFranquiaServicos);
            }

            // The part and service gross totals leave out IPI and franchise deductions.
            TotBrutoPecas = itensOS.Where(x => x.Tipo == 'P').Sum(x => x.ValTotal);

            TotBrutoServicos = itensOS.Where(x => x.Tipo == 'S').Sum(x => x.ValTotal);

            // Discount percentages of part items are added, not averaged: parts with 5 and 10 give
            // 15.
            PerDescontoPeca = itensOS.Where(x => x.Tipo == 'P').Sum(x => x.PerDesconto);
        }

        public DadosImpostosFechamentoOSResult CalculaImpostosFechamentoOs()
        {
            // Object initializer members are evaluated in the order written, so the tax calls run
            // from IPI through FCP-ST before PvTotICMSRetido is read for ValIcmsRetido.
            return new DadosImpostosFechamentoOSResult
            {
                ValIpi = GravaIPI(),
                ValIssRetido = GravaValorISSRetido(),
                ValIcmsComoDesconto = GravaICMScomoDesconto(),
                ValInssRetido = GravaValorINSSRetido(),
                ValIrReinf = ProcessarValorIR(),
                ValPcc = CalculaGravaPcc(),
                ValFcpSt = CalculaValorFcpSt(),
                ValIcmsRetido = PvTotICMSRetido
            };
        }
    }
}
