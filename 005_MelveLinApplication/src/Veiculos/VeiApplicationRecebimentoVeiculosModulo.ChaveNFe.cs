/*
 * Validates and prepares a vehicle-receipt confirmation request. Per-vehicle amounts are added to
 * running totals, and the request's note fields are checked and the problems found are collected
 * into one message string. The NF-e access key is filled from the supplier's CNPJ and checked
 * against the note data. Before a receipt goes on, the code asks for confirmation when the vehicle
 * already has a front-desk contact or a return note, and it works out which sale operation a
 * returned vehicle came from. Several methods write their results back into the request or into
 * ref parameters instead of returning them, so callers read those fields after the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {
        /// <summary>
        /// Adds one vehicle's tax amounts to the running note-level totals passed by ref, with null
        /// amounts counted as zero. Import tax is added only when somaIITotalNota is true, while
        /// the COFINS increase base and value are added every time. For example, with
        /// ValMajoracaoCofins 120 and a running valMajorCofinsCapa of 300, the total becomes 420.
        /// </summary>
        private void InicializarTotaisFinanceirosVeiculo(bool somaIITotalNota, VeiculosNota veiculo, ref decimal totalVeiculo, ref decimal totalIIVeiculos, ref decimal valBaseMajorCofinsCapa, ref decimal valMajorCofinsCapa)
        {
            if (somaIITotalNota)
                totalIIVeiculos = totalIIVeiculos + (veiculo.ImpostoImportacaoVeiculo ?? 0);

            valBaseMajorCofinsCapa = valBaseMajorCofinsCapa + (veiculo.ValBaseMajoracaoCofins ?? 0);
            valMajorCofinsCapa = valMajorCofinsCapa + (veiculo.ValMajoracaoCofins ?? 0);
        }

        /// <summary>
        /// Collects validation problems into three ref strings: mensErro for missing required
        /// fields, mensInconsistencia for conflicting values, and mensTransacao for
        /// transaction-type problems. At the end they are merged into mensErro with section
        /// headers, so checks added after that merge would land outside any header. totalQuantidade
        /// is also set here from the vehicle count.
        /// </summary>
        private void RealizaValidacaoDosCamposVeiculo(ConfirmarRecebimentoveiculosRequest request,
                                                      OperacaoRecebimentoVeiculoModel infoOperacao,
                                                      VeiParametroGeralModel parametrosRevenda,
                                                      GerRevendaCompleto marcaRevenda,
                                                      DetalhesClienteResult infoCliente,
                                                      ref string mensErro,
                                                      ref string mensInconsistencia,
                                                      ref string mensTransacao,
                                                      ref bool usado,
                                                      ref char? parAceitaNf2,
                                                      ref decimal totalVeiculo,
                                                      ref int totalQuantidade)
        {
            // Each vehicle goes through the per-vehicle validators first, and several of them
            // append to mensErro by ref before the note-level checks below run.
            foreach (var veiculo in request.InformacoesNotaEVeiculos.VeiculosNota)
            {
                ValidaBloqueioIntegracaoBircar(veiculo, request, infoOperacao, marcaRevenda.Marca);
                ValidaPropriedadesVeiculos(veiculo, request, ref mensErro, ref usado, marcaRevenda);
                ValidaInformacoesTituloOrigem(veiculo, request, ref mensErro);
                VerificaChassiVeiculoNovoJaExistente(veiculo, request, infoOperacao, ref mensErro, parAceitaNf2 ?? 'N');

                ValidaCamposParaSigaWeb(request, veiculo, marcaRevenda, ref mensErro);
                ValidaCamposParaWebMotors(request, veiculo, infoOperacao, parametrosRevenda, ref mensErro);
                ValidaTipoTransacaoParaNovoUsados(veiculo, infoOperacao, ref mensTransacao);
                ValidaModalidadeComplementar(request, veiculo, ref mensErro);
                ValidaDespesasVeiculo(veiculo, parametrosRevenda, ref mensErro);
            }
            ValidaViaTransporteVeiculo(request);

            // CompareValue returns non-zero when the summed vehicle value differs from the note's
            // purchase value; a missing ValCompra is compared as 0.
            if (CNPUtils.CompareValue(totalVeiculo, request.InformacoesNotaEVeiculos.ValCompra.GetValueOrDefault()) != 0)
                mensErro += " SOMATÓRIO VALOR DO VEÍCULO,";

            // A note number and a series must be given together; these two checks flag whichever
            // half is missing.
            if (request.InformacoesNotaEVeiculos.NotaFiscal != null && string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.SerieNotafiscal))
                mensErro += " SÉRIE,";

            if (request.InformacoesNotaEVeiculos.NotaFiscal == null && !string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.SerieNotafiscal))
                mensErro += " NOTA FISCAL,";

            if (infoOperacao.CodfiscalOperacao == null)
                mensErro += " OPERAÇÃO,";

            if (string.IsNullOrEmpty(infoOperacao.Situacao))
                mensErro += " SITUAÇÃO,";

            if (request.InformacoesNotaEVeiculos.FonteFornecedor == null)
            {
                mensErro += " FONTE FORNECEDORA,";
            }
            else if (request.InformacoesNotaEVeiculos.FonteFornecedor != null
                && request.InformacoesNotaEVeiculos.FonteFornecedor == 0)
            {
                // A supplier source of 0 is flagged only when the first supplier source returned
                // exists and has an empty description.
                var fontefornecedoraFirst = new FatFonteModulo().GetFatFontesFornecedoras().FirstOrDefault();

                if (fontefornecedoraFirst != null && string.IsNullOrEmpty(fontefornecedoraFirst.desFonte))
                    mensErro += " FONTE FORNECEDORA,";
            }

            if (infoCliente.DadosCliente == null)
                mensErro += " FORNECEDOR,";

            if (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.ModeloNF))
                mensErro += " Modelo NF (uso nos Livros Fiscais),";

            if (request.InformacoesNotaEVeiculos.DataEntrada == null)
                mensErro += " DATA ENTRADA,";
            else
            {
                // DifMeses gives the month difference from now to the entry date and to the
                // document date. The entry is flagged as inconsistent when it comes before the
                // document date, or when its month gap is not smaller than the document's gap.
                var difEntradaEmissao = DateTime.Now.DifMeses(request.InformacoesNotaEVeiculos.DataEntrada.Value);
                var difEmissaoHoje = DateTime.Now.DifMeses(request.InformacoesNotaEVeiculos.DataDocumento.Value);
                if ((request.InformacoesNotaEVeiculos.DataEntrada < request.InformacoesNotaEVeiculos.DataDocumento) || difEntradaEmissao >= difEmissaoHoje)
                    mensInconsistencia += " Data Entrada < Data Documento ou Inválida,";
            }

            // The purchasing-dealer field is required only when it is visible on screen, the brand
            // uses the Icms125Sp rule, the transaction subtype is 'N' and the first vehicle is
            // marked 'N'.
            if (request.InformacoesNotaEVeiculos.RevendaCompromisso == null && request.InformacoesNotaEVeiculos.VisibilidadeRevendaCompromisso
              && marcaRevenda.UtilizaIcms125Sp == 'S' && infoOperacao.SubtipoTransacao == 'N'
              && request.InformacoesNotaEVeiculos.VeiculosNota[0].NovoUsadoVeiculo == 'N')
                mensErro += "REVENDA DE COMPRA,";

            if (request.InformacoesNotaEVeiculos.DataDocumento == null)
                mensErro += " DATA DOCUMENTO,";

            if (request.InformacoesNotaEVeiculos.DataFim < request.InformacoesNotaEVeiculos.DataInicio && request.InformacoesNotaEVeiculos.DataFim != null)
                mensInconsistencia += " Data Início Correção < Data Fim Correção,";

            if (infoOperacao.SubtipoTransacao == 'N' && (request.InformacoesNotaEVeiculos.DataInicio != null && request.InformacoesNotaEVeiculos.DataInicio < request.InformacoesNotaEVeiculos.DataDocumento ||
                                                         request.InformacoesNotaEVeiculos.DataInicio == DateTime.MinValue))
                mensInconsistencia += " Data Início Correção < Data Fim Correção,";

            if (request.InformacoesNotaEVeiculos.Departamento == null)
                mensErro += " DEPARTAMENTO,";

            if (request.InformacoesNotaEVeiculos.FonteFornecedor != 0 && request.InformacoesNotaEVeiculos.Motivo != null)
                mensErro += " MOTIVO,";

            // The used-vehicle warranty date is required only when the dealer parameter demands it
            // and the first vehicle is a used one ('U').
            if (parametrosRevenda.ObrigarDtaGarantiaUsado == 'S' && request.InformacoesNotaEVeiculos.VeiculosNota[0].NovoUsadoVeiculo == 'U')
                if (request.InformacoesNotaEVeiculos.VeiculosNota[0].DtaGarantiaUsado == null)
                    mensErro += " DATA GARANTIA DO USADO,";

            // A resale price of zero is rejected for used vehicles when the parameter requires it,
            // except for transaction subtype 'D'.
            if (parametrosRevenda.ObrigarVlrvendaAval == 'S')
                if (request.InformacoesNotaEVeiculos.VeiculosNota[0].PrecoRevenda == 0 && request.InformacoesNotaEVeiculos.VeiculosNota[0].NovoUsadoVeiculo == 'U' && infoOperacao.SubtipoTransacao != 'D')
                    mensErro += " PREÇO REVENDA,";

            if (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.VeiculosNota[0].CodEanGtin))
                mensErro += " CÓDIGO EAN GTIN,";

            if (string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.VeiculosNota[0].CodEanTribGtin))
                mensErro += " CÓDIGO EAN TRIB. GTIN,";

            // FiltroVirgula is applied to each accumulated list before it is wrapped in its
            // header. Each section ends with a blank line, so a caller can test the merged
            // mensErro for emptiness to decide whether the receipt can go on.
            if (!string.IsNullOrEmpty(mensErro))
                mensErro = "Informações Obrigatórias: " + CNPUtils.FiltroVirgula(mensErro) + "\n\n";

            if (!string.IsNullOrEmpty(mensInconsistencia))
                mensErro = mensErro + " Inconsistências: " + CNPUtils.FiltroVirgula(mensInconsistencia) + "\n\n";

            if (!string.IsNullOrEmpty(mensTransacao))
                mensErro = mensErro + mensTransacao + "\n\n";

            totalQuantidade = request.InformacoesNotaEVeiculos.VeiculosNota.Count;
            if (totalQuantidade < 1)
                mensErro = mensErro + " Veículo inexistente. \n\n";

            // A litigation subtype ('L') is always reported as invalid, whatever the other fields
            // contain.
            if (infoOperacao.SubtipoTransacao == 'L')
            {
                mensErro = mensErro + " Transação Inválida: LITIGIO \n\n";
            }
        }

        /// <summary>
        /// Fills the request's access key from received NF-e XML records, found by supplier CNPJ,
        /// note number and series. It returns without changes when both the note number and the
        /// series are absent, when the supplier or its CNPJ is not found, or when no key is
        /// returned, so an existing ChaveAcesso is kept in those cases.
        /// </summary>
        private void BuscaChaveNFe(ConfirmarRecebimentoveiculosRequest request)
        {
            if (request.InformacoesNotaEVeiculos.NotaFiscal == null && string.IsNullOrEmpty(request.InformacoesNotaEVeiculos.SerieNotafiscal))
            {
                return;
            }

            FornecedorICMS infoCliente = new FatClienteModulo().GetClienteCNPJ(request.InformacoesNotaEVeiculos.Fornecedor.Value);
            if (infoCliente is null || String.IsNullOrEmpty(infoCliente.CNPJ))
            {
                return;
            }

            // Leading zeros are removed from the CNPJ before the lookup, so a CNPJ stored with
            // zero padding is passed without it.
            infoCliente.CNPJ = infoCliente.CNPJ.TrimStart('0');

            string chaveAcesso = new FatXmlNfeRecebidoModulo(request.Empresa, request.Revenda).RetornaChaveNfePeloCnpj(
                    infoCliente.CNPJ, request.InformacoesNotaEVeiculos.NotaFiscal.Value, request.InformacoesNotaEVeiculos.SerieNotafiscal);

            if (!string.IsNullOrEmpty(chaveAcesso))
            {
                request.InformacoesNotaEVeiculos.ChaveAcesso = chaveAcesso;
            }
        }

        /// <summary>
        /// Splits the access key at fixed positions: UF code (0-1), year-month (2-5), CNPJ/CPF
        /// (6-19), model (20-21), series (22-24) and number (25-33). Each part is compared with the
        /// values given, and mensagem gets one sentence for each part that differs. Any exception,
        /// such as a key shorter than 34 characters or a non-numeric series or number slice, makes
        /// the result false and leaves mensagem empty.
        /// </summary>
        private bool ValidarChaveNFe(string chaveNFe, string uFCliente, string anoMes, string modeloNFe, string serieNota, long numeroNota, int cliente, out string mensagem)
        {
            bool validaChave = false;
            mensagem = "";

            // The UF record and the client's document are looked up before the try block, so
            // failures in these lookups are not caught by the catch below and reach the caller.
            GerEstadoModel dadosUF = new GerEstadoModulo().RetornaEstadoUF(uFCliente);
            string cpfCnpj = BuscaCNPJCPF(cliente);

            try
            {
                string chaveUF = chaveNFe.Substring(0, 2);
                string chaveAnoMes = chaveNFe.Substring(2, 4);
                string chaveCpfCnpj = chaveNFe.Substring(6, 14);
                string chaveModelo = chaveNFe.Substring(20, 2);
                // Series and number are parsed as integers, so zero padding doesn't matter: a key
                // slice "001" and a serieNota of "1" both become 1 and match.
                int chaveSerie = Int32.Parse(chaveNFe.Substring(22, 3));
                int chaveNumero = Int32.Parse(chaveNFe.Substring(25, 9));

                if ((dadosUF.CodUF.ToString() == chaveUF) && (anoMes == chaveAnoMes) && (cpfCnpj == chaveCpfCnpj) &&
                    (modeloNFe == chaveModelo) && Int32.Parse(serieNota) == chaveSerie && numeroNota == chaveNumero)
                {
                    validaChave = true;
                }
                else
                {
                    // The mismatch checks are independent, so a key with a wrong UF and a wrong
                    // number gets both messages in that order.
                    if (dadosUF.CodUF.ToString() != chaveUF)
                    {
                        mensagem = mensagem + "Código da UF incorreto. ";
                    }
                    if (anoMes != chaveAnoMes)
                    {
                        mensagem = mensagem + "Mês e Ano incorretos. ";
                    }
                    if (cpfCnpj != chaveCpfCnpj)
                    {
                        mensagem = mensagem + "CNPJ/CPF incorreto. ";
                    }
                    if (modeloNFe != chaveModelo)
                    {
                        mensagem = mensagem + "Modelo da NF-e incorreto. ";
                    }
                    if (Int32.Parse(serieNota) != chaveSerie)
                    {
                        mensagem = mensagem + "Série da Nota incorreta. ";
                    }
                    if (numeroNota != chaveNumero)
                    {
                        mensagem = mensagem + "Número da Nota incorreto. ";
                    }
                }
            } catch
            {
                validaChave = false;
            }
            

            return validaChave;
        }

        
        /// <summary>
        /// Returns the client's CNPJ when FISJUR is "J", and the CPF for any other value, null
        /// included. The document is returned as stored, so ValidarChaveNFe matches it against the
        /// 14-character key slice by plain string equality.
        /// </summary>
        public string BuscaCNPJCPF(int cliente)
        {
            string cpfCnpj = string.Empty;
            string fisjur = DbContext.Obter<string>("SELECT FISJUR FROM FAT_CLIENTE WHERE CLIENTE = :cliente", new { cliente });
            if (fisjur == "J")
            {
                cpfCnpj = DbContext.Obter<string>("SELECT DISTINCT CGC FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = :Cliente", new { Cliente = cliente });
            }
            else
            {
                cpfCnpj = DbContext.Obter<string>("SELECT CPF FROM FAT_PESSOA_FISICA WHERE CLIENTE = :Cliente", new { Cliente = cliente });
            }
            // When the query returns nothing or an empty string, a fixed string of fourteen zeros
            // is returned, the same width as the CNPJ part of an access key.
            if (!string.IsNullOrEmpty(cpfCnpj))
            {
                return cpfCnpj;
            }

            return "00000000000000";
        }

        /// <summary>
        /// Asks for confirmation when the vehicle already has a front-desk transaction. With no
        /// existing transaction it returns true at once. When one exists and no answer has been
        /// given yet, it throws a BeltaroException with code 208 and a yes/no dialog, so the caller
        /// is expected to repeat the call with the user's answer. The answer "S" returns true, and
        /// any other non-empty answer returns false.
        /// </summary>
        public bool VerificaFC(int empresa, int revenda, string veiculo, string perguntaContatoENotaExistente)
        {
            string situacao = "";
            string mensagemConfirm = "";
            bool validaPergunta = false;

            ConsultarDetalhesTransacaoVeiculoResult detalhesTransacaoVeiculo
                = new FatFrenteCaixaModulo().ConsultarDetalhesTransacaoVeiculo(empresa, revenda, veiculo);

            if (detalhesTransacaoVeiculo != null)
            {
                situacao = "";

                // Local "F" means a front-desk contact and "M" a return entry note. Each has its
                // own status codes and message, and an unknown status code leaves situacao empty.
                if (detalhesTransacaoVeiculo.Local == "F")
                {
                    switch (detalhesTransacaoVeiculo.Situacao)
                    {
                        case "A": situacao = "Andamento"; break;
                        case "C": situacao = "Cancelado"; break;
                        case "D": situacao = "Devolvido para Renegociação"; break;
                        case "E": situacao = "Emitido"; break;
                        case "P": situacao = "Pendente"; break;
                    }

                    // The placeholders are filled in order with the vehicle, the transaction's
                    // note, its transaction type and the translated status.
                    mensagemConfirm = "Já existe um contato no Frente de Caixa para o este veículo.\r\n" +
                                      "   -Veículo {0}\r\n" +
                                      "   -Contato {1}\r\n" +
                                      "   -Tipo Transação {2}\r\n" +
                                      "   -Situação {3}\r\n" +
                                      "Deseja Continuar?";
                }

                if (detalhesTransacaoVeiculo.Local == "M")
                {
                    switch (detalhesTransacaoVeiculo.Situacao)
                    {
                        case "A": situacao = "Aberta"; break;
                        case "C": situacao = "Cancelada"; break;
                        case "F": situacao = "Fechada"; break;
                    }

                    mensagemConfirm = "Já existe uma nota de entrada por devolução para este veículo.\r\n" +
                                      "   -Veículo {0}\r\n" +
                                      "   -Nota Fiscal {1}\r\n" +
                                      "   -Tipo Transação {2}\r\n" +
                                      "   -Situação {3}\r\n" +
                                      "Deseja Continuar?";
                }

                if (string.IsNullOrEmpty(perguntaContatoENotaExistente))
                {
                    throw new BeltaroException(
                        "Operação necessita de confirmação",
                        "",
                        null,
                        208,
                        "",
                        ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            string.Format(
                                mensagemConfirm,
                                veiculo,
                                detalhesTransacaoVeiculo.Nota,
                                detalhesTransacaoVeiculo.TipoTransacao,
                                situacao
                                )
                            )
                        );
                }
                else if (perguntaContatoENotaExistente == "S")
                {
                    validaPergunta = true;
                }
                    
            }
            else validaPergunta = true;

            return validaPergunta;
        }

        /// <summary>
        /// Works out the operation of the sale that a returned vehicle left through, and records
        /// the origin company and dealer on the request as a side effect. Only an entry-return pair
        /// (tipo 'E', subTipo 'D') does any work; for every other pair, or when the vehicle is not
        /// found, it returns 0 and leaves the request untouched.
        /// </summary>
        private int BuscaOperacaoOrigem(ConfirmarRecebimentoveiculosRequest request, char tipo, char subTipo, string veiculo, int empresa, int revenda, bool entradaDevolucao, char armazenagem, IDbTransaction transaction = null)
        {
            int operacao = 0;
            string sql = string.Empty;
            bool bdOracle = DbContext.IsOracle();

            if (tipo == 'E' && subTipo == 'D')
            {
                var veiculos = new VeiVeiculoModulo().ObterVeiculo(empresa, veiculo);
                if (veiculos != null)
                {
                    // The first choice is the note header referenced by the vehicle's exit-note
                    // fields. Those fields are read with .Value, so they must be filled whenever
                    // the vehicle record exists.
                    var dadosVei = new FatMovimentoCapaModulo().RetornaFatMovimentoCapa(veiculos.EmpresaNfsaida.Value,
                                                                                      veiculos.RevendaNfsaida.Value,
                                                                                      veiculos.NumeroNotaNfsaida.Value,
                                                                                      veiculos.SerieNotaFiscalNfsaida,
                                                                                      veiculos.TipoTransacaoNfsaida,
                                                                                      veiculos.ContadorNfsaida.Value);

                    if (dadosVei != null)
                    {
                        operacao = dadosVei.Fatoperacao.Value;
                        request.EmpresaOrigem = (int)dadosVei.EmpresaOrigem;
                        request.RevendaOrigem = (int)dadosVei.RevendaOrigem;
                    }
                    else
                    {
                        // Fallback when that header is not found: search the finalised ('F') sale
                        // notes ('S') that carry this vehicle.
                        sql = " select MC.FATOPERACAO FatOperacao, ";
                        if (bdOracle)
                        {
                            // A null processing date is replaced with 01/01/1899, so notes without
                            // a date sort last under the descending order on column 2, the
                            // processing date. The Oracle and non-Oracle branches differ only in
                            // date syntax.
                            sql += " CAST(coalesce(MC.DTA_PROCESSAMENTO,TO_DATE('01/01/1899 08:00:00','DD/MM/RRRR HH24:MI:SS'))AS DATE) DtaProcessamento, ";
                        }
                        else
                        {
                            sql += " CAST(coalesce(MC.DTA_PROCESSAMENTO,('01-01-1899 08:00:00'))AS DATETIME) DtaProcessamento, ";
                        }
                        sql += " MC.EMPRESA_ORIGEM EmpresaOrigem, MC.REVENDA_ORIGEM RevendaOrigem\n" +
                                                   @"         from FAT_MOVIMENTO_VEICULO MV 
                                                   inner join FAT_MOVIMENTO_CAPA MC ";
                        if (bdOracle)
                        {
                            sql += @"    on (MC.EMPRESA = MV.EMPRESA and 
                                           MC.REVENDA = MV.REVENDA and 
                                           MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL and 
                                           MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL and 
                                           MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO and 
                                           MC.CONTADOR = MV.CONTADOR) ";
                        }
                        else
                        {
                            sql += @"    on (MC.EMPRESA = MV.EMPRESA and
                                               MC.REVENDA = MV.REVENDA and
                                               MC.NUMERO_NOTA_FISCAL = MV.NUMERO_NOTA_FISCAL and
                                               MC.SERIE_NOTA_FISCAL = MV.SERIE_NOTA_FISCAL and
                                               MC.TIPO_TRANSACAO = MV.TIPO_TRANSACAO and
                                               MC.CONTADOR = MV.CONTADOR) ";
                        }
                        sql += @"    inner join FAT_TIPO_TRANSACAO TT 
                                   on (TT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO) 
                                 inner join VEI_VEICULO VE 
                                   on (VE.EMPRESA = MV.EMPRESA and 
                                       VE.VEICULO = MV.VEICULO) 
                                 where MV.EMPRESA = :empresa
                                   and MV.VEICULO = :veiculo
                                   and MC.STATUS  = 'F' 
                                   and TT.TIPO    = 'S' ";
                        // For a return entry of stored goods (armazenagem 'S'), only sale
                        // transactions with subtype 'S' are considered.
                        if (entradaDevolucao && armazenagem == 'S')
                        {
                            sql += "	and TT.SUBTIPO_TRANSACAO = 'S' ";
                        }
                        // Ordering by processing date, newest first, makes the most recent
                        // finalised sale the row mapped into BuscaOperacaoOrigemResult.
                        sql += " order by 2 desc ";

                        // The caller's transaction is passed through, so the query can see
                        // uncommitted rows written earlier in the same receipt.
                        var resultadosQuery = this.DbContext.Obter<BuscaOperacaoOrigemResult>(
                            sql,
                            new
                            {
                                empresa,
                                veiculo,
                            },
                            transaction: transaction
                        );

                        if (resultadosQuery != null)
                        {
                            operacao = resultadosQuery.FatOperacao;
                            request.EmpresaOrigem = resultadosQuery.EmpresaOrigem;
                            request.RevendaOrigem = resultadosQuery.RevendaOrigem;
                        }
                        else
                        {
                            // When no sale is found, the current company and dealer are used as
                            // the origin and the operation stays 0.
                            request.EmpresaOrigem = empresa;
                            request.RevendaOrigem = revenda;
                        }
                    }
                }
            }
            return operacao;
        }
    }
}
