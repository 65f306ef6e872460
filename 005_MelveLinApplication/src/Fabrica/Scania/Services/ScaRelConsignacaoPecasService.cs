/*
 * Produces a spreadsheet report of consigned parts and two lookup selectors used to filter it.
 * GerRelConsignacaoPecas reads the parameter record for the company and dealer, then gets the rows
 * through ObterDadosRelConsigancaoPecas, which checks the date range and rejects an empty result.
 * The rows are grouped by invoice number and turned into positioned cells. The cells are rendered
 * as an xlsx file and written into the parameter's output directory. The two SelRegistro methods
 * configure a selector with SQL text from ScaRelConsignacaoPecasModulo and execute it before
 * returning it.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;




namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRelConsignacaoPecasService : BaseModulo
    {
        /// <summary>
        /// Created once per service instance and used only to read the parameter record that holds
        /// the output directory.
        /// </summary>
        private readonly ScaParametroService scaParametroService;
        public ScaRelConsignacaoPecasService()
        {
            scaParametroService = new ScaParametroService();
        }

        /// <summary>
        /// Only the date parts are compared, so times are ignored and a single day (start equal to
        /// end) is accepted. A span of exactly 365 days passes, while 366 is rejected. An empty
        /// result also throws 412, so callers never receive an empty list; GeraPlanilhaExcel relies
        /// on that when it reads Dados[0].
        /// </summary>
        public List<ScaRelConsignacaoPecasResult> ObterDadosRelConsigancaoPecas(ScaRelConsignacaoPecasRequest filtro)
        {
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);

            var periodo = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            if (periodo.TotalDays > 365)
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);

            List<ScaRelConsignacaoPecasResult> resultado = new ScaRelConsignacaoPecasModulo().ObterDadosRelConsignacaoPecas(filtro);

            if (resultado.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado com este Filtro", null, 412);
            }

            return resultado;
        }
        /// <summary>
        /// Validation and no-data errors from ObterDadosRelConsigancaoPecas are raised before the
        /// try block, so they reach the caller with their own 412 code. Any failure while building
        /// or writing the file is rewrapped as a 500 error carrying the original message.
        /// </summary>
        public string GerRelConsignacaoPecas(ScaRelConsignacaoPecasRequest filtro)
        {
            List<ScaRelConsignacaoPecasResult> dados;

            var parametro = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });

            dados = ObterDadosRelConsigancaoPecas(filtro);

            try
            {
                RetornaPlanilhaExcel retorno;

                retorno = GeraPlanilhaExcel(dados);

                // The directory and file name are joined with a literal backslash, so
                // CwsDirGerados is expected without a trailing separator.
                string path = parametro.CwsDirGerados + "\\" + retorno.nomeArquivo;
                // File.WriteAllBytes replaces an existing file, so a second run on the same day
                // for the same location overwrites the earlier report.
                SalvarArquivo(retorno.arquivoExcel, path);

                return "Arquivo " + retorno.nomeArquivo + " gerado com sucesso. Disponível em " + path;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500);
            }
        }

        static void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        private RetornaPlanilhaExcel GeraPlanilhaExcel(List<ScaRelConsignacaoPecasResult> Dados)
        {
            // The location in the name comes only from the first row, and the date has day
            // precision, which makes the name repeat within a day.
            var nomeArquivo = $"Rel_Consignacao_Pecas_{Dados[0].DescLocalOperacao}_{DateTime.Now.ToString("dd_MM_yyyy")}.xlsx";
            var planilha = GerarPlanilha(Dados);

            return new RetornaPlanilhaExcel()
            {
                nomeArquivo = nomeArquivo,
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(planilha, true)
            };
        }

        /// <summary>
        /// Row 1 holds the location header and row 2 stays empty. Each invoice block then starts at
        /// Linha with its header, one data row, the item header and the item rows. For example, a
        /// block at row 3 with two items puts the headers and data on rows 3 to 5 and the items on
        /// rows 6 and 7. Linha then becomes 6 + 2 + 1 = 9, leaving row 8 blank.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(List<ScaRelConsignacaoPecasResult> Dados)
        {
            List<InformacaoPlanilha> informacoes = new List<InformacaoPlanilha>();
            var agrupados = OrganizarPorNumeroNotaFiscal(Dados);

            // The location shown in the sheet header is taken from the first row of the first
            // enumerated group.
            var primeiroGrupo = agrupados[agrupados.Keys.First()];


            CabecalhoLocalOperacao(ref informacoes, primeiroGrupo[0]);

            if (Dados != null)
            {
                int Linha = 3;

                foreach (var numero in agrupados.Keys)
                {
                    var grupo = agrupados[numero];
                    // Only the first row of each group supplies the invoice-level columns, so
                    // values that differ on later rows of the same invoice are not shown.
                    var itens = grupo[0];

                    CabecalhoNF(ref informacoes, Linha);
                    Linha++;

                    LinhasDadosNF(ref informacoes, itens, Linha);
                    Linha++;

                    CabecalhoItens(ref informacoes, Linha);
                    Linha++;

                    LinhasDadosItens(ref informacoes, grupo, Linha);
                    // LinhasDadosItens advances its own copy of Linha, so the caller skips the
                    // item rows of the group plus one blank row before the next invoice.
                    Linha += grupo.Count + 1;
                }
            }

            // The sheet name uses its own fixed prefix plus the date and is independent of the
            // file name built in GeraPlanilhaExcel.
            return new PlanilhaExcel(ExcelFileExtension.xlsx, new PlanilhaModel($"COV_Faturamento_Cliente_{DateTime.Now.ToString("dd_MM_yyyy")}", informacoes));
        }

        private void CabecalhoLocalOperacao(ref List<InformacaoPlanilha> Celulas, ScaRelConsignacaoPecasResult item)
        {
            Celulas.Add(new InformacaoPlanilha(1, 1, ExcelStyle.Negrito, "LOCAL OPERACAO: ", true));
            Celulas.Add(new InformacaoPlanilha(1, 2, ExcelStyle.Normal, item.DescLocalOperacao, true));
        }
        private void CabecalhoNF(ref List<InformacaoPlanilha> Celulas, int Linha)
        {
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Negrito, "EMISSÃO", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Negrito, "NRO. NF", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Negrito, "CLIENTE DE DESTINO", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Negrito, "VALOR ICMS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Negrito, "VLR TOTAL NF", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Negrito, "VALOR SALDO", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Negrito, "IDENT. MOVTO. EST.", true));
        }
        private void CabecalhoItens(ref List<InformacaoPlanilha> Celulas, int Linha)
        {
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Negrito, "QTDE", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Negrito, "PRODUTO", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Negrito, "DESCRIÇÃO", true));
            // Columns 4 and 5 are left without headers so that unit price and total line up under
            // the invoice's columns 6 and 7.
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Negrito, "VALOR UNITÁRIO", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Negrito, "VALOR TOTAL", true));
        }
        private void LinhasDadosNF(ref List<InformacaoPlanilha> Celulas, ScaRelConsignacaoPecasResult item, int Linha)
        {
            // The date cell uses the overload that takes a display format instead of the trailing
            // flag used by the other cells.
            Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Normal, item.DataEntradaSaida, "dd/MM/yyyy"));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Normal, item.NumeroNotaFiscal, true));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Normal, item.NomeCliente, true));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, ExcelStyle.Normal, item.ValorIcms, true));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, ExcelStyle.Normal, item.ValorTotalNF, true));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Normal, item.ValorSaldo, true));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Normal, item.DesTipoTransacao, true));
        }
        private void LinhasDadosItens(ref List<InformacaoPlanilha> Celulas, List<ScaRelConsignacaoPecasResult> linhas, int Linha)
        {
            foreach (var item in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(Linha, 1, ExcelStyle.Normal, item.Quantidade, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 2, ExcelStyle.Normal, item.ItemEstoquePub, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, ExcelStyle.Normal, item.DescItemEstoque, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, ExcelStyle.Normal, item.PrecoAVistaItem, true));
                // The line total is computed here rather than read from the row, for example 3
                // units at 12.50 give 37.50.
                Celulas.Add(new InformacaoPlanilha(Linha, 7, ExcelStyle.Normal, item.PrecoAVistaItem * item.Quantidade, true));

                // Linha is a value parameter, so this increment affects only this loop;
                // GerarPlanilha advances its own counter by the group size.
                Linha++;
            }
        }

        /// <summary>
        /// Rows sharing an invoice number are gathered into one list even when they are not
        /// adjacent in the input, and within each list they keep their input order.
        /// </summary>
        private static Dictionary<int, List<ScaRelConsignacaoPecasResult>> OrganizarPorNumeroNotaFiscal(List<ScaRelConsignacaoPecasResult> lista)
        {
            var dicionario = new Dictionary<int, List<ScaRelConsignacaoPecasResult>>();

            foreach (var item in lista)
            {
                int numeroNF = item.NumeroNotaFiscal;

                if (!dicionario.ContainsKey(numeroNF))
                {
                    dicionario[numeroNF] = new List<ScaRelConsignacaoPecasResult>();
                }

                dicionario[numeroNF].Add(item);
            }

            return dicionario;
        }

        /// <summary>
        /// A null or zero operation location is rejected with 412 before any SQL is built, so the
        /// client list is always restricted to a location. The key is numeric, only one value can
        /// be chosen, and previous selections are passed through from the request.
        /// </summary>
        public SelRegistro SelRegistroClienteCws(SelRegistroClienteCwsRequest pFiltro)
        {
            if (pFiltro.IdLocalOperacaoCws == null || pFiltro.IdLocalOperacaoCws == 0)
                throw new BeltaroException("Obrigatório informar local de operação", null, 412);

            SelRegistro selRegistro = new SelRegistro()
            {
                Colunas = new[] { "Código", "Nome" },
                fCampoChave = "Código",
                fCampoDescricao = "Nome",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = new ScaRelConsignacaoPecasModulo().SelRegistroClienteCws(pFiltro),
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Same selector setup as the client lookup, but with a description column and no required
        /// filter field.
        /// </summary>
        public SelRegistro SelRegistroLocalOperacaoCws(SelRegistroLocalOperacaoCwsRequest pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro()
            {
                Colunas = new[] { "Código", "Descrição" },
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = new ScaRelConsignacaoPecasModulo().SelRegistroLocalOperacaoCws(pFiltro),
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
            selRegistro.execute();

            return selRegistro;
        }

    }
}
