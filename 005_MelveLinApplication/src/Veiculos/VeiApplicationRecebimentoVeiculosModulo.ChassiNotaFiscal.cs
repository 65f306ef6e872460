/*
 * Private helpers for the vehicle receiving operation. They check a received vehicle's chassis
 * against stock and the service records, validate the invoice data and NF-e access key, total the
 * invoice, and write one storage record per item found on an invoice. Errors are reported by
 * throwing BeltaroException. Status 412 stops the operation outright. Status 208 carries a yes/no
 * dialog, and the caller is expected to resend the same request with the answer in the matching
 * Pergunta... field. Results flow back through ref parameters, the AtualizaTransacaoResult object,
 * and fields written directly on request.InformacoesNotaEVeiculos.
 */
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.DTO.Requests;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Faturamento.Modulo;
using MelveLin.Contabilidade.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Faturamento;
using static iTextSharp.text.pdf.AcroFields;
using System.Data.Common;
using System.Security.Principal;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Creates one PecArmazenagemModel per item returned for the given invoice (company,
        /// dealership, transaction type, number, series) and saves each record through the same
        /// transaction. Nothing is written when the lookup returns null. veiculo must be at least
        /// eight characters long, and its characters 3 to 7 must parse as an int; for example,
        /// "ABC00042" gives ItemEstoque 42. Otherwise int.Parse or Substring throws partway through
        /// the loop, leaving any records already created inside the transaction.
        /// </summary>
        private void IncluiArmazem(int empresa, int revenda, string veiculo, string tipoTransacao, long numeroNotaFiscal,
                                      string serieNotaFiscal, int? vendedorUsuario, int contador, IDbTransaction transaction = null)
        {
            // Reused for two different day counts in turn: first the return-date offset, then the
            // warning-date offset.
            int auxDiasMais;

            PecArmazenagemModulo modulo = new PecArmazenagemModulo();
            DateTime dataDe30Dias, dataDe21Dias;
            int? vendedor;
            // The storage details are queried by invoice only, so every item is written with the
            // same ItemEstoque taken from veiculo.
            var listaItensArmazenagem = new FatMovimentoVeiculoModulo().RecuperarDetalhesNotasiscalArmazenagem(empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal);
            if (listaItensArmazenagem != null)
            {
                foreach (RecuperarDetalhesNotasiscalArmazenagemResult itemarmazenagem in listaItensArmazenagem)
                {
                    auxDiasMais = itemarmazenagem.DiasfatArmazenagem;
                    // A zero day count does not produce the document date itself; it falls back to
                    // a fixed constant date instead.
                    if (auxDiasMais == 0)
                    {
                        dataDe30Dias = new DateTime(1899, 12, 30);
                    }
                    else
                    {
                        // Return date = document date plus DiasfatArmazenagem. For example, a
                        // document dated on the 1st with 30 days gives the 31st. The variable name
                        // suggests 30 days, but the count always comes from the item.
                        dataDe30Dias = itemarmazenagem.DtaDocumento.AddDays(auxDiasMais);
                    }
                    auxDiasMais = itemarmazenagem.DiasAvisaArmazenagem;
                    if (auxDiasMais == 0)
                    {
                        dataDe21Dias = new DateTime(1899, 12, 30);
                    }
                    else
                    {
                        // Warning date is derived the same way, from DiasAvisaArmazenagem.
                        dataDe21Dias = itemarmazenagem.DtaDocumento.AddDays(auxDiasMais);
                    }
                    // The item's own seller takes precedence, and the requesting user's seller is
                    // the fallback. If both are null, the (int) cast below throws
                    // InvalidOperationException.
                    if (itemarmazenagem.Vendedor != null) vendedor = itemarmazenagem.Vendedor; else vendedor = vendedorUsuario;
                    PecArmazenagemModel entidadePecArmazenagem = new PecArmazenagemModel()
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NumeroNotaFiscal = numeroNotaFiscal,
                        SerieNotaFiscal = serieNotaFiscal,
                        TipoTransacao = tipoTransacao,
                        Contador = contador,
                        Ordem = itemarmazenagem.Ordem,
                        ItemEstoque = int.Parse(veiculo.Substring(3, 5)),
                        Status = 'N',
                        Origem = "VEICULO",
                        ItemEstoquePub = itemarmazenagem.ItemEstoquePub,
                        Cliente = itemarmazenagem.Cliente,
                        QtdeVendida = Convert.ToDouble(itemarmazenagem.Quantidade),
                        DtaVenda = DateTime.Now,
                        Vendedor = (int)vendedor,
                        Usuario = itemarmazenagem.Usuario,
                        ValorVenda = (double)itemarmazenagem.ValTotal,
                        DtaDevolucao = dataDe30Dias,
                        DtaAviso = dataDe21Dias,
                        ContatoNfVenda = itemarmazenagem.Contato
                    };
                    // Records are saved one at a time, in the order the items were returned.
                    modulo.CriaRegistroPecArmazenagem(entidadePecArmazenagem, transaction);
                }
            }
        }
        /// <summary>
        /// Maps the vehicle's model, colour, formula, category, tax flags, package and dealership
        /// price into a VerificaCamposVeiculos. It then hands the check to CamposVeicValidos, so
        /// any rejection comes from that method, not from here.
        /// </summary>
        private void VerificaCamposValidosVeiculo(ConfirmarRecebimentoveiculosRequest request, VeiculosNota veiculo)
        {
            VerificaCamposVeiculos verificaCampos = new VerificaCamposVeiculos()
            {
                Revenda = request.Revenda,
                Empresa = request.Empresa,
                Modelo = veiculo.ModeloVeiculo,
                Cor = veiculo.CorVeiculo,
                Formula = veiculo.FormulaVeiculo,
                Categoria = veiculo.CategoriaVeiculo,
                TributaVeiculo = veiculo.TributaVeiculo,
                TributaFrete = veiculo.TributaFreteVeiculo,
                TributaSeguro = veiculo.TributaSeguroVeiculo,
                TributaOpcionais = veiculo.TributaOpcionaisVeiculo,
                Pacote = veiculo.PacoteVeiculo,
                PrecoConcessionaria = veiculo.PrecoRevenda
            };

            CamposVeicValidos(verificaCampos);
        }
        /// <summary>
        /// Runs the duplicate-chassis checks for one vehicle. It also sets three ref outputs:
        /// situacaoAuxiliar (the entry situation to use), veiculoExiste (true when a stock
        /// duplicate was accepted), and chassi (the chassis found in the service follow-up
        /// records). Only vehicles with an empty Veiculo code under a Modalidade other than 2 take
        /// part in the stock checks.
        /// </summary>
        private void ValidarSituacaoChassi(ConfirmarRecebimentoveiculosRequest request,
                                          VeiculosNota veiculo,
                                          OperacaoRecebimentoVeiculoModel infoOperacao,
                                          VeiParametroGeralModel parametrosRevenda,
                                          ref string situacaoAuxiliar,
                                          ref bool veiculoExiste,
                                          ref string chassi,
                                          VeiVeiculoModulo veiVeiculoModulo,
                                          VeiSituacaoModulo veiSituacaoModulo,
                                          FuncoesGerais funcoesGeraisModulo,
                                          OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo)
        {
            var chassiSituacao = veiVeiculoModulo.ObterChassiPorSituacao(request.Empresa, veiculo.ChassiVeiculo);

            // A non-empty chassis-situation result for a new vehicle aborts immediately with 412,
            // before any permission or confirmation path is considered.
            if (request.InformacoesNotaEVeiculos.Modalidade != 2 && string.IsNullOrEmpty(veiculo.Veiculo) && !string.IsNullOrEmpty(chassiSituacao))
            {
                throw new BeltaroException($"Já existe veículo em estoque com o chassi {chassiSituacao} com situação de entrada indisponível.", null, 412);
            }
            // With an invoice number, the dealership parameter's SituacaoAuxiliar overrides the
            // operation's situation whenever it is set. Without an invoice, the operation's
            // situation is always used.
            if (request.InformacoesNotaEVeiculos.NotaFiscal != null)
            {
                if (string.IsNullOrEmpty(parametrosRevenda.SituacaoAuxiliar)) situacaoAuxiliar = infoOperacao.Situacao;
                else situacaoAuxiliar = parametrosRevenda.SituacaoAuxiliar;
            }
            else situacaoAuxiliar = infoOperacao.Situacao;

            veiculoExiste = false;
            // The situation record decides whether the target location is "E". Both
            // stock-duplicate blocks below act only in that case.
            var veiSituacao = veiSituacaoModulo.ObterRegistroVeiSituacao(request.Empresa, situacaoAuxiliar);

            if ((request.InformacoesNotaEVeiculos.Modalidade != 2 && string.IsNullOrEmpty(veiculo.Veiculo)) && veiSituacao != null && veiSituacao.Localizacao == "E" && chassiSituacao != null)
            {
                veiculoExiste = true;
                // Function 128 turns the duplicate from a hard error into a question. First pass:
                // no answer, so a 208 dialog is sent. Second pass: "N" aborts; any other answer
                // continues with veiculoExiste left true.
                if (funcoesGeraisModulo.PermissaoFuncao(request.Usuario, funcao: 128, null))
                {
                    if (string.IsNullOrEmpty(request.PerguntaContinuarChassiExistenteEstoque))
                    {
                        var mensagem = string.Format("Já existe veículo em estoque com chassi {0}. {1} (Função 128)", chassiSituacao, "Continuar?");
                        throw new BeltaroException("Operação necessita de confirmação", string.Empty, null, 208,
                            sqlQuery: string.Empty,
                            parametros: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                                mensagem));
                    }
                    else if (request.PerguntaContinuarChassiExistenteEstoque == "N")
                    {
                        throw new BeltaroException($"Operação Abortada ", null, 412);
                    }
                }
                else
                {
                    throw new BeltaroException($"Já existe veículo em estoque com o chassi {chassiSituacao}. Se deseja prosseguir, é necessário possuir a Função 128 liberada para o seu usuário.", null, 412);
                }
            }
            // Repeats the same stock-duplicate test and Function 128 dialog, but only when
            // receiving in transit under the NfVeiUsadoAndamento parameter for a used vehicle
            // ('U').
            if (request.InformacoesNotaEVeiculos.RecVeiTransito && parametrosRevenda.NfVeiUsadoAndamento == 'S' && veiculo.NovoUsadoVeiculo == 'U')
            {
                if (request.InformacoesNotaEVeiculos.Modalidade != 2 && string.IsNullOrEmpty(veiculo.Veiculo) && veiSituacao != null && veiSituacao.Localizacao == "E" && chassiSituacao != null)
                {
                    veiculoExiste = true;
                    if (funcoesGeraisModulo.PermissaoFuncao(request.Usuario, funcao: 128, null))
                    {
                        if (string.IsNullOrEmpty(request.PerguntaContinuarChassiExistenteEstoque))
                        {
                            var mensagem = string.Format("Já existe veículo em estoque com chassi {0}. {1} (Função 128)", chassiSituacao, "Continuar?");
                            throw new BeltaroException("Operação necessita de confirmação", string.Empty, null, 208,
                                sqlQuery: string.Empty,
                                parametros: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                                    mensagem));
                        }
                        else if (request.PerguntaContinuarChassiExistenteEstoque == "N")
                        {
                            throw new BeltaroException($"Operação Abortada ", null, 412);
                        }
                    }
                    else
                    {
                        throw new BeltaroException($"Já existe veículo em estoque com o chassi {chassiSituacao}. Se deseja prosseguir, é necessário possuir a Função 128 liberada para o seu usuário.", null, 412);
                    }
                }
            }
            //validacao existencia chassi bd
            if (parametrosRevenda.OtimizaProcesso != 'S')
            {
                chassi = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = veiculo.ChassiVeiculo }, null, false).Chassi;
                // Asked only when no stock duplicate was accepted above, so a user who already
                // confirmed through Function 128 is not asked a second time.
                if (!veiculoExiste && !string.IsNullOrEmpty(chassi))
                {
                    if (string.IsNullOrEmpty(request.PerguntaContinuarChassiCadastrado))
                    {
                        var mensagem = string.Format("Chassi {0} já cadastrado.\r\nContinuar?", veiculo.ChassiVeiculo);
                        throw new BeltaroException("Operação necessita de confirmação", string.Empty, null, 208,
                            sqlQuery: string.Empty,
                            parametros: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                                mensagem));
                    }
                    else if (request.PerguntaContinuarChassiCadastrado == "N")
                    {
                        throw new BeltaroException($"Operação Abortada ", null, 412);
                    }
                    else if (!funcoesGeraisModulo.PermissaoFuncao(request.Usuario, 297) && infoOperacao.SubtipoTransacao != 'D')
                    {
                        throw new BeltaroException($"[Erro 2516] Usuário não possui permissão para efetuar recebimento de veículo com chassi já existente.\n(Função 297) ", null, 412);
                    }
                }
            }
        }
        /// <summary>
        /// Validates invoice data, or, when no invoice number was given, decides how printing
        /// proceeds. Counters are returned through the contadorNotaFiscal and contador refs, and
        /// button and print flags are written to result.
        /// </summary>
        private void ValidaDadosNotaFiscal(ConfirmarRecebimentoveiculosRequest request,
                                          VeiculosNota veiculo,
                                          VeiParametroGeralModel parametrosRevenda,
                                          AtualizaTransacaoResult result,
                                          ref int? contadorNotaFiscal,
                                          ref int? contador,
                                          string ufCliente,
                                          FuncoesGerais funcoesGeraisModulo)
        {
            if (request.InformacoesNotaEVeiculos.NotaFiscal == null)
            {
                // Used vehicle received in transit with NfVeiUsadoAndamento 'S': printing is
                // enabled without asking, and every counter is reset to 0.
                if (request.InformacoesNotaEVeiculos.RecVeiTransito && parametrosRevenda.NfVeiUsadoAndamento == 'S' && veiculo.NovoUsadoVeiculo == 'U')
                {
                    result.HabilitaBotaoConfirmaNfe = true; result.ImprimeNF = true; request.InformacoesNotaEVeiculos.Contador = 0; contadorNotaFiscal = 0;
                    contador = 0;
                    return;
                }

                // No answer yet: a 208 yes/no "print the invoice?" dialog is sent, and the caller
                // resends with PerguntaDesejaImprimirNotaFiscal filled in.
                if (string.IsNullOrEmpty(request.PerguntaDesejaImprimirNotaFiscal))
                {
                    var mensagem = "Deseja imprimir a nota fiscal?";
                    throw new BeltaroException("Operação necessita de confirmação", string.Empty, null, 208,
                        sqlQuery: string.Empty,
                        parametros: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            mensagem));
                }
                else if (request.PerguntaDesejaImprimirNotaFiscal == "N")
                {
                    // Answer "N": the invoice number and series fields are reopened for manual
                    // entry, and the confirm button depends on Function 427.
                    request.InformacoesNotaEVeiculos.HabilitaCampoNotaFiscal = true;
                    request.InformacoesNotaEVeiculos.HabilitaCampoSerieNotafiscal = true;

                    result.HabilitaBotaoConfirmaNfe = funcoesGeraisModulo.PermissaoFuncao(request.Usuario, 427);
                    result.ImprimeNF = false;
                    return;
                }
                else
                {
                    // Any answer other than "N" is treated as yes. The invoice is printed and the
                    // counters are zeroed, as in the transit case.
                    result.HabilitaBotaoConfirmaNfe = false;
                    result.ImprimeNF = true;
                    request.InformacoesNotaEVeiculos.Contador = 0;
                    contadorNotaFiscal = 0;
                    contador = 0;
                    return;
                }
            }
            if (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ModeloNF))
            {
                throw new BeltaroException($"O Modelo NF é obrigatório.", null, 412);
            }
            // Models "55" and "57" need a 44-character access key. When none was sent,
            // BuscaChaveNFe is given the request before the length is checked.
            if (request.InformacoesNotaEVeiculos.ModeloNF == "55" || request.InformacoesNotaEVeiculos.ModeloNF == "57")
            {
                if (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ChaveAcesso))
                {
                    BuscaChaveNFe(request);
                }
                if (request.InformacoesNotaEVeiculos.ChaveAcesso.Length != 44)
                {
                    throw new BeltaroException($"Para Modelo NF igual a 55, 57, 65 ou 67 é obrigatório informar a Chave de Acesso Nota Fiscal Eletrônica com 44 caracteres. Esta informação é obrigatória no SPED.", null, 412);
                }
            }
            // The reverse rule: a supplied key is rejected unless the model is "55" or "57".
            if (!string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ChaveAcesso))
            {
                if (request.InformacoesNotaEVeiculos.ModeloNF != "55" && request.InformacoesNotaEVeiculos.ModeloNF != "57")
                {
                    throw new BeltaroException($"A Chave de Acesso Nota Fiscal Eletrônica foi informada. O Modelo NF deve ser igual a 55, 57, 65 ou 67.", null, 412);
                }
                // The key is checked against the client state, document date, model, series,
                // number and supplier. NotaFiscal is known to be non-null at this point, but
                // Fornecedor.Value throws if no supplier was sent. The out value dados is shown in
                // the mismatch question.
                if (!ValidarChaveNFe(request.InformacoesNotaEVeiculos.ChaveAcesso, ufCliente, request.InformacoesNotaEVeiculos.DataDocumento.ToString(), request.InformacoesNotaEVeiculos.ModeloNF, request.InformacoesNotaEVeiculos.SerieNotafiscal, request.InformacoesNotaEVeiculos.NotaFiscal.Value, request.InformacoesNotaEVeiculos.Fornecedor.Value, out string dados))
                {
                    if (string.IsNullOrEmpty(request.PerguntaConfirmaChaveNfeNaoConfere))
                    {
                        var mensagem = $"Dados da Nota Fiscal informados {dados}, não conferem com a chave da NF-e. Confirma a Entrada?";
                        throw new BeltaroException("Operação necessita de confirmação", string.Empty, null, 208,
                            sqlQuery: string.Empty,
                            parametros: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                                mensagem));
                    }
                    else if (request.PerguntaConfirmaChaveNfeNaoConfere != "S")
                    {
                        throw new BeltaroException($"Operacação Abortada. ", null, 412);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the invoice total and goods total, and fills the PIS/COFINS bases and values
        /// through RetornaPisCofinsVeiculo. totalOpcional is only read, not changed. The three char
        /// flags switch on the optional additions.
        /// </summary>
        private void CalculaTotalNotaFiscal(ConfirmarRecebimentoveiculosRequest request,
                                           ref decimal? totalNotaFiscal,
                                           ref decimal? totalOpcional,
                                           ref decimal? totalMercadoria,
                                           ref decimal? totalBasePis,
                                           ref decimal? totalBaseCofins,
                                           ref decimal? totalPis,
                                           ref decimal? totalCofins,
                                           char somaPisCofins,
                                           char somaICMSNormalNota,
                                           char notaProdutoImportado)
        {
            // Each nullable input is treated as 0 here. Example: ValCompra 100000, totalOpcional
            // 5000, ValorFrete 1000, all others null, gives a total of 106000.
            totalNotaFiscal = (request.InformacoesNotaEVeiculos.ValCompra ?? 0) + (totalOpcional ?? 0)
                                                        + (request.InformacoesNotaEVeiculos.EncFinanceiros ?? 0)
                                                        + (request.InformacoesNotaEVeiculos.ValorFrete ?? 0)
                                                        + (request.InformacoesNotaEVeiculos.ValorIpi ?? 0)
                                                        + (request.InformacoesNotaEVeiculos.ValorFCPST ?? 0)
                                                        + (request.InformacoesNotaEVeiculos.ValorSeguro ?? 0)
                                                        + (request.InformacoesNotaEVeiculos.ValorDesconto ?? 0);
            // Subtrai do total da Nota Fiscal o Valor ICMS Desonerado da NF
            if (request.InformacoesNotaEVeiculos.DescontarValorICMSDesoneradoNota)
            {
                totalNotaFiscal -= request.InformacoesNotaEVeiculos.ValICMSDesonerado;
            }
            // Soma do total da Nota Fiscal o Valor ICMS Retido
            if (request.InformacoesNotaEVeiculos.CalcICMSRetido) totalNotaFiscal = totalNotaFiscal + request.InformacoesNotaEVeiculos.ValorIcmsRetido;
            // PIS and COFINS declared on the request are added only when somaPisCofins is 'S'.
            if (somaPisCofins == 'S') totalNotaFiscal = totalNotaFiscal + (request.InformacoesNotaEVeiculos.ValorPis + request.InformacoesNotaEVeiculos.ValorCofins);

            // No ?? here: if ValCompra or totalOpcional is null, the lifted addition makes
            // totalMercadoria null.
            totalMercadoria = request.InformacoesNotaEVeiculos.ValCompra + totalOpcional;
            // Must run before the import branch below, which falls back to the totalPis and
            // totalCofins filled by this call.
            RetornaPisCofinsVeiculo(request.InformacoesNotaEVeiculos.VeiculosNota, ref totalBasePis, ref totalBaseCofins, ref totalPis, ref totalCofins);

            // Normal and other ICMS are added only when both somaICMSNormalNota and
            // notaProdutoImportado are 'S'.
            if (somaICMSNormalNota == 'S' && notaProdutoImportado == 'S') totalNotaFiscal += request.InformacoesNotaEVeiculos.ValorIcms + request.InformacoesNotaEVeiculos.ValorICMSOutros;

            if (notaProdutoImportado == 'S')
            {
                // For imports, the import PIS/COFINS from the request are used only when both are
                // positive. Otherwise the per-vehicle totals computed above are used. Customs
                // expenses and AFRMM are added in either case.
                if (request.InformacoesNotaEVeiculos.ValorPISImp > 0 && request.InformacoesNotaEVeiculos.ValorCOFINSImp > 0)
                {
                    totalNotaFiscal += ((request.InformacoesNotaEVeiculos.DespesasAduaneiras + request.InformacoesNotaEVeiculos.ValorPISImp)
                                                           + request.InformacoesNotaEVeiculos.ValorCOFINSImp)
                                                           + request.InformacoesNotaEVeiculos.AFRMM;
                }
                else
                {
                    totalNotaFiscal += ((request.InformacoesNotaEVeiculos.DespesasAduaneiras + totalPis)
                                                           + totalCofins)
                                                           + request.InformacoesNotaEVeiculos.AFRMM;
                }
            }
        }
    }
}
