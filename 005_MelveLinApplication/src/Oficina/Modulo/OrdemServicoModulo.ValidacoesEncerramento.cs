/*
 * Holds the checks that must pass before a service order can be closed, plus the step that saves
 * edited order data. Each Verifica/Valida method throws BeltaroException with status 412
 * (PreconditionFailed) at its first failed rule, so callers stop at the first problem.
 * RealizaValidacoesMarca runs brand rules chosen by matching dadosMarca.Marca against brand codes.
 * ValidaParametrosOficina runs workshop rules switched on by 'S' flags in
 * OfiParametroCompletoModel. The order, revenda and contact are identified by Empresa, Revenda and
 * Contato from the request. SalvaOrdemServico and VerificaUsoFranquia are public;
 * SalvaOrdemServico writes through the class's ofiAtendimentoModulo field.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        /// <summary>
        /// Metodo utilizado para validar se houve uso de franquia nas pecas e servicos da OS
        /// </summary>
        /// <param name="dadosConsultaPecasOS"></param>
        /// <param name="dadosConsultaServicoOS"></param>
        /// <returns></returns>
        public bool VerificaUsoFranquia(List<OfiPecaOS> dadosConsultaPecasOS, List<OfiAtendimentoAuxiliar> dadosConsultaServicoOS)
        {
            // Parts are scanned before services, and the first item with a positive
            // ValDescontoFranquia returns true. Two empty lists give false, and a null list throws
            // when foreach starts.
            foreach (OfiPecaOS dado in dadosConsultaPecasOS)
                if (dado.ValDescontoFranquia > 0)
                    return true;

            foreach (OfiAtendimentoAuxiliar dado in dadosConsultaServicoOS)
                if (dado.ValDescontoFranquia > 0)
                    return true;

            return false;
        }

        /// <summary>
        /// Método utilizado para Salvar Ordem de Serviço.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="contato"></param>
        /// <param name="cliente"></param>
        /// <param name="kilometragem"></param>
        /// <param name="nroVirada"></param>
        /// <param name="levaPecaSubstituida"></param>
        /// <param name="chassi"></param>
        /// <param name="padrao"></param>
        /// <param name="padraoExemplo"></param>
        /// <param name="veiculoEntregue"></param>
        public void SalvaOrdemServico(int empresa, int revenda, int nroOs, long contato, int cliente, int kilometragem, int nroVirada, char? levaPecaSubstituida, string chassi, string padrao, string padraoExemplo, bool veiculoEntregue)
        {
            // Mileage and turnover count are written first, whatever the other arguments hold, so
            // they are saved even if a later step throws.
            ofiAtendimentoModulo.AtualizaKilometragemNroViradaAtendimento(empresa, revenda, contato, kilometragem, nroVirada);

            // The post-sale contact is recorded only for a delivered vehicle, and only when the
            // CAC contact detail has a non-null ContatoPosvenda.
            if (veiculoEntregue)
            {
                CacContatoModulo cacContatoModulo = new CacContatoModulo();
                var dadosCac = cacContatoModulo.ObterDetalheCacContato(empresa, revenda, contato);

                if (dadosCac.ContatoPosvenda != null)
                {
                    GravaContatoPosVenda gravaContatoPosVenda = new GravaContatoPosVenda();
                    // The literal arguments "10", "G" and the empty string are passed to
                    // GravaContatoPV as they stand; the chassi links the record to the vehicle.
                    gravaContatoPosVenda.GravaContatoPV(empresa, revenda, cliente, contato, 0, "10", null, "G", "", chassi);
                }
            }

            // A non-empty padrao sets the standard. The example is run through ToInt and back to a
            // string, and a null or empty example is stored as null.
            if (!String.IsNullOrEmpty(padrao))
            {
                ofiAtendimentoModulo.AlteraSgPadrao(new AlteraSGPadraoModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    SgPadrao = padrao,
                    Exemplo = !string.IsNullOrEmpty(padraoExemplo) ? padraoExemplo.ToInt().ToString() : null
                });
            }
            else
            {
                // With no padrao, AlteraSgPadrao is still called with both fields null, so any
                // standard saved earlier is cleared rather than kept.
                ofiAtendimentoModulo.AlteraSgPadrao(new AlteraSGPadraoModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    SgPadrao = null,
                    Exemplo = null
                });
            }

            // A null levaPecaSubstituida is stored as 'N', so the attendance never keeps a missing
            // value for this flag.
            ofiAtendimentoModulo.AtualizaLevaPecasSubstAtendimento(empresa, revenda, contato, levaPecaSubstituida ?? 'N');

            var funcoesGeraisModulo = new FuncoesGeraisOficinaModulo();
            // The modification date is touched last, after all other writes, and the ids are
            // passed as strings.
            funcoesGeraisModulo.AtualizaDataAlteracaoOS(empresa.ToString(), revenda.ToString(), nroOs.ToString());
        }

        /// <summary>
        /// Brand checks run in this fixed order; each applies only when its brand code matches, and
        /// the first one that throws stops the rest.
        /// </summary>
        private void RealizaValidacoesMarca(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca, string chassi)
        {
            VerificaMarcaScania(request, dadosMarca);

            VerificaMarcaValvivia(request, dadosMarca);

            VerificaMarcaHyundai(request, dadosMarca);

            VerificaMarcaSelrozo(request, dadosMarca);

            VerificaMarcaRalretorJeepChrysler(request, dadosMarca);

            VerificaMarcaTordavikCitroen(request, dadosMarca);

            VerificaMarcaMercedes(request, dadosMarca);

            VerificaMarcaFord(request, dadosMarca, chassi);
        }

        private void VerificaMarcaScania(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            // For code "SCA" the driver is validated first, then the box number, then the order
            // situation. A driver error therefore surfaces before a missing box.
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "SCA"))
            {
                fatClienteModulo.ValidaClienteMotorista(request.DadosMotoristaScania);

                if (String.IsNullOrEmpty(request.BoxScania))
                {
                    throw new BeltaroException("É necessário informar o número do box antes de encerrar a O.S.", null, (int)HttpStatusCode.PreconditionFailed);
                }

                // Situation 8 blocks closing even when the box is filled, as the message says it
                // marks partial billing.
                if (request.DadosOfiOrdemServico.SituacaoOS == 8)
                {
                    throw new BeltaroException("Ordem de Serviço com Faturamento Parcial (PMS), não pode ser encerrada", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaMarcaValvivia(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            // Valvivia needs a recorded consent choice; when no record is found, closing is blocked.
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "VALVIVIA"))
            {
                CacContatoModulo cacContatoModulo = new CacContatoModulo();
                // The consent agreement is looked up by the order's contact. Only a null result
                // blocks, so any returned record is accepted whatever it holds.
                var tabulacao = cacContatoModulo.RetornaAcordoCssPosvenda(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

                if (tabulacao == null)
                {
                    throw new BeltaroException("É Necessário informar a Opção de Consentimento do Cliente!", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaMarcaHyundai(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            // The whole code list is passed to VerificaMarca as one string.
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "HYUN|HYD|HYU|HMB"))
            {
                MelveLin.Fabrica.Zalvirio.Modulo.HyuParametroModulo hyuParametroModulo = new MelveLin.Fabrica.Zalvirio.Modulo.HyuParametroModulo();
                // The integration parameter is read per empresa and revenda. Only code 83 enforces
                // the mileage rule. For example, Kilometragem 0 with code 83 throws, while
                // Kilometragem 0 with a null parameter passes.
                char? tipoIntegracao = hyuParametroModulo.ObterIntegraSapOs(request.Empresa, request.Revenda);
                if (tipoIntegracao != null && (int?)tipoIntegracao == 83 && request.DadosOfiOrdemServico.Kilometragem <= 0)
                {
                    throw new BeltaroException("Necessário informar Km maior que Zero.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaMarcaSelrozo(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            // VerificaMarcaSelrozo matches the code "TOYO". The three required fields are checked
            // in the order the messages appear.
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "TOYO"))
            {
                // Selrozo needs a promised date, a follow-up priority, and either a best time or a
                // best period.
                if (request.DadosOfiOrdemServico.DtaPrometida == null)
                {
                    throw new BeltaroException("Informe Horário da Data Prometida. Vai ser apenas possivel encerrar após preencher o campo.", null, (int)HttpStatusCode.PreconditionFailed);
                }

                if (string.IsNullOrEmpty(request.AcompanhamentoOrdemServico))
                {
                    throw new BeltaroException("É necessário escolher a prioridade para acompanhamento para encerrar a Ordem de Serviço.", null, (int)HttpStatusCode.PreconditionFailed);
                }

                // This throws only when both are missing. A null or negative period counts as
                // missing, so period 0 is valid. A null Horario or DateTime.MinValue counts as
                // missing. Example: period -1 with Horario MinValue throws; period 0 with Horario
                // MinValue passes.
                if ((request.MelhorPeriodoOrdemServico == null || request.MelhorPeriodoOrdemServico < 0) && (request.Horario == null || request.Horario == DateTime.MinValue))
                {
                    throw new BeltaroException("É necessário preencher [Melhor Horário] ou [Melhor Periodo] para encerrar a Ordem de Serviço.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaMarcaRalretorJeepChrysler(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            // Any one of the three codes turns on the check. The consultant CPF is read from the
            // vendor registry for the order's contact.
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "RALRETOR") || FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "JEEP") || FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "CHRY"))
            {
                FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
                var cpfPreenchido = fatVendedorModulo.RetornaCpfConsultorPreenchido(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

                if (String.IsNullOrEmpty(cpfPreenchido))
                {
                    throw new BeltaroException("Para encerrar a Ordem de Serviço, o CPF do Consultor deverá estar preenchido no Cadastro de Vendedores.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaMarcaTordavikCitroen(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "PEUG") || FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "CITR"))
            {
                CacContatoModulo cacContatoModulo = new CacContatoModulo();
                var perguntasConsent = cacContatoModulo.RetornaPerguntasConsentimento(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

                // With no consent record, nothing is checked and closing continues.
                if (perguntasConsent != null)
                {
                    // True when at least one of the three answers is 'S'; a null answer counts as
                    // 'N' here.
                    bool respostasAfirmativas = (perguntasConsent.AceitaAcaoMarketing ?? 'N') == 'S' || (perguntasConsent.AceitaPesquisaSatisfacao ?? 'N') == 'S' || (perguntasConsent.AceitaPesquisaMarca ?? 'N') == 'S';
                    // This blocks when any answer is still null, or when some answer is 'S' but no
                    // contact form was chosen. Example: all three 'N' with FormaContatoPsa null
                    // passes; marketing 'S' with FormaContatoPsa null throws.
                    if (perguntasConsent.AceitaAcaoMarketing == null || perguntasConsent.AceitaPesquisaSatisfacao == null || perguntasConsent.AceitaPesquisaMarca == null || (respostasAfirmativas && perguntasConsent.FormaContatoPsa == null))
                    {
                        throw new BeltaroException(string.Format("Antes de {0} a O.S., o cliente deverá responder as perguntas sobre o Consentimento para envio de informações para a Pesquisa FOCUS da PSA.", "encerrar"), null, (int)HttpStatusCode.PreconditionFailed);
                    }
                }
            }
        }

        private void VerificaMarcaMercedes(VerificaEncerramentoOsRequest request, GerRevendaDadosMarcaModel dadosMarca)
        {
            // The code "RENNOTIA" alone is not enough; TipoMarca must also be "C". The CPF check
            // matches the one for the RALRETOR, JEEP and CHRY codes, with a different message.
            if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "RENNOTIA") && dadosMarca.TipoMarca == "C")
            {
                FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
                var cpfPreenchido = fatVendedorModulo.RetornaCpfConsultorPreenchido(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

                if (String.IsNullOrEmpty(cpfPreenchido))
                {
                    throw new BeltaroException("Para concessionárias Mercedes-Benz Caminhões, o CPF do Consultor é obrigatório. Favor preencher em seu cadastro para prosseguir com o Encerramento da Ordem de Serviço.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        /// <summary>
        /// A local OfiAtendimentoModulo is created here in place of the class field, to read the
        /// transaction types set on the attendance.
        /// </summary>
        private void ValidaTransacoesGrupoUsuario(VerificaEncerramentoOsRequest request)
        {
            OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
            BuscaDepartamentoTiposTransacaoModel departamentoTiposTransacao = ofiAtendimentoModulo.BuscaDepartamentoTiposTransacao(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

            // A null result skips all three checks. Otherwise each non-empty type
            // (external/review, internal, warranty) is checked against the user's group on its
            // own, and the passed message names which one failed.
            if (departamentoTiposTransacao != null)
            {
                if (!string.IsNullOrEmpty(departamentoTiposTransacao.TipoTransacaoExt))
                {
                    FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
                    fatTipoTransacaoModulo.ValidaTransacaoGrupoUsuario(request.Usuario, departamentoTiposTransacao.TipoTransacaoExt, true, "Verifique no atendimento a transação para tipo de serviço Externo/Revisão.");
                }

                if (!string.IsNullOrEmpty(departamentoTiposTransacao.TipoTransacaoInt))
                {
                    FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
                    fatTipoTransacaoModulo.ValidaTransacaoGrupoUsuario(request.Usuario, departamentoTiposTransacao.TipoTransacaoInt, true, "Verifique no atendimento a transação para tipo de serviço Interno.");
                }

                if (!string.IsNullOrEmpty(departamentoTiposTransacao.TipoTransacaoGar))
                {
                    FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
                    fatTipoTransacaoModulo.ValidaTransacaoGrupoUsuario(request.Usuario, departamentoTiposTransacao.TipoTransacaoGar, true, "Verifique no atendimento a transação para tipo de serviço Garantia.");
                }
            }
        }

        private void ValidaCategoriasPermitidas(VerificaEncerramentoOsRequest request)
        {
            OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo();

            // The allowed categories are loaded before the request's category is checked, so the
            // lookup runs even when the category is empty.
            var categoriasPermitidas = ofiSolicitacaoModulo.RetornaCategoriaOsPermitida(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);

            if (string.IsNullOrEmpty(request.CategoriaOs))
            {
                throw new BeltaroException("Por favor selecione a Categoria de O.S. Válida", null, (int)HttpStatusCode.PreconditionFailed);
            }

            // An empty allowed list means any category passes. The match is String.Contains on the
            // allowed string, so a substring passes. Example: allowed "ABC" with CategoriaOs "B"
            // passes; CategoriaOs "D" throws.
            if (!string.IsNullOrEmpty(categoriasPermitidas) && !categoriasPermitidas.Contains(request.CategoriaOs))
            {
                throw new BeltaroException("Categoria de O.S. não permitida para o(s) tipo(s) de serviço selecionado(s).", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Workshop-parameter checks run in this order, and each one is a no-op unless its flag is
        /// set. The chassi is used only by the receiving-inspection lookup.
        /// </summary>
        private void ValidaParametrosOficina(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina, GerRevendaDadosMarcaModel dadosMarca, string chassi)
        {
            VerificaOrcamentoAprovado(request, parametrosOficina);

            VerificaTipoManutencao(request, parametrosOficina);

            VerificaTesteVeiculo(request, parametrosOficina);

            VerificaInspecaoFinal(parametrosOficina, request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroOS);

            VerificaInspecaoRecebimento(parametrosOficina, request.Empresa, request.Revenda, chassi, request.DadosOfiOrdemServico.DtaEmissao);

            VerificaValoresZerados(request, parametrosOficina, dadosMarca);

            VerificaServicoTerceiros(request, parametrosOficina);
        }

        private void VerificaOrcamentoAprovado(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina)
        {
            // The master flag must be 'S'. The per-type flags for external, internal, warranty and
            // review are then passed as strings, so VerificaOrcamentoAprovado decides which
            // service types need an approved budget.
            if (parametrosOficina.BloquearSemOrcamento == 'S')
            {
                FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
                if (!funcoesGeraisOficinaModulo.
                    VerificaOrcamentoAprovado(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato,
                    parametrosOficina.BloquearSemOrcamentoExt.ToString(), parametrosOficina.BloquearSemOrcamentoInt.ToString(),
                    parametrosOficina.BloquearSemOrcamentoGar.ToString(), parametrosOficina.BloquearSemOrcamentoRev.ToString()))
                {
                    throw new BeltaroException("Para encerrar a OS deve-se ter um orçamento aprovado.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaTipoManutencao(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina)
        {
            // With the flag on, a null or empty TipoManutencao blocks closing.
            if (parametrosOficina.BloquearOsSemtipo == 'S' && String.IsNullOrEmpty(request.TipoManutencao))
            {
                throw new BeltaroException("Aba Parâmetros: Tipo de Manutenção Obrigatória.", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        private void VerificaTesteVeiculo(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina)
        {
            // The delivery test counts as done when RetornaDtaFinalTesteOs returns a final date; a
            // null date blocks closing only while BloqOsSemTeste is 'S'.
            if (parametrosOficina.BloqOsSemTeste == 'S' && !RetornaDtaFinalTesteOs(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.NroOS).HasValue)
            {
                throw new BeltaroException("Teste de entrega do veículo não realizado. Encerramento da O.S. não permitido.", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        private void VerificaInspecaoFinal(OfiParametroCompletoModel parametrosOficina, int empresa, int revenda, long nroOs)
        {
            if (parametrosOficina.BloqOsSemInspecaofinal == 'S')
            {
                var checklistFinalizado = RetornaInspecaoFinalizadaOs(empresa, revenda, nroOs);
                // A null result means no inspection exists for the order and lets it through. Only
                // a present value other than 'S' blocks. Example: 'N' throws, while null passes.
                if (checklistFinalizado != null)
                {
                    if (checklistFinalizado != 'S')
                    {
                        throw new BeltaroException("Não é permitido prosseguir sem antes ter finalizado a inspeção das solicitações da O.S.!", null, (int)HttpStatusCode.PreconditionFailed);
                    }
                }

            }
        }

        private void VerificaInspecaoRecebimento(OfiParametroCompletoModel parametrosOficina, int empresa, int revenda, string chassi, DateTime dtaEmissao)
        {
            if (parametrosOficina.InspecaoRecebimento == 'S')
            {
                OfiCheckVeiculoModulo ofiCheckVeiculoModulo = new OfiCheckVeiculoModulo();
                // Only the date part of the emission time is passed, so the lookup matches on
                // chassi and day, not on the time of day.
                if (!ofiCheckVeiculoModulo.RetornaContatoOfiCheckVeiculo(empresa, revenda, chassi, dtaEmissao.Date).HasValue)
                {
                    throw new BeltaroException("Check List de recebimento do veículo não foi preenchido.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaValoresZerados(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina, GerRevendaDadosMarcaModel dadosMarca)
        {
            // Parts and then services are checked for zero values; the quantity check is added
            // only under the condition below.
            if (parametrosOficina.BloquearOsZerada == 'S')
            {
                VerificaPecasComValorZerado(request);

                VerificaServicosComValorZerado(request);

                // Zero quantities are checked only for "RENNOTIA" type "C", and only when zero-value
                // orders are blocked.
                if (FENLEMEXMarcas.VerificaMarca(dadosMarca.Marca, "RENNOTIA") && dadosMarca.TipoMarca == "C")
                {
                    VerificaServicosComQuantidadeZerada(request);
                }
            }
        }

        private void VerificaPecasComValorZerado(VerificaEncerramentoOsRequest request)
        {
            OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
            List<decimal?> pecaSolicitada = ofiPecaSolicitadaModulo.RetornaValorUnitarioPecas(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);
            // An empty list passes. A null unit price counts as zero, and the first price
            // CompareValue reports as equal to 0 (tolerance 0.001) stops the scan with an error.
            foreach (var unitarioPeca in pecaSolicitada)
            {
                if (FENLEMEXUtils.CompareValue((decimal)(unitarioPeca ?? decimal.Zero), 0, 0.001) == 0)
                {
                    throw new BeltaroException("A O.S. possui uma peça com valor unitário zerado.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaServicosComValorZerado(VerificaEncerramentoOsRequest request)
        {
            OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo();
            List<decimal?> servico = ofiServicoOSModulo.RetornaValServicos(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);
            // This uses the same rule as the part prices, applied to each service value of the
            // order's contact.
            foreach (var valor in servico)
            {
                if (FENLEMEXUtils.CompareValue((decimal)(valor ?? decimal.Zero), 0, 0.001) == 0)
                {
                    throw new BeltaroException("A O.S. possui um serviço com valor zerado.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaServicosComQuantidadeZerada(VerificaEncerramentoOsRequest request)
        {
            OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo();
            // Quantities come from RetornaQuantidadeServicos for the same contact, separate from
            // the values checked in VerificaServicosComValorZerado.
            List<decimal?> servico = ofiServicoOSModulo.RetornaQuantidadeServicos(request.Empresa, request.Revenda, request.DadosOfiOrdemServico.Contato);
            foreach (var valor in servico)
            {
                // This runs only for the "RENNOTIA" brand with type "C", and a null quantity counts as
                // zero, the same as in the value checks.
                if (FENLEMEXUtils.CompareValue((decimal)(valor ?? decimal.Zero), 0, 0.001) == 0)
                {
                    throw new BeltaroException("A O.S. possui um serviço com quantidade zerada.", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }
        }

        private void VerificaServicoTerceiros(VerificaEncerramentoOsRequest request, OfiParametroCompletoModel parametrosOficina)
        {
            if (parametrosOficina.UtilizaServicoTerceiros == 'S')
            {
                OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo();

                // NroOS is converted to Int64 for the lookup. The rules for third-party services
                // run in ValidaServicosTerceiros on the returned list, and only while
                // UtilizaServicoTerceiros is 'S'.
                List<OfiServicoOSModel> listaOSS = ofiServicoOSModulo.ObterRegistrosOfiServicoOSPeloNroOs(request.Empresa, request.Revenda, Convert.ToInt64(request.DadosOfiOrdemServico.NroOS));
                ValidaServicosTerceiros(listaOSS);
            }
        }
    }
}
