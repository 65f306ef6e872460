/*
 * Collects general helpers for the FuncoesGerais partial class: parsing selection strings into
 * comma lists for SQL, hex-encoded AES text encryption, hour and decimal formatting, masking of
 * plates and names, and lookups that read parameters, discounts, tax codes, working days and
 * payment flags through the inherited base.DbContext with named ":" parameters. Most methods stand
 * alone and share only that context and inherited message fields such as strEmpresa. Encripta and
 * Decripta both funnel into ExecutaCriptografia, UtilizaPagarme first asks UtilizaPayHub, and
 * PegaCodTributacaoPeca reads its row through RetornaCodTributacaoPeca.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Text;
using System.Security.Cryptography;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System.Linq;
using System.Net;
using MelveLin.Infra.Utils;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Seguranca;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Requests.Financeiro.Alcadas;
using MelveLin.DTO.Models.Pecas;
using System.IO;
using System.Data.Common;
using MelveLin.Utils.Extensions;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Turns a hyphen-separated string into a comma list. For GRUPOS it keeps a segment's run
        /// of digits and stops at the first non-digit after it, so "12 AB-34X" gives "12,34". For
        /// MARCAS it yields quoted text. Any other campo returns null.
        /// </summary>
        public string SeparaCodigos(string campo, string informacao)
        {
            string strRet = null;
            string strRetorno = null;
            string[] strCodigo;

            // *** Grupos
            if (campo == "GRUPOS")
            {
                // Segments come from splitting on "-" after trimming the whole input, not each
                // segment.
                strCodigo = informacao.Trim().Split("-");
                foreach (string strInfo in strCodigo)
                {
                    // Loop breaks once the next character is not a digit, so only the first digit
                    // run of each segment reaches strRetorno.
                    for (int iConta = 0; iConta <= strInfo.Length - 1; iConta++)
                    {
                        if (char.IsDigit(strInfo[iConta]))
                        {
                            strRetorno = strRetorno + strInfo[iConta];
                        }
                        if (iConta + 1 <= strInfo.Length - 1)
                        {
                            if (!char.IsDigit(strInfo[iConta + 1]))
                            {
                                break;
                            }
                        }
                    }
                    // The comma is added only once strRetorno holds something, so a leading
                    // segment with no digits adds no empty entry.
                    if (strRetorno is object)
                    {
                        strRetorno = strRetorno + ",";
                    }
                }
                // Removes the trailing comma left by the loop; when nothing was collected
                // strRetorno is still null and null is returned.
                strRet = strRetorno?.Remove(strRetorno.Length - 1);
                return strRet;
            }
            // *** Marcas
            else if (campo == "MARCAS")
            {
                strCodigo = informacao.Trim().Split("-");
                foreach (string strInfo in strCodigo)
                {
                    // A segment starting with a letter is quoted whole. A segment must not be
                    // empty, because strInfo[0] is read without a length check.
                    if (char.IsLetter(strInfo[0]))
                    {
                        strRetorno = strRetorno + AspasSql(strInfo) + ",";
                    }
                    else
                    {
                        // For a segment that starts with digits, the text after the digit run is
                        // quoted and trimmed, so "10AB-CD" gives "'AB','CD'". A segment made only
                        // of digits adds nothing.
                        for (int iConta = 0; iConta <= strInfo.Length - 1; iConta++)
                        {
                            if (iConta + 1 <= strInfo.Length - 1)
                            {
                                if (!char.IsDigit(strInfo[iConta + 1]))
                                {
                                    strRetorno = strRetorno + AspasSql(strInfo.Substring(iConta + 1).Trim()) + ",";
                                    break;
                                }
                            }
                        }
                    }
                }
                // Drops the final comma; null is returned when no segment produced a value.
                strRet = strRetorno?.Remove(strRetorno.Length - 1);
                return strRet;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Separa os códigos para campos múltiplos - [separado por espaços]
        /// </summary>
        /// <param name="campo"></param>
        /// <param name="informacao"></param>
        /// <param name="tipoSplit"></param>
        /// <returns></returns>
        public string SeparaCodigos(string campo, string informacao, string tipoSplit)
        {
            // lcStr stays null until a case appends to it, so a campo matching no case returns
            // null, not an empty string.
            string lcStr = null;
            string[] tmpStr;
            if (informacao.IsNullOrEmpty())
                return "";

            // Only trailing whitespace is trimmed before splitting by tipoSplit; each piece is
            // then split on "." into code and detail parts.
            foreach (string lcInfo in informacao.TrimEnd().Split(tipoSplit))
            {
                tmpStr = lcInfo.Split(".");
                // The comma goes in before the new value and only once lcStr has content, so no
                // trailing comma needs removing.
                if (!string.IsNullOrEmpty(lcStr))
                    lcStr += ",";
                switch (campo ?? "")
                {
                    case "GRUPOS":
                        {
                            // GRUPOS takes the part after the dot, so every piece must contain a
                            // "."; with " " as tipoSplit, "1.10 2.20" gives "10,20".
                            lcStr += tmpStr[1];
                            break;
                        }

                    // CATEGORIA takes the part before the dot, unquoted: "1.10 2.20" gives "1,2".
                    case "CATEGORIA":
                        {
                            lcStr += tmpStr[0];
                            break;
                        }

                    // These fields are text keys, so the part before the dot is wrapped by
                    // AspasSql: "1.10 2.20" gives "'1','2'".
                    case "MARCAS":
                    case "GRUPO_DESCONTO":
                    case "CLASSE_FABRICA":
                    case "LOTE_ECONOMICO":
                    case "FORNECEDOR":
                        {
                            lcStr = lcStr + AspasSql(tmpStr[0]);
                            break;
                        }
                }
            }
            return lcStr;
        }

        /// <summary>
        /// Wraps a value in single quotes and doubles any quote inside, so O'X becomes 'O''X'; null
        /// becomes ''.
        /// </summary>
        private static string AspasSql(string valor)
        {
            return "'" + (valor ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Método estático para criptografar texto
        /// passa como parametro a senha, o texto e o modo
        /// </summary>
        /// <param name="pSenha"></param>
        /// <param name="pTexto"></param>
        /// <param name="pModo"></param>
        /// <returns></returns>
        public static string Encripta(string pSenha, string pTexto, CipherMode pModo)
        {
            return ExecutaCriptografia(pSenha, pTexto, pModo, true);
        }

        /// <summary>
        /// Método estático para descriptografar texto
        /// passa como parametro a senha, o texto e o modo
        /// </summary>
        /// <param name="pSenha"></param>
        /// <param name="pTexto"></param>
        /// <param name="pModo"></param>
        /// <returns></returns>
        public static string Decripta(string pSenha, string pTexto, CipherMode pModo)
        {
            return ExecutaCriptografia(pSenha, pTexto, pModo, false);
        }

        /// <summary>
        /// Shared body of Encripta and Decripta; pEncripta picks the direction. Ciphertext travels
        /// as uppercase hex, two characters per byte.
        /// </summary>
        private static string ExecutaCriptografia(string pSenha, string pTexto, CipherMode pModo, bool pEncripta)
        {
            // The key is the UTF-8 bytes of pSenha used directly, so the password must encode to
            // 16, 24 or 32 bytes or setting Key throws.
            byte[] chave = Encoding.UTF8.GetBytes(pSenha);

            using var crypto = Aes.Create();
            crypto.Key = chave;

            crypto.Mode = pModo;
            // Zero padding fills the last block with 0 bytes, so 5 bytes of text encrypt to 16
            // bytes, which is 32 hex characters.
            crypto.Padding = PaddingMode.Zeros;

            // The transform is created before the mode check; a mode other than ECB still reaches
            // the exception further down.
            var cryptor = (pEncripta) ? crypto.CreateEncryptor() : crypto.CreateDecryptor();

            var textoCrip = "";

            if (pModo == CipherMode.ECB)
            {
                if (pEncripta) //Criptografa
                {
                    var conteudoIntCriptografado = new List<int>();
                    var bytesTexto = Encoding.UTF8.GetBytes(pTexto);
                    // TransformFinalBlock handles the whole input in one call, which suits short
                    // strings held fully in memory.
                    cryptor.TransformFinalBlock(
                        bytesTexto,
                        0,
                        bytesTexto.Length).ToList().ForEach(c =>
                        {
                            conteudoIntCriptografado.Add((int)c);
                        });

                    conteudoIntCriptografado.ForEach(c =>
                    {
                        // Each byte becomes two uppercase hex digits, so byte 10 is written "0A".
                        textoCrip += c.ToString("X2");
                    });
                }
                else //Descriptografa
                {
                    // Reads the hex string two characters at a time at even offsets; the input
                    // must have an even length or the last Substring throws.
                    var conteudoByteAConverter = Enumerable.Range(0, pTexto.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(pTexto.Substring(x, 2), 16))
                         .ToArray();

                    // TrimEnd removes the zero padding, so any 0 characters at the end of the
                    // original text are lost as well.
                    textoCrip = Encoding.UTF8.GetString(cryptor.TransformFinalBlock(conteudoByteAConverter, 0, conteudoByteAConverter.Length)).TrimEnd('\0');
                }
            }
            else
            {
                // ECB is the only mode handled; every other CipherMode ends here.
                throw new BeltaroException("Modo de criptografia não implementado.");
            }

            return textoCrip;
        }

        /// <summary>
        /// Método para remover acentuação e caracteres especiais de uma string.
        /// 
        /// Utilização => Restrições na criação da senha
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string RemoveAcentos(string text)
        {
            StringBuilder sbReturn = new StringBuilder();
            // FormD decomposition splits an accented letter into its base letter plus a combining
            // mark, so "é" becomes "e" followed by the accent.
            var arrayText = text.Normalize(NormalizationForm.FormD).ToCharArray();
            foreach (char letter in arrayText)
            {
                // Only NonSpacingMark characters are dropped; punctuation and symbols pass
                // through, and the result keeps the decomposed form.
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(letter) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    sbReturn.Append(letter);
            }
            return sbReturn.ToString();
        }

        /// <summary>
        /// Obtem a quantidade de casas decimais de um valor
        /// </summary>
        /// <param name="numero">Valor decimal que deseja obter a mascara</param>
        /// <returns>Retorna a quantidade de casas decimais que contem o valor</returns>        
        public string CasasDecimaisByString(decimal numero)
        {
            // Formats with the current culture, so digits are counted only when the text uses ","
            // as the decimal separator; otherwise the result is "0".
            var retorno = numero.ToString();

            var numCasaDecimal = 0;

            if (retorno.Contains(","))
            {
                // Counts the characters after the comma. Decimal keeps trailing zeros, so 1.50m
                // gives "1,50" and the answer is "2".
                numCasaDecimal = retorno.Length - retorno.IndexOf(",") - 1;
            }

            return numCasaDecimal.ToString();
        }

        /// <summary>
        /// Busca e retorna a danfe passada como parametro
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nomeArquivo"></param>
        /// <returns></returns>
        public VisualizaArquivoDanfeModel VisualizaArquivoDanfe(int empresa, int revenda, string nomeArquivo)
        {
            var result = new VisualizaArquivoDanfeModel();
            var revendaModulo = new GerRevendaModulo();
            // The directory comes from the company and branch parameters. It is checked before the
            // file name, so a missing directory is reported first.
            var diretorioParametros = revendaModulo.ObterDiretorioParametrosModel(empresa, revenda);

            if (string.IsNullOrEmpty(diretorioParametros.DirImagemNotaFiscal))
            {
                throw new BeltaroException("Parâmetros de visualização de imagens incorretos.", null, (int)HttpStatusCode.PreconditionFailed);
            }

            if (string.IsNullOrEmpty(nomeArquivo))
            {
                throw new BeltaroException("Necessário informar o nome do arquivo!", null, (int)HttpStatusCode.PreconditionFailed);
            }

            // SegurancaArquivos combines the directory and name, and the file is read only through
            // its CaminhoSeguro.
            var arquivo = new SegurancaArquivos(diretorioParametros.DirImagemNotaFiscal, nomeArquivo);

            // When the file is absent, the model is returned as created, with Result not set to
            // true and Foto not filled.
            if (System.IO.File.Exists(arquivo.CaminhoSeguro))
            {
                result.Foto = File.ReadAllBytes(arquivo.CaminhoSeguro);
                result.Result = true;
            }

            return result;
        }


        /// <summary>
        /// Converte um valor que esta no centesimal (Ex: 0.50 = 30 minutos) em horas (Hora:Minutos:Segundos)
        /// </summary>
        /// <param name="valor"></param>
        /// <returns></returns>
        public string ConverteParaHoras(double valor)
        {
            // Splits the value into whole hours and a hundredths fraction, then turns that
            // fraction into minutes through its text form. For 1.50: hours 1, fraction 0.5,
            // 0.5/100*60 = 0.3, text "0,3", minutes "3" padded to "30", so "01:30:00".
            string? vMinutos = "";
            int? vSegundosDec = 0;
            double? vSegundos = 0;
            double? marcaMinutos = 0;

            //Obtém a parte inteira do valor
            vSegundosDec = Convert.ToInt32(Math.Truncate(valor));
            //Passa somente a parte decimal do valor;
            if (vSegundosDec > 0)
            {
                vSegundos = valor - vSegundosDec;
            }
            else
            {
                vSegundos = valor;
            }

            //O resultado do valor encontrado passa a marcaMinutos para ser quebrado em uma nova retirada da parte decimal.
            //O vSegundos é dividido por 100 e multiplicado por 60
            marcaMinutos = Math.Round((double)(vSegundos / 100) * 60, 2);

            string[] arrayValores;

            // Reading the minutes relies on a "," decimal separator; with any other separator the
            // minutes fall back to "00".
            arrayValores = marcaMinutos.ToString().Split(',');
            if (marcaMinutos.ToString().Contains(','))
            {
                vMinutos = arrayValores[1].ToString();
            }
            else
            {
                vMinutos = "0";
            }

            if (vMinutos == "0")
            {
                vMinutos = "00";
            }


            // A single minute digit is tens, so it is padded on the right: 0.45 gives "45", while
            // 0.3 gives "3" and then "30".
            if (vMinutos.Length < 2)
            {
                vMinutos = vMinutos + "0";
            }

            // Rounding can produce 0.6, which reads as "60" minutes; that rolls into the next
            // hour, so 0.999 gives "01:00:00".
            if (vMinutos == "60")
            {
                vMinutos = "00";
                vSegundosDec = vSegundosDec + 1;
            }

            string retorno;
            retorno = Convert.ToString(vSegundosDec);

            // Hours below 10 get a leading zero, larger ones are written as they are, and seconds
            // are always "00".
            if (vSegundosDec < 10)
            {
                retorno = $"0{vSegundosDec}";
            }

            return $"{retorno}:{vMinutos}:00";
        }

        /// <summary>
        /// Converte um TimeSpan em horas centesimais
        /// </summary>
        /// <param name="hora"></param>
        /// <returns></returns>
        public double ConverteHoraCentesimal(TimeSpan? hora)
        {
            if (hora is null)
                return 0;

            return Math.Round(hora.Value.TotalMinutes.ToString().ToDouble() / 60, 2);
        }

        /// <summary>
        /// Retorna o desconto de um lote economico
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="itemEstoque"></param>
        /// <param name="loteEconomico"></param>
        /// <returns></returns>
        public decimal DescontoLoteEconomico(int empresa, int itemEstoque, int loteEconomico)
        {
            // The lot comes from the item's own LOTE_ECONOMICO column, joined by company; COALESCE
            // turns any missing discount into 0.
            var strSql = @"SELECT COALESCE(PLE.DESCONTO_1, 0) AS desconto1, 
                                        COALESCE(PLE.DESCONTO_2, 0) AS desconto2, 
                                        COALESCE(PLE.DESCONTO_3, 0) AS desconto3, 
                                        COALESCE(PLE.DESCONTO_4, 0) AS desconto4, 
                                        COALESCE(PLE.DESCONTO_5, 0) AS desconto5 
                                 FROM PEC_ITEM_ESTOQUE PIE 
                                 INNER JOIN PEC_LOTE_ECONOMICO PLE ON (PIE.EMPRESA = PLE.EMPRESA) AND (PIE.LOTE_ECONOMICO = PLE.COD_LOTE) 
                                 WHERE PIE.EMPRESA = :empresa 
                                 AND PIE.ITEM_ESTOQUE = :itemEstoque";

            var loteEco = base.DbContext.Obter<PecLotesEconomicoModel>(strSql, new { empresa, itemEstoque });

            if (loteEco != null)
            {
                // loteEconomico chooses which of the five discount columns to return (1 to 5). Any
                // other number, or no matching item, gives zero.
                switch (loteEconomico)
                {
                    case 1:
                        return (decimal)loteEco.desconto1;
                    case 2:
                        return (decimal)loteEco.desconto2;
                    case 3:
                        return (decimal)loteEco.desconto3;
                    case 4:
                        return (decimal)loteEco.desconto4;
                    case 5:
                        return (decimal)loteEco.desconto5;
                    default:
                        return Decimal.Zero;
                }
            }

            return Decimal.Zero;
        }

        /// <summary>
        /// Obtém e retorna a quantidade de dias úteis no período informado
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mes"></param>
        /// <param name="ano"></param>
        /// <returns></returns>
        public double DiasUteisEmpRev(int empresa, int revenda, int mes, int ano)
        {
            var qtdeUteis = 0.0;
            // The period runs from the date built from 1, mes and ano to one month later minus one
            // day, so a start on 1 March ends on 31 March.
            var dataInicio = new DateTimeBeltaro(1, mes, ano).ToDateTime();
            var dataFim = dataInicio.AddMonths(1).AddDays(-1);

            var strSql = @"SELECT VALOR_MEIO_TURNO FROM PEC_PARAMETRO 
                        WHERE EMPRESA = :empresa
                          AND REVENDA = :revenda ";

            // VALOR_MEIO_TURNO is the weight given to each day marked as a half shift.
            var VALOR_MEIO_TURNO = base.DbContext.ExecuteScalar<double>(strSql, new { empresa, revenda });

            var data = new GerCalendario().RetornaListaTipoDataPeriodo(empresa, revenda, dataInicio, dataFim);
            // An empty calendar for the period fails with HTTP 412 instead of returning zero days.
            if (data.Count == 0)
            {
                throw new BeltaroException($"[Erro 2043] Emp/Rev/Mes/Ano [{empresa + "." + revenda}] [{mes}] [{ano}] não possui calendário definido.", null, (int)HttpStatusCode.PreconditionFailed);
            }
            foreach (var item in data)
            {
                // Days typed "1" or "2" add the half-shift weight, "N" adds a full day, and any
                // other type adds nothing. For example, 20 "N" days plus 4 "1" days at 0.5 gives
                // 22.
                if (item == "1" || item == "2")
                {
                    qtdeUteis += VALOR_MEIO_TURNO;
                }
                else if (item == "N")
                {
                    qtdeUteis += 1;
                }
            }
            return qtdeUteis;
        }

        /// <summary>
        /// Retorna se o paramero ENCERRAR_OS_POR_SOLICITACAO é igual a 'S' (somente para Scania)
        /// </summary>
        /// <param name="empresa">Empresa para a consulta</param>
        /// <param name="revenda">Revenda para a consulta</param>
        /// <returns></returns>
        public bool EncerrarOsPorSolicitacaoScania(int empresa, int revenda)
        {
            // The parameter table is read only when the branch's Marca is "SCA"; every other brand
            // returns false without a query.
            var isScania = new GerRevendaModulo(empresa, revenda).Marca == "SCA";

            bool result = false;

            if (isScania)
            {
                var sql = @"select coalesce(ENCERRAR_OS_POR_SOLICITACAO, 'N')
                                  from OFI_PARAMETRO
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda";
                try
                {
                    // COALESCE maps a null column to 'N'; only the exact value "S" counts as true.
                    result = base.DbContext.ObterScalar<string>(sql, new { empresa, revenda }) == "S";
                }
                catch (Exception)
                {
                    // Any failure of the query is treated as the option being off.
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Retorna UF da Revenda
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public string RetornoUfRevenda(int empresa, int revenda)
        {
            // Zero for either key is rejected with HTTP 412 before any query runs; the company
            // check comes first.
            if (empresa == 0)
                throw new BeltaroException(strEmpresa, null, (int)HttpStatusCode.PreconditionFailed);
            if (revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!", null, (int)HttpStatusCode.PreconditionFailed);

            var strSql = @"SELECT UF FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            return base.DbContext.ExecuteScalar<string>(strSql, new { empresa, revenda });
        }

        /// <summary>
        /// Valida caracteres da tela de migração de série
        /// </summary>
        /// <param name="caracteres">Parâmetro a ser validado</param>
        /// <returns></returns>
        public static bool SerieKeyPress(string caracteres)
        {
            var ret = false;
            if (RemoverCaracteresEspeciais(caracteres) != caracteres)
                ret = true;

            return ret;
        }
        private static string RemoverCaracteresEspeciais(string input)
        {
            // Character class of removed symbols; letters, digits and spaces are not in it and are
            // never removed.
            var rgx = "[´§ªº°.¨,@!#$%^&`~*()\\-_+=|/<>\"\";:\\[\\]{}'']";
            return RegexExtensions.Replace(input, rgx, "");
        }

        /// <summary>
        /// Returns true only when USA_PAYHUB is 'S' and USR_PAYHUB is filled but UtilizaPayHub
        /// finds the remaining credential or URL columns incomplete.
        /// </summary>
        public bool UtilizaPagarme(int empresa, int revenda)
        {
            var utilizaPayHub = UtilizaPayHub(empresa, revenda);

            // A fully configured setup, as judged by UtilizaPayHub, always excludes this option.
            if (utilizaPayHub)
            {
                return false;
            }

            var strSql = @" select USA_PAYHUB as UsaPayhub,
			                            USR_PAYHUB as UsrPayHub
                                   from GER_REVENDA
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda ";

            var dadosRevenda = base.DbContext.Obter<DadosRevendaModel>(strSql, new { empresa, revenda });

            // Flag 'S' with a blank user returns false; a flag other than 'S' leaves utilizaPayHub
            // false.
            if (dadosRevenda.UsaPayHub == 'S')
            {
                utilizaPayHub = true;

                if (string.IsNullOrWhiteSpace(dadosRevenda.UsrPayHub))
                {
                    return false;
                }
            }

            return utilizaPayHub;
        }

        public bool UtilizaPayHub(int empresa, int revenda)
        {
            var strSql = $@" SELECT 
							gr.USA_PAYHUB as UsaPayHub,
							gr.USR_PAYHUB as UsrPayHub,
							gr.PWD_PAYHUB as PwdPayHub,
							gr.URL_CREDENCIAL_PAYHUB as UrlCredencialPayHub,
							gr.URL_ENVIO_PAGTO_PAYHUB as UrlEnvioPagtoPayhub,
							gr.URL_BUSCA_PAGTO_PAYHUB as UrlBuscaPagtoPayhub
						FROM GER_REVENDA gr 
						WHERE gr.EMPRESA = :empresa and 
							  gr.REVENDA = :revenda  ";

            var dadosRevenda = base.DbContext.Obter<DadosRevendaModel>(strSql, new { empresa, revenda });

            // All six conditions must hold: the flag equals 'S' and the user, password and three
            // URL columns are non-blank. Any single gap returns false.
            if (dadosRevenda.UsaPayHub == 'S' &&
                !string.IsNullOrWhiteSpace(dadosRevenda.UsrPayHub) &&
                !string.IsNullOrWhiteSpace(dadosRevenda.PwdPayHub) &&
                !string.IsNullOrWhiteSpace(dadosRevenda.UrlCredencialPayHub) &&
                !string.IsNullOrWhiteSpace(dadosRevenda.UrlEnvioPagtoPayhub) &&
                !string.IsNullOrWhiteSpace(dadosRevenda.UrlBuscaPagtoPayhub))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Seleciona as Marcas da Revenda
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="usuario"></param>
        /// <returns></returns>
        public SelRegistro SelRegistroBuscaMarcaUsuario(int menu, int usuario)
        {
            string strSql;

            // User 0, or a user for whom BuscaGrupo returns 0, sees every brand. Other users see
            // only the brands of the branches linked to them for the given menu in
            // GER_USUARIO_MENU.
            if (usuario == 0 || BuscaGrupo(usuario) == 0)
            {
                strSql = @"SELECT DISTINCT GR.MARCA, 
                                               M.NOME_MARCA 
                                          FROM GER_REVENDA GR 
                                    INNER JOIN GER_MARCA M 
                                            ON (M.MARCA = GR.MARCA) 
                                      ORDER BY GR.MARCA";
            }
            else
            {
                strSql = @"SELECT DISTINCT GR.MARCA, 
                                               M.NOME_MARCA 
                                          FROM GER_USUARIO_MENU GUM 
                                    INNER JOIN GER_REVENDA GR 
                                            ON (GR.EMPRESA = GUM.EMPRESA AND
                                                GR.REVENDA = GUM.REVENDA)
                                    INNER JOIN GER_MARCA M 
                                            ON (M.MARCA = GR.MARCA) 
                                         WHERE GUM.USUARIO = :usuario 
                                           AND GUM.MENU = :menu 
                                      ORDER BY GR.MARCA";
            }

            #region [[ CONFIGURACAO DO SELREGISTRO ]]
            // Two columns keyed by "Código", single choice, "." between fields and "," between
            // records; the "." field separator matches the split done by the three-argument
            // SeparaCodigos.
            var SelRegistro = new SelRegistro
            {
                Colunas = new string[] { "Código", "Descrição" },
                fChaveTipoString = false,
                fCampoChave = "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = strSql,
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = string.Empty
            };

            #endregion

            // execute is called before returning, so the caller receives the object after it has
            // run the query.
            SelRegistro.execute();

            return SelRegistro;
        }

        /// <summary>
        /// Obtem o código de tributação da peça
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="itemEstoque"></param>
        /// <param name="entradaSaida"></param>
        /// <param name="basePis"></param>
        /// <param name="baseCofins"></param>
        /// <returns></returns>
        public int PegaCodTributacaoPeca(int empresa, int itemEstoque, char entradaSaida, ref decimal? basePis, ref decimal? baseCofins, IDbTransaction transaction = null)
        {
            // The row is read with the caller's transaction, so it can see changes not yet
            // committed in that transaction.
            var itenEstoque = RetornaCodTributacaoPeca(empresa, itemEstoque, transaction);

            int result = 0;

            // When no row is found, the result is 0 and the caller's basePis and baseCofins keep
            // their incoming values.
            if (itenEstoque != null)
            {
                // 'E' selects the entry code; any other character selects the exit code. The cast
                // requires the returned object to be a PecItemEstoqueModel at run time.
                result = (entradaSaida == 'E') ? ((PecItemEstoqueModel)itenEstoque).CodigoTributacaoE : ((PecItemEstoqueModel)itenEstoque).CodigoTributacaoS;
                basePis = itenEstoque.BasePis;
                baseCofins = itenEstoque.BaseCofins;
            }
            return result;
        }

        /// <summary>
        /// Retorna o código de tributação da peça passada por parâmetro
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="itemEstoque"></param>
        /// <returns></returns>
        public PecItemEstoque RetornaCodTributacaoPeca(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            var strSql = @" select CODIGO_TRIBUTACAO_E CodigoTributacaoE,
                                 CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                 BASE_PIS BasePis,
                                 BASE_COFINS BaseCofins
                         from   PEC_ITEM_ESTOQUE 
                             where  EMPRESA = :empresa
                             and    ITEM_ESTOQUE = :itemEstoque";

            return base.DbContext.Obter<PecItemEstoque>(strSql, new { empresa, itemEstoque }, transaction);
        }

        /// <summary>
        /// Retorna parametro de ativação se não existe retorna N
        /// </summary>
        /// <returns></returns>
        public bool ObterSeExisteParametroNaGerParamCoringa(string parametro, int? empresa= null, int? revenda = null)
        {
            try
            {
                // The LIKE pattern wraps the name in "%", so it also matches any parameter whose
                // name merely contains the text.
                string filtro = "%" + parametro + "%";

                string sql = "SELECT VALOR FROM GER_PARAM_CORINGA where PARAMETRO like :filtro";
                
                // Company and branch filters are added only when given, so null means any company
                // or branch, and the first value returned decides.
                if(empresa is not null)
                    sql += " and EMPRESA = :empresa";

                if (revenda is not null)
                    sql += " and REVENDA = :revenda";

                char? valor = base.DbContext.ExecuteScalar<char?>(sql, new { filtro, empresa, revenda });

                // A missing value counts as 'N'; only 'S' gives true, and any exception also gives
                // false.
                return valor.GetValueOrDefault('N') == 'S';
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retorna o valor do parâmetro; se não existe retorna null
        /// </summary>
        /// <returns></returns>
        public string ObterParametroNaGerParamCoringa(string parametro, int? empresa = null, int? revenda = null)
        {
            try
            {
                // Same contains-style match and optional filters as
                // ObterSeExisteParametroNaGerParamCoringa, but returns the raw VALOR, or null on
                // no row or on error.
                string filtro = "%" + parametro + "%";

                string sql = "SELECT VALOR FROM GER_PARAM_CORINGA where PARAMETRO like :filtro";

                if (empresa is not null)
                    sql += " and EMPRESA = :empresa";

                if (revenda is not null)
                    sql += " and REVENDA = :revenda";

                return base.DbContext.ExecuteScalar<string>(sql, new { filtro, empresa, revenda });
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws with HTTP 412: company, model year,
        /// model, then edition.
        /// </summary>
        public void ValidaParametro(int empresa, int anoModelo, string modelo, char edicao)
        {
            if (empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, (int)HttpStatusCode.PreconditionFailed);
            }
            else
            {
                if (anoModelo == 0)
                {
                    throw new BeltaroException(strAnoModelo, null, (int)HttpStatusCode.PreconditionFailed);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(modelo))
                        throw new BeltaroException(strModelo, null, (int)HttpStatusCode.PreconditionFailed);
                    else
                    {
                        // A char's text is never empty, so only a whitespace edition such as ' '
                        // fails this check.
                        if (string.IsNullOrWhiteSpace(edicao.ToString()))
                            throw new BeltaroException(strEdicao, null, (int)HttpStatusCode.PreconditionFailed);
                    }
                }
            }
        }

        /// <summary>
        /// Same order of checks as ValidaParametro, but null also fails; a null edicao turns into
        /// an empty string and is rejected.
        /// </summary>
        public void ValidaParametroOrigem(int? empresa, int? anoModelo, string modelo, char? edicao)
        {
            if (empresa == null || empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, (int)HttpStatusCode.PreconditionFailed);
            }
            else
            {
                if (anoModelo == null || anoModelo == 0)
                {
                    throw new BeltaroException(strAnoModelo, null, (int)HttpStatusCode.PreconditionFailed);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(modelo))
                        throw new BeltaroException(strModelo, null, (int)HttpStatusCode.PreconditionFailed);
                    else
                    {
                        if (string.IsNullOrWhiteSpace(edicao.ToString()))
                            throw new BeltaroException(strEdicao, null, (int)HttpStatusCode.PreconditionFailed);
                    }
                }
            }
        }

        /// <summary>
        /// Verifica se é marca valida para utilização do integracaolincense na veiculoModulo,
        /// Adicionada RALRETOR por conta do Softway que é administrado pela Ralretor para utilização e necessita passar pela validação do cavaco
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public static bool ValidaMarca(int empresa, int revenda)
        {
            // True only for the six brand codes listed; every other Marca gives false.
            var marca = new GerRevendaModulo(empresa, revenda).Marca;

            return marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP" || marca == "PEUG" || marca == "CITR" || marca == "VW";
        }

        /// <summary>
        /// Replaces all but the last four characters with '*': "ABC1D23" becomes "***1D23". Inputs
        /// of four characters or fewer come back unchanged.
        /// </summary>
        public static string AjustaPlacaLgpd(string placa)
        {
            var lcPlacaLgpd = "";

            for (int i = 0; i < placa.Length; i++)
            {
                if (i < placa.Length - 4)
                {
                    lcPlacaLgpd += "*";
                }
                else
                {
                    lcPlacaLgpd += placa[i].ToString();
                }
            }

            return lcPlacaLgpd;
        }

        public static string AjustaNomeClienteLgpd(string pNome, string sLcMarca = "")
        {
            // Keeps the name's characters up to the first space; with a leading space the first
            // part is empty.
            var tmpStrNomeCliente = pNome.TrimStart();
            var lgMask = "";

            var lgNumeroLetras = false;
            for (var lgIndex = 0; lgIndex < pNome.Length; lgIndex++)
            {
                if (!lgNumeroLetras)
                {
                    if (pNome[lgIndex] != ' ')
                    {
                        lgMask += pNome[lgIndex].ToString();
                    }

                    if (pNome[lgIndex] == ' ')
                    {
                        lgNumeroLetras = true;
                    }
                }
            }

            // For this brand value, the initial of the last word and a dot are added: "AAA BBB
            // CCC" gives "AAA C.". A single-word name gets no suffix.
            if (sLcMarca == "RENNOTIA")
            {
                tmpStrNomeCliente = pNome.TrimEnd();
                var lcPosLastSPA = tmpStrNomeCliente.Length;
                while (lcPosLastSPA > 0 && tmpStrNomeCliente[lcPosLastSPA - 1] != ' ') lcPosLastSPA--;
                if (lcPosLastSPA > 0)
                {
                    lgMask = lgMask + " " + tmpStrNomeCliente[lcPosLastSPA].ToString() + ".";
                }
            }

            return lgMask;
        }


        /// <summary>
        /// Obtém um parâmetro de uma determinada tabela, Ex: "SELECT CIDADE FROM GER_REVENDA WHERE EMPRESA = 5 AND REVENDA = 1"
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="parametro"></param>
        /// <param name="tabela"></param>
        /// <returns></returns>
        public string ObterParametro(int empresa, int revenda, string parametro, string tabela, DbTransaction transaction = null)
        {
            if (string.IsNullOrEmpty(parametro) || string.IsNullOrEmpty(tabela))
            {
                return "";
            }

            // Column and table must start with a letter or underscore and use only letters,
            // digits, "_" and "."; anything else, such as text with spaces or semicolons, returns
            // "".
            var identificadorValido = new Regex(@"^[A-Za-z_][A-Za-z0-9_\.]*$");
            if (!identificadorValido.IsMatch(parametro) || !identificadorValido.IsMatch(tabela))
            {
                return "";
            }

            // Only the checked identifiers are placed into the text; company and branch are passed
            // as bound parameters. The optional transaction is passed on to the query.
            string strSql = $@"SELECT {parametro} 
                           FROM {tabela} 
                          WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda";

            return base.DbContext.ObterScalar<string>(strSql, parameters: new { empresa, revenda }, transaction: transaction);
        }
    }
}
