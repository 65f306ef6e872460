/*
 * Manages the insurance deductible (franquia) on a service order, which is split into a parts
 * amount and a services amount, and decides whether a vehicle entry/exit invoice is generated.
 * ObterDadosFranquia reads the stored deductible data. CalculaValoresDaFranquia divides
 * ValFranquia in proportion to the order's current parts and service totals, and SalvarPerFranquia
 * validates a split and writes it to OFI_ORDEM_SERVICO. AplicaValorFranquiaNaOrdemServico chains
 * these three and can share one transaction across them. GeraNFEntradaVeiculo uses configuration,
 * client type and yes/no answers to return whether an invoice should be produced, and it can link
 * an existing free-description invoice to the order.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        #region Francuia
        /// <summary>
        /// Returns the split to show for an order. A stored split whose sum no longer matches
        /// ValFranquia is replaced by a proportional recalculation, which is only returned and not
        /// saved. Otherwise the stored amounts come back unchanged.
        /// </summary>
        public EdtPerFranquiaModel ObterPerFranquia(OsFranquiaModel model)
        {
            var dados = ObterDadosFranquia(model.Empresa, model.Revenda, model.NroOs);
            // "S" means a parts/services split has been stored. A zero sum means no split, so the
            // order shows "N" with both amounts at 0.
            string utilizarValorFranquia = (dados.ValFranquiaPecas + dados.ValFranquiaServicos) > 0 ? "S" : "N";
            // Recalculation happens only when a split exists and disagrees with the total. For
            // example, ValFranquia 500 with a stored split of 200 + 200 = 400 triggers it, while a
            // split of 0 + 0 does not.
            if (utilizarValorFranquia == "S" && dados.ValFranquia != (dados.ValFranquiaPecas + dados.ValFranquiaServicos))
            {
                return CalculaValoresDaFranquia(dados);
            }

            // TipoRateio 1 marks ValorPeca and ValorServico as money amounts, not percentages.
            // This matters to SalvarPerFranquia, which converts percentages only when TipoRateio
            // is 0.
            return new EdtPerFranquiaModel()
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                NroOs = dados.NroOs,
                Tipo = "PEÇA",
                TipoRateio = 1,
                ValFranquia = dados.ValFranquia,
                ValorPeca = dados.ValFranquiaPecas,
                ValorServico = dados.ValFranquiaServicos,
                UtilizarValorFranquia = utilizarValorFranquia,
            };
        }

        /// <summary>
        /// Keeps the stored split consistent with the order and saves a corrected one when needed.
        /// Every read and write uses the optional transaction, so a caller can run it inside its
        /// own unit of work.
        /// </summary>
        public void AplicaValorFranquiaNaOrdemServico(int empresa, int revenda, long nroOs, System.Data.IDbTransaction transaction = null)
        {
            var dados = ObterDadosFranquia(empresa, revenda, nroOs, transaction);
            // The first trigger for a recalculation is a stored split that no longer adds up to
            // ValFranquia.
            bool recalcularValores = dados.ValFranquia != (dados.ValFranquiaPecas + dados.ValFranquiaServicos);
            if (!recalcularValores)
            {
                // Missing totals count as 0. For example, an order with no parts gives totalPecaOs
                // = 0, so any positive ValFranquiaPecas forces a recalculation.
                var totalPecaOs = ofiPecaOSModulo.ValorTotalPecasOS(empresa, revenda, nroOs.ToString(), transaction).GetValueOrDefault();
                var totalServicoOs = ofiServicoOSModulo.ValorTotalServicosOS(empresa, revenda, nroOs.ToString(), transaction).GetValueOrDefault();

                // The second trigger is a share larger than what the order now bills for that
                // category. For example, 300 of the deductible stored on parts when the parts
                // total is now 250.
                if (totalPecaOs < dados.ValFranquiaPecas || totalServicoOs < dados.ValFranquiaServicos)
                    recalcularValores = true;
            }

            if (recalcularValores)
            {
                // Percentages in the recalculation are rounded to two decimals, so the two amounts
                // can miss ValFranquia by a little.
                var perFranquia = CalculaValoresDaFranquia(dados, transaction);
                // The result is saved only when its sum matches ValFranquia within 0.005. When it
                // does not match, nothing is written and the old split stays.
                if (CNPUtils.CompareValue(perFranquia.ValorPeca + perFranquia.ValorServico, perFranquia.ValFranquia, 0.005) == 0)
                {
                    SalvarPerFranquia(perFranquia, transaction);
                }
            }
        }

        /// <summary>
        /// Splits ValFranquia in proportion to the order's parts and services totals and returns
        /// the result without saving it. For example, ValFranquia 1000 with parts 300 and services
        /// 700 gives 30.00% and 70.00%, so 300 and 700. Amounts are not rounded here.
        /// SalvarPerFranquia rounds them later.
        /// </summary>
        public EdtPerFranquiaModel CalculaValoresDaFranquia(DadosFranquiaModel model, System.Data.IDbTransaction transaction = null)
        {
            var totalPecaOs = ofiPecaOSModulo.ValorTotalPecasOS(model.Empresa, model.Revenda, model.NroOs.ToString(), transaction).GetValueOrDefault();
            var totalServicoOs = ofiServicoOSModulo.ValorTotalServicosOS(model.Empresa, model.Revenda, model.NroOs.ToString(), transaction).GetValueOrDefault();

            // When neither total is positive, both amounts stay 0, so the returned split does not
            // add up to ValFranquia.
            decimal valorPeca = 0;
            decimal valorServico = 0;
            var totalOS = totalPecaOs + totalServicoOs;
            // Each category gets a share only when its own total is positive. An order with only
            // services puts the whole deductible on services.
            if (totalPecaOs > 0)
            {
                // The percentage is rounded to two decimals before it is applied. For example,
                // parts 1 of total 3 gives 33.33%, so ValFranquia 100 yields 33.33 on parts.
                valorPeca = (model.ValFranquia * ((totalPecaOs * 100 / totalOS).Arredonda(2)) / 100);
            }
            if (totalServicoOs > 0)
            {
                valorServico = (model.ValFranquia * ((totalServicoOs * 100 / totalOS).Arredonda(2)) / 100);
            }

            // UtilizarValorFranquia is always "S" here, because the result is a real split that
            // will go through the amount checks in SalvarPerFranquia.
            return new EdtPerFranquiaModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = model.Contato,
                NroOs = model.NroOs,
                Tipo = "PEÇA",
                TipoRateio = 1,
                ValFranquia = model.ValFranquia,
                ValorPeca = valorPeca,
                ValorServico = valorServico,
                UtilizarValorFranquia = "S",
            };
        }

        /// <summary>
        /// Validates a split and writes VAL_FRANQUIA_PECAS and VAL_FRANQUIA_SERVICOS, then touches
        /// the order's change date. The model is changed in place: percentages become amounts and
        /// values get rounded.
        /// </summary>
        public void SalvarPerFranquia(EdtPerFranquiaModel model, System.Data.IDbTransaction transaction = null)
        {
            // The order, company and dealer keys must be positive before anything is written.
            if (model.NroOs <= 0)
                throw new BeltaroException("Número da OS inválido.");

            if (model.Empresa <= 0)
                throw new BeltaroException("Número da empresa inválido.");

            if (model.Revenda <= 0)
                throw new BeltaroException("Número da revenda inválido.");

            // "N" clears the split. Both columns are written as 0, and the amount checks below are
            // skipped.
            if (model.UtilizarValorFranquia == "N")
            {
                model.ValorServico = 0;
                model.ValorPeca = 0;
            }
            else
            {
                // TipoRateio 0 means the two values are percentages, and they must add up to
                // exactly 100 before they are turned into amounts.
                if (model.TipoRateio == 0)
                {
                    if (model.ValorPeca + model.ValorServico != 100)
                    {
                        throw new BeltaroException(
                            $"Soma dos percentuais informados para peças [{model.ValorPeca}] e serviços [{model.ValorServico}] diferente de 100%. "
                            );
                    }

                    // A percentage becomes an amount rounded to two decimals. For example, 40% of
                    // 250 gives 100.00. A zero percentage stays 0.
                    if (model.ValorPeca > 0)
                        model.ValorPeca = (model.ValorPeca / 100M * model.ValFranquia).Arredonda(2);
                    if (model.ValorServico > 0)
                        model.ValorServico = (model.ValorServico / 100M * model.ValFranquia).Arredonda(2);

                    // Independent rounding can leave the sum a cent off. The difference goes to
                    // the larger of the two amounts.
                    if (CNPUtils.CompareValue(model.ValorPeca + model.ValorServico, model.ValFranquia, 0.005) != 0)
                    {
                        // Worked example: ValFranquia 100.00, Peca 33.34 and Servico 66.67 give a
                        // difference of 0.01, so Servico becomes 66.66. When the two are equal,
                        // Peca absorbs the difference.
                        decimal diferenca = (model.ValorPeca + model.ValorServico) - model.ValFranquia;
                        if (model.ValorServico > model.ValorPeca)
                        {
                            model.ValorServico -= diferenca;
                        }
                        else
                        {
                            model.ValorPeca -= diferenca;
                        }
                    }
                }

                // This check holds for both rating types. Amount splits (TipoRateio 1) are checked
                // only here, with a tolerance of 0.005.
                if (CNPUtils.CompareValue(model.ValorPeca + model.ValorServico, model.ValFranquia, 0.005) != 0)
                {
                    throw new BeltaroException(
                        $"Valor da franquia [{model.ValFranquia}] diferente da soma dos valores informados para peças [{model.ValorPeca}] e serviços [{model.ValorServico}]. "
                        );
                }

                // Math.Round with no mode uses banker's rounding, which removes any sub-cent
                // remainder left by CalculaValoresDaFranquia before the write.
                model.ValorPeca = Math.Round(model.ValorPeca, 2);
                model.ValorServico = Math.Round(model.ValorServico, 2);
            }

            var sql = @"UPDATE OFI_ORDEM_SERVICO SET VAL_FRANQUIA_PECAS = :ValorPeca, VAL_FRANQUIA_SERVICOS = :ValorServico
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda
                                     AND NRO_OS  = :NroOs ";

            // The model itself is the parameter object, so its Empresa, Revenda, NroOs, ValorPeca
            // and ValorServico properties fill the named placeholders.
            DbContext.Execute(sql, model, transaction, true, false);
            // The order's change date is updated inside the same transaction as the split.
            moduloFuncoesGeraisOficina.AtualizaDataAlteracaoOS(model.Empresa.ToString(), model.Revenda.ToString(), model.NroOs.ToString(), transaction);
        }
        #endregion

        /// <summary>
        /// Reads the rework links (OS_RETRABALHO, OS_ORIGEM, SERVICO_ORIGEM) recorded on one order.
        /// </summary>
        public System.Collections.Generic.List<RetornoRetrabalhoOSResult> RetornoRetrabalhoOS(int empresa, int revenda, long? nroOs)
        {
            // A null order number means the selected attendance has no order, so there is nothing
            // to query.
            if (nroOs == null)
                throw new BeltaroException("Não é possivel registrar o retrabalho. Atendimento selecionado não possui OS registrada.");

            string sqlConsultaRetrabalho = @"SELECT OS_RETRABALHO as OsRetrabalho, 
                                      OS_ORIGEM as OsOrigem, 
                                      SERVICO_ORIGEM as ServicoOrigem
                                FROM OFI_ORDEM_SERVICO
                                    WHERE EMPRESA = :empresa
                                      AND REVENDA = :revenda
                                      AND NRO_OS  = :nroOs";

            var retorno = DbContext.ObterLista<RetornoRetrabalhoOSResult>(sqlConsultaRetrabalho, new { empresa, revenda, nroOs });

            return retorno;
        }

        /// <summary>
        /// Loads the deductible data for one order together with two columns from its attendance.
        /// This is the starting point for ObterPerFranquia and AplicaValorFranquiaNaOrdemServico.
        /// </summary>
        public DadosFranquiaModel ObterDadosFranquia(int empresa, int revenda, long nroOs, System.Data.IDbTransaction transaction = null)
        {
            if (nroOs <= 0)
                throw new BeltaroException("Número da OS inválido.");

            // The three value columns are coalesced to 0, so the comparisons in the callers never
            // meet NULL. The inner join means an order with no matching attendance row does not
            // come back.
            string sqlConsultaFranquia = @" select OOS.EMPRESA,
                                       OOS.REVENDA,
                                       OOS.CONTATO,
                                       OOS.NRO_OS NroOs,
                                       coalesce(OOS.VAL_FRANQUIA,0) ValFranquia,
                                       coalesce(OOS.DESCONTO_FRANQUIA,0) DescontoFranquia,
                                       OOS.SITUACAO_FRANQUIA SituacaoFranquia,
                                       coalesce(OOS.VAL_FRANQUIA_PECAS,0) ValFranquiaPecas,
                                       coalesce(OOS.VAL_FRANQUIA_SERVICOS,0) ValFranquiaServicos,
                                       case when coalesce(OOS.VAL_FRANQUIA_PECAS,0) + coalesce(OOS.VAL_FRANQUIA_SERVICOS,0) > 0 then 'S' else 'N' end UtilizarValorFranquia,
                                       OOS.DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPecas,
                                       OOS.DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaOficina,
                                       OOS.DTA_FIM_FRANQUIA DtaFimFranquia,
                                       OOS.USU_FECHAMENTO_FRANQUIA UsuFechamentoFranquia,
                                       OOS.DTA_FECHAMENTO_FRANQUIA DtaFechamentoFranquia,
                                       OA.CLIENTE_EMISSAO_NF ClienteEmissaoNf,
                                       OA.SEGURADORA
                                  FROM OFI_ORDEM_SERVICO OOS
                                 inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA and OA.REVENDA = OOS.REVENDA and OA.CONTATO = OOS.CONTATO)
                                 WHERE OOS.EMPRESA = :empresa
                                   AND OOS.REVENDA = :revenda
                                   AND OOS.NRO_OS  = :nroOs ";

            // The optional transaction lets this read see uncommitted changes made earlier in the
            // caller's unit of work.
            var dados = DbContext.Obter<DadosFranquiaModel>(sqlConsultaFranquia, new { empresa, revenda, nroOs }, transaction);

            return dados;

        }

        /// <summary>
        /// Seleção de Ordem de Serviço
        /// </summary>
        public SelRegistro SelRegistroOrdemServicoChassi(SelRegistroOrdemServicoChassiModel pFiltro)
        {
            // Lists the orders of one chassis where any of the four service flags equals 9, oldest
            // emission date first. Single quotes in the chassis text are doubled because the value
            // is placed inside a SQL literal.
            string sqlText = @"select OS.EMPRESA, 
                                  OS.REVENDA, 
                                  OS.NRO_OS, 
                                  OS.KILOMETRAGEM, 
                                  OS.DTA_EMISSAO 
                             from OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE 
                            where ATE.EMPRESA = OS.EMPRESA 
                              and ATE.REVENDA = OS.REVENDA 
                              and ATE.CONTATO = OS.CONTATO 
                              and ATE.CHASSI = '" + pFiltro.Chassi?.Replace("'", "''") + @"'
                              and ((OS.SERVICO_EXTERNO = 9) 
                              or (OS.SERVICO_INTERNO = 9) 
                              or (OS.SERVICO_GARANTIA = 9) 
                              or (OS.SERVICO_REVISAO = 9)) 
                            order by OS.DTA_EMISSAO ";

            SelRegistro lSelRegistro;
            // The key is made of the first three columns joined with ";", and selected records are
            // separated by ",". Only one row can be chosen.
            lSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Empresa;Revenda;Nro OS",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sqlText,
                Colunas = new string[] { "Empresa", "Revenda", "Nro OS", "Km", "Data Emissão" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Seleção de Ordem de Serviço"
            };

            // The selector runs its query here and is returned with its results filled in.
            lSelRegistro.execute();
            return lSelRegistro;
        }

        /// <summary>
        /// Returns whether a vehicle entry/exit invoice should be generated for the order. Some
        /// cases stop with a message in mensagem and false. Missing confirmations are raised as
        /// exceptions carrying code 208 and a yes/no dialog.
        /// </summary>
        public bool GeraNFEntradaVeiculo(GeraNFEntradaVeiculoModel parametros, int pCliente, long pContato, ref string mensagem)
        {
            var moduloFatCliente = new FatClienteModulo();
            bool gerarNotaFiscal = false;

            // Both client facts select the invoice configuration: whether the client is a legal
            // entity, and whether the client's state differs from the dealer's.
            bool clientePessoaJuridica = moduloFatCliente.ObterTipoPessoa(pCliente) == TipoPessoaEnum.Juridica;
            bool isUfEmpresaClienteDiferente = moduloFatCliente.ObterUf(pCliente) != GerRevendaModulo.GetUF(parametros.Empresa, parametros.Revenda);

            // When the configuration says no invoice is printed, the method returns false.
            var config = moduloOfiParametro.ObterImpressaoNFVeiculosOS(parametros.Empresa, parametros.Revenda, true, clientePessoaJuridica, isUfEmpresaClienteDiferente);
            if (config.Imprime)
            {
                var movDescLivre = new FatMovimentoDescLivreModulo();
                // An order can have only one entry invoice. An existing one stops the process with
                // a message.
                if (movDescLivre.ExisteNFEntradaVeiculoOS(parametros.Empresa, parametros.Revenda, parametros.NroOs))
                {
                    mensagem = "Nota Fiscal já emitida, não é possível gerar outra nota fiscal com estes dados.";
                    return false;
                }

                // Only manual entry asks questions. The two automatic modes skip this block and
                // are forced to true further down.
                if (config.ImpressaoNFVeiculos == ImpressaoNFVeiculoOSEnum.DigitacaoManual)
                {
                    var fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo();

                    bool semInscEstadual = fatPessoaJuridicaModulo.InscricaoEstadualIsento(pCliente);

                    bool temNotaReferenciada = false;

                    // An existing invoice is referenced only when all four identifiers are given:
                    // number, series, transaction type and counter.
                    if (parametros.NumeroNotaFiscal != null && !String.IsNullOrEmpty(parametros.SerieNotaFiscal) && !String.IsNullOrEmpty(parametros.TipoTransacao) && parametros.Contador != null)
                    {
                        temNotaReferenciada = true;
                    }

                    bool confirmarGeracaoNF = true;

                    // A legal-entity client with a state registration may already have issued its
                    // own entry invoice. That case is handled before the generic confirmation
                    // question.
                    if (clientePessoaJuridica && !semInscEstadual)
                    {
                        // No answer yet or "yes" means the generic question is not asked. "No"
                        // falls through to the GerarNF confirmation.
                        if (parametros.DigitarNFDescricaoLivre == null || parametros.DigitarNFDescricaoLivre.Value)
                        {
                            confirmarGeracaoNF = false;

                            // With no answer and no referenced invoice, the dialog is raised. It
                            // names DigitarNFDescricaoLivre, the same field this branch reads.
                            if (!parametros.DigitarNFDescricaoLivre.HasValue && !temNotaReferenciada)
                            {
                                throw new BeltaroException("Operação necessita de confirmação",
                                                "",
                                                null,
                                                208,
                                                "",
                                                ConfiguracoesComunsDeDialogo.PerguntaSimNao("Cliente pessoa jurídica com Inscrição Estadual. Existe Nota Fiscal de Entrada do Veículo já emitida?",
                                                                                            null,
                                                                                            null,
                                                                                            "DigitarNFDescricaoLivre",
                                                                                            null));
                            }
                            else if (parametros.DigitarNFDescricaoLivre == true && !temNotaReferenciada)
                            {
                                gerarNotaFiscal = false;
                                // The dealer's brand only chooses which application name appears
                                // in the guidance message.
                                var marca = new GerRevendaModulo(parametros.Empresa, parametros.Revenda).Marca;
                                string aplicacao = marca == "VW" || marca == "VALVIVIA" ? "Bravos.exe" : "Apollo.exe";
                                mensagem = string.Format("Para digitar a nota acesse o {0} no menu 'Faturamento > Notas Fiscais > Notas Fiscais Descrição Livre', digite a nota e posteriormente acesse o aplicativo para vincular a ordem de serviço à nota no menu 'Valorização de O.S'.", aplicacao);
                            }
                            else if (temNotaReferenciada)
                            {
                                var fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
                                // The referenced invoice must exist before it is linked. Otherwise
                                // error 2104 is raised.
                                if (fatMovimentoCapaModulo.ConsultaNumeroNotaFiscalExiste(parametros.Empresa, parametros.Revenda, parametros.TipoTransacao, parametros.NumeroNotaFiscal.Value, parametros.SerieNotaFiscal, parametros.Contador.Value) > 0)
                                {
                                    // The link runs in three steps: record an entry movement for
                                    // the chassis, mark the invoice as this order's vehicle entry,
                                    // then copy the invoice's item total into the order's vehicle
                                    // value.
                                    VinculaNFDescLivreNFEntradaVeiculo(parametros.Empresa,
                                                                        parametros.Revenda,
                                                                        parametros.NumeroNotaFiscal.Value,
                                                                        parametros.SerieNotaFiscal,
                                                                        parametros.TipoTransacao,
                                                                        parametros.Contador.Value,
                                                                        parametros.NroOs,
                                                                        pContato);

                                    movDescLivre.AtualizaNFEntradaVeiculoOS(parametros.Empresa,
                                                                            parametros.Revenda,
                                                                            parametros.NumeroNotaFiscal.Value,
                                                                            parametros.SerieNotaFiscal,
                                                                            parametros.TipoTransacao,
                                                                            parametros.Contador.Value,
                                                                            parametros.NroOs);

                                    var totalNota = movDescLivre.ObterTotalNotaItem(parametros.Empresa,
                                                                                    parametros.Revenda,
                                                                                    parametros.NumeroNotaFiscal.Value,
                                                                                    parametros.SerieNotaFiscal,
                                                                                    parametros.TipoTransacao,
                                                                                    parametros.Contador.Value);

                                    AtualizaValorVeiculo(parametros.Empresa, parametros.Revenda, parametros.NroOs, totalNota);
                                    gerarNotaFiscal = false;
                                    mensagem = $"Nota fiscal [{parametros.NumeroNotaFiscal.Value}] vinculada com sucesso.";
                                }
                                else
                                {
                                    throw new BeltaroException("[Erro 2104] Nota Fiscal ou Cupom Fiscal não encontrado.");
                                }
                            }
                        }
                    }

                    // This point is reached for individuals, for clients exempt from state
                    // registration, and when the question above was answered "no".
                    if (confirmarGeracaoNF)
                    {
                        // A missing GerarNF answer raises the same kind of code-208 dialog, bound
                        // to the GerarNF field.
                        if (parametros.GerarNF == null)
                        {
                            throw new BeltaroException("Operação necessita de confirmação",
                                    "",
                                    null,
                                    208,
                                    "",
                                    ConfiguracoesComunsDeDialogo.PerguntaSimNao("Gerar a Nota Fiscal de entrada / saída do veículo na oficina?",
                                                                                null,
                                                                                null,
                                                                                "GerarNF",
                                                                                null));
                        }

                        gerarNotaFiscal = parametros.GerarNF.Value;
                    }
                }

                // The automatic modes always generate the invoice. Other modes keep the decision
                // made above, which stays false when manual entry was not configured.
                gerarNotaFiscal = (config.ImpressaoNFVeiculos == ImpressaoNFVeiculoOSEnum.NotaAutomaticaAposAprovacao ||
                                config.ImpressaoNFVeiculos == ImpressaoNFVeiculoOSEnum.NotaAutomaticaAposFechamento) ? true : gerarNotaFiscal;

                if (gerarNotaFiscal)
                {
                    // A missing vehicle value is filled from VALOR_VEICULO_NFVEIC, which
                    // AtualizaValorVeiculo writes.
                    if (parametros.ValorVeiculo <= 0)
                    {
                        parametros.ValorVeiculo = ObterValorVeiculo(parametros.Empresa, parametros.Revenda, parametros.NroOs);
                    }

                    // An invoice still cannot be generated without a positive vehicle value.
                    if (parametros.ValorVeiculo <= 0)
                    {
                        throw new BeltaroException("É preciso informar o valor simbólico do veículo, para gerar a nota fiscal de Entrada/Saída do veículo na oficina!");
                    }
                }

                return gerarNotaFiscal;
            }

            return false;
        }

        /// <summary>
        /// Reads the CONTATO of one order. The contact links the order to its attendance row.
        /// </summary>
        public long ObterContato(int pEmpresa, int pRevenda, int pNroOs, System.Data.IDbTransaction transaction = null)
        {
            var contato = DbContext.ObterScalar<long>("Select CONTATO From OFI_ORDEM_SERVICO Where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOs",
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    NroOs = pNroOs,
                },
                transaction
            );

            return contato;
        }

        /// <summary>
        /// Records a vehicle-entry movement that links an existing invoice to the order. The
        /// movement carries the chassis of the attendance identified by the contact, and its type
        /// is "EV".
        /// </summary>
        public void VinculaNFDescLivreNFEntradaVeiculo(int pEmpresa,
                                                       int pRevenda,
                                                       long pNumeroNotaFiscal,
                                                       string pSerieNotaFiscal,
                                                       string pTipoTransacao,
                                                       int pContador,
                                                       int pNroOS,
                                                       long pContato)
        {
            var moduloOfiAtendimento = new OfiAtendimentoModulo();
            var moduloOfiFichaMovimento = new OfiFichaMovimentoModulo();

            // The chassis comes from the attendance, not from the order, so pContato must belong
            // to the same company and dealer.
            var chassi = moduloOfiAtendimento.ObterChassi(pEmpresa, pRevenda, pContato);

            var ofiFichaMovModel = new OfiFichaMovimentoModel
            {
                Chassi = chassi,
                Empresa = pEmpresa,
                Revenda = pRevenda,
                NumeroNotaFiscal = pNumeroNotaFiscal,
                SerieNotaFiscal = pSerieNotaFiscal,
                Contador = pContador,
                TipoTransacao = pTipoTransacao,
                NroOs = pNroOS,
                Observacao = "Entrada do veículo na oficina",
                TipoNFOS = "EV"
            };

            // The movement is inserted without a transaction argument, independently of any caller
            // transaction.
            moduloOfiFichaMovimento.Insere(ofiFichaMovModel);
        }


        /// <summary>
        /// Stores the vehicle value used on the entry/exit invoice. GeraNFEntradaVeiculo fills it
        /// from a linked invoice's item total.
        /// </summary>
        public void AtualizaValorVeiculo(int pEmpresa, int pRevenda, int pNroOs, decimal pValor)
        {
            var sqlUpdate = @"Update OFI_ORDEM_SERVICO Set VALOR_VEICULO_NFVEIC = :valor
                                 Where EMPRESA = :empresa and REVENDA = :revenda and NRO_OS = :nroOs";

            // No transaction is passed here, so this update does not take part in any caller's
            // transaction.
            DbContext.Execute(sqlUpdate, new { valor = pValor, empresa = pEmpresa, revenda = pRevenda, nroOs = pNroOs }, null, true, false);
          
        }

        /// <summary>
        /// Reads back the stored vehicle value. GeraNFEntradaVeiculo uses it as a fallback when the
        /// value it was given is not positive.
        /// </summary>
        public decimal ObterValorVeiculo(int pEmpresa, int pRevenda, int pNroOs)
        {            
            var sqlUpdate = @"Select VALOR_VEICULO_NFVEIC 
                                                     From OFI_ORDEM_SERVICO
                                                     Where EMPRESA = :empresa 
                                                        and REVENDA = :revenda
                                                        and NRO_OS = :nroOs";

            return DbContext.ObterScalar<decimal>(sqlUpdate, new { empresa = pEmpresa, revenda = pRevenda, nroOs = pNroOs });
        }
    }
}
