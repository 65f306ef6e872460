/*
 * Checks and prepares a vehicle-receipt confirmation request before the vehicles are stored. Most
 * helpers take the request and one VeiculosNota and append short field labels or sentences to a
 * shared ref mensErro string, so several problems can be reported together. A few throw
 * BeltaroException at once: mostly with code 412, and once with code 208 carrying a yes/no dialog
 * that asks the user for confirmation. Other helpers add to running totals through ref parameters
 * or write defaults and totals back into request.InformacoesNotaEVeiculos. Several read
 * per-revenda settings and query other modules for stored vehicles, titles and parameters.
 */
namespace MelveLin.Application.Veiculos
{
    using System;
    using System.Collections.Generic;

    using MelveLin.ExceptionManager;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Geral;
    using MelveLin.IntegracaoContabil.Modulo;
    using MelveLin.Veiculo.Modulo;
    using MelveLin.Application.Faturamento.Modulo;
    using MelveLin.Fabrica.GM.Modulo;
    using MelveLin.Fabrica.Drabetix.Modulo;
    using MelveLin.Fabrica.Renault.Modulo;
    using MelveLin.Financeiro.Compartilhado.Modulo;

    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Adds each vehicle's PIS and COFINS bases and values onto the four totals passed in, so
        /// the caller's totals grow rather than being reset. The totals are nullable and use lifted
        /// addition. If a total starts as null, or any vehicle value is null, that total becomes
        /// null and stays null. Example: totalPis 10 with vehicles whose ValPis are 2 and 3 ends at
        /// 15. An empty list leaves all totals unchanged.
        /// </summary>
        private void RetornaPisCofinsVeiculo(List<VeiculosNota> listaVeiculos, ref decimal? totalBasePis, ref decimal? totalBaseCofins, ref decimal? totalPis, ref decimal? totalCofins)
        {
            foreach (VeiculosNota unitVeiculoNota in listaVeiculos)
            {
                totalBasePis = (totalBasePis + unitVeiculoNota.ValBasePis);
                totalBaseCofins = (totalBaseCofins + unitVeiculoNota.ValBaseCofins);
                totalPis = (totalPis + unitVeiculoNota.ValPis);
                totalCofins = (totalCofins + unitVeiculoNota.ValCofins);
            }
        }

        /// <summary>
        /// Checks note-level fields and the accounting diary date. Missing labels are appended to
        /// mensErro. Any text left in mensErro when these checks end throws BeltaroException with
        /// code 412, including text that was already in mensErro when it was passed in.
        /// </summary>
        private void ValidarInformacoesNotaFiscalVeiculos(ConfirmarRecebimentoveiculosRequest request,
            VeiParametroGeralModel parametrosRevenda,
            GerRevendaCompleto marcaRevenda,
            FuncoesGerais funcoesGeraisModulo,
            ref string mensErro)
        {
            IntegracaoContabilModulo integracaoModulo = new IntegracaoContabilModulo();

            // When the revenda's EmitirContranota equals 83, a Contador is required.
            if ((int?)marcaRevenda.EmitirContranota == 83)
            {
                if (request.InformacoesNotaEVeiculos.Contador == null)
                {
                    mensErro += " CONTADOR,";
                }
            }

            // Only for in-transit receipts. When NfVeiUsadoAndamento is not 83 and the first
            // vehicle is used ('U'), series, note number, transaction type and Contador are
            // required. Only VeiculosNota[0] is read, so the list must have at least one vehicle.
            if (request.InformacoesNotaEVeiculos.RecVeiTransito)
            {
                if ((int?)parametrosRevenda.NfVeiUsadoAndamento != 83 && request.InformacoesNotaEVeiculos.VeiculosNota[0].NovoUsadoVeiculo == 'U')
                {
                    if (String.IsNullOrEmpty(request.InformacoesNotaEVeiculos.SerieNotafiscal))
                    {
                        mensErro += " SÉRIE,";
                    }

                    if (request.InformacoesNotaEVeiculos.NotaFiscal == null)
                    {
                        mensErro += " NOTA FISCAL,";
                    }

                    if (String.IsNullOrEmpty(request.InformacoesNotaEVeiculos.TipoTransacao))
                    {
                        mensErro += " TIPO DE TRANSAÇÃO,";
                    }

                    if (request.InformacoesNotaEVeiculos.Contador == null)
                    {
                        mensErro += " CONTADOR,";
                    }


                    // Throws with everything collected so far, including labels added before this
                    // block. Reaching the reset below means mensErro was already empty.
                    if (!String.IsNullOrEmpty(mensErro))
                    {
                        throw new BeltaroException(mensErro, null, 412);
                    }
                    mensErro = "";
                }

            }

            // Covers receipts that skip the in-transit block, such as a missing Contador found by
            // the first check.
            if (!String.IsNullOrEmpty(mensErro))
            {
                throw new BeltaroException(mensErro, null, 412);
            }

            // Users without permission 121 may not enter a date on or before the date DataDiario
            // returns for the empresa and revenda. Users with the permission skip the query.
            // Example: a diary date of the 10th throws for an entry on the 10th; an entry on the
            // 11th passes.
            if (!funcoesGeraisModulo.PermissaoFuncao(request.Usuario, 121))
            {
                DateTime dataRef = integracaoModulo.DataDiario(request.Empresa, request.Revenda);
                if (request.InformacoesNotaEVeiculos.DataEntrada <= dataRef)
                {
                    throw new BeltaroException("[Erro 2199] Livro Diário definitivo da contabilidade já emitido.", null, 412);
                }
            }

        }

