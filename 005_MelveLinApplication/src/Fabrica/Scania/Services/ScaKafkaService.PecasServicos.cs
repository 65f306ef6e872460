/*
 * Processes Kafka events that update a part, add a labour item, remove a labour item or update a
 * labour item on a Scania work order, and mirrors each change in the workshop request tables. Each
 * handler first calls CarregaPropriedadesAtendimento and CarregaPropriedadesSolicitacao, which
 * load the shared state (ScaOfiAtendimento, ScaOfiSolicitacao, OfiSolicitacao) that every later
 * step reads, so those calls must come before any lookup. The handlers then query the Scania API
 * for the item, validate it and the O.S., and open a database transaction only for the writes.
 * Where a handler records the Kafka success itself, it does so inside that same transaction before
 * committing. A caught exception rolls back any open transaction, is logged through
 * LogExcecaoAsync and returns false, while true means the event was handled, ignored or recognised
 * as a loop.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas;
using MelveLin.Utils;
using MelveLin.Veiculo;
using System;
using System.Data.Common;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services;

public partial class ScaKafkaService : BaseModulo
{
    /// <summary>
    /// Handles a part-updated event by replacing the requested part line with one carrying the new
    /// quantity from the Scania API. If the quantity did not change, it only marks the Kafka record
    /// as successful.
    /// </summary>
    private bool AtualizaPecas(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload) 
    {
        // Stays null until every lookup and validation has passed, so the catch block rolls back
        // only when a transaction was actually opened.
        DbTransaction transaction = null;
        string workOrderId = itemKafka.KeyKafka;
        string jobId = kafkaPayload.partUpdated.jobId;
        string partId = kafkaPayload.partUpdated.partId;

        long idKafka = itemKafka.IdKafka;
        // Starts empty so the catch message still reads cleanly when the failure happens before
        // the part number is known.
        string strTpEvento = "";
        try
        {
            
            // These two calls fill the shared attendance and request state used by every step
            // below, so they must run first.
            CarregaPropriedadesAtendimento(workOrderId);
            CarregaPropriedadesSolicitacao(jobId, usarJobIdAntigo: true);

            /**
            * Solicita confirmação dos dados para peça na api Scania
            */
            ScaPecasResult retornoPeca = ScaPecaModulo.SelecionaPeca(new ScaOrigemRequest() { Id = partId, Origem = ScaOrigem.part, Sequencia = idKafka}, Parametro);
            // Runs before the reply's Number, Description and Quantity are read below.
            ValidaPecaPart(retornoPeca);
            
            /**
             * Verifica se a Peça Foi criada no scania
             */
            ScaOfiPecaOsModel retScaOfiPecaOs = ScaPecaModulo.ObterRegistroScaOfiPecaOs(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, partId);

            // Without the Sca_Ofi_Peca_Os link record there is nothing in the O.S. to update; the
            // exception leads to the catch block and a false result.
            if (retScaOfiPecaOs is null)
            {
                throw new BeltaroException($"Não encontrou Peça na Sca_Ofi_Peca_Os. Contato: {ScaOfiAtendimento.Contato.Value}. {retornoPeca.Description}", "", null, 500);
            }

            string numeroPeca;
            // When the API sends no part number, the code is extracted from the description text
            // through RetornaCodigoPeca.
            if (string.IsNullOrEmpty(retornoPeca.Number))
            {
                numeroPeca = RetornaCodigoPeca(retornoPeca.Description);
            }
            else
            {
                numeroPeca = retornoPeca.Number;
            }

            strTpEvento = $"Peça: {numeroPeca}";

            // Quantity is nullable, so a missing value throws here, is caught below and makes the
            // method return false.
            double quantidade = (double)retornoPeca.Quantity.Value;

            // This event may only change the quantity. A different part number from the one stored
            // for this partId is rejected.
            if (retScaOfiPecaOs.ItemEstoquePub != numeroPeca)
            {
                throw new BeltaroException($"Peça alterada ({numeroPeca}) diferente da peça adicionada ({retScaOfiPecaOs.ItemEstoquePub}) no Atendimento/O.S. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}", "", null, 500);
            }

            // NroLancamento from the Scania link record identifies the matching line in
            // Ofi_Peca_Solicitada.
            OfiPecaSolicitadaModel retOfiPecaSolicitada = OfiPecaSolicitadaModulo.ObterOfiPecaSolicitada(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, OfiSolicitacao.NroSolicitacao, retScaOfiPecaOs.NroLancamento.Value);

            if (retOfiPecaSolicitada is null)
            {
                throw new BeltaroException($"Não encontrou Peça Solicitada na Ofi_Peca_Solicitada. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}", "", null, 500);
            }


            // Runs after the part number is known so that any rejection message can include it.
            ValidaOS("atualizar a peça", strTpEvento);

            /**
             * Busca se o cadastro da peça existe na empresa
             */
            PecItemEstoqueCompletoModel retPecItemEstoque = PecItemEstoqueModulo.GetPecItemEstoque(Parametro.Empresa, numeroPeca);

            if (retPecItemEstoque is null)
            {
                throw new BeltaroException($"Não encontrou o cadastro da peça. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}", "", null, 500);
            }

            transaction = DbContext.BeginTrasaction();

            // A null stored quantity counts as 0. For example, stored 2 and new 2.0 are equal, so
            // nothing is deleted and only the Kafka record is marked successful.
            if (retScaOfiPecaOs.Quantidade.GetValueOrDefault(0).Equals(quantidade))
            {
                AlteraRegistroScaKafkaSucesso(idKafka, $"Evento ignorado. Não houve alteração na quantidade da peça. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}.", transaction: transaction);
            }
            else
            {
                // Deletes the old line and then inserts a new one inside the same transaction. If
                // the insert fails, the rollback restores the deleted line.
                ExcluiPecasSolicitacao(ScaOfiAtendimento.Contato.Value, OfiSolicitacao.NroSolicitacao, retScaOfiPecaOs.NroLancamento.Value, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), transaction);

                // Reuses the stock item of the existing requested line and recomputes the unit
                // price from the request's service type. The descriptive fields are left blank,
                // and the existing Scania record is passed along with the request.
                IncluiPecasSolicitacao(new ScaKafkaPecaRequest
                {
                    ItemEstoque = retOfiPecaSolicitada.ItemEstoque.Value,
                    Qtde = (decimal)quantidade,
                    ValUnitario = RetornaValorUnitario(OfiSolicitacao.TipoServicoOs.Value, retPecItemEstoque),
                    PartId = "",
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    LabourId = "",
                    LabourDescription = "",
                    PartFluido = ' ',
                    PartDescription = ""
                }, retScaOfiPecaOs, transaction);

                // Marked inside the transaction so the success record commits or rolls back
                // together with the part change.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Peça atualizada com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}.", transaction: transaction);
            }

            DbContext.CommitTransaction(transaction);

            return true;
        }
        catch (Exception ex)
        {
            // The transaction is only non-null once it has been opened at the BeginTrasaction
            // call, after all the reads.
            if (transaction is not null) 
                DbContext.RollbackTransaction(transaction);

            LogExcecaoAsync(itemKafka, "Erro ao atualizar " + strTpEvento + ". Erro: " + ex.Message, ex);

            return false;
        }
    }

    /// <summary>
    /// Handles a labour-added event. A labour item with an OperationCode becomes a service, and one
    /// without becomes a part whose code is taken from the labour description.
    /// </summary>
    private bool IncluiServicos(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload)
    {
        DbTransaction transaction = null;

        string workOrderId = itemKafka.KeyKafka;
        string jobId = kafkaPayload.labourAdded.jobId;
        string labourId = kafkaPayload.labourAdded.labourId;
        long idKafka = itemKafka.IdKafka;
        // Left unassigned on purpose. The catch message uses tipoItem instead, which is still
        // empty if the failure happens before the item type is known.
        string strTpEvento;
        string tipoItem = "";
        string numeroServico = "";
        string numeroPeca = "";
        int codigoServico = 0;
        try
        {
            CarregaPropriedadesAtendimento(workOrderId);
            CarregaPropriedadesSolicitacao(jobId, usarJobIdAntigo: true);

            /**
            * Solicita confirmação dos dados para serviço na api Scania
            */
            ScaServicoResult retornoServico = ScaServicoModulo.SelecionaServico(new ScaOrigemRequest() { Id = labourId, Origem = ScaOrigem.part, Sequencia = idKafka }, Parametro);
            ValidaServicoLabour(retornoServico);

            // The API duration is passed through FuncoesGerais.ConverteSegundoParaCentesimal, and
            // the result is used as the quantity for both services and parts.
            double quantidade = (double)FuncoesGerais.ConverteSegundoParaCentesimal((decimal)retornoServico.Duration);

            // The OperationCode decides the branch. The service code is built from the BTI main
            // group, sub group and code, and the part number stays empty.
            if (retornoServico.OperationCode is not null)
            {
                numeroServico = MontaCodigoMaoDeObra(retornoServico.OperationCode.GeneralBtiCode.MainGroup, retornoServico.OperationCode.GeneralBtiCode.SubGroup, retornoServico.OperationCode.Code);
                numeroPeca = "";
            }
            else
            {
                numeroServico = "";
                numeroPeca = RetornaCodigoPeca(retornoServico.Description);
            }

            // For example, a service code of "X" gives the text "Serviço: X". With no service
            // code, the text is "Peça: " followed by the part number.
            tipoItem = numeroServico != "" ? "Serviço" : "Peça";
            strTpEvento = (tipoItem + ": " + numeroServico + numeroPeca);

            // Verifica se é serviço
            if (numeroServico != "")
            {
                // Resolves the numeric service code for this contact from the labour code, and the
                // cancellation check and the insert below both use it.
                codigoServico = RetornaCodigoServico(ScaOfiAtendimento.Contato.Value, numeroServico);

                var cancelamentoOSService = new ScaKafkaServiceCancelamentoOSLabourRequest
                {
                    IdKafka = idKafka,
                    WorkOrderId = workOrderId,
                    JobId = jobId,
                    LabourId = labourId,
                    Servico = codigoServico,
                    DesServico = retornoServico.Description,
                    ItemEstoquePub = numeroPeca,
                    Qtde = quantidade,
                };

                // Verifica se serviço deve ser cancelado, caso sim, direciona para tratativa e retorna resposta True. Caso Não, o código continua.
                if (ValidaCancelamentoOSLabour(cancelamentoOSService, "Serviço", strTpEvento))
                {
                    return true;
                }
            }
            else
            {
                // PartId stays empty because this item arrives as labour; LabourId carries its
                // identity.
                var cancelamentoOSService = new ScaKafkaServiceCancelamentoOSPartRequest
                {
                    IdKafka = idKafka,
                    WorkOrderId = workOrderId,
                    JobId = jobId,
                    PartId = "",
                    ItemEstoquePub = numeroPeca,
                    Qtde = quantidade,
                    LabourId = labourId,
                };

                // Verifica se a peça deve ser cancelado, caso sim, direciona para tratativa e retorna resposta True. Caso Não, o código continua.
                if (ValidaCancelamentoOSPart(cancelamentoOSService, strTpEvento))
                {
                    return true;
                }
            }

            /**
             * Retorna se o serviço/peça já existe
             */
            ScaOfiServicoOsModel retScaOfiServico = ScaServicoModulo.ObterRegistroScaOfiServicoOs(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, labourId);

            // The lookup is by labourId in both branches. A labour that is already recorded is
            // treated as an error rather than inserted twice.
            if (retScaOfiServico is not null)
            {
                throw new BeltaroException($"Serviço já gravada na Sca_Ofi_Servico_Os. Contato {ScaOfiAtendimento.Contato.Value}", "", null, 500);
            }

            // Runs only after the cancellation checks, so cancelled items return before the O.S.
            // is validated.
            ValidaOS("incluir " + (numeroServico == "" ? "Peça" : "Serviço"), strTpEvento);

            decimal valUnitario;
            if (numeroServico != "")
            {
                valUnitario = RetornaValorUnitarioServico(ScaOfiAtendimento.Contato.Value, OfiSolicitacao.TipoServicoOs.Value, codigoServico);

                // Opened only after the price lookup, so a failure there needs no rollback.
                transaction = DbContext.BeginTrasaction();

                // OperationCode is known to be non-null in this branch, which makes reading its
                // group fields here valid.
                IncluiServicosSolicitacao(new ScaKafkaServicoRequest
                {
                    Servico = codigoServico,
                    Qtde = (decimal)quantidade,
                    ValUnitario = valUnitario,
                    DescServico = retornoServico.Description,
                    LabourId = labourId,
                    MainGroup = retornoServico.OperationCode.GeneralBtiCode.MainGroup,
                    SubGroup = retornoServico.OperationCode.GeneralBtiCode.SubGroup
                }, transaction: transaction);

                AlteraRegistroScaKafkaSucesso(idKafka, $"Serviço criado com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}.", transaction: transaction);
                DbContext.CommitTransaction(transaction);
            }
            else
            {
                PecItemEstoqueCompletoModel retPecItemEstoque = PecItemEstoqueModulo.GetPecItemEstoque(Parametro.Empresa, numeroPeca);

                if (retPecItemEstoque is null)
                {
                    throw new BeltaroException($"Não encontrou o código da peça na descrição do serviço. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}", "", null, 500);
                }

                // A part with the same number and quantity already on the request counts as a
                // loop. The method logs it and returns true without opening a transaction.
                if (PossuiPecaQuantidade(null, numeroPeca, quantidade.ToString(), labourId))
                {
                    LogLoopSucesso(workOrderId, idKafka, "Peça já adicionada. Contato: " + ScaOfiAtendimento.Contato.Value + ". " + strTpEvento);
                    return true;
                }

                transaction = DbContext.BeginTrasaction();

                // PartId is null and LabourId is set, so the part is tied to the labour item; the
                // labour description is cut to 100 characters.
                IncluiPecasSolicitacao(new ScaKafkaPecaRequest
                {
                    ItemEstoque = retPecItemEstoque.ItemEstoque,
                    Qtde = (decimal)quantidade,
                    ValUnitario = RetornaValorUnitario(OfiSolicitacao.TipoServicoOs.Value, retPecItemEstoque),
                    PartId = null,
                    DesItemEstoque = retPecItemEstoque.DesItemEstoque,
                    ItemEstoquePub = numeroPeca,
                    LabourId = labourId,
                    LabourDescription = retornoServico.Description.Truncate(100),
                    PartFluido = 'N',
                    PartDescription = null
                }, transaction: transaction);

                AlteraRegistroScaKafkaSucesso(idKafka, $"Peça adicionada com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}.", transaction: transaction);
                DbContext.CommitTransaction(transaction);
            }
          
            return true;
        }
        catch (Exception ex)
        {
            if (transaction is not null)
                DbContext.RollbackTransaction(transaction);

            // tipoItem is empty if the failure happened before the item type was decided.
            LogExcecaoAsync(itemKafka, $"Erro ao adicionar {tipoItem}. Erro: {ex.Message} ", ex);

            return false;
        }
    }

    /// <summary>
    /// Handles a labour-removed event by deleting either the matching service line or the matching
    /// part line. Loop checks run first, before any state is loaded.
    /// </summary>
    private bool ExcluiServicos(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload)
    {
        DbTransaction transaction = null;

        string workOrderId = itemKafka.KeyKafka;
        string jobId = kafkaPayload.labourRemoved.jobId;
        string labourId = kafkaPayload.labourRemoved.labourId;
        long idKafka = itemKafka.IdKafka;
        string strTpEvento;
        string tipoItem = "";

        try
        {
            //Verifica se o workOrderId existe na sca_ofi_atendimento - Resolve o problema do Loop na base DMS - PossuiLabourIdAntigo - Sca Labour Dd
            if (TemOs(workOrderId) &&
                (ScaCancelamentoLabourDdModulo.PossuiLabourIdAntigo(labourId) ||
                ScaCancelamentoPartDModulo.PossuiPartIdAntigo(labourId)))
            {
                // Both conditions must hold: the work order exists, and the labourId is registered
                // either as an old labour id or as an old part id. The event is then logged as a
                // loop success without changing anything.
                LogLoopSucesso(workOrderId, idKafka,
                    "Serviço/Peça já foi excluído/tratado (LabourRemoved + PossuiLabourIdAntigo) (Loop DMS).");
                return true;
            }

            // Verifica se é loop base DMS
            if (VerificaLoopLabour(workOrderId, labourId))
            {
                LogLoopSucesso(workOrderId, idKafka, "Serviço/Peça já foi excluído (Loop DMS).");
                return true;
            }

            // At most one of these two records gets filled. The part lookup runs only when no
            // service record matches the labourId.
            ScaOfiServicoOsModel retScaOfiServicoOs = null;
            ScaOfiPecaOsModel retScaOfiPecaOs = null;

            CarregaPropriedadesAtendimento(workOrderId);
            CarregaPropriedadesSolicitacao(jobId, usarJobIdAntigo: true);

            ValidaOS("excluir serviço/peça", "LabourId " + labourId);


            // Opened before the lookups here, so they also run inside the transaction that the
            // delete uses.
            transaction = DbContext.BeginTrasaction();

            int codigoServico;
            retScaOfiServicoOs = ScaServicoModulo.ObterRegistroScaOfiServicoOs(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, labourId, transaction);

            if (retScaOfiServicoOs is not null)
            {
                // The service code is read only to fetch its MaoDeObra text for the success and
                // error messages.
                codigoServico = OfiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, OfiSolicitacao.NroSolicitacao, retScaOfiServicoOs.NroLancamento.Value, transaction).Servico;

                tipoItem = "Serviço";
                strTpEvento = tipoItem + ": " + OfiServicoModulo.ObterServico(Parametro.Empresa, codigoServico, transaction).MaoDeObra;

                ExcluiServicosSolicitacao(ScaOfiAtendimento.Contato.Value, OfiSolicitacao.NroSolicitacao, retScaOfiServicoOs.NroLancamento.Value, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), transaction);

                AlteraRegistroScaKafkaSucesso(idKafka, $"Serviço excluído com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}", transaction: transaction);
            }
            else
            {
                retScaOfiPecaOs = ScaPecaModulo.ObterRegistroScaOfiPecaOsLabourId(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, labourId, transaction);

                tipoItem = "Peça";

                if (retScaOfiPecaOs is not null)
                {
                    // Falls back to the stock item description when the public item number is
                    // null.
                    strTpEvento = (tipoItem + ": " + (retScaOfiPecaOs.ItemEstoquePub ?? retScaOfiPecaOs.DesItemEstoque));

                    ExcluiPecasSolicitacao(ScaOfiAtendimento.Contato.Value, OfiSolicitacao.NroSolicitacao, retScaOfiPecaOs.NroLancamento.Value, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), transaction);

                    AlteraRegistroScaKafkaSucesso(idKafka, $"Peça excluída com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {strTpEvento}", transaction: transaction);
                }
                else
                {
                    // When neither table holds the labourId, the exception triggers a rollback of
                    // the transaction opened above.
                    throw new BeltaroException($"Não encontrou serviço-peça (part-labour) na Sca_Ofi_Servico_Os e Sca_Ofi_Peca_Os. Contato {ScaOfiAtendimento.Contato.Value}", "", null, 500);
                }
            }

            DbContext.CommitTransaction(transaction);

            return true;
        }
        catch (Exception ex)
        {
            if (transaction is not null)
                DbContext.RollbackTransaction(transaction);

            LogExcecaoAsync(itemKafka, "Erro ao excluir " + tipoItem + ". Erro: " + ex.Message, ex);

            return false;
        }
    }

    /// <summary>
    /// Handles a labour-updated event by passing the API reply to the service helper or the part
    /// helper, depending on OperationCode. The transaction and the event text are passed by ref so
    /// that the catch block can roll back a transaction opened inside a helper and report what that
    /// helper described.
    /// </summary>
    private bool AtualizaServicos(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload) 
    {
        DbTransaction transaction = null;
        string workOrderId = itemKafka.KeyKafka;
        string jobId = kafkaPayload.labourUpdated.jobId;
        string labourId = kafkaPayload.labourUpdated.labourId;
        long idKafka = itemKafka.IdKafka;
        string strTpEvento = "";
        try
        {
           
            CarregaPropriedadesAtendimento(workOrderId);
            CarregaPropriedadesSolicitacao(jobId, usarJobIdAntigo: true);

            ScaServicoResult retornoServico = ScaServicoModulo.SelecionaServico(new ScaOrigemRequest() { Id = labourId, Origem = ScaOrigem.part, Sequencia = idKafka }, Parametro);
            ValidaServicoLabour(retornoServico);

            ValidaOS("atualizar o serviço", "LabourId " + labourId);

            if (retornoServico.OperationCode is not null)
            {
                AtualizaServicoOrigemLabour(retornoServico, idKafka, labourId, ref strTpEvento, ref transaction);
            }
            else
            {
                AtualizaPecaOrigemLabour(retornoServico, idKafka, labourId, ref strTpEvento, ref transaction);
            }

            // No commit happens here; this method only returns true once the helper has returned
            // without throwing.
            return true;
        }
        catch (Exception ex)
        {
            if (transaction is not null)
                DbContext.RollbackTransaction(transaction);

            LogExcecaoAsync(itemKafka, "Erro ao atualizar: " + strTpEvento + ". ", ex);

            return false;
        }
    }
}
