/*
 * Processes labour-related job events against the current workshop attendance and its
 * solicitation. It checks whether a cancelled labour line is already on the O.S., and validates
 * service, part, solicitation and work-order results read from DD, stopping at the first failure
 * with a BeltaroException. When a service or part line's duration changes, it replaces the line,
 * and it also creates or alters the solicitation records for a job. Every method reads instance
 * state held by the partial class (Parametro, ScaOfiAtendimento, ScaOfiSolicitacao,
 * OfiSolicitacao, OfiAtendimento), so that state must be loaded before these methods run. The two
 * update methods open their own transaction and return it through a ref parameter, while the
 * create and alter methods work inside a transaction the caller passes in.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Enum;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.Extensions;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using static MelveLin.DTO.Models.Fabrica.Scania.ScaCancelamentoJobDdModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        /// <summary>
        /// Valida se serviço que está em cancelamento já foi adicionado na O.S.
        /// </summary>
        /// <returns>True/False</returns>
        private bool ValidaCancelamentoOSLabour(ScaKafkaServiceCancelamentoOSLabourRequest request, string identificaServicoPeca, string msgServicoPeca)
        {
            // Result flag: true when a matching service line was found, or the labour id is
            // already known and the event was logged; it stays false in every other case,
            // including a cancellation record with no matching service line.
            bool labourId = false;

            // Whether a cancellation record exists for this JobId picks the branch. With one, the
            // service line is matched by code and description. Without one, only the incoming
            // labour id is checked through PossuiLabourId.
            ScaCancelamentoJobDdModel regCancelamento = this.ScaCancelamentoJobDdModulo.ObterRegistroScaCancelamentoJobDdPorJobIdNew(request.JobId);
            if (regCancelamento != null)
            {
                // The lookup uses service code and description within the current attendance and
                // solicitation, not labour id. A line stored under a different labour id is still
                // found, and the comparison below can then detect the change.
                ScaOfiServicoOsModel scaOfiServicoOs = this.ScaServicoModulo.ObterRegistroScaOfiServicoOsPorServicoDescricao(this.ScaOfiAtendimento.SeqAtendimento, this.ScaOfiSolicitacao.SeqSolicitacao, request.Servico, request.DesServico);
                if (scaOfiServicoOs != null)
                {
                    // A different labour id means the same service now arrives under a new id. The
                    // stored line and any cancellation-labour record are moved to the new id.
                    if (scaOfiServicoOs.LabourId != request.LabourId)
                    {
                        // Read with the old labour id before the next line overwrites it. Moving
                        // this lookup after the assignment would search by the new id and miss the
                        // existing cancellation record.
                        ScaCancelamentoLabourDdModel regScaCancelamentoLabourDd = this.ScaCancelamentoLabourDdModulo.ObterRegistroScaCancelamentoLabourDdPorLabourId(scaOfiServicoOs.LabourId);
                        scaOfiServicoOs.LabourId = request.LabourId;
                        this.ScaServicoModulo.AtualizaLabourId(scaOfiServicoOs);
                        // Only a cancellation-labour record that existed under the old id is
                        // re-pointed. When none exists, only the service line itself is updated.
                        if (regScaCancelamentoLabourDd != null)
                        {
                            this.ScaCancelamentoLabourDdModulo.AtualizaLabourIdNew(regScaCancelamentoLabourDd.IdCancelaLabourDd, request.LabourId);
                        }

                        // The event record is marked successful with status 1, and the message
                        // includes the attendance Contato and the service/part text.
                        AlteraRegistroScaKafkaSucesso((long)request.IdKafka, $"Serviço atualizado com sucesso. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}.", 1);
                    }
                    else
                    {
                        // Same labour id: nothing is written to the service line. The event is
                        // only logged as a loop success, tag (1).
                        LogLoopSucesso(request.WorkOrderId, (long)request.IdKafka, $"Serviço já adicionado. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}. (Loop DMS)(1).");
                    }

                    labourId = true;
                }

            }
            else if (PossuiLabourId(request.LabourId))
            {
                // No cancellation record, but the labour id is already present: logged as a loop
                // success with tag (3), and the method reports the item as handled.
                LogLoopSucesso(request.WorkOrderId, (long)request.IdKafka, $"{identificaServicoPeca} já adicionado. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}. (Loop DMS)(3).");
                labourId = true;
            }

            return labourId;
        }

        /// <summary>
        /// Validações do Serviço no DD.
        /// </summary>
        private void ValidaServicoLabour(ScaServicoResult scaServicoResult)
        {
            // The checks run in a fixed order and the first failure throws: null result, DD error,
            // negative duration, then the operation code fields.
            if (scaServicoResult == null)
            {
                throw new BeltaroException($"Não encontrou Serviço no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}");
            }

            if (scaServicoResult.Erro != null)
            {
                // The DD error's StatusCode and Mensagem are copied into the exception text so the
                // failure reason is kept with the Contato.
                throw new BeltaroException($"Não encontrou Serviço no DD. Contato: {this.ScaOfiAtendimento.Contato.Value} StatusCode: {scaServicoResult.Erro.StatusCode} Mensagem: {scaServicoResult.Erro.Mensagem}");
            }

            // Only a negative duration is rejected; zero passes here. ValidaPecaPart instead
            // rejects a quantity of zero.
            if (scaServicoResult.Duration < 0)
            {
                throw new BeltaroException($"Duração do serviço inválido. Contato: {this.ScaOfiAtendimento.Contato.Value}. {scaServicoResult.Description} ");
            }

            // When OperationCode is null, every code check below is skipped, so a result without
            // an operation code passes this validation.
            if (scaServicoResult.OperationCode != null)
            {
                if (string.IsNullOrEmpty(scaServicoResult.OperationCode.Code))
                {
                    throw new BeltaroException($"Codigo do serviço não informado no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}. {scaServicoResult.Description}");
                }

                // MainGroup, SubGroup and Code are the three parts passed to MontaCodigoMaoDeObra
                // in AtualizaServicoOrigemLabour. Each must be non-empty to build the labour code.
                if (string.IsNullOrEmpty(scaServicoResult.OperationCode.GeneralBtiCode.MainGroup))
                {
                    throw new BeltaroException($"MainGroup do serviço não informado no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}. {scaServicoResult.Description}");
                }

                if (string.IsNullOrEmpty(scaServicoResult.OperationCode.GeneralBtiCode.SubGroup))
                {
                    throw new BeltaroException($"SubGroup do serviço não informado no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}. {scaServicoResult.Description}");
                }
            }
        }

        /// <summary>
        /// Atualiza Serviço origem 'labour'.
        /// </summary>
        private void AtualizaServicoOrigemLabour(ScaServicoResult scaServicoResult, long idKafka, string labourId, ref string msgServicoPeca, ref System.Data.Common.DbTransaction transacao)
        {
            // Busca e Valida se Serviço já existe no DMS
            msgServicoPeca = "Serviço: " + scaServicoResult.Description;
            // The service line is found by labour id within the current attendance and
            // solicitation. Its NroLancamento is the key used to reach the Ofi_Servico_Solicitado
            // row below.
            ScaOfiServicoOsModel regScaOfiServicoOs = ScaServicoModulo.ObterRegistroScaOfiServicoOs(this.ScaOfiAtendimento.SeqAtendimento, this.ScaOfiSolicitacao.SeqSolicitacao, labourId);
            if (regScaOfiServicoOs == null)
            {
                // Não encontrou serviço na Sca_Ofi_Servico_Os
                throw new BeltaroException($"Não encontrou serviço na Sca_Ofi_Servico_Os. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // The Ofi_Servico_Solicitado row is looked up by company, branch, Contato (cast to int
            // here), solicitation number and the line's NroLancamento. It holds the service code
            // and quantity compared below.
            OfiServicoSolicitadoModel reg = OfiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorId(this.Parametro.Empresa, this.Parametro.Revenda, (int)this.ScaOfiAtendimento.Contato.Value, this.OfiSolicitacao.NroSolicitacao, regScaOfiServicoOs.NroLancamento.Value);
            if (reg == null)
            {
                throw new BeltaroException($"Não encontrou Serviço Solicitada na Ofi_Servico_Solicitado. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // Converte o servico para validar e criar registro. 
            string codigoMaoDeObra = MontaCodigoMaoDeObra(scaServicoResult.OperationCode.GeneralBtiCode.MainGroup, scaServicoResult.OperationCode.GeneralBtiCode.SubGroup, scaServicoResult.OperationCode.Code);

            // From here on, messages name the built labour code instead of the description, so
            // later errors and the success text identify the code.
            msgServicoPeca = "Serviço: " + codigoMaoDeObra;

            // The built labour code is converted back to a service code. It must equal the service
            // already on the solicitation, so only a duration change is accepted and a different
            // service throws.
            int servico = RetornaCodigoServico(this.ScaOfiAtendimento.Contato.Value, codigoMaoDeObra);
            if (reg.Servico != servico)
            {
                // Serviço alterado diferente do serviço adicionado no atendimento/os. 
                throw new BeltaroException($"Serviço alterado ({servico}) diferente do serviço adicionado ({reg.Servico}) no Atendimento/OS. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // The unit value depends on the Contato, the solicitation's O.S. service type and the
            // service code. It is fetched before the transaction opens.
            decimal servicoValUnitario = RetornaValorUnitarioServico(this.ScaOfiAtendimento.Contato.Value, OfiSolicitacao.TipoServicoOs.Value, servico);
            // Duration is turned into the line quantity by ConverteSegundoParaCentesimal, going
            // through decimal and back to double so it can be compared with the stored quantity.
            double qtde = (double)FuncoesGerais.ConverteSegundoParaCentesimal((decimal)scaServicoResult.Duration);
            // The transaction is opened only after every lookup and check has passed, so a
            // validation exception above leaves no transaction open. It is stored in the ref
            // parameter so the caller holds it.
            transacao = base.DbContext.BeginTrasaction();

            // An equal quantity means the duration did not change. Only the event status is
            // written, inside the same transaction.
            if (reg.Quantidade.Equals(qtde))
            {
                // Evento ignorado. Não houve alteração no tempo do Serviço.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Evento ignorado. Não houve alteração no tempo do Serviço. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}.", 1, transacao);
            }
            else
            {
                // Exclui o servico
                ExcluiServicosSolicitacao(this.ScaOfiAtendimento.Contato.Value, this.OfiSolicitacao.NroSolicitacao, regScaOfiServicoOs.NroLancamento.Value, this.ScaOfiAtendimento.NroOs.GetValueOrDefault(0), transacao);

                // Inlcui o serviço atualizado
                ScaKafkaServicoRequest objService = new ScaKafkaServicoRequest()
                {
                    Servico = servico,
                    Qtde = (decimal)qtde,
                    ValUnitario = servicoValUnitario,
                    DescServico = scaServicoResult.Description,
                    LabourId = labourId,
                    MainGroup = scaServicoResult.OperationCode.GeneralBtiCode.MainGroup,
                    SubGroup = scaServicoResult.OperationCode.GeneralBtiCode.SubGroup,
                };
                // The line is replaced by deleting it and then inserting a rebuilt request with
                // the same service, the new quantity and the current unit value. Both steps use
                // the shared transaction, so they commit together with the status update.
                IncluiServicosSolicitacao(objService, regScaOfiServicoOs, transacao);

                // Atualiza o status para sucesso do kafka indicando que um item do OS foi atualizado.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Serviço atualizado com sucesso. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}.", 1, transacao);
            }
            // One commit covers either branch: the ignored-event status alone, or the delete,
            // insert and success status together.
            base.DbContext.CommitTransaction(transacao);
        }

        /// <summary>
        /// Atualiza Peca origem 'labour'.
        /// </summary>
        private void AtualizaPecaOrigemLabour(ScaServicoResult scaServicoResult, long idKafka, string labourId, ref string msgServicoPeca, ref System.Data.Common.DbTransaction transacao)
        {
            // Set before any lookup so every exception below carries the part description in its
            // message.
            msgServicoPeca = "Peça: " + scaServicoResult.Description;
            // The part line is matched by labour id within the current attendance and
            // solicitation. Its NroLancamento leads to the Ofi_Peca_Solicitada row.
            ScaOfiPecaOsModel regScaOfiPecaOs = ScaPecaModulo.ObterRegistroScaOfiPecaOsLabourId(this.ScaOfiAtendimento.SeqAtendimento, this.ScaOfiSolicitacao.SeqSolicitacao, labourId);
            if (regScaOfiPecaOs == null)
            {
                // Não encontrou Peça (part-labour) na Sca_Ofi_Peca_Os
                throw new BeltaroException($"Não encontrou Peça (part-labour) na Sca_Ofi_Peca_Os. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // The requested-part row supplies ItemEstoque for the rebuilt part line. Without it
            // the method throws before opening a transaction.
            OfiPecaSolicitadaModel regOfiPecaSolicitada = OfiPecaSolicitadaModulo.ObterOfiPecaSolicitada(this.Parametro.Empresa, this.Parametro.Revenda, this.ScaOfiAtendimento.Contato.Value, this.OfiSolicitacao.NroSolicitacao, regScaOfiPecaOs.NroLancamento.Value);
            if (regOfiPecaSolicitada == null)
            {
                // Não encontrou Peça Solicitada na Ofi_Peca_Solicitada
                throw new BeltaroException($"Não encontrou Peça Solicitada na Ofi_Peca_Solicitada. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // The part code is extracted from the result's description by RetornaCodigoPeca. It
            // must equal the ItemEstoquePub stored on the line, so a different part is rejected
            // rather than replaced.
            string codigoPeca = RetornaCodigoPeca(scaServicoResult.Description);
            msgServicoPeca = "Peça: " + codigoPeca;
            if (regScaOfiPecaOs.ItemEstoquePub != codigoPeca)
            {
                // Peça alterada!
                throw new BeltaroException($"Peça alterada ({codigoPeca}) diferente da peça adicionada ({regScaOfiPecaOs.ItemEstoquePub}) no Atendimento/O.S. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // Peça
            var regPecItemEstoque = PecItemEstoqueModulo.GetPecItemEstoque(this.Parametro.Empresa, codigoPeca);
            // The stock item record is required because the unit value of the re-inserted part is
            // computed from it and the O.S. service type.
            if (regPecItemEstoque == null)
            {
                throw new BeltaroException($"Não encontrou o cadastro da peça (part-labour). Código {codigoPeca} Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}");
            }

            // Part quantity is taken from the result's Duration, converted the same way as a
            // service duration.
            double qtde = (double)FuncoesGerais.ConverteSegundoParaCentesimal((decimal)scaServicoResult.Duration);
            // As with services, the transaction opens only after all checks pass and is handed
            // back through the ref parameter.
            transacao = base.DbContext.BeginTrasaction();

            // A null stored quantity counts as 0, so a converted quantity of 0 against a null
            // quantity is treated as unchanged and only the status is written.
            if (regScaOfiPecaOs.Quantidade.GetValueOrDefault(0).Equals(qtde))
            {
                // Evento ignorado. Não houve alteração na quantidade da peça.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Evento ignorado. Não houve alteração na quantidade da peça. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}.", 1, transacao);
            }
            else
            {
                // Exclui a peça
                ExcluiPecasSolicitacao(this.ScaOfiAtendimento.Contato.Value, this.OfiSolicitacao.NroSolicitacao, regScaOfiPecaOs.NroLancamento.Value, this.ScaOfiAtendimento.NroOs.GetValueOrDefault(0), transacao);

                // Inlcui a peça atualizada
                ScaKafkaPecaRequest objPart = new ScaKafkaPecaRequest()
                {
                    ItemEstoque = regOfiPecaSolicitada.ItemEstoque.Value,
                    Qtde = (decimal)qtde,
                    ValUnitario = RetornaValorUnitario(this.OfiSolicitacao.TipoServicoOs.Value, regPecItemEstoque),
                    PartId = "",
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    LabourId = "",
                    LabourDescription = "",
                    PartFluido = ' ',
                    PartDescription = ""
                };
                // The rebuilt part request carries only ItemEstoque, quantity and unit value; its
                // text fields are empty and PartFluido is a space. The existing Sca line is passed
                // alongside it for the insert.
                IncluiPecasSolicitacao(objPart, regScaOfiPecaOs, transacao);

                // Atualiza o status para sucesso do kafka indicando que um item do OS foi atualizado.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Peça atualizada com sucesso. Contato: {this.ScaOfiAtendimento.Contato.Value}. {msgServicoPeca}.", 1, transacao);
            }
            // Commits either the ignored-event status alone or the delete, insert and success
            // status together.
            base.DbContext.CommitTransaction(transacao);
        }

        /// <summary>
        /// Valida Peca no DD
        /// </summary>
        private void ValidaPecaPart(ScaPecasResult scaPecasResult)
        {
            // Checks stop at the first failure: null result, DD error, then quantity.
            if (scaPecasResult == null)
            {
                throw new BeltaroException($"Não encontrou Peça no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}");
            }

            if (scaPecasResult.Erro != null)
            {
                throw new BeltaroException($"Não encontrou Peça no DD. Contato: {this.ScaOfiAtendimento.Contato.Value} StatusCode: {scaPecasResult.Erro.StatusCode} Mensagem: {scaPecasResult.Erro.Mensagem}");
            }

            // Quantity must be strictly positive; a quantity of zero is rejected along with
            // negative ones.
            if (scaPecasResult.Quantity <= 0)
            {
                throw new BeltaroException($"Quantidade da peça inválida. Contato: {this.ScaOfiAtendimento.Contato.Value}. {scaPecasResult.Description}");
            }
        }

        /// <summary>
        /// Valida a Solicitação no DD
        /// </summary>
        private void ValidaSolicitacaoJob(ScaSolicitacoesResult scaSolicitacoesResult, ref ScaSolicitacaoMaintenanceResult scaSolicitacaoMaintenanceResult)
        {
            // A null result or a DD error throws first, before the type is inspected.
            if (scaSolicitacoesResult == null)
            {
                throw new BeltaroException($"Não encontrou Solicitação no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}.");
            }

            if (scaSolicitacoesResult.Erro != null)
            {
                throw new BeltaroException($"Não encontrou Solicitação no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}. StatusCode: {scaSolicitacoesResult.Erro.StatusCode} Mensagem: {scaSolicitacoesResult.Erro.Mensagem}");
            }

            // The type comparison is case-insensitive through ToUpper. Maintenance details are
            // examined only for MAINTENANCE; for any other type the maintenance result is left
            // untouched.
            if (scaSolicitacoesResult.Type.ToUpper() == "MAINTENANCE")
            {
                // A MAINTENANCE solicitation must have a maintenance result object, even if that
                // object only carries an error.
                if (scaSolicitacaoMaintenanceResult == null)
                {
                    throw new BeltaroException($"Não encontrou detalhes de Manutenção da Solicitação no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}.");
                }

                if (scaSolicitacaoMaintenanceResult.Erro != null)
                {
                    // The StatusCode string is compared with the enum name "NotFound". That case
                    // means the solicitation exists without maintenance details and is not treated
                    // as an error.
                    if (scaSolicitacaoMaintenanceResult.Erro.StatusCode == System.Net.HttpStatusCode.NotFound.ToString())  // Solicitação localizada sem detalhes - Esse não é um erro. 
                    {
                        // Cleared through the ref parameter so later steps receive null and fall
                        // back to defaults. In PreparaTitoServico, for example, the ?. checks then
                        // choose the default maintenance type.
                        scaSolicitacaoMaintenanceResult = null;
                    }
                    else
                    {
                        // Any other error status from the maintenance lookup fails the
                        // solicitation.
                        throw new BeltaroException($"Não encontrou detalhes de Manutenção da Solicitação no DD. Contato: {this.ScaOfiAtendimento.Contato.Value}. StatusCode: {scaSolicitacaoMaintenanceResult.Erro.StatusCode} Mensagem: {scaSolicitacaoMaintenanceResult.Erro.Mensagem}");
                    }
                }
            }
        }

        /// <summary>
        /// Prepara Tipo de Serviço
        /// </summary>
        private void PreparaTitoServico(ScaSolicitacoesResult scaSolicitacoesResult, ScaSolicitacaoMaintenanceResult scaSolicitacaoMaintenanceResult, ref string tipoServico, ref bool checkListVHC, ref string tipoServicoOs)
        {
            //Converte o tipo da Solicitação do DD para o Tipo de Serviço.
            switch (scaSolicitacoesResult.Type.ToUpper())
            {
                case "MAINTENANCE":
                    // ?. lets a null maintenance result, such as one cleared after NotFound, fall
                    // through to the default maintenance type in the else branch.
                    if (scaSolicitacaoMaintenanceResult?.ProgramCode == "FLEXIBLE")
                    {
                        tipoServico = this.Parametro.TipoServicoManutencao; //Preventiva Flexivel só tem na Manutenção.
                    }
                    else if (scaSolicitacaoMaintenanceResult?.ProgramCode == "PERIODIC")
                    {
                        // PERIODIC selects TipoServicoManutencaoCorre. FLEXIBLE and any other
                        // program code use TipoServicoManutencao.
                        tipoServico = this.Parametro.TipoServicoManutencaoCorre; //Preventiva Corretiva só tem na Manutenção.
                    }
                    else
                    {
                        tipoServico = this.Parametro.TipoServicoManutencao; // tipo Padrão na Manutenção
                    }
                    break;

                case "REPAIR":
                    tipoServico = this.Parametro.TipoServicoReparo;
                    break;

                case "VHC":
                    tipoServico = this.Parametro.TipoServicoVhc;
                    // Only the VHC case sets checkListVHC. Every other case leaves the ref value
                    // as the caller passed it.
                    checkListVHC = true;
                    break;

                case "OTHER":
                    tipoServico = this.Parametro.TipoServicoOutros;
                    break;

                default:
                    // An unrecognised type falls back to the maintenance type, so tipoServico is
                    // always assigned.
                    tipoServico = this.Parametro.TipoServicoManutencao;
                    break;
            }

            // tipoServicoOs is read from the Ofi service-type record for the chosen tipoServico.
            // CriaSolicitacaoJob uses its first character.
            tipoServicoOs = this.OfiTipoServicoModulo.GetOfiTipoServico(Parametro.Empresa, Parametro.Revenda, tipoServico).TipoServicoOS;
        }

        /// <summary>
        /// Cria Solicitação
        /// </summary>
        private void CriaSolicitacaoJob(ScaSolicitacoesResult scaSolicitacoesResult, ScaSolicitacaoMaintenanceResult scaSolicitacaoMaintenanceResult, string tipoServico, string tipoServicoOs, string jobId, DbTransaction transacao)
        {
            // Cria o Ofi_Solicitacao com o código E.
            OfiSolicitacaoModel ofiSolicitacao = new OfiSolicitacaoModel()
            {
                Empresa = Parametro.Empresa,
                Revenda = Parametro.Revenda,
                Contato = ScaOfiAtendimento.Contato.Value,
                NroSolicitacao = Convert.ToInt32(this.OfiAtendimento.BrirazoSolicitacao),
                DesSolicitacao = scaSolicitacoesResult?.Description,
                Situacao = ScaOfiAtendimento.NroOs != null ? 6 : 0,
                BrirazoPeca = 1,
                ProximoServico = 1,
                TipoServicoOs = !string.IsNullOrEmpty(tipoServicoOs) ? (char?)tipoServicoOs[0] : null,
                TipoServico = tipoServico,
                DtaInclusao = DateTime.Now,
            };

            // Before this insert the model was built with Situacao 6 when the attendance already
            // has an O.S. number and 0 otherwise. TipoServicoOs keeps only the first character of
            // tipoServicoOs, or null when that string is empty. NroSolicitacao comes from
            // OfiAtendimento.BrirazoSolicitacao.
            this.OfiSolicitacaoModulo.CriaRegistroOfiSolicitacao(ofiSolicitacao, transacao);

            // Actualiza a Ultima Solicitação da Ofi_Atendimentos
            this.OfiAtendimentoModulo.AtualizaBrirazoSolicitacao(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, transacao);

            // Cria a Sca_Ofi_Solicitacao
            this.ScaSolicitacaoModulo.CriaRegistroScaOfiSolicitacao(new ScaOfiSolicitacaoModel
            {
                SeqAtendimento = this.ScaOfiAtendimento.SeqAtendimento,
                SeqSolicitacao = this.FuncoesGerais.BuscaProximoNumeroTran(1, 1, "SCA_OFI_SOLICITACAO", this.ScaOfiAtendimento.SeqAtendimento.ToString(), 1, "", 0, transacao),
                NroSolicitacao = Convert.ToInt32(this.OfiAtendimento.BrirazoSolicitacao),
                JobId = jobId,
                Reference = scaSolicitacoesResult?.Reference,
                Modulecategory = scaSolicitacaoMaintenanceResult?.ModuleCategory[0],
                Modulecode = scaSolicitacaoMaintenanceResult?.ModuleCode,
                Moduleversion = scaSolicitacaoMaintenanceResult?.ModuleVersion,
                Programcode = scaSolicitacaoMaintenanceResult?.ProgramCode,
                Maingroup = scaSolicitacoesResult?.GeneralBTICode.MainGroup,
                Subgroup = scaSolicitacoesResult?.GeneralBTICode.SubGroup,
                Tipo = scaSolicitacoesResult?.Type[0],
            }, transacao);

            // Atualiza o TipoServicoOS da O.S
            if (!string.IsNullOrEmpty(tipoServicoOs) && ScaOfiAtendimento.NroOs.GetValueOrDefault(0) > 0)
            {
                // The O.S. service type is updated only when tipoServicoOs is non-empty and the
                // attendance has an O.S. number above zero; otherwise the O.S. is left unchanged.
                // Like every write in this method, it runs inside the caller's transaction.
                this.OfiOrdemServicoModulo.AtualizaTipoServicoOS(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), tipoServicoOs, transacao);
            }
        }

        /// <summary>
        /// Altera Solicitação
        /// </summary>
        private void AlteraSolicitacaoJob(ScaSolicitacoesResult scaSolicitacoesResult, ScaSolicitacaoMaintenanceResult scaSolicitacaoMaintenanceResult, string jobId, DbTransaction transacao)
        {
            // Reloads the solicitation state for this jobId inside the transaction.
            // ScaOfiSolicitacao then supplies the SeqSolicitacao and NroSolicitacao used by both
            // updates below, which keep the same keys and only replace the job data.
            this.CarregaPropriedadesSolicitacao(jobId, true, transacao);

            //Atualiza Descrição do Ofi_Solicitacao
            OfiSolicitacaoModulo.AtualizaDescricaoOfiSolicitacao(this.Parametro.Empresa, this.Parametro.Revenda, this.ScaOfiAtendimento.Contato.Value, this.ScaOfiSolicitacao.NroSolicitacao.Value, scaSolicitacoesResult?.Description, transacao);

            // Exclui e cria a Sca_Ofi_Solicitacao
            ScaSolicitacaoModulo.AlteraRegistroScaOfiSolicitacao(new ScaOfiSolicitacaoModel
            {
                SeqAtendimento = this.ScaOfiAtendimento.SeqAtendimento,
                SeqSolicitacao = this.ScaOfiSolicitacao.SeqSolicitacao,
                NroSolicitacao = this.ScaOfiSolicitacao.NroSolicitacao.Value,
                JobId = jobId,
                Reference = scaSolicitacoesResult?.Reference,
                Programcode = scaSolicitacaoMaintenanceResult?.ProgramCode,
                Modulecode = scaSolicitacaoMaintenanceResult?.ModuleCode,
                Moduleversion = scaSolicitacaoMaintenanceResult?.ModuleVersion,
                Modulecategory= scaSolicitacaoMaintenanceResult?.ModuleCategory[0],
                Maingroup = scaSolicitacoesResult?.GeneralBTICode.MainGroup,
                Subgroup = scaSolicitacoesResult?.GeneralBTICode.SubGroup,
                Tipo = scaSolicitacoesResult?.Type[0],
            },
                new ScaOfiSolicitacaoBaseModel { SeqAtendimento = this.ScaOfiAtendimento.SeqAtendimento, SeqSolicitacao = this.ScaOfiSolicitacao.SeqSolicitacao },
                transacao);
        }

        /// <summary>
        /// Valida a Ordem de Serviço no DD
        /// </summary>
        private void ValidaOrdemServicoWorkOrder(ScaOrdemServicoResult scaOrdemServicoResult, ScaOrdemServicoAppointmentResult scaOrdemServicoAppointmentResult)
        {
            // A null work-order result throws first. An error on either the work-order or the
            // appointment result throws next.
            if (scaOrdemServicoResult == null)
            {
                throw new BeltaroException("Não encontrou Agendamento no DD.");
            }

            if (scaOrdemServicoResult.Erro != null || scaOrdemServicoAppointmentResult.Erro != null)
            {
                // When both results carry errors, the work-order error's StatusCode and Mensagem
                // are reported, and the appointment error only when the work-order has none.
                throw new BeltaroException("Não encontrou Agendamento no DD. StatusCode: " + (scaOrdemServicoResult.Erro != null ? scaOrdemServicoResult.Erro.StatusCode : scaOrdemServicoAppointmentResult.Erro.StatusCode) +
                                                                                " Mensagem: " + (scaOrdemServicoResult.Erro != null ? scaOrdemServicoResult.Erro.Mensagem : scaOrdemServicoAppointmentResult.Erro.Mensagem));
            }

            // A null or empty ActualDropOffTime is rejected because it supplies the O.S. opening
            // date named in the message.
            if (string.IsNullOrEmpty(scaOrdemServicoResult.ActualDropOffTime))
            {
                throw new BeltaroException("Data da Abertura da OS (actualDropOffTime - " + scaOrdemServicoResult.ActualDropOffTime + ") inválida no DD.");
            }
        }
    }
}