        /// <summary>
        /// Writes totals computed elsewhere back onto the request. totalIIVeiculos is passed by ref
        /// but is only read here.
        /// </summary>
        private void CalcularTotaisFinanceirosVeiculos(ConfirmarRecebimentoveiculosRequest request, ref decimal totalIIVeiculos, ref decimal valBaseMajorCofinsCapa, ref decimal valMajorCofinsCapa)
        {
            // The summed import tax replaces ImpostoImportacao only when the note sums II into its
            // total and the sum is positive. Otherwise the existing value is kept.
            if (request.InformacoesNotaEVeiculos.SomaIITotalNota &&
                totalIIVeiculos > 0)
            {
                request.InformacoesNotaEVeiculos.ImpostoImportacao = totalIIVeiculos;
            }

            // The COFINS surcharge base and value are copied unconditionally, even when they are
            // zero.
            request.InformacoesNotaEVeiculos.BaseMajorCOFINSTotal = valBaseMajorCofinsCapa;
            request.InformacoesNotaEVeiculos.ValMajorCOFINSTotal = valMajorCofinsCapa;
        }

        /// <summary>
        /// Fills an empty transport mode with the ViaTransporte of the first record
        /// GetFatViaTransporte returns. A value that is already set is kept.
        /// </summary>
        private void ValidaViaTransporteVeiculo(ConfirmarRecebimentoveiculosRequest request)
        {
            if (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ViaTransporte.ToString()))
            {
                // Indexing [0] requires the lookup to return at least one record.
                request.InformacoesNotaEVeiculos.ViaTransporte = ((FatViaTransporteBaseModel)new FatViaTransporteModulo().GetFatViaTransporte()[0]).ViaTransporte;
            }
        }

        /// <summary>
        /// The message ties Modalidade 2 to a complementary note. Such a note must name an existing
        /// vehicle code in veiculo.Veiculo.
        /// </summary>
        private void ValidaModalidadeComplementar(ConfirmarRecebimentoveiculosRequest request, VeiculosNota veiculo, ref string mensErro)
        {
            if (request.InformacoesNotaEVeiculos.Modalidade == 2 && string.IsNullOrEmpty(veiculo.Veiculo))
            {
                mensErro += " EM NOTA COMPLEMENTAR É OBRIGATÓRIO O VEÍCULO,";
            }
        }

        private void ValidaDespesasVeiculo(VeiculosNota veiculo, VeiParametroGeralModel parametrosRevenda, ref string mensErro)
        {
            // When CopiarDespesas equals 83, every expense line of the vehicle needs a Despesa.
            // One label is appended for each missing line, so two empty lines add it twice.
            if ((int?)parametrosRevenda.CopiarDespesas == 83)
            {
                foreach (DespesasRecebimentoVeiculos unitVeiculoDespesas in veiculo.DespesasVeiculo)
                {
                    if (unitVeiculoDespesas.Despesa == null)
                    {
                        mensErro += " DESPESA (Outras Despesas),";
                    }
                }
            }
        }

        /// <summary>
        /// Returns the vehicle's optional-items value in valOpcionais and adds it to the running
        /// totalOpcional. For an entry by return (entradaDevolucao), the request-level
        /// ValOpcionaisEd replaces both values instead of being added, and the vehicle's list is
        /// ignored.
        /// </summary>
        private void CalculaValorOpcionais(ConfirmarRecebimentoveiculosRequest request, VeiculosNota veiculo, bool entradaDevolucao, ref decimal? valOpcionais, ref decimal? totalOpcional)
        {
            if (entradaDevolucao)
            {
                valOpcionais = request.ValOpcionaisEd;
                totalOpcional = valOpcionais;
                return;
            }

            // valOpcionais is not reset first, so it starts from whatever the caller passed.
            // Example: a start of 0 with items of 100 and 50 gives 150, and a totalOpcional of 200
            // becomes 350. A null start leaves both values null.
            foreach (OpcionalVeiculo unitOpcionalVeiculo in veiculo.OpcionaisVeiculo)
            {
                valOpcionais = (valOpcionais + unitOpcionalVeiculo.ValOpcional);
            }
            totalOpcional = (totalOpcional + valOpcionais);
        }

        /// <summary>
        /// Appends a sentence to mensTransacao when the operation is not enabled for the vehicle's
        /// condition. Used vehicles need UtilizaVeiculosUsados equal to 83, and new ones need
        /// UtilizaVeiculosNovos equal to 83. Any other NovoUsadoVeiculo value passes without a
        /// check.
        /// </summary>
        private void ValidaTipoTransacaoParaNovoUsados(VeiculosNota veiculo, OperacaoRecebimentoVeiculoModel infoOperacao, ref string mensTransacao)
        {
            if (veiculo.NovoUsadoVeiculo == 'U')
            {
                if ((int?)infoOperacao.UtilizaVeiculosUsados != 83)
                {
                    mensTransacao += " Transação não pode ser utilizada para Veículos Usados.";
                }
            }

            if (veiculo.NovoUsadoVeiculo == 'N')
            {
                if ((int?)infoOperacao.UtilizaVeiculosNovos != 83)
                {
                    mensTransacao += " Transação não pode ser utilizada para Veículos Novos.";
                }
            }
        }

        private void ValidaCamposParaWebMotors(ConfirmarRecebimentoveiculosRequest request, VeiculosNota veiculo, OperacaoRecebimentoVeiculoModel infoOperacao, VeiParametroGeralModel parametrosRevenda, ref string mensErro)
        {
            // The Webmotors-named fields are required only when the revenda's UtilizaWebmotors
            // equals 83, the operation's SubtipoTransacao is 'N' and the note is not Modalidade 2.
            // Numeric codes below 1, including 0 for unset, count as missing.
            if ((int?)parametrosRevenda.UtilizaWebmotors == 83 && infoOperacao.SubtipoTransacao == 'N' && request.InformacoesNotaEVeiculos.Modalidade != 2)
            {
                if (veiculo.MarcaWebmotors < 1)
                {
                    mensErro += " MARCA WEBMOTORS,";
                }

                if (veiculo.ModeloWebmotors < 1)
                {
                    mensErro += " MODELO WEBMOTORS,";
                }

                if (veiculo.VersaoWebmotors < 1)
                {
                    mensErro += " VERSAO WEBMOTORS,";
                }

                if (veiculo.CombustivelWebmotors < 1)
                {
                    mensErro += " COMBUSTÍVEL WEBMOTORS,";
                }

                if (veiculo.CorWebmotors < 1)
                {
                    mensErro += " COR WEBMOTORS,";
                }

                if (string.IsNullOrEmpty(veiculo.CambioWebmotors))
                {
                    mensErro += " CAMBIO WEBMOTORS,";
                }


            }
        }

        private void ValidaCamposParaSigaWeb(ConfirmarRecebimentoveiculosRequest request, VeiculosNota veiculo,
            GerRevendaCompleto marcaRevenda, ref string mensErro)
        {
            // Applies only when Marca equals the brand literal tested here and
            // VerificaUtilizaSigaWeb returns 83 for the empresa and revenda. The parameter lookup
            // runs on every call that reaches it.
            if (marcaRevenda.Marca == "GM")
            {
                if ((int?)new GmcParametroModulo().VerificaUtilizaSigaWeb(request.Empresa, request.Revenda) == 83)
                {
                    // Used vehicles on a note that is not Modalidade 2 then need every field below
                    // filled, and each gap adds its own label.
                    if (request.InformacoesNotaEVeiculos.Modalidade != 2 && veiculo.NovoUsadoVeiculo == 'U')
                    {
                        if (string.IsNullOrEmpty(veiculo.RenavamVeiculo))
                        {
                            mensErro += " RENAVAM,";
                        }

                        if (veiculo.QuilometragemVeiculo == null)
                        {
                            mensErro += " QUILOMETRAGEM,";
                        }

                        if (veiculo.PortasVeiculo == null)
                        {
                            mensErro += " PORTAS,";
                        }

                        if (veiculo.OrigemCaptacaoVeiculo == null)
                        {
                            mensErro += " ORIGEM CAPTAÇÃO,";
                        }

                        if (veiculo.StatusVeiculo == null)
                        {
                            mensErro += " STATUS,";
                        }

                        if (veiculo.CepPlaca == null)
                        {
                            mensErro += " CEP DA PLACA,";
                        }

                        if (string.IsNullOrEmpty(veiculo.MotorizacaoVeiculo))
                        {
                            mensErro += " MOTORIZAÇÃO,";
                        }

                        if (string.IsNullOrEmpty(veiculo.VersaoVeiculo))
                        {
                            mensErro += " VERSÃO,";
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Flags a duplicate new vehicle when all of these hold: the subtype is 'N', the note is
        /// not Modalidade 2, no existing vehicle code is given, parAceitaNf2 equals 78 and the
        /// vehicle is new. Any non-empty result from the chassis lookup counts as a duplicate.
        /// </summary>
        private void VerificaChassiVeiculoNovoJaExistente(VeiculosNota veiculo, ConfirmarRecebimentoveiculosRequest request, OperacaoRecebimentoVeiculoModel infoOperacao, ref string mensErro, char? parAceitaNf2)
        {
            if (infoOperacao.SubtipoTransacao == 'N' && request.InformacoesNotaEVeiculos.Modalidade != 2 && string.IsNullOrEmpty(veiculo.Veiculo))
            {

                if ((int?)parAceitaNf2 == 78 && veiculo.NovoUsadoVeiculo == 'N')
                {
                    if (!String.IsNullOrEmpty(new VeiVeiculoModulo().ObterInformacoesVeiculoNovoEntradaPorChassi(veiculo.ChassiVeiculo)))
                    {
                        mensErro += " \n\n Já existe um veículo novo cadastrado com este chassi.";
                    }
                }
            }
        }

        /// <summary>
        /// Returns parAceitaNf2 unchanged unless it equals 83 and a situation is stored for the
        /// chassis. In that case it returns 'N' when the stored situation differs from
        /// RecebeNotaVeicnv's string form. Example: with flag 83, a stored "E" and a parameter of
        /// 'D', it returns 'N'. A stored "D", or no stored situation, keeps 83.
        /// </summary>
        private char? VerificaEntradaNotaFiscalJaRecebida(char? parAceitaNf2, VeiParametroGeralModel parametrosRevenda, ConfirmarRecebimentoveiculosRequest request, VeiculosNota veiculo)
        {
            if (parAceitaNf2 != null && (int?)parAceitaNf2 == 83)
            {
                string situacao = new VeiVeiculoModulo().ObterSituacaoVeiculoNovoPorChassi(request.Empresa, request.Revenda, veiculo.ChassiVeiculo);
                if (!String.IsNullOrEmpty(situacao))
                {
                    if (situacao != parametrosRevenda.RecebeNotaVeicnv.ToString())
                    {
                        parAceitaNf2 = 'N';
                    }
                }
            }

            return parAceitaNf2;
        }

        /// <summary>
        /// Runs two independent checks against the purchase title given on the note. The chassis
        /// must match the evaluation linked to the proposal, and the title's stored value must
        /// equal the purchase value.
        /// </summary>
        private void ValidaInformacoesTituloOrigem(VeiculosNota veiculo, ConfirmarRecebimentoveiculosRequest request, ref string mensErro)
        {
            // A non-empty string form of UsadoTitulo triggers the chassis check. The proposal is
            // looked up in RevendaNota, or in the request's own revenda when RevendaNota is 0.
            if (!string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.UsadoTitulo.ToString()))
            {
                int revenda;

                if (request.InformacoesNotaEVeiculos.RevendaNota == 0)
                {
                    revenda = request.Revenda;
                }
                else
                {
                    revenda = request.InformacoesNotaEVeiculos.RevendaNota;
                }

                string retornoChassiProposta = new VeiAvaliacaoPropostaModulo().ObterChassiPorPropostaEAvaliacao(request.Empresa, revenda, request.InformacoesNotaEVeiculos.Proposta, veiculo.ChassiVeiculo);

                // An empty lookup result means the chassis and the proposal's evaluation did not
                // match.
                if (string.IsNullOrEmpty(retornoChassiProposta))
                {
                    mensErro += " \n\n O chassi informado não confere com o chassi da avaliação vinculada a proposta que originou o Título de Origem da Compra.";
                }
            }

            if (request.InformacoesNotaEVeiculos.UsadoTitulo != null)
            {
                if (request.InformacoesNotaEVeiculos.UsadoTitulo != null)
                {
                    // The .Value calls require UsadoEmp, UsadoRev and UsadoCliente to be set
                    // whenever UsadoTitulo is. A missing one throws InvalidOperationException.
                    decimal? valorTitulo = new FinTituloModulo().ObterValorTituloPorFiltros(
                        request.InformacoesNotaEVeiculos.UsadoEmp!.Value,
                        request.InformacoesNotaEVeiculos.UsadoRev!.Value,
                        request.InformacoesNotaEVeiculos.UsadoTitulo!.Value,
                        request.InformacoesNotaEVeiculos.UsadoDup,
                        request.InformacoesNotaEVeiculos.UsadoCliente!.Value,
                        request.InformacoesNotaEVeiculos.UsadoTipo);

                    // When no title value is found, the same mismatch message is added. The return
                    // skips the comparison below.
                    if (valorTitulo == null)
                    {
                        mensErro += " \n\n O valor do título de origem da compra é diferente do valor da compra deste recebimento.";
                        return;
                    }

                    // CompareValue receives 0.009 as its third argument, and any non-zero result
                    // is reported as a mismatch. ValCompra must also be set.
                    if (CNPUtils.CompareValue(valorTitulo.Value, request.InformacoesNotaEVeiculos.ValCompra.Value, 0.009) != 0)
                    {
                        mensErro += " \n\n O valor do título de origem da compra é diferente do valor da compra deste recebimento.";
                    }
                }

            }
        }

        /// <summary>
        /// Requires the BIRCAR import for new vehicles on subtype 'N' operations when the brand's
        /// parameter module enables the block for the empresa and revenda. Only the two brand codes
        /// tested below read a setting. Any other marcaRevenda leaves the block off, and the method
        /// returns without checking.
        /// </summary>
        private void ValidaBloqueioIntegracaoBircar(VeiculosNota veiculo, ConfirmarRecebimentoveiculosRequest request, OperacaoRecebimentoVeiculoModel infoOperacao, string marcaRevenda)
        {
            bool bloquearSemBircar = false;

            if (marcaRevenda == "RENA")
            {
                bloquearSemBircar = new RenParametroModulo().GetBloqueioBircarRen(request.Empresa, request.Revenda);
            }
            else if (marcaRevenda == "NISS")
            {
                bloquearSemBircar = new NisParametroModulo().GetBloqueioBircarNis(request.Empresa, request.Revenda);
            }

            if (bloquearSemBircar)
            {
                // Entries whose origemBIRCAR equals 83 pass, and so do used vehicles and other
                // subtypes.
                if ((int?)request.InformacoesNotaEVeiculos.origemBIRCAR != 83 &&
                    veiculo.NovoUsadoVeiculo == 'N' && infoOperacao.SubtipoTransacao == 'N')
                {
                    // Each branch throws code 412 with a brand-specific message, so processing
                    // stops at the first vehicle that fails.
                    if (marcaRevenda == "RENA")
                    {
                        throw new BeltaroException("Para Veículos Novos Renault, é obrigatória a importação do Arquivo BIRCAR para realizar a Entrada do Veículo em Estoque.", null, 412);
                    }
                    else if (marcaRevenda == "NISS")
                    {
                        // Drabetix revendas that pass this check are told to import through DrabetixDI
                        // instead of the BIRCAR file.
                        if (new FatApplicationVendedorModulo().VerificarMarcaUsoDrabetix(request.Empresa, request.Revenda, marcaRevenda))
                        {
                            throw new BeltaroException("Para Veículos Novos Drabetix, é obrigatória a importação do processo <NF-e Drabetix / Concessionária> no DrabetixDI para realizar a Entrada do Veículo em Estoque.", null, 412);
                        }
                        else
                        {
                            throw new BeltaroException("Para Veículos Novos Drabetix, é obrigatória a importação do Arquivo BIRCAR para realizar a Entrada do Veículo em Estoque.", null, 412);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the user whether an in-transit note should generate titles. With no answer yet, it
        /// throws code 208 carrying a yes/no dialog, so the request must be sent again with
        /// PerguntaGeraTituloVeiculoEmTransito filled. Only "S" sets the flag. Any other answer
        /// leaves gerarTituloNotaAndamento as it was, and receipts not in transit are never asked.
        /// </summary>
        private void PerguntaGeracaoTituloVeiculoEmTransito(ConfirmarRecebimentoveiculosRequest request, ref bool gerarTituloNotaAndamento)
        {
            if (request.InformacoesNotaEVeiculos.RecVeiTransito)
            {
                if (string.IsNullOrEmpty(request.PerguntaGeraTituloVeiculoEmTransito))
                {
                    BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Gerar título(s) para nota fiscal de veículo em trânsito?");
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
                }

                if (request.PerguntaGeraTituloVeiculoEmTransito == "S")
                {
                    gerarTituloNotaAndamento = true;
                }
            }
        }

        /// <summary>
        /// Collects missing-field labels for one vehicle into mensErro and sets usado to true for a
        /// used vehicle. usado is never set back to false here, so across several vehicles it
        /// records whether any vehicle seen so far was used.
        /// </summary>
        private void ValidaPropriedadesVeiculos(VeiculosNota veiculo, ConfirmarRecebimentoveiculosRequest request, ref string mensErro, ref bool usado, GerRevendaCompleto marcaRevenda)
        {
            // The called method's own message is appended to mensErro, before this extra line is
            // added.
            if (!new FuncoesGeraisVeiculoModulo().VerificaTransacoesVinculadas(request.Empresa, veiculo.Veiculo,
                request.InformacoesNotaEVeiculos.TipoTransacao, out string mensTransacoesVinculadas))
            {
                mensErro += mensTransacoesVinculadas;
                mensErro += "Transação não vinculada a última movimentação do veículo. \r\n";
            }

            if (veiculo.NovoUsadoVeiculo == 'U')
            {
                usado = true;
            }

            if (string.IsNullOrEmpty(veiculo.CorVeiculo))
            {
                mensErro += " COR,";
            }

            // The Selrozo interior-colour rule depends on usado, so it is skipped once the flag is
            // set, even by an earlier vehicle.
            if (marcaRevenda.Marca == "TOYO" && !usado)
            {
                if (string.IsNullOrEmpty(veiculo.CorInterna))
                {
                    mensErro += " COR_INTERNA,";
                }
            }


            if (string.IsNullOrEmpty(veiculo.ChassiVeiculo))
            {
                mensErro += " CHASSI,";
            }


            // Numeric and char codes use 0 as unset. The NovoUsadoVeiculo check catches the
            // default char value.
            if (veiculo.AnoFabricacaoVeiculo == 0) mensErro += " ANO FABRICACAO,";
            if (veiculo.AnoModeloVeiculo == 0) mensErro += " ANO MODELO,";
            if (veiculo.CombustivelVeiculo == 0) mensErro += " COMBUSTIVEL,";
            if (veiculo.CategoriaVeiculo == 0) mensErro += " CATEGORIA,";
            if (veiculo.TributaFreteVeiculo == 0) mensErro += " TRIBUTA FRETE,";
            if (veiculo.TributaSeguroVeiculo == 0) mensErro += " TRIBUTA SEGURO,";
            if (veiculo.TributaOpcionaisVeiculo == 0) mensErro += " TRIBUTA OPCIONAIS,";
            if (veiculo.TributaVeiculo == 0) mensErro += " TRIBUTA VEICULO,";
            // Departamento belongs to the note but is checked per vehicle, so a note with several
            // vehicles repeats the label once per vehicle.
            if (request.InformacoesNotaEVeiculos.Departamento == null) mensErro += " DEPARTAMENTO,";
            if (string.IsNullOrEmpty(veiculo.FormulaVeiculo)) mensErro += " FORMULA,";
            if (string.IsNullOrEmpty(veiculo.ModeloVeiculo)) mensErro += " MODELO,";
            if (veiculo.TipoComercializacaoVeiculo == 0) mensErro += " TIPO COMERCIALIZACAO,";
            if (string.IsNullOrEmpty(veiculo.DesVeiculo)) mensErro += " DESCRIÇÃO DO VEICULO,";
            if (veiculo.NovoUsadoVeiculo == 0) mensErro += " NOVO/USADO,";
            // The purchase value is required only when Modalidade is set and is not 2. A null
            // Modalidade skips this check.
            if (veiculo.ValCompraVeiculo == null && request.InformacoesNotaEVeiculos.Modalidade != null && request.InformacoesNotaEVeiculos.Modalidade != 2)
            {
                mensErro += " VALOR DA COMPRA,";
            }
            if (veiculo.TipoVeiculo == 0) mensErro += " TIPO VEICULO,";
            // The paint type is required only for the single brand literal tested here.
            if (marcaRevenda.Marca == "FORD")
                if (veiculo.TipoPinturaVeiculo == null) mensErro += " TIPO PINTURA,";
            if (string.IsNullOrEmpty(veiculo.PotenciaMotorVeiculo)) mensErro += " POTENCIA MOTOR,";
            // For TipoMarca 81 or 84, the chassis must have 17 characters once spaces are removed.
            // An empty chassis gets this message as well as the CHASSI label above. Example: "9BW
            // ZZZ377VT004251" has 18 characters with the space and 17 without, so it passes.
            if (marcaRevenda.TipoMarca == 81 || marcaRevenda.TipoMarca == 84)
            {
                if (string.IsNullOrEmpty(veiculo.ChassiVeiculo))
                {
                    mensErro += " \n\n Número do Chassi incorreto.,";
                }
                else if (veiculo.ChassiVeiculo.Replace(" ", "").Length != 17)
                {
                    mensErro += "\n\n Número do Chassi incorreto.";
                }
            }
        }

    }
}
