/*
 * Parses an uploaded fixed-width Cielo settlement file into a header model tree, then turns parsed
 * sales into CartoesCreditoModel rows matched against financial titles. CriaTempLayout reads the
 * file strictly in order: a type 0 header, then for each type 1 summary its type 2 receipts and an
 * optional type 6 line, until a type 9 trailer. The layout version read from the header decides,
 * in the ValidacoesCielo helpers and LeituraRegistro2Cielo, whether each record's tail ends at
 * offset 250 or 400. ImportarCVCieloReg2Capa1 takes one summary and one receipt, filters them
 * against the request, looks up titles, and appends rows to ObterGrids, advancing the instance
 * counters Sequencia and vQtdImporta. Summaries with TipoTran 3 and Origem "17" instead mark rows
 * already added with the same NSU as a sale cancellation.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Financeiro;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        /// <summary>
        /// Returns null for any pLayout other than "C". For "C" the file must end in a type 9 line.
        /// If the stream ends first, ReadLine returns null and the next Substring throws. Any line
        /// shorter than the offsets read also throws.
        /// </summary>
        public static RegCieloHeaderModel CriaTempLayout(string pLayout,
            IFormFile arquivo)
        {
            // Stays empty unless the first line is a type 0 header. An empty value takes the
            // 400-wide branch in every ValidacoesCielo helper and in LeituraRegistro2Cielo, while
            // "013" or "014" selects the 250-wide one.
            var sLcVersaoLayout = string.Empty;
            if (pLayout == "C")
            {
                var sr = new StreamReader(arquivo.OpenReadStream());
                var registro = sr.ReadLine();
                if (registro.Substring(0, 1) == "0")
                {
                    sLcVersaoLayout = registro.Substring(70, 3).Trim();
                }
                // The header is built from the first line even when that line is not type 0. Its
                // dates use four-digit years and the fixed time 01:01:01 UTC. Convert.ToInt32
                // accepts the leading blanks in Estab and Sequencia.
                var layoutCielo = new RegCieloHeaderModel
                {
                    Reg = Convert.ToInt32(registro.Substring(0, 1)), //0001    - Header
                    Estab = Convert.ToInt32(registro.Substring(1, 10)), //Obs.:Campo alfanumérico (contém brancos a esquerda).
                    DtaProc = new DateTime(Convert.ToInt32(registro.Substring(11, 4)), Convert.ToInt32(registro.Substring(15, 2)), Convert.ToInt32(registro.Substring(17, 2)), 1, 1, 1, DateTimeKind.Utc),
                    PerIni = new DateTime(Convert.ToInt32(registro.Substring(19, 4)), Convert.ToInt32(registro.Substring(23, 2)), Convert.ToInt32(registro.Substring(25, 2)), 1, 1, 1, DateTimeKind.Utc),
                    PerFim = new DateTime(Convert.ToInt32(registro.Substring(27, 4)), Convert.ToInt32(registro.Substring(31, 2)), Convert.ToInt32(registro.Substring(33, 2)), 1, 1, 1, DateTimeKind.Utc),
                    Sequencia = Convert.ToInt32(registro.Substring(35, 7)), //Obs.:Campo alfanumérico (contém brancos a esquerda).
                    Empresa = (registro.Substring(42, 5)).Trim(),
                    OpcExt = Convert.ToInt32(registro.Substring(47, 2)), //N/A
                    Van = (registro.Substring(49, 1)).Trim(),
                    CxPostal = (registro.Substring(50, 20)).Trim(),
                    VerLayout = (registro.Substring(70, 3)).Trim(),
                };

                ValidacoesCielo1(sLcVersaoLayout, registro, layoutCielo);

                var rDetalhamento = true;
                // If the line after the header is not a summary, the loop never runs. The header
                // is then returned with an empty RegistroDetalhe list and no trailer.
                registro = sr.ReadLine();
                if (registro.Substring(0, 1) != "1")
                {
                    rDetalhamento = false;
                }
                layoutCielo.RegistroDetalhe = new List<RegCieloDetalheResumoModel>();
                // Each pass starts with registro holding a line that is parsed as a type 1
                // summary. After the receipts and the optional type 6 line, any line other than
                // type 9 is taken as the next summary.
                while (rDetalhamento)
                {   //Registro Resumo e Vendas
                    // Dates here carry two-digit years: 20 + "23" joins an int and a string into
                    // "2023", and every date gets the time 01:01:01 UTC. Amounts join integer and
                    // cent digits with a comma, e.g. "00000012345" + "," + "67" gives 12345.67.
                    // Convert.ToDecimal therefore relies on the current culture reading the comma
                    // as the decimal separator. Signs stay apart in the Sin* strings.
                    var regDet = new RegCieloDetalheResumoModel
                    {
                        Reg = Convert.ToInt32(registro.Substring(0, 1)), //0001    - Registro tipo 1 (resumo da venda ou antecipação)
                        Estab = Convert.ToInt32(registro.Substring(1, 10).Trim()), //Obs.:Campo alfanumérico (contém brancos a esquerda).
                        NumRo = Convert.ToInt32(registro.Substring(11, 7).Trim()), //Obs.:Campo alfanumérico (contém brancos a esquerda).
                        Parcela = (registro.Substring(18, 2)).Trim(),
                        Filler = (registro.Substring(20, 1)).Trim(), //N/A
                        Plano = (registro.Substring(21, 2)).Trim(),      //1 = A vista  2 = Parcelado lojista  3 = Parcelado administradora
                        TipoTran = Convert.ToInt32((registro.Substring(23, 2)).Trim()),      //1=VENDA      3=ORIGEM A VISTA     4=ORIGEM PARCELADA     5=AJUSTE A DEBITO           
                        DtaApres = new DateTime(Convert.ToInt32(20 + registro.Substring(25, 2)), Convert.ToInt32(registro.Substring(27, 2)), Convert.ToInt32(registro.Substring(29, 2)), 1, 1, 1, DateTimeKind.Utc),
                        DtaPagto = new DateTime(Convert.ToInt32(20 + registro.Substring(31, 2)), Convert.ToInt32(registro.Substring(33, 2)), Convert.ToInt32(registro.Substring(35, 2)), 1, 1, 1, DateTimeKind.Utc),
                        DtaEnvio = new DateTime(Convert.ToInt32(20 + registro.Substring(37, 2)), Convert.ToInt32(registro.Substring(39, 2)), Convert.ToInt32(registro.Substring(41, 2)), 1, 1, 1, DateTimeKind.Utc),
                        SinValBr = (registro.Substring(43, 1)).Trim(),
                        ValBruto = Convert.ToDecimal(registro.Substring(44, 11) + "," + registro.Substring(55, 2)),
                        SinComis = (registro.Substring(57, 1)).Trim(),
                        ValComis = Convert.ToDecimal(registro.Substring(58, 11) + "," + registro.Substring(69, 2)),
                        SinValRej = (registro.Substring(71, 1)).Trim(),
                        ValRej = Convert.ToDecimal(registro.Substring(72, 11) + "," + registro.Substring(83, 2)),
                        SinValLiq = (registro.Substring(85, 1)).Trim(),
                        ValLiq = Convert.ToDecimal(registro.Substring(86, 11) + "," + registro.Substring(97, 2)),
                        Banco = Convert.ToInt32((registro.Substring(99, 4)).Trim()),
                        Agencia = Convert.ToInt32((registro.Substring(103, 5)).Trim()),
                        ContaCor = (registro.Substring(108, 14)).Trim(),
                        Status = Convert.ToInt32(registro.Substring(122, 2)), //26=Pago
                        QtdAceit = Convert.ToInt32((registro.Substring(124, 6)).Trim()),
                        UsoCielo1 = (registro.Substring(130, 2)).Trim(),
                        QtdRejeit = Convert.ToInt32((registro.Substring(132, 6)).Trim()),
                        IdRevenda = (registro.Substring(138, 1)).Trim(),
                        DtaCapt = new DateTime(Convert.ToInt32(20 + registro.Substring(139, 2)), Convert.ToInt32(registro.Substring(141, 2)), Convert.ToInt32(registro.Substring(143, 2)), 1, 1, 1, DateTimeKind.Utc),
                        Origem = (registro.Substring(145, 2)).Trim(), //Campo inserido somente quando o movimento for AVV ou ARV
                        ValComp = Convert.ToDecimal(registro.Substring(147, 11) + "," + registro.Substring(158, 2)),
                        IdFinan = (registro.Substring(160, 1)).Trim(), //Campo inserido somente quando o movimento for AVV ou ARV
                        OperFinan = Convert.ToInt32((registro.Substring(161, 9)).Trim()), //Campo inserido somente quando o movimento for AVV ou ARV
                        SinValAnt = (registro.Substring(170, 1)).Trim(),
                        ValAnt = Convert.ToDecimal(registro.Substring(171, 11) + "," + registro.Substring(182, 2)),
                        Bandeira = Convert.ToInt32((registro.Substring(184, 3)).Trim()),
                        NumUniRo = (registro.Substring(187, 22).Trim()),
                        TaxaComis = Convert.ToDecimal(registro.Substring(209, 2) + "," + registro.Substring(211, 2)),
                        Tarifa = Convert.ToDecimal(registro.Substring(213, 3) + "," + registro.Substring(216, 2)),
                        TaxaGarant = Convert.ToDecimal(registro.Substring(218, 2) + "," + registro.Substring(220, 2)),
                        MeioCapt = (registro.Substring(222, 2)).Trim(), //Campo Adicional branco para todos os códigos de movimento, exceto para 112/212/306 e 596.
                        Numterm = (registro.Substring(224, 8)).Trim(),
                        IdProduto = Convert.ToInt32((registro.Substring(232, 3)).Trim()),
                        MatrizPag = (registro.Substring(235, 10)).Trim(),
                    };

                    // Reads the summary's tail. For "013"/"014" these are three short flags ending
                    // at offset 250. Otherwise they are a signed amount plus a 141-character field
                    // ending at 400.
                    ValidacoesCielo2(sLcVersaoLayout, registro, regDet);

                    // The list is created before the receipts are read because
                    // LeituraRegistro2Cielo adds to it directly. The summary is already in the
                    // header list, so receipts added later still appear in the result.
                    regDet.RegistroComprovante = new List<RegCieloDetalheComprovanteModel>();
                    layoutCielo.RegistroDetalhe.Add(regDet);
                    registro = sr.ReadLine();

                    // regComp comes back as the last receipt read, or stays null when the line
                    // after the summary is not type 2. registro comes back as the first line after
                    // the receipts.
                    RegCieloDetalheComprovanteModel regComp = null;
                    LeituraRegistro2Cielo(sLcVersaoLayout, sr, ref registro, regDet, ref regComp);

                    if (registro.Substring(0, 1) == "6")
                    {   //Envio de informações de antecipação.
                        // NroUnicoRo is parsed into decimal because a 22-digit number exceeds the
                        // range of long. Estab and NumOa also become decimal here, unlike the int
                        // fields of the other records.
                        var rAnt = new RegCieloAntecipacaoModel
                        {
                            Reg = Convert.ToInt32(registro.Substring(0, 1)), //0007    - Registro tipo 6
                            Estab = Convert.ToDecimal(registro.Substring(1, 10)), //Obs.:Contém espaços em branco a esquerda. 
                            NumOa = Convert.ToDecimal(registro.Substring(11, 9)), //Número da Ordem de Antecipação (OA).  //Obs.:Contém espaços em branco a esquerda.
                            DtaVecto = new DateTime(Convert.ToInt32(registro.Substring(20, 4)), Convert.ToInt32(registro.Substring(24, 2)), Convert.ToInt32(registro.Substring(26, 2)), 1, 1, 1, DateTimeKind.Utc),
                            NumRo = Convert.ToInt32(registro.Substring(28, 7)),   //Número do Resumo de Venda.  //Obs.:Contém espaços em branco a esquerda.
                            Parcela = Convert.ToInt32(registro.Substring(35, 2)),
                            TotParc = Convert.ToInt32(registro.Substring(37, 2)),
                            SinValBruto = registro.Substring(39, 1),
                            ValBruto = Convert.ToDecimal(registro.Substring(40, 11) + "," + registro.Substring(51, 2)),
                            SinValLiquido = registro.Substring(53, 1),
                            ValLiquido = Convert.ToDecimal(registro.Substring(54, 11) + "," + registro.Substring(65, 2)),
                            SinValBrutoAnt = registro.Substring(67, 1),
                            ValBrutoAnt = Convert.ToDecimal(registro.Substring(68, 11) + "," + registro.Substring(79, 2)),
                            SinValLiquidoAnt = registro.Substring(81, 1),
                            ValLiquidoAnt = Convert.ToDecimal(registro.Substring(82, 11) + "," + registro.Substring(93, 2)),
                            Bandeira = Convert.ToInt32(registro.Substring(95, 3)),
                            NroUnicoRo = Convert.ToDecimal(registro.Substring(98, 22)), //Obs.:Contém espaços em branco a esquerda.
                        };

                        ValidacoesCielo3(sLcVersaoLayout, registro, rAnt);

                        // The advance is attached to the last receipt read for this summary. When
                        // the summary had no type 2 line, regComp is null and the advance is not
                        // stored.
                        regComp?.RegistroAntecipacao.Add(rAnt);
                        registro = sr.ReadLine();
                    }
                    // The trailer ends the loop without reading another line, so anything after it
                    // is ignored.
                    if (registro.Substring(0, 1) == "9")
                    {
                        //Registro Tipo 9 (Registro de Trailer do arquivo)
                        var rTrailer = new RegCieloTrailerModel
                        {
                            Reg = Convert.ToInt32(registro.Substring(0, 1)), //0000000000001   - Registro tipo 9 (registro de trailer)
                            TotReg = Convert.ToDecimal(registro.Substring(1, 11)),
                        };

                        ValidacoesCielo4(sLcVersaoLayout, registro, rTrailer);
                        layoutCielo.RegistroTrailer = rTrailer;
                        rDetalhamento = false;
                    }
                }
                return layoutCielo;
            }
            return null;
        }

        /// <summary>
        /// Consumes a run of consecutive type 2 lines for one summary and adds each receipt to
        /// regDet.RegistroComprovante. registro and regComp are passed by ref, so the caller
        /// resumes at the first non-type-2 line and knows the last receipt. If registro is not type
        /// 2 on entry, neither value changes.
        /// </summary>
        private static void LeituraRegistro2Cielo(string sLcVersaoLayout, StreamReader sr, ref string registro, RegCieloDetalheResumoModel regDet, ref RegCieloDetalheComprovanteModel regComp)
        {
            if (registro.Substring(0, 1) == "2")
            {   //Registro Comprovante
                var rCom = true;
                while (rCom)
                {
                    // HoraTran becomes an int, so a time such as "090512" is stored as 90512. Card
                    // number, Tid, Nsu and the other text fields are kept as trimmed strings.
                    regComp = new RegCieloDetalheComprovanteModel
                    {
                        Reg = Convert.ToInt32(registro.Substring(0, 1)), //0072    - Registro tipo 2
                        Estab = Convert.ToInt32(registro.Substring(1, 10)), //Obs.:Contém espaços em branco a esquerda.
                        NumRo = Convert.ToInt32(registro.Substring(11, 7)), //Obs.:Contém espaços em branco a esquerda.
                        NumCartao = (registro.Substring(18, 19)).Trim(),
                        DtaVenda = new DateTime(Convert.ToInt32(registro.Substring(37, 4)), Convert.ToInt32(registro.Substring(41, 2)), Convert.ToInt32(registro.Substring(43, 2)), 1, 1, 1, DateTimeKind.Utc),
                        SinValPar = (registro.Substring(45, 1)).Trim(),
                        ValPar = Convert.ToDecimal(registro.Substring(46, 11) + "," + registro.Substring(57, 2)),
                        Parcela = Convert.ToInt32(registro.Substring(59, 2)),
                        TotParc = Convert.ToInt32(registro.Substring(61, 2)),
                        MotRejei = (registro.Substring(63, 3)).Trim(),
                        CodAuto = (registro.Substring(66, 6)).Trim(),
                        Tid = (registro.Substring(72, 20)).Trim(),
                        Nsu = (registro.Substring(92, 6)).Trim(),
                        ValComp = Convert.ToDecimal(registro.Substring(98, 11) + "," + registro.Substring(109, 2)),
                        DigCartao = Convert.ToInt32(registro.Substring(111, 2)),
                        ValTotal = Convert.ToDecimal(registro.Substring(113, 11) + "," + registro.Substring(124, 2)),
                        ValProx = Convert.ToDecimal(registro.Substring(126, 11) + "," + registro.Substring(137, 2)),
                        NumNf = Convert.ToInt32(registro.Substring(139, 9)), //Obs.:Contém espaços em branco a esquerda.
                        CodPais = Convert.ToInt32(registro.Substring(148, 4)),
                        NumTerm = (registro.Substring(152, 8)).Trim(),
                        IdTxEmb = (registro.Substring(160, 2)).Trim(),
                        Referencia = (registro.Substring(162, 20)).Trim(),
                        HoraTran = Convert.ToInt32(registro.Substring(182, 6)),
                        NumUnico = (registro.Substring(188, 29)).Trim(),
                        IdPp = (registro.Substring(217, 1)).Trim(),
                    };

                    // Versions "013" and "014" split the rest of the 250-wide line into three
                    // fields. Other versions keep the 182 characters up to offset 400 as one
                    // UsoCielo string.
                    if (sLcVersaoLayout == "013" || sLcVersaoLayout == "014")
                    {
                        regComp.ModEntrCartao = (registro.Substring(218, 2)).Trim();
                        regComp.CodVenda = (registro.Substring(220, 15)).Trim();
                        regComp.CodIntAjuste = (registro.Substring(235, 15)).Trim();
                    }
                    else
                    {
                        regComp.UsoCielo = (registro.Substring(218, 182)).Trim();
                    }

                    regDet.RegistroComprovante.Add(regComp);
                    // The read happens before the test, so on exit registro already holds the line
                    // that follows the receipts.
                    registro = sr.ReadLine();
                    if (registro.Substring(0, 1) != "2")
                    {
                        rCom = false;
                    }

                }
            }
        }

        /// <summary>
        /// Fills the trailer tail. For "013"/"014" the amount is read from offsets 13 to 30 after a
        /// sign at 11, so the character at 12 is never read. UsoCielo is kept untrimmed here and in
        /// the type 6 helper, unlike the header and summary.
        /// </summary>
        private static void ValidacoesCielo4(string sLcVersaoLayout, string registro, RegCieloTrailerModel rTrailer)
        {
            if (sLcVersaoLayout == "013" || sLcVersaoLayout == "014")
            {
                rTrailer.SinalVlrLiquidoCvs = registro.Substring(11, 1);
                rTrailer.VlrLiquidoCvs = Convert.ToDecimal(registro.Substring(13, 15) + "," + registro.Substring(28, 2));
                rTrailer.QtdTotCvs = Convert.ToDecimal(registro.Substring(30, 11));
                rTrailer.UsoCielo = registro.Substring(41, 209);
            }
            else
            {
                rTrailer.UsoCielo = registro.Substring(12, 388);
            }
        }

        /// <summary>
        /// The type 6 tail for "013"/"014" is a one-character IndRo plus 129 characters up to
        /// offset 250. Otherwise it is 280 characters up to offset 400.
        /// </summary>
        private static void ValidacoesCielo3(string sLcVersaoLayout, string registro, RegCieloAntecipacaoModel rAnt)
        {
            if (sLcVersaoLayout == "013" || sLcVersaoLayout == "014")
            {
                rAnt.IndRo = registro.Substring(120, 1);
                rAnt.UsoCielo = registro.Substring(121, 129);
            }
            else
            {
                rAnt.UsoCielo = registro.Substring(120, 280);
            }
        }

        private static void ValidacoesCielo2(string sLcVersaoLayout, string registro, RegCieloDetalheResumoModel regDet)
        {
            if ((sLcVersaoLayout == "013") || (sLcVersaoLayout == "014"))
            {
                regDet.ReenvPag = registro.Substring(245, 1).Trim();
                regDet.ConAplic = registro.Substring(246, 1).Trim();
                regDet.UsoCielo2 = registro.Substring(247, 3).Trim();
            }
            else
            {
                // The wider layout carries an extra signed amount at offsets 245 to 258, built in
                // the same comma-joined form as the other amounts.
                regDet.SinalRecRap = registro.Substring(245, 1).Trim();
                regDet.ValRecRap = Convert.ToDecimal(registro.Substring(246, 11) + "," + registro.Substring(257, 2));
                regDet.UsoCielo2 = registro.Substring(259, 141).Trim();
            }
        }
        /// <summary>
        /// Only the length of UsoCielo differs by version. It is 177 characters for "013"/"014" and
        /// 327 otherwise, both starting right after the version field at offsets 70 to 72.
        /// </summary>
        private static void ValidacoesCielo1(string sLcVersaoLayout, string registro, RegCieloHeaderModel layoutCielo)
        {
            if (sLcVersaoLayout == "013" || sLcVersaoLayout == "014")
            {
                layoutCielo.UsoCielo = registro.Substring(73, 177).Trim();
            }
            else
            {
                layoutCielo.UsoCielo = registro.Substring(73, 327).Trim();
            }
        }

        /// <summary>
        /// NumRo is an int, so its first character is the first significant digit. NumRo 5012345
        /// gives "5", and a leading zero in the file is never seen.
        /// </summary>
        private bool TipoPagReg2Capa1(RegCieloDetalheResumoModel reg1, InicialImportacaoRequest request)
        {
            // Returns true to skip the sale. Summaries whose number starts with 5 are dropped
            // when payment type 1 is asked for, all others when type 2 is, as TipoPagReg2Capa6
            // does for advances; a TipoPagamento of 0 keeps all.
            if ((request.TipoPagamento > 0)
                && (((reg1.NumRo.ToString()[..1] == "5") && (request.TipoPagamento == 1))
                 || ((reg1.NumRo.ToString()[..1] != "5") && (request.TipoPagamento == 2))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true to skip the summary when a brand filter is set and the summary's file code
        /// maps to a different request code. For example, file code 6 is kept only for Bandeira 4.
        /// File codes outside the eight listed are never skipped here, and a request Bandeira of 0
        /// keeps all.
        /// </summary>
        private bool BandeiraReg2Capa1(RegCieloDetalheResumoModel reg1, InicialImportacaoRequest request)
        {
            if ((request.Bandeira > 0)
                && (((reg1.Bandeira == 1) && (request.Bandeira != 1)) //1=Visa/Visalectron
                 || ((reg1.Bandeira == 2) && (request.Bandeira != 2)) //2=MasterCard/Maestro 
                 || ((reg1.Bandeira == 3) && (request.Bandeira != 3)) //3=Hipercard/Hiper
                 || ((reg1.Bandeira == 6) && (request.Bandeira != 4)) //6=CabalMaster/CabalAvista
                 || ((reg1.Bandeira == 9) && (request.Bandeira != 5)) //9=AgipalMaster/AgipalVisa
                 || ((reg1.Bandeira == 7) && (request.Bandeira != 6)) //7=Outros/Red Compras
                 || ((reg1.Bandeira == 72) && (request.Bandeira != 7)) //72=De/Cookie
                 || ((reg1.Bandeira == 23) && (request.Bandeira != 8)))) //23=SelfFit/Di Card
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only summaries with TipoTran 1 whose Status equals the requested Situacao reach title
        /// matching in ImportarCVCieloReg2Capa1.
        /// </summary>
        private bool TipoTranSituacaoStatus(RegCieloDetalheResumoModel reg1, InicialImportacaoRequest request)
        {
            if ((reg1.TipoTran == 1)       //1=VENDA      3=ORIGEM A VISTA     4=ORIGEM PARCELADA     5=AJUSTE A DEBITO     
                && (reg1.Status == request.Situacao))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles one summary and one of its receipts. The filters run first and return without
        /// touching ObterGrids or the counters. A matching sale adds one ObterGrids row per title
        /// found, or a single unmatched row when none is found. A TipoTran 3 summary with Origem
        /// "17" only relabels rows already present. Any other summary adds nothing.
        /// </summary>
        private void ImportarCVCieloReg2Capa1(RegCieloDetalheResumoModel reg1, RegCieloDetalheComprovanteModel reg2, InicialImportacaoRequest request, string estabelecimento)
        {
            decimal dLcValDesconto = 0;
            decimal dLcValAcrescimo = 0, dLcValCredito = 0;
            decimal val_desconto = 0;
            decimal val_diferenca_NSU = 0;
            var cont = 0;
            var contop = 0;
            var contOperacao = 0;
            var opideal = -1;
            decimal opideal2 = 9999999;
            string slcBanco = "";
            string sLcNomeBanco = "";
            var operacaoAnterior = 0;
            var cancelamentoDeVenda = "Cancelamento de Venda"; 

            if (TipoPagReg2Capa1(reg1, request)) return;
            if (BandeiraReg2Capa1(reg1, request)) return;
            if (TipoTranSituacaoStatus(reg1, request))
            {
                // ObterValDescReg2Capa1 starts from zero here, so it returns the whole discount
                // for this receipt before any split across titles.
                dLcValDesconto = ObterValDescReg2Capa1(reg1, reg2, request, dLcValDesconto);

                string parcela = ObterParcelaReg2Capa6(reg2);
                // Titles are looked up by the request's filiais and bank, the receipt's
                // instalment, its NSU and its establishment, with bank and establishment converted
                // to strings.
                List<ObterTituloModel> obterTitulos = new FinTituloModulo().ObterTituloImportaCartaoCredito(request.Filiais, request.Banco.ToString(), parcela, reg2.Nsu, reg2.Estab.ToString());

                // The credit starts as the receipt's instalment value. It is passed by ref into
                // each title's insert, so changes made for one title carry over to the next.
                dLcValCredito = reg2.ValPar;

                // The unmatched row uses the value from this increment. Matched rows each take a
                // further increment, so every added row has its own number.
                Sequencia++;
                if (obterTitulos.Count > 0)
                {
                    foreach (var obter in obterTitulos)
                    {
                        cont++;
                        // cont ends equal to the number of titles. ObterDifReg2Capa1 updates the
                        // operation counters and operacaoAnterior that are used just below.
                        ObterDifReg2Capa1(reg2, ref contop, ref contOperacao, ref opideal, ref opideal2, ref operacaoAnterior, obter);

                    }
                    // operacaoAnterior is passed as the operation to count. cont may be replaced
                    // by that count before the discount is divided.
                    ObterValDescContReg2Capa1(dLcValDesconto, ref val_desconto, ref cont, contop, operacaoAnterior, obterTitulos);


                    foreach (var item in obterTitulos)
                    {
                        Sequencia++;
                        var model = new ParametrosReg2Capa1Model
                        {
                            Reg1 = reg1,
                            Reg2 = reg2,
                            Request = request,
                            Item = item,
                            ObterTitulos = obterTitulos
                        };
                        // cont and val_desconto stay fixed for all titles, while the ref values
                        // may change between iterations.
                        InserirObterReg2Capa1(model, ref dLcValDesconto, ref dLcValAcrescimo, ref dLcValCredito, ref val_diferenca_NSU, val_desconto, cont);

                    }
                }
                else
                {
                    // An unmatched receipt gets one row with Importa "N", empty bank fields and no
                    // title data.
                    InserirNaoLocalizadoReg2Capa1(reg1, reg2, estabelecimento, dLcValDesconto, dLcValCredito, slcBanco, sLcNomeBanco);
                    return;
                }
            }
            else if (TipoTranOrigem(reg1))
            {
                // Rows are matched by exact NSU string, so only rows added earlier in the same
                // import can be marked.
                foreach (var obter in ObterGrids)
                {
                    ObterResultReg2Capa1(reg2, cancelamentoDeVenda, obter);

                }
            }
        }

        /// <summary>
        /// Picks the insert path by whether RetiraZeros leaves anything of the NSU. A non-empty
        /// result goes to InsereCartoesCreditoReg2Cap1, which can split credit and discount across
        /// titles. Otherwise the call goes to ObterCartoesCreditoReg2Capa1.
        /// </summary>
        private void InserirObterReg2Capa1(ParametrosReg2Capa1Model model, ref decimal dLcValDesconto, ref decimal dLcValAcrescimo, ref decimal dLcValCredito, ref decimal val_diferenca_NSU, decimal val_desconto, int cont)
        {
            if (!string.IsNullOrEmpty(RetiraZeros(model.Reg2.Nsu)))
            {
                InsereCartoesCreditoReg2Cap1(model, ref dLcValDesconto, ref dLcValAcrescimo, ref dLcValCredito, ref val_diferenca_NSU, val_desconto, cont);
            }
            else
            {
                ObterCartoesCreditoReg2Capa1(model.Reg1, model.Reg2, dLcValDesconto, dLcValCredito, model.ObterTitulos, model.Item);
            }
        }

        /// <summary>
        /// The bank fields come from the caller, which passes its initial empty strings.
        /// Estabelecimento uses the estabelecimento argument, where matched rows use reg2.Estab.
        /// </summary>
        private void InserirNaoLocalizadoReg2Capa1(RegCieloDetalheResumoModel reg1, RegCieloDetalheComprovanteModel reg2, string estabelecimento, decimal dLcValDesconto, decimal dLcValCredito, string slcBanco, string sLcNomeBanco)
        {
            var sLcCliente = new CartoesCreditoModel()
            {
                Sequencia = Sequencia,
                Documento = reg2.Nsu,
                NsuRede = string.Empty,
                NumeroAutorizacaoCartao = string.Empty,
                Data = reg1.DtaPagto,
                ValCredito = dLcValCredito,
                ValDesconto = dLcValDesconto,
                ValDeducao = 0,
                ValAcrescimo = 0,
                ValLiquido = 0,
                Importa = "N",
                Deleta = "N",
                Busca = "S",
                Estabelecimento = estabelecimento,
                DtaVenda = reg2.DtaVenda,
                Operacao = Operacao,
                Banco = slcBanco,
                NomeBanco = sLcNomeBanco
            };
            ObterGrids.Add(sLcCliente);
            vQtdImporta++;
        }

        /// <summary>
        /// Adds one row for a title. When cont is above 1, the receipt's credit is spread over
        /// several titles: ObterValNsuReg2Capa1 gives this row's credit, and dLcValCredito is
        /// passed by ref so what remains reaches the next title. The discount is then the per-title
        /// share. Otherwise ObterValoresReg2Capa1 sets discount, addition and difference, and the
        /// row takes the full credit.
        /// </summary>
        private void InsereCartoesCreditoReg2Cap1(ParametrosReg2Capa1Model model, ref decimal dLcValDesconto, ref decimal dLcValAcrescimo, ref decimal dLcValCredito, ref decimal val_diferenca_NSU, decimal val_desconto, int cont)
        {
             ObterNomeBancoReg2Capa1(out string slcBanco, out string sLcNomeBanco, model.Item);

            if (cont > 1)
            {
                // Example: a credit of 150.00 against a title worth 100.00 gives a difference of
                // 50.00.
                val_diferenca_NSU = dLcValCredito - model.Item.ValTitulo;
                var sLcValNsu = ObterValNsuReg2Capa1(ref dLcValCredito, val_diferenca_NSU, model.Item);

                var sLcCliente = new CartoesCreditoModel()
                {
                    Sequencia = Sequencia,
                    Documento = model.Reg2.Nsu,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Data = model.Reg1.DtaPagto,
                    ValCredito = sLcValNsu,
                    ValDesconto = val_desconto,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                };
                ObterCartoesCreditoModel(model, slcBanco, sLcNomeBanco, sLcCliente);
                ObterGrids.Add(sLcCliente);
                vQtdImporta++;
            }
            else
            {
                ObterValoresReg2Capa1(model.Request, ref dLcValDesconto, ref dLcValAcrescimo, dLcValCredito, ref val_diferenca_NSU, model.Item);
                var sLcCliente = new CartoesCreditoModel()
                {
                    Sequencia = Sequencia,
                    Documento = model.Reg2.Nsu,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Data = model.Reg1.DtaPagto,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto,
                    ValDeducao = 0,
                    ValAcrescimo = dLcValAcrescimo
                };
                ObterCartoesCreditoModel(model, slcBanco, sLcNomeBanco, sLcCliente);
                ObterGrids.Add(sLcCliente);
                vQtdImporta++;
            }
        }

        /// <summary>
        /// Copies the title's identity and value into the row and marks it for import and deletion.
        /// Unlike ObterCartoesCreditoReg2Capa1Model, it leaves ValDeducao, ValAcrescimo and
        /// Resultado as the caller set them.
        /// </summary>
        private void ObterCartoesCreditoModel(ParametrosReg2Capa1Model model, string slcBanco, string sLcNomeBanco, CartoesCreditoModel obter)
        {
            obter.ValLiquido = 0;
            obter.Empresa = model.Item.Empresa;
            obter.Revenda = model.Item.Revenda;
            obter.Titulo = model.Item.Titulo;
            obter.Duplicata = model.Item.Duplicata;
            obter.Cliente = model.Item.Cliente;
            obter.Nome = model.Item.Nome;
            obter.ValTitulo = model.Item.ValTitulo;
            obter.Origem = model.Item.Origem;
            obter.Departamento = model.Item.Departamento;
            obter.Importa = "S";
            obter.Deleta = "S";
            obter.Busca = "S";
            obter.Estabelecimento = model.Reg2.Estab.ToString();
            obter.DtaVenda = model.Reg2.DtaVenda;
            obter.Operacao = Operacao;
            obter.Banco = slcBanco;
            obter.NomeBanco = sLcNomeBanco;
        }

        /// <summary>
        /// Only a row whose Documento equals the receipt NSU is changed, and it gets the label
        /// passed in by ImportarCVCieloReg2Capa1.
        /// </summary>
        private static void ObterResultReg2Capa1(RegCieloDetalheComprovanteModel reg2, string sCancelamento, CartoesCreditoModel item)
        {
            if (item.Documento == reg2.Nsu)
            {
                item.Resultado = sCancelamento;
            }
        }

        /// <summary>
        /// Selects the summaries that relabel existing rows instead of importing new ones.
        /// </summary>
        private bool TipoTranOrigem(RegCieloDetalheResumoModel reg1)
        {
            return ((reg1.TipoTran == 3) && (reg1.Origem == "17"));
        }

        /// <summary>
        /// Computes the per-title discount share. When contop is above 1, cont becomes the number
        /// of titles whose Operacao equals the passed operation, which can be 0. A share is set
        /// only when cont is above 1: a discount of 10.00 over 3 titles divides to 3.333..., which
        /// goes through a double into RoundToCNP with -2. Otherwise val_desconto stays 0 and the
        /// single-title branch uses the whole discount.
        /// </summary>
        private static void ObterValDescContReg2Capa1(decimal dLcValDesconto, ref decimal val_desconto, ref int cont, int contop, int opideal, List<ObterTituloModel> obterTitulos)
        {
            if (contop > 1)
            {
                var resultado = from x in obterTitulos
                                where x.Operacao == opideal
                                select x;
                cont = resultado.Count();
            }
            if (cont > 1)
            {
                val_desconto = (decimal)CNPUtils.RoundToCNP(Convert.ToDouble(dLcValDesconto / cont), -2);
            }
        }

        /// <summary>
        /// Path for receipts whose NSU is empty after RetiraZeros. With more than one title, every
        /// row gets zero credit and zero discount. With one title, the row takes the full credit
        /// and discount. This branch tests obterTitulos.Count, not cont.
        /// </summary>
        private void ObterCartoesCreditoReg2Capa1(RegCieloDetalheResumoModel reg1, RegCieloDetalheComprovanteModel reg2, decimal dLcValDesconto, decimal dLcValCredito, List<ObterTituloModel> obterTitulos, ObterTituloModel item)
        {
            ObterNomeBancoReg2Capa1(out string slcBanco, out string sLcNomeBanco, item);

            if (obterTitulos.Count > 1)
            {
               var sLcCliente = new CartoesCreditoModel()
                {
                    Sequencia = Sequencia,
                    Documento = reg2.Nsu,
                    NsuRede = "",
                    NumeroAutorizacaoCartao = "",
                    Data = reg1.DtaPagto,
                    ValCredito = 0,
                    ValDesconto = 0
                };
                ObterCartoesCreditoReg2Capa1Model(reg2, item, slcBanco, sLcNomeBanco, sLcCliente);
                ObterGrids.Add(sLcCliente);
                vQtdImporta++;
            }
            else
            {
                var sLcCliente = new CartoesCreditoModel()
                {
                    Sequencia = Sequencia,
                    Documento = reg2.Nsu,
                    NsuRede = "",
                    NumeroAutorizacaoCartao = "",
                    Data = reg1.DtaPagto,
                    ValCredito = dLcValCredito,
                    ValDesconto = dLcValDesconto
                };
                ObterCartoesCreditoReg2Capa1Model(reg2, item, slcBanco, sLcNomeBanco, sLcCliente);
                ObterGrids.Add(sLcCliente);
                vQtdImporta++;
            }
        }

        /// <summary>
        /// Sets the same fields as ObterCartoesCreditoModel, plus a zeroed ValDeducao and
        /// ValAcrescimo and an empty Resultado.
        /// </summary>
        private void ObterCartoesCreditoReg2Capa1Model(RegCieloDetalheComprovanteModel reg2, ObterTituloModel item, string slcBanco, string sLcNomeBanco, CartoesCreditoModel obter)
        {
            obter.ValDeducao = 0;
            obter.ValAcrescimo = 0;
            obter.ValLiquido = 0;
            obter.Empresa = item.Empresa;
            obter.Revenda = item.Revenda;
            obter.Titulo = item.Titulo;
            obter.Duplicata = item.Duplicata;
            obter.Cliente = item.Cliente;
            obter.Nome = item.Nome;
            obter.ValTitulo = item.ValTitulo;
            obter.Origem = item.Origem;
            obter.Departamento = item.Departamento;
            obter.Importa = "S";
            obter.Deleta = "S";
            obter.Busca = "S";
            obter.Resultado = "";
            obter.Estabelecimento = reg2.Estab.ToString();
            obter.DtaVenda = reg2.DtaVenda;
            obter.Operacao = Operacao;
            obter.Banco = slcBanco;
            obter.NomeBanco = sLcNomeBanco;
        }

    }
}
