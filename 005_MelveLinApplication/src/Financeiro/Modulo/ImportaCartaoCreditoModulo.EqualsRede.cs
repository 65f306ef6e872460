/*
 * Reads card-transaction files uploaded with an import request and turns each relevant record into
 * a layout model, which is passed to import routines defined elsewhere in the class.
 * ImportaBeltaroPayCV reads fixed-width "CV" lines. ImportaEquals reads a pipe-delimited file of
 * 02, 04 and 06 records and then recalculates the grid. ImportaRedeEEFI, ImportaRedeEEVC and
 * ImportaRedeEEVD each check the header line they are given and then consume the rest of the
 * shared StreamReader. Amounts arrive as digit strings with two implied decimals, so the code
 * inserts a comma before the cents and calls Convert.ToDecimal, which relies on a current culture
 * that treats comma as the decimal separator.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.IO;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        /// <summary>
        /// Reads every line of the uploaded file and imports only the "CV" lines whose launch type
        /// at offset 43 is "1". Each accepted line becomes a LayoutBeltaroPayModel and goes to
        /// ImportaBeltaroPay; all other lines are skipped.
        /// </summary>
        private void ImportaBeltaroPayCV(InicialImportacaoRequest request)
        {
            // These counters are class members, not locals, and are zeroed here so that a new file
            // does not continue from the values of a previous import.
            vQtdImporta = 0;
            Sequencia = 0;
            // auxDia is never changed, so every record is passed a day value of 0.
            int auxDia = 0;
            // The reader wraps the uploaded file's stream and is read one line at a time until
            // ReadLine returns null at end of stream.
            StreamReader sr = new StreamReader(request.Arquivo.OpenReadStream());
            string registro = sr.ReadLine();

            while (registro != null)
            {
                // The && stops evaluation early, so lines that do not start with "CV" only need
                // two characters. A CV line needs at least 44 characters before offset 43 can be
                // read, and an empty line throws at Substring(0, 2).
                if (((registro.Substring(0, 2) == "CV") && (registro.Substring(43, 1) == "1")))
                {
                    // Offsets are fixed-width, and the last field ends at 503, so an accepted line
                    // shorter than 503 characters throws. Each amount joins 9 integer digits and 2
                    // cents digits, for example "000012345" and "67" become "000012345,67", which
                    // parses as 12345.67.
                    LayoutBeltaroPayModel beltaroPayCV = new LayoutBeltaroPayModel()
                    {
                        CodigoRegistro = registro.Substring(0, 2),
                        IdentificacaoLoja = registro.Substring(2, 15).Trim(),
                        NsuHostTransacao = registro.Substring(17, 12).Trim(),
                        DataTransacao = registro.Substring(29, 8).Trim(),
                        HorarioTransacao = registro.Substring(37, 6).Trim(),
                        TipoLancamento = registro.Substring(43, 1).Trim(),
                        DataLancamento = registro.Substring(44, 8).Trim(),
                        TipoProduto = registro.Substring(52, 1).Trim(),
                        MeioCaptura = registro.Substring(53, 1).Trim(),
                        ValorBrutoVenda = Convert.ToDecimal(registro.Substring(54, 9) + "," + registro.Substring(63, 2)),
                        ValorDesconto = Convert.ToDecimal(registro.Substring(65, 9) + "," + registro.Substring(74, 2)),
                        ValorLiquidoVenda = Convert.ToDecimal(registro.Substring(76, 9) + "," + registro.Substring(85, 2)),
                        NumeroCartao = registro.Substring(87, 19).Trim(),
                        NumeroParcela = Convert.ToInt32(registro.Substring(106, 2)),
                        NumeroTotalParcelas = registro.Substring(108, 2).Trim(),
                        NsuHostParcela = registro.Substring(110, 12).Trim(),
                        ValorBrutoParcela = Convert.ToDecimal(registro.Substring(122, 9) + "," + registro.Substring(131, 2)),
                        ValorDescontoParcela = Convert.ToDecimal(registro.Substring(133, 9) + "," + registro.Substring(142, 2)),
                        ValorLiquidoParcela = Convert.ToDecimal(registro.Substring(144, 9) + "," + registro.Substring(153, 2)),
                        Banco = registro.Substring(155, 3).Trim(),
                        Agencia = registro.Substring(158, 6).Trim(),
                        Conta = registro.Substring(164, 11).Trim(),
                        CodigoAutorizacao = registro.Substring(175, 12).Trim(),
                        CodigoBandeira = registro.Substring(187, 3).Trim(),
                        CodigoProduto = registro.Substring(190, 3).Trim(),
                        ValorTxInterchange = Convert.ToDecimal(registro.Substring(193, 9) + "," + registro.Substring(202, 2)),
                        ValorTxAdministracao = Convert.ToDecimal(registro.Substring(204, 9) + "," + registro.Substring(213, 2)),
                        ValorTxInterchangeParcela = Convert.ToDecimal(registro.Substring(215, 9) + "," + registro.Substring(224, 2)),
                        ValorTxAdministracaoParcela = Convert.ToDecimal(registro.Substring(226, 9) + "," + registro.Substring(235, 2)),
                        ValorRedutorMultiFronteira = Convert.ToDecimal(registro.Substring(237, 9) + "," + registro.Substring(246, 2)),
                        ValorTxAntecipacao = Convert.ToDecimal(registro.Substring(248, 9) + "," + registro.Substring(257, 2)),
                        ValorLiquidoAntecipado = Convert.ToDecimal(registro.Substring(259, 9) + "," + registro.Substring(268, 2)),
                        TipoDeTransacao = registro.Substring(270, 2).Trim(),
                        CodigoPedido = registro.Substring(272, 19).Trim(),
                        Reservado = registro.Substring(291, 11).Trim(),
                        SiglaPais = registro.Substring(302, 3).Trim(),
                        NumeroTerminal = registro.Substring(305, 40).Trim(),
                        Reservado2 = registro.Substring(345, 11).Trim(),
                        TransactionId = registro.Substring(356, 69).Trim(),
                        PaymentId = registro.Substring(425, 36).Trim(),
                        NSeq = registro.Substring(461, 6).Trim(),
                        IdentificacaoPIX = registro.Substring(467, 36).Trim()
                    };

                    // The store identification from the record is used as the establishment code
                    // for the import call.
                    string sPvEstabelecimento = beltaroPayCV.IdentificacaoLoja;

                    // DateTime.Now is read for each record on its own, so the records in one file
                    // can receive slightly different timestamps.
                    ImportaBeltaroPay(request.Filiais, DateTime.Now, sPvEstabelecimento, auxDia, request.Banco, beltaroPayCV);
                }
                // Advancing here, after both branches, makes sure skipped lines are also consumed
                // and the loop ends at end of stream.
                registro = sr.ReadLine();
            }

        }
        /// <summary>
        /// Skips the first line, then walks 02, 04 and 06 records. A 02 record sets the current
        /// establishment, each 04 record is parsed and imported under that establishment, and a 06
        /// record ends the loop. After the loop the grid model is refreshed and recalculated.
        /// </summary>
        private void ImportaEquals(InicialImportacaoRequest request)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            // The CNPJs of the requested branches are loaded before reading; they are checked only
            // when request.Layout is 5.
            List<ObterCnpjModel> lstObterCnpj = gerRevendaModulo.BuscaCNPJs(request.Filiais);
            // Operacao is zeroed here and passed unchanged to every ImportaEqualsDTEF call in this
            // loop.
            vQtdImporta = 0;
            Sequencia = 0;
            Operacao = 0;
            // This stays empty until the first 02 record, so any 04 record that comes before a 02
            // is imported with an empty establishment.
            string sPvEstabelecimento = string.Empty;
            StreamReader sr = new StreamReader(request.Arquivo.OpenReadStream());
            string cnpjArq;

            // The first line is discarded without being inspected; reading starts at the second
            // line.
            sr.ReadLine();
            string registro = sr.ReadLine();

            // bRepete becomes false only on a 06 record. Reaching end of stream or failing the
            // CNPJ filter also leaves the loop.
            bool bRepete = true;
            List<LayoutEqualsModel> lstLayoutEquals = new List<LayoutEqualsModel>();
            while (bRepete && registro != null)
            {
                // If the current line is a 02 record, this stores its establishment and moves to
                // the next line. Otherwise the line is left untouched.
                EqualsRegistro2(ref sPvEstabelecimento, sr, ref registro);

                // This catches a 02 record on the last line, where the read after it returns null
                // and Substring would otherwise fail.
                if (registro == null)
                    break;

                // Every line reaching this point needs at least two characters.
                string tipoRegistro = registro.Substring(0, 2);
                
                if (tipoRegistro == "04")
                {
                    // Field positions depend on the '|' separators. LeituraEquals reads indices 0
                    // to 22, so a 04 line needs at least 23 fields.
                    string[] reg04 = registro.Split('|');
                    
                    // With layout 5, the first 04 record whose CNPJ text is not in the branch list
                    // ends the whole loop, not just that record. Records imported before it stay,
                    // and the grid is still recalculated. The comparison uses the raw field text,
                    // so leading zeros must match the format BuscaCNPJs returns.
                    if (request.Layout == 5)
                    {
                        cnpjArq = reg04[4];
                        if (!lstObterCnpj.Exists(x => x.Cnpj == cnpjArq))
                            break;
                    }
                    // The parsed record is imported first and then kept in the local list.
                    LayoutEqualsModel layoutEquals = LeituraEquals(reg04);
                    ImportaEqualsDTEF(request, Operacao, sPvEstabelecimento, layoutEquals);
                    lstLayoutEquals.Add(layoutEquals);
                    registro = sr.ReadLine();
                }
                else if (tipoRegistro == "06")
                {
                    // The loop stops on the 06 line without reading beyond it, so anything after
                    // it in the file is ignored.
                    bRepete = false;
                }
                else if (tipoRegistro != "02")
                {
                    // Unknown record types are skipped. A "02" line is deliberately not read here,
                    // so that EqualsRegistro2 consumes it on the next pass; this lets consecutive
                    // 02 lines each update the establishment.
                    registro = sr.ReadLine();
                }
            }
            // The grid's card list is taken from ObterGrids after all records are imported, so it
            // reflects what the import calls produced.
            GridModel.CartoesCreditoModel = ObterGrids;

            // Recalcula runs once per file, with the fixed arguments and the "btnIniciaImportacao"
            // tag, after reading ends for any of the reasons above.
            Recalcula(GridModel, request, false, 0, 0, false, "btnIniciaImportacao");
        }
        /// <summary>
        /// Forwards a 04 record to ImportaDTEF only if all three conditions hold: conciliation
        /// status is not 90, the Rede payment date is present, and at least one identifier is
        /// usable. For example, status 0 with a payment date, an empty authorization, an empty
        /// NSULoja and NSURede "0" is skipped.
        /// </summary>
        private void ImportaEqualsDTEF(InicialImportacaoRequest request, int operacao, string sPvEstabelecimento, LayoutEqualsModel layoutEquals)
        {
            if (layoutEquals.StatusConciliacao != 90)
            {
                if (!string.IsNullOrEmpty(layoutEquals.DataPagamentoRede))
                {
                    // NSURede counts as an identifier only when it is neither empty nor the
                    // literal "0"; authorization and NSULoja count whenever they are not empty.
                    if (!string.IsNullOrEmpty(layoutEquals.CodigoAutorizacao) || !string.IsNullOrEmpty(layoutEquals.NSULoja) || (!string.IsNullOrEmpty(layoutEquals.NSURede) && layoutEquals.NSURede != "0"))
                    {
                        // GetValueOrDefault turns an unset ConsiderarValorBruto into its default
                        // value instead of throwing.
                        ImportaDTEF("04", request, layoutEquals, sPvEstabelecimento, operacao, request.ConsiderarValorBruto.GetValueOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Maps a split 04 line by position. Empty numeric fields become 0, while non-empty ones
        /// must parse or Convert throws. Store and Rede amounts carry two implied decimals: "12345"
        /// becomes "123,45", or 123.45. A non-empty amount needs at least two characters, or
        /// Substring gets a negative length. ValorTaxaJuros is converted as written, with no comma
        /// inserted.
        /// </summary>
        private static LayoutEqualsModel LeituraEquals(string[] reg04)
        {
            return new LayoutEqualsModel
            {
                TipoRegistro = reg04[0],
                CodigoGrupo = reg04[1] != "" ? Convert.ToInt32(reg04[1]) : 0,
                CodigoTerminal = reg04[2] != "" ? Convert.ToInt32(reg04[2]) : 0,
                CodigoRede = reg04[3] != "" ? Convert.ToInt32(reg04[3]) : 0,
                CNPJ = reg04[4] != "" ? Convert.ToInt64(reg04[4]) : 0,
                DataVenda = reg04[5],
                NSULoja = reg04[6],
                NSURede = reg04[7],
                CodigoAutorizacao = reg04[8],
                NumeroParcela = reg04[9] != "" ? Convert.ToInt32(reg04[9]) : 0,
                ValorBrutoLoja = reg04[10] != "" ? Convert.ToDecimal((reg04[10].Substring(0, reg04[10].Length - 2) + "," + reg04[10].Substring(reg04[10].Length - 2, 2))) : 0,
                ValorLiquidoLoja = reg04[11] != "" ? Convert.ToDecimal((reg04[11].Substring(0, reg04[11].Length - 2) + "," + reg04[11].Substring(reg04[11].Length - 2, 2))) : 0,
                DataPrevistaPagamentoLoja = reg04[12],
                DataPagamentoLoja = reg04[13],
                StatusLoja = reg04[14] != "" ? Convert.ToInt32(reg04[14]) : 0,
                ValorBrutoRede = reg04[15] != "" ? Convert.ToDecimal((reg04[15].Substring(0, reg04[15].Length - 2) + "," + reg04[15].Substring(reg04[15].Length - 2, 2))) : 0,
                ValorLiquidoRede = reg04[16] != "" ? Convert.ToDecimal((reg04[16].Substring(0, reg04[16].Length - 2) + "," + reg04[16].Substring(reg04[16].Length - 2, 2))) : 0,
                DataPrevisaoPagamentoRede = reg04[17],
                DataPagamentoRede = reg04[18],
                StatusRede = reg04[19] != "" ? Convert.ToInt32(reg04[19]) : 0,
                StatusConciliacao = reg04[20] != "" ? Convert.ToInt32(reg04[20]) : 0,
                Transacao = reg04[21],
                ValorTaxaJuros = reg04[22] != "" ? Convert.ToDecimal(reg04[22]) : 0
            };
        }

        /// <summary>
        /// Handles only a 02 record. It takes the fifth '|' field as the establishment and advances
        /// the caller's line through the ref parameters. Any other line leaves both references
        /// unchanged. The caller must not pass a null line.
        /// </summary>
        private static void EqualsRegistro2(ref string sPvEstabelecimento, StreamReader sr, ref string registro)
        {
            if (registro.Substring(0, 2) == "02")
            {
                string[] reg02 = registro.Split('|');
                sPvEstabelecimento = reg02[4];
                registro = sr.ReadLine();
            }
        }

        /// <summary>
        /// Runs only when the given line is a 030 header tagged "EEFI" at offset 121. If so, it
        /// reads every remaining line of the stream and imports 034, 035 and 036 records, ignoring
        /// other types. When the header does not match, nothing is read from sr.
        /// </summary>
        private void ImportaRedeEEFI(InicialImportacaoRequest request,
                                      ObterBancoModel c, StreamReader sr,
                                      string registro)
        {
            // The null check runs first, so a null line returns at once. A non-null header needs
            // at least 125 characters for the tag check.
            if (registro != null && registro.Substring(0, 3).Equals("030")
                && registro.Substring(121, 4).Equals("EEFI")) //Registro 030 EDI Financeiro
            {
                // The registro parameter is a local copy, so the caller's variable does not move.
                // After the loop the stream is at its end.
                registro = sr.ReadLine();
                while (registro != null)
                {
                    // Every line after the header needs at least three characters for this type
                    // check.
                    if (registro.Substring(0, 3).Equals("034")) //Registro 034 Debitos
                    {
                        // Dates are stored as day, month and year digits. For example, day is at
                        // offset 23, month at 25 and a four-digit year at 27, built as UTC at
                        // 01:01:01. Amounts use 13 integer digits and 2 cents digits, so
                        // "0000000001500" and "25" give 1500.25.
                        LayoutRedecard34Model layout34 = new LayoutRedecard34Model()
                        {
                            TipoRegistro = Convert.ToInt32(registro.Substring(0, 3)),
                            NroPv = Convert.ToInt32(registro.Substring(3, 9)),
                            NroDocumento = Convert.ToInt32(registro.Substring(12, 11)),
                            DataLancamento = new DateTime(Convert.ToInt32(registro.Substring(27, 4)),
                                                          Convert.ToInt32(registro.Substring(25, 2)),
                                                          Convert.ToInt32(registro.Substring(23, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorLancamento = Convert.ToDecimal(registro.Substring(31, 13) + "," + registro.Substring(44, 2)),
                            Credito = registro.Substring(46, 1).Trim(),
                            Banco = Convert.ToInt32(registro.Substring(47, 3)),
                            Agencia = Convert.ToInt32(registro.Substring(50, 6)),
                            Conta = Convert.ToInt32(registro.Substring(56, 11)),
                            DataMovimento = new DateTime(Convert.ToInt32(registro.Substring(71, 4)),
                                                          Convert.ToInt32(registro.Substring(69, 2)),
                                                          Convert.ToInt32(registro.Substring(67, 2)), 1, 1, 1, DateTimeKind.Utc),
                            NroRv = Convert.ToInt32(registro.Substring(75, 9)),
                            DataRv = new DateTime(Convert.ToInt32(registro.Substring(88, 4)), 
                                                  Convert.ToInt32(registro.Substring(86, 2)),
                                                  Convert.ToInt32(registro.Substring(84, 2)), 1, 1, 1, DateTimeKind.Utc),
                            Bandeira = registro.Substring(92, 1).Trim(),
                            TipoTran = Convert.ToInt32(registro.Substring(93, 1)),
                            ValorBruto = Convert.ToDecimal(registro.Substring(94, 13) + "," + registro.Substring(107, 2)),
                            ValorTaxaDesconto = Convert.ToDecimal(registro.Substring(109, 13) + "," + registro.Substring(122, 2)),
                            Parcela = registro.Substring(124, 5).Trim(),
                            Status = registro.Substring(129, 2).Trim(),
                            PvOriginal = Convert.ToInt32(registro.Substring(131, 9))
                        };
                        // Exactly one layout argument is set, matching the record code "34". The
                        // other two are null.
                        ImportaExtratoFinanceiroRedecard(request, "34", c.Estabelecimento, layout34, null, null);
                    }
                    else if (registro.Substring(0, 3).Equals("035")) //Registro 035 Ajustes
                    {
                        // Adjustment records carry six dates, all read in the same day, month,
                        // year order, and need at least 300 characters to reach the last field.
                        LayoutRedecard35Model layout35 = new LayoutRedecard35Model()
                        {
                            TipoRegistro = Convert.ToInt32(registro.Substring(0, 3)),
                            NroPv = Convert.ToInt32(registro.Substring(3, 9)),
                            NroRv = Convert.ToInt32(registro.Substring(12, 9)),
                            DataAjuste = new DateTime(Convert.ToInt32(registro.Substring(25, 4)),
                                                      Convert.ToInt32(registro.Substring(23, 2)),
                                                      Convert.ToInt32(registro.Substring(21, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorAjuste = Convert.ToDecimal(registro.Substring(29, 13) + "," + registro.Substring(42, 2)),
                            Credito = registro.Substring(44, 1).Trim(),
                            NroMotivoAjuste = Convert.ToInt32(registro.Substring(45, 2)),
                            MotivoAjuste = registro.Substring(47, 28).Trim(),
                            NroCartao = registro.Substring(75, 16).Trim(),
                            DataTransacao = new DateTime(Convert.ToInt32(registro.Substring(95, 4)),
                                                         Convert.ToInt32(registro.Substring(93, 2)),
                                                         Convert.ToInt32(registro.Substring(91, 2)), 1, 1, 1, DateTimeKind.Utc),
                            NumeroRv = Convert.ToInt32(registro.Substring(99, 9)),
                            NumeroReferencia = registro.Substring(108, 15).Trim(),
                            DataCarta = new DateTime(Convert.ToInt32(registro.Substring(127, 4)),
                                                     Convert.ToInt32(registro.Substring(125, 2)),
                                                     Convert.ToInt32(registro.Substring(123, 2)), 1, 1, 1, DateTimeKind.Utc),
                            Mes = Convert.ToInt32(registro.Substring(131, 6)),
                            PvOriginal = Convert.ToInt32(registro.Substring(137, 9)),
                            DataRv = new DateTime(Convert.ToInt32(registro.Substring(150, 4)),
                                                     Convert.ToInt32(registro.Substring(148, 2)),
                                                     Convert.ToInt32(registro.Substring(146, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorTransacao = Convert.ToDecimal(registro.Substring(154, 13) + "," + registro.Substring(167, 2)),
                            Verificador = registro.Substring(169, 1).Trim(),
                            DataCredito = new DateTime(Convert.ToInt32(registro.Substring(174, 4)),
                                                     Convert.ToInt32(registro.Substring(172, 2)),
                                                     Convert.ToInt32(registro.Substring(170, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorParcela = Convert.ToDecimal(registro.Substring(178, 13) + "," + registro.Substring(191, 2)),
                            ValorOriginal = Convert.ToDecimal(registro.Substring(193, 13) + "," + registro.Substring(206, 2)),
                            ValorBruto = Convert.ToDecimal(registro.Substring(208, 13) + "," + registro.Substring(221, 2)),
                            ValorCancelado = Convert.ToDecimal(registro.Substring(223, 13) + "," + registro.Substring(236, 2)),
                            NroNsu = Convert.ToInt64(registro.Substring(238, 12)),
                            NumeroAutorizacao = registro.Substring(250, 6).Trim(),
                            TipoDebito = registro.Substring(256, 1).Trim(),
                            NumeroOrdemDebito = registro.Substring(257, 11).Trim(),
                            ValorDebito = Convert.ToDecimal(registro.Substring(268, 13) + "," + registro.Substring(281, 2)),
                            ValorPendente = Convert.ToDecimal(registro.Substring(283, 13) + "," + registro.Substring(296, 2)),
                            BandeiraOrigem = registro.Substring(298, 1).Trim(),
                            BandeiraAjustado = registro.Substring(299, 1).Trim()
                        };
                        // The code "35" is paired with the adjustment layout in the second model
                        // slot.
                        ImportaExtratoFinanceiroRedecard(request, "35", c.Estabelecimento, null, layout35, null);
                    }
                    else if (registro.Substring(0, 3).Equals("036")) //Registro 036 Creditos
                    {
                        // Unlike 034, NroDocumento and Conta are parsed as Int64 here.
                        LayoutRedecard36Model layout36 = new LayoutRedecard36Model()
                        {
                            TipoRegistro = Convert.ToInt32(registro.Substring(0, 3)),
                            NroPv = Convert.ToInt32(registro.Substring(3, 9)),
                            NroDocumento = Convert.ToInt64(registro.Substring(12, 11)),
                            DataLancamento = new DateTime(Convert.ToInt32(registro.Substring(27, 4)),
                                                          Convert.ToInt32(registro.Substring(25, 2)),
                                                          Convert.ToInt32(registro.Substring(23, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorLancamento = Convert.ToDecimal(registro.Substring(31, 13) + "," + registro.Substring(44, 2)),
                            Credito = registro.Substring(46, 1).Trim(),
                            Banco = Convert.ToInt32(registro.Substring(47, 3)),
                            Agencia = Convert.ToInt32(registro.Substring(50, 6)),
                            Conta = Convert.ToInt64(registro.Substring(56, 11)),
                            NroRv = Convert.ToInt32(registro.Substring(67, 9)),
                            DataRv = new DateTime(Convert.ToInt32(registro.Substring(80, 4)),
                                                  Convert.ToInt32(registro.Substring(78, 2)),
                                                  Convert.ToInt32(registro.Substring(76, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorCredito = Convert.ToDecimal(registro.Substring(84, 13) + "," + registro.Substring(97, 2)),
                            DataVencimento = new DateTime(Convert.ToInt32(registro.Substring(103, 4)),
                                                          Convert.ToInt32(registro.Substring(101, 2)),
                                                          Convert.ToInt32(registro.Substring(99, 2)), 1, 1, 1, DateTimeKind.Utc),
                            Parcela = registro.Substring(107, 5).Trim(),
                            ValorBruto = Convert.ToDecimal(registro.Substring(112, 13) + "," + registro.Substring(125, 2)),
                            ValorTaxaDesconto = Convert.ToDecimal(registro.Substring(127, 13) + "," + registro.Substring(140, 2)),
                            PvOriginal = Convert.ToInt32(registro.Substring(142, 9)),
                            Bandeira = registro.Substring(151, 1).Trim()
                        };
                        // The code "36" is paired with the credit layout in the third model slot.
                        ImportaExtratoFinanceiroRedecard(request, "36", c.Estabelecimento, null, null, layout36);
                    }
                    // Lines of any other type fall through to this read and are skipped.
                    registro = sr.ReadLine();
                }
            }
        }

        /// <summary>
        /// Runs only when the given line starts with "00" and has "EEVC" at offset 117. It imports
        /// 008 and 012 sale records from the rest of the stream. The EEFI usage parameter decides
        /// whether each record goes to the debit or the credit import routine.
        /// </summary>
        private void ImportaRedeEEVC(InicialImportacaoRequest request, 
                                      ObterBancoModel c, StreamReader sr, 
                                      string registro)
        {
            // The header must be at least 121 characters long for the tag check to run without
            // throwing.
            if (registro != null && registro.Substring(0, 2).Equals("00")
                && registro.Substring(117, 4).Equals("EEVC")) //Registro 000 EDI Vendas
            {
                registro = sr.ReadLine();
                // The parameter is read once per file for the request's company and revenda, so
                // every record in the file follows the same route.
                string utilizaRedeEEFI = new FinParametroModulo().RetornaUtilizaRedeEEFI(request.Empresa, request.Revenda);
                if (string.IsNullOrEmpty(utilizaRedeEEFI))
                {
                    // A missing or empty parameter is treated as "N", which sends records to
                    // ImportaDebitoRedecard. Any other value sends them to the credit routine.
                    utilizaRedeEEFI = "N";
                }

                while (registro != null)
                {
                    // Record types are compared as three-character prefixes, so each line after
                    // the header needs at least three characters.
                    if (registro.Substring(0, 3) == "008") //Registro 008 Crédito Venda
                    {
                        // Hora is kept as a six-digit integer, and Bilhete4 spans offsets 138 to
                        // 201. The line must reach offset 230 for Bandeira.
                        LayoutRedecardCredito credito = new LayoutRedecardCredito()
                        {
                            TipoRegistro = Convert.ToInt32(registro.Substring(0, 3)),
                            NroPv = Convert.ToInt32(registro.Substring(3, 9)),
                            NroRv = Convert.ToInt32(registro.Substring(12, 9)),
                            DataNsu = new DateTime(Convert.ToInt32(registro.Substring(25, 4)),
                                                   Convert.ToInt32(registro.Substring(23, 2)),
                                                   Convert.ToInt32(registro.Substring(21, 2)), 1, 1, 1, DateTimeKind.Utc),
                            Zeros = Convert.ToInt32(registro.Substring(29, 8)),
                            ValorNsu = Convert.ToDecimal(registro.Substring(37, 13) + "," + registro.Substring(50, 2)),
                            ValorGorjeta = Convert.ToDecimal(registro.Substring(52, 13) + "," + registro.Substring(65, 2)),
                            NroCartao = registro.Substring(67, 16).Trim(),
                            Status = registro.Substring(83, 3).Trim(),
                            NumeroNsu = Convert.ToInt64(registro.Substring(86, 12)),
                            NumeroReferencia = registro.Substring(98, 13).Trim(),
                            ValorDesconto = Convert.ToDecimal(registro.Substring(111, 13) + "," + registro.Substring(124, 2)),
                            NroAutorizacao = registro.Substring(126, 6).Trim(),
                            Hora = Convert.ToInt32(registro.Substring(132, 6)),
                            Bilhete4 = registro.Substring(138, 64).Trim(),
                            TipoCaptura = registro.Substring(202, 1).Trim(),
                            ValorLiquido = Convert.ToDecimal(registro.Substring(203, 13) + "," + registro.Substring(216, 2)),
                            Terminal = registro.Substring(218, 8).Trim(),
                            Sigla = registro.Substring(226, 3).Trim(),
                            Bandeira = registro.Substring(229, 1).Trim()
                        };
                        if (utilizaRedeEEFI == "N")
                        {
                            // The 008 record fills the first model slot of the debit routine, and
                            // the other two are null.
                            ImportaDebitoRedecard(request, "08", c.Estabelecimento, credito, null, null);
                        }
                        else
                        {
                            // For the credit routine, the 008 record fills its first model slot.
                            ImportaCreditoRedecard(request, "08", c.Estabelecimento, credito, null);
                        }                            
                    }
                    else if (registro.Substring(0, 3) == "012")
                    {
                        // Installment records carry the net value of the first installment and of
                        // the remaining ones as separate amounts, and need at least 262
                        // characters.
                        LayoutRedecardCredito12 credito12 = new LayoutRedecardCredito12()
                        {
                            TipoRegistro = Convert.ToInt32(registro.Substring(0, 3)),
                            NroPv = Convert.ToInt32(registro.Substring(3, 9)),
                            NroRv = Convert.ToInt32(registro.Substring(12, 9)),
                            DataNsu = new DateTime(Convert.ToInt32(registro.Substring(25, 4)),
                                                   Convert.ToInt32(registro.Substring(23, 2)),
                                                   Convert.ToInt32(registro.Substring(21, 2)), 1, 1, 1, DateTimeKind.Utc),
                            Zeros = registro.Substring(29, 8).Trim(),
                            ValorCv = Convert.ToDecimal(registro.Substring(37, 13) + "," + registro.Substring(50, 2)),
                            ValorGorjeta = Convert.ToDecimal(registro.Substring(52, 13) + "," + registro.Substring(65, 2)),
                            NroCartao = registro.Substring(67, 16).Trim(),
                            StatusNsu = registro.Substring(83, 3).Trim(),
                            NroParcelas = Convert.ToInt32(registro.Substring(86, 2)),
                            NroNsu = Convert.ToInt64(registro.Substring(88, 12)),
                            NroReferencia = registro.Substring(100, 13).Trim(),
                            ValorDesconto = Convert.ToDecimal(registro.Substring(113, 13) + "," + registro.Substring(126, 2)),
                            Filler = registro.Substring(128, 77).Trim(),
                            ValorLiquido = Convert.ToDecimal(registro.Substring(205, 13) + "," + registro.Substring(218, 2)),
                            ValorLiquidoParc1 = Convert.ToDecimal(registro.Substring(220, 13) + "," + registro.Substring(233, 2)),
                            ValorLiquidoParcDemais = Convert.ToDecimal(registro.Substring(235, 13) + "," + registro.Substring(248, 2)),
                            Filler1 = registro.Substring(250, 12).Trim()
                        };
                        // The 012 record uses the same "N" versus other routing as 008, through
                        // the helper below.
                        ImportaDebitoCreditoRedcard(request, c, utilizaRedeEEFI, credito12);
                    }
                    // Types other than 008 and 012 are skipped.
                    registro = sr.ReadLine();
                }
            }
        }

        /// <summary>
        /// Routes a 012 record by the EEFI parameter: "N" sends it to ImportaDebitoRedecard in the
        /// second model slot, and any other value sends it to ImportaCreditoRedecard in its second
        /// slot.
        /// </summary>
        private void ImportaDebitoCreditoRedcard(InicialImportacaoRequest request,
            ObterBancoModel c, string utilizaRedeEEFI, LayoutRedecardCredito12 credito12)
        {
            if (utilizaRedeEEFI == "N")
            {
                ImportaDebitoRedecard(request, "12", c.Estabelecimento, null, credito12, null);                               
            }
            else
            {
                ImportaCreditoRedecard(request, "12", c.Estabelecimento, null, credito12);                
            }
            
        }

        /// <summary>
        /// Runs only when the given line is exactly 150 characters, starts with "00" and has "EEVD"
        /// at offset 146. It then imports every 05 record from the rest of the stream. Unlike the
        /// other Rede readers, the data lines are comma-separated rather than fixed-width.
        /// </summary>
        private void ImportaRedeEEVD(InicialImportacaoRequest request,
                                      ObterBancoModel c, StreamReader sr,
                                      string registro)
        {
            // The exact-length test comes before the Substring calls, so a header of any other
            // length is rejected without an exception.
            if (registro != null && registro.Length == 150 && registro.Substring(0, 2).Equals("00")
                && registro.Substring(146, 4).Equals("EEVD")) //Registro 000 EDI Vendas
            {
                registro = sr.ReadLine();
                while (registro != null)
                {
                    if (registro.Substring(0, 2).Equals("05")) //Registro 05 
                    {
                        // Because comma is the field separator, amounts contain no decimal mark,
                        // and a line needs at least 20 fields for the indices read below.
                        string[] reg05 = registro.Split(',');

                        // Dates are eight-digit day, month, year fields. Amounts get a comma
                        // before the last two digits, so "15050" becomes 150.50. Numeric fields
                        // such as NumeroCV and TipoCaptura must be non-empty integers, or Convert
                        // throws.
                        LayoutRedecardDebito debito = new LayoutRedecardDebito
                        {
                            Tipo = reg05[0].Trim(),
                            Filiacao = reg05[1].Trim(),
                            NroResumo = reg05[2].Trim(),
                            DataDebito = new DateTime(Convert.ToInt32(reg05[3].Substring(4, 4)),
                                                      Convert.ToInt32(reg05[3].Substring(2, 2)),
                                                      Convert.ToInt32(reg05[3].Substring(0, 2)), 1, 1, 1, DateTimeKind.Utc),
                            ValorBruto = Convert.ToDecimal((reg05[4].Substring(0, reg05[4].Length - 2) + ',' + reg05[4].Substring(reg05[4].Length - 2, 2))),
                            ValorDesconto = Convert.ToDecimal((reg05[5].Substring(0, reg05[5].Length - 2) + ',' + reg05[5].Substring(reg05[5].Length - 2, 2))),
                            ValorLiquido = Convert.ToDecimal((reg05[6].Substring(0, reg05[6].Length - 2) + ',' + reg05[6].Substring(reg05[6].Length - 2, 2))),
                            NumeroCartao = reg05[7].Trim(),
                            TipoTransacao = reg05[8].Trim(),
                            NumeroCV = Convert.ToInt32(reg05[9]),
                            DataCredito = new DateTime(Convert.ToInt32(reg05[10].Substring(4, 4)),
                                                       Convert.ToInt32(reg05[10].Substring(2, 2)),
                                                       Convert.ToInt32(reg05[10].Substring(0, 2)), 1, 1, 1, DateTimeKind.Utc),
                            StatusTransacao = reg05[11].Trim(),
                            HoraTransacao = Convert.ToInt32(reg05[12]),
                            NumeroTerminal = reg05[13].Trim(),
                            TipoCaptura = Convert.ToInt32(reg05[14]),
                            Reservado = Convert.ToInt32(reg05[15]),
                            ValorCompra = Convert.ToDecimal((reg05[16].Substring(0, reg05[16].Length - 2) + ',' + reg05[16].Substring(reg05[16].Length - 2, 2))),
                            ValorSaque = Convert.ToDecimal((reg05[17].Substring(0, reg05[17].Length - 2) + ',' + reg05[17].Substring(reg05[17].Length - 2, 2))),
                            Bandeira = reg05[18].Trim(),
                            CodigoAutorizacao = reg05[19].Trim()
                        };
                        // The 05 record fills the third model slot of the debit routine, the one
                        // the EEVC 008 and 012 calls leave null.
                        ImportaDebitoRedecard(request, "05", c.Estabelecimento, null, null, debito);
                    }
                    // Lines with other prefixes are skipped until ReadLine returns null.
                    registro = sr.ReadLine();
                }
            }
        }
    }
}
