/*
 * Builds the MEF export file for one company, dealer, year and month. It chooses the 2013 or 2012
 * MEF module from the model type, loads that month's records and the account list for the chosen
 * vehicle type, and writes a header line, one line per listed account that has a record, and a
 * trailer line. All of these go into the shared rows buffer through the shared layout. After that
 * it records the transmission under account 99999, puts the base64 file on logExecucao and only
 * then calls ProximoNomeArquivo a second time. ObterExecucaoMef drives the run and calls
 * GerarMefLinhaContas once per matching account.
 */
using Confluent.Kafka;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Fabrica;
using MelveLin.DTO.Interfaces.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Gerencial;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca;
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RennotiaMontaTransmissaoModulo
    {
        #region [ MEF ]

        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoMef(int empresa, int revenda, ParametrosExecucaoMef parametros)
        {
            string mefLinhaInicio = "MEF_LINHA_INICIO";
            string mefLinhaFinal = "MEF_LINHA_FINAL";

            if (!parametros.ConfirmaTrasmissaoMef)
            {
                throw new BeltaroParametrosRequestInvalidos($"[Erro 2385] É necessário preencher o(s) campo(s) {"Confirma transmissão do M.E.F."}.");
            }

            IRennotiaMefModulo rennotiaMefModulo;
            List<RennotiaMefModel> listaMef;
            // Only MEF2013 selects RennotiaMefModulo. Every other TipoModelo value goes to the
            // 2012 module, which then also supplies the account lists below.
            if (parametros.TipoModelo == (int)TipoModelo.MEF2013)
            {
                rennotiaMefModulo = new RennotiaMefModulo();
                listaMef = rennotiaMefModulo.ObterListaMef(empresa, revenda, parametros.Ano, parametros.Mes);
            }
            else
            {
                rennotiaMefModulo = new RennotiaMef2012Modulo();
                listaMef = rennotiaMefModulo.ObterListaMef(empresa, revenda, parametros.Ano, parametros.Mes);
            }

            List<int> listaContas;
            if (parametros.TipoMef == (int)TipoMef.Automoveis)
            {
                listaContas = rennotiaMefModulo.ObterListaContasAutomoveis();
            }
            else
            {
                listaContas = rennotiaMefModulo.ObterListaContasCaminhoes();
            }

            // An empty month returns early with only a log message. No file is produced and no
            // 99999 control record is written.
            if (!listaMef.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo.",
                });

                return logExecucao;
            }

            int contadorMef = 0;
            // The name is read here with the third argument false and read again with true only at
            // the very end, after the file has been built. An exception in between means that
            // second call is never made.
            string nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, false, false);
            SetRennotiaParametro(empresa, revenda);
            layout.FromDb("RENNOTIA", mefLinhaInicio, mefLinhaFinal);

            rows.AppendLine(layout.RegistroByName(mefLinhaInicio).Linha);

            // Lines follow the order of listaContas, not of listaMef. Listed accounts with no
            // record this month are skipped, and records whose account is not listed never reach
            // the file.
            foreach (int conta in listaContas)
            {
                RennotiaMefModel mefModel = listaMef.Find(x => x.Codigo == conta);
                if (mefModel != null)
                {
                    GerarMefLinhaContas(mefModel);
                    contadorMef++;
                }
            }

            // Account 99999 marks the transmission. If the month already has one, it is updated
            // with the current NumTransmissao; otherwise a new one is inserted with NumTransmissao
            // + 1 and value 0. NumTransmissao must have a value, or .Value throws
            // InvalidOperationException.
            if (listaMef.Exists(x => x.Codigo == 99999))
            {
                rennotiaMefModulo.AtualizaMefTransmitido(empresa, revenda, parametros.Ano, parametros.Mes, parametros.NumTransmissao.Value, null);
            }
            else
            {
                rennotiaMefModulo.InserirMef(new RennotiaMefModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    AnoRef = parametros.Ano,
                    MesRef = parametros.Mes,
                    Codigo = 99999,
                    NumTransmissao = parametros.NumTransmissao.Value + 1,
                    Valor = 0,
                    DtaTransmissao = DateTime.Now
                });
            }

            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "MEF",
                Descricao = "M.E.F. " + (parametros.TipoMef == (int)TipoMef.Automoveis ? string.Empty : "2012") + " - Movimento Econômico Financeiro",
                Data = DateTime.Now,
                Transmitidos = listaMef.Count.ToString()
            });

            // The total is the account lines written plus the header and trailer, so 3 account
            // lines give 5.
            layout.RegistroByName(mefLinhaFinal).FieldByName("TOTALREGISTROS").Value = contadorMef + 2;
            layout.RegistroByName(mefLinhaFinal).FieldByName("DTA_TRANSMISSAO").Value = DateTime.Now;
            layout.RegistroByName(mefLinhaFinal).FieldByName("HORA_TRANSMISSAO").Value = DateTime.Now;

            rows.AppendLine(layout.RegistroByName(mefLinhaFinal).Linha);
            AdicionaArquivoControle(empresa, revenda, "MEF", nomeArquivo);

            logExecucao.Arquivo = ObterArquivoBase64();
            logExecucao.NomeArquivo = nomeArquivo;
            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "MEF",
                Descricao = "Arquivo: " + nomeArquivo,
            });

            rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, true, false);

            return logExecucao;
        }

        /// <summary>
        /// Appends one account line to rows. It reads rennotiaParametro.ContaConcessao, so
        /// SetRennotiaParametro must already have run for the same company and dealer, as
        /// ObterExecucaoMef does before the first call.
        /// </summary>
        private void GerarMefLinhaContas(RennotiaMefModel mef)
        {
            string mefLinhaContas = "MEF_LINHA_CONTAS";
            layout.AddNomeRegistro("RENNOTIA", mefLinhaContas);

            layout.RegistroByName(mefLinhaContas).FieldByName("CONTA_CONCESSAO").Value = rennotiaParametro.ContaConcessao;
            layout.RegistroByName(mefLinhaContas).FieldByName("ANO").Value = mef.AnoRef;
            layout.RegistroByName(mefLinhaContas).FieldByName("MES").Value = mef.MesRef;
            layout.RegistroByName(mefLinhaContas).FieldByName("CONTA").Value = mef.Codigo;
            // Sign and magnitude go in separate fields. -1234.5 gives SINAL "-" and VALOR
            // 000000001234.50, and zero counts as "+".
            layout.RegistroByName(mefLinhaContas).FieldByName("SINAL").Value = mef.Valor < 0 ? "-" : "+";

            double valor = mef.Valor;
            if (valor < 0)
            {
                valor *= -1;
            }

            // The format pads to 12 integer digits and rounds to 2 decimals. No culture is passed,
            // so the decimal separator follows the current culture.
            layout.RegistroByName(mefLinhaContas).FieldByName("VALOR").Value = valor.ToString("000000000000.00");

            rows.AppendLine(layout.RegistroByName(mefLinhaContas).Linha);
        }
        #endregion
    }
}
