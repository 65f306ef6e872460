/*
 * Parses a Base64 bank statement in a fixed-width layout into entries for reconciliation. Each
 * field's 1-based start and end columns, the date format, the decimal places and the debit/credit
 * markers come from the bank's parameter record. Every field reader goes through obterTextoDaLinha
 * and adds problems to a shared ExceptionList instead of throwing, so one pass collects all errors
 * in a file. Messages are raised at three checkpoints: input checks before decoding, unmatched
 * lines only when no detail line was found, and field errors at the very end, after which the
 * response carries the entries and the earliest and latest entry dates.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Text;
using static MelveLin.Infra.Modulos.BaseModulo;

namespace MelveLin.Financeiro.Modulos
{
    public class ConciliacaoExtratoBancarioModulo
    {
        public ConciliacaoExtratoBancarioModulo()
        {

        }

        public ConciliacaoExtratoBancarioUploadResponse LerArquivoDeExtratoBancario(ConciliacaoExtratoBancarioUploadRequest arquivo)
        {
            var exceptions = new ExceptionList();

            // Both bounds start at the extremes so the first detail line sets them; if no detail
            // line is added, the method raises before these values are returned.
            var response = new ConciliacaoExtratoBancarioUploadResponse()
            {
                DataIncioEmissao = DateTime.MaxValue,
                DataFimEmissao = DateTime.MinValue,
                ExtratoBancario = new List<ArquivoExtratoBancario>(),
            };

            if (arquivo == null)
            {
                exceptions.AddMessage("Nenhum parâmetro informado.");
            }
            else
            {
                if (arquivo.Banco < 0)
                {
                    exceptions.AddMessage("Banco não informado.");
                }

                if (arquivo.NroBanco < 0)
                {
                    exceptions.AddMessage("Nro. Banco não informado.");
                }

                if (string.IsNullOrWhiteSpace(arquivo.ExtratoBancario))
                {
                    exceptions.AddMessage("Arquivo vazio, não será processado.");
                }
            }
            // Must run before anything reads arquivo, since a null request only adds a message
            // above.
            exceptions.RaiseBeltaroException();

            // Fetches the layout for the bank number; the readers below call .Value on its
            // positions, so each one must be filled in that record.
            var parametro = new FinMntParametroExtratoModulo().ObterEValidarParametroBanco(arquivo.NroBanco);

            var arquivoDecodificado = Convert.FromBase64String(arquivo.ExtratoBancario);
            var arquivoTexto = Encoding.UTF8.GetString(arquivoDecodificado);
            // Splitting on line feed alone leaves a carriage return at the end of CRLF lines,
            // which is removed below.
            string[] linhas = arquivoTexto.Split("\n");

            if (string.IsNullOrWhiteSpace(arquivoTexto) || linhas.Length == 0)
            {
                exceptions.AddMessage("Arquivo vazio, não será processado.");
                exceptions.RaiseBeltaroException();
            }

            var exceptionListValidador = new ExceptionList();
            for (int indice = 0; indice < linhas.Length; indice++)
            {
                var linha = linhas[indice].Replace("\n", "").Replace("\r", "");

                // Blank lines, such as the empty piece after a trailing line feed, are skipped
                // without a message.
                if (!string.IsNullOrWhiteSpace(linha))
                {
                    var tipo = obterTextoDaLinha(ref exceptions, linha, indice, "Identificação de Detalhe", parametro.IniIdDetalhe.Value, parametro.FimIdDetalhe.Value);
                    // Only lines whose identifier matches IdDetalhe become entries; headers,
                    // trailers and any other lines go to the separate validator list.
                    if (tipo.Trim().Equals(parametro.IdDetalhe))
                    {
                        var arquivoExtrato = new ArquivoExtratoBancario()
                        {
                            Documento = obterTextoDaLinha(ref exceptions, linha, indice, "Documento", parametro.IniDocumento.Value, parametro.FimDocumento.Value),
                            Historico = obterTextoDaLinha(ref exceptions, linha, indice, "Histórico", parametro.IniHistorico.Value, parametro.FimHistorico.Value),
                            Data = obterDataDaLinha(ref exceptions, linha, indice, "Data", parametro.IniData.Value, parametro.FimData.Value, parametro),
                            Valor = obterValorDaLinha(ref exceptions, linha, indice, "Valor", parametro.IniValor.Value, parametro.FimValor.Value, parametro),
                            PagarReceber = obterCharDaLinha(ref exceptions, linha, indice, "Débito/Crédito", parametro.PosDebitoCredito.Value, parametro.PosDebitoCredito.Value, parametro),
                            IdCredito = parametro.IdCredito.Value,
                            IdDebito = parametro.IdDebito.Value,
                            SeqTitulo = 0
                        };

                        response.ExtratoBancario.Add(arquivoExtrato);

                        if (response.DataIncioEmissao > arquivoExtrato.Data)
                        {
                            response.DataIncioEmissao = arquivoExtrato.Data;
                        }

                        if (response.DataFimEmissao < arquivoExtrato.Data)
                        {
                            response.DataFimEmissao = arquivoExtrato.Data;
                        }
                    }
                    else
                    {
                        exceptionListValidador.AddMessage($"A linha {indice + 1} do arquivo está com o parâmetro de conciliação de extrato " +
                            $"'Identificação de Detalhe -> Identificador = {parametro.IdDetalhe}' " +
                            $"diferente do retornado no arquivo = '{tipo}' na posição [{parametro.IniIdDetalhe.Value} - {parametro.FimIdDetalhe.Value}].");
                    }
                }
            }

            // Unmatched lines fail the file only when not a single detail line was found, raising
            // 412 with one message per line; otherwise they are ignored.
            if (response.ExtratoBancario.Count == 0)
            {
                exceptionListValidador.RaiseBeltaroException(System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Field errors are raised only now, so the caller sees every bad field of every detail
            // line at once.
            exceptions.RaiseBeltaroException();

            return response;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the field is blank or any part is invalid; a blank field
        /// adds no message of its own.
        /// </summary>
        private DateTime obterDataDaLinha(ref ExceptionList exception, string linha, int indiceLinha, string nomeCampo, int inicio, int fim, FinMntParametroExtratoModel config)
        {
            DateTime data = DateTime.MinValue;
            var dado = obterTextoDaLinha(ref exception, linha, indiceLinha, nomeCampo, inicio, fim);

            if (!string.IsNullOrWhiteSpace(dado))
            {
                int dia = obterInteiroDaLinha(ref exception, dado, indiceLinha, $"{nomeCampo}: Formato [d]", config, 'd');
                int mes = obterInteiroDaLinha(ref exception, dado, indiceLinha, $"{nomeCampo}: Formato [m]", config, 'm');
                int ano = obterInteiroDaLinha(ref exception, dado, indiceLinha, $"{nomeCampo}: Formato [a]", config, 'a');

                if (dia > 0 && mes > 0 && ano > 0)
                {
                    // Month and year are checked first because DaysInMonth throws outside those
                    // ranges, so day 31 with month 2 produces a message instead of an exception.
                    if (mes <= 12 && ano <= 9999 && dia <= DateTime.DaysInMonth(ano, mes))
                    {
                        data = new DateTime(ano, mes, dia);
                    }
                    else
                    {
                        exception.AddMessage($"A linha {indiceLinha + 1} do arquivo está com a '{nomeCampo}' inválida '{dado}'.");
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Finds the part's columns inside the date text from FormatoData, ignoring case: with
        /// 'ddmmaaaa', 'd' maps to columns 1-2, 'm' to 3-4 and 'a' to 5-8. A letter missing from
        /// the format gives columns 0-0, which adds an out-of-range message and yields 0.
        /// </summary>
        private int obterInteiroDaLinha(ref ExceptionList exception, string dado, int indiceLinha, string nomeCampo, FinMntParametroExtratoModel config, char letra)
        {
            int inicio = config.FormatoData.ToLower().IndexOf(letra) + 1;
            int fim = config.FormatoData.ToLower().LastIndexOf(letra) + 1;

            var resultado = obterTextoDaLinha(ref exception, dado, indiceLinha, nomeCampo, inicio, fim);

            // A zero or unparsable part returns 0 with a message, which makes the caller skip
            // building the date.
            if (string.IsNullOrWhiteSpace(resultado) || !int.TryParse(resultado, out int retorno) || retorno <= 0)
            {
                retorno = 0;
                exception.AddMessage($"A linha {indiceLinha + 1} do arquivo está com a '{nomeCampo}' inválida '{resultado}'.");
            }

            return retorno;
        }

        /// <summary>
        /// Strips both separators and treats the digits as an integer scaled by DecimalValor:
        /// '1.234,56' becomes 123456, and with DecimalValor 2 that is 1234.56.
        /// </summary>
        private decimal obterValorDaLinha(ref ExceptionList exception, string linha, int indiceLinha, string nomeCampo, int inicio, int fim, FinMntParametroExtratoModel config)
        {
            decimal valor = 0m;
            var dado = obterTextoDaLinha(ref exception, linha, indiceLinha, nomeCampo, inicio, fim);
            dado = dado.Trim().Replace(",", "").Replace(".", "");
            if (!string.IsNullOrWhiteSpace(dado) && decimal.TryParse(dado, out valor) && valor >= 0)
            {
                long divisor = 10;
                // Cases 1 to 9 set divisor to 10 raised to the power of DecimalValor.
                switch (config.DecimalValor.Value)
                {
                    case 1:
                        divisor = 10;
                        break;
                    case 2:
                        divisor = 100;
                        break;
                    case 3:
                        divisor = 1000;
                        break;
                    case 4:
                        divisor = 10000;
                        break;
                    case 5:
                        divisor = 100000;
                        break;
                    case 6:
                        divisor = 1000000;
                        break;
                    case 7:
                        divisor = 10000000;
                        break;
                    case 8:
                        divisor = 100000000;
                        break;
                    case 9:
                        divisor = 1000000000;
                        break;
                }

                valor = valor / divisor;
            }
            else
            {
                exception.AddMessage($"A linha {indiceLinha + 1} do arquivo está com o campo '{nomeCampo}' inválido '{dado}'.");
            }

            return valor;
        }

        /// <summary>
        /// Called with the same start and end, so it reads a single column. The debit marker maps
        /// to 'P' and the credit marker to 'R', with debit checked first. Anything else adds a
        /// message and returns '\0'.
        /// </summary>
        private char obterCharDaLinha(ref ExceptionList exception, string linha, int indiceLinha, string nomeCampo, int inicio, int fim, FinMntParametroExtratoModel config)
        {
            var dado = obterTextoDaLinha(ref exception, linha, indiceLinha, nomeCampo, inicio, fim);

            if (!string.IsNullOrWhiteSpace(dado) && dado.Length == 1)
            {
                if (dado[0] == config.IdDebito.Value || dado[0] == config.IdCredito.Value)
                {
                    return (dado[0] == config.IdDebito.Value) ? 'P' : 'R';
                }
            }

            exception.AddMessage($"A linha {indiceLinha + 1} do arquivo está com o campo '{nomeCampo}' inválido '{dado}'.");

            return '\0';
        }

        /// <summary>
        /// Cuts the 1-based, inclusive column range [inicio, fim] out of linha, so columns 5 to 12
        /// give Substring(4, 8). An end past the line is shortened to the line length without a
        /// message, so the same columns on a 10-character line give Substring(4, 6). Only a start
        /// below 1 is reported, and a range that cannot be taken returns an empty string.
        /// </summary>
        private string obterTextoDaLinha(ref ExceptionList exception, string linha, int indiceLinha, string nomeCampo, int inicio, int fim)
        {
            string mensagemErro = $"A linha {indiceLinha + 1} do arquivo está com o parâmetro de conciliação de extrato '{nomeCampo} = [{inicio} - {fim}]' fora do limite do arquivo.";
            if (inicio - 1 < 0)
            {
                exception.AddMessage(mensagemErro);
            }

            if (fim > linha.Length)
            {
                fim = linha.Length;
            }

            if (inicio - 1 >= 0 && (fim - inicio) + 1 <= linha.Length)
            {
                return linha.Substring(inicio - 1, (fim - inicio) + 1);
            }

            return string.Empty;
        }
    }
}
