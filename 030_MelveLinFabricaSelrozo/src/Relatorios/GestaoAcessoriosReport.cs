/*
 * Produces the accessory management spreadsheet and returns it as Base64 together with the
 * computed rows. GeraPlanilhaGestaoAcessoriosBase64 first checks that the template exists, then
 * calls BuscaDados and GeraPlanilhaExcel in that order. BuscaDados checks the supplier parameters
 * and runs one SQL query; for each item it normalises supplier timings, sums them into a time
 * window and asks CalculaMipAcessorios for rates, forecast demand and Mip, then derives Soq.
 * GeraPlanilhaExcel maps each row onto fixed template cells, and RetornaNomeArquivo stamps the
 * file name with the current time.
 */
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Results.Fabrica.Selrozo;
using static MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios.GestaoAcessoriosRequest;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// classe para obter os dados do relatorio
    /// </summary>
    public class GestaoAcessoriosReport : BaseModulo
    {
        /// <summary>
        /// Not created in the constructor because it needs the company and dealer from the filter.
        /// It stays null until BuscaDados runs and is replaced on every call.
        /// </summary>
        private ToyParametroModulo toyParametroModulo;
        private ToyFornecedorTempoEntregaModulo toyFornecedorTempoEntregaModulo;
        private ToyDataSemanaModulo toyDataSemanaModulo;
        private PecParametroModulo pecParametroModulo;
        /// <summary>
        /// Used twice: to check that the template exists before any query runs, and again in
        /// GeraPlanilhaExcel to load it.
        /// </summary>
        private ToyArquivoTemplateModulo arquivoTemplate;
        private CarregaPlanilhaExcel carregaPlanilhaExcel;
        private ToyDemandaAcessoriosModulo toyDemandaAcessoriosModulo;

        public GestaoAcessoriosReport()
        {
            this.arquivoTemplate = new ToyArquivoTemplateModulo();
            this.toyDataSemanaModulo = new ToyDataSemanaModulo();
            this.pecParametroModulo = new PecParametroModulo();
            this.toyFornecedorTempoEntregaModulo = new ToyFornecedorTempoEntregaModulo();
            this.carregaPlanilhaExcel = new CarregaPlanilhaExcel();
            this.toyDemandaAcessoriosModulo = new ToyDemandaAcessoriosModulo();
        }

        /// <summary>
        /// Monta um arquivo no formato excel (xls) em base64 para 
        /// ser baixado no front em seguida
        /// </summary>
        /// <param name="filtro">Dados do filtro para gerar o arquivo</param>
        /// <returns>Arquivo em base64 para ser baixado no front</returns>
        public GestaoAcessoriosArquivoResult GeraPlanilhaGestaoAcessoriosBase64(GestaoAcessoriosFiltroRequest filtro)
        {
            // The template check comes first, so a missing template fails with code 412 before any
            // database work is done.
            if (!this.arquivoTemplate.VerificarArquivo(ToyTemplate.RelatorioGestaoAcessorios.ToString()))
                throw new BeltaroException($"Não foi encontrado o template {ToyTemplate.RelatorioGestaoAcessorios} (toy_arquivo_template).", null, 412);

            // BuscaDados must finish before the spreadsheet is built, because the loop there fills
            // the computed columns that GeraPlanilhaExcel writes out.
            List<GestaoAcessoriosResult> pecasRetorno = BuscaDados(filtro);

            RetornaPlanilhaExcel retornoPlanilhaExcel = GeraPlanilhaExcel(filtro, pecasRetorno);

            // The computed rows go back alongside the file, so the caller gets the data and the
            // spreadsheet from one call.
            GestaoAcessoriosArquivoResult retorno = new GestaoAcessoriosArquivoResult
            {
                ListaItens = pecasRetorno,
                NomeArquivo = retornoPlanilhaExcel.nomeArquivo,
                Arquivo = Convert.ToBase64String(retornoPlanilhaExcel.arquivoExcel)
            };

            return retorno;
        }

        /// <summary>
        /// Busca os itens de acessórios e calcula os dados de gestão de cada um
        /// </summary>
        /// <param name="filtro">Filtro com a empresa e a revenda</param>
        /// <returns>Lista com os dados de gestão dos acessórios</returns>
        private List<GestaoAcessoriosResult> BuscaDados(GestaoAcessoriosFiltroRequest filtro)
        {
            // A new instance is made on each call so the parameters read below belong to this
            // filter's company and dealer.
            this.toyParametroModulo = new ToyParametroModulo(filtro.Empresa, filtro.Revenda);

            // VERIFICA SE FORNECEDOR DE PEÇAS FABRICA ESTA CADASTRADO
            int codigoFornecedorPecasFabrica = this.toyParametroModulo.RetornaFornecedorPecasFabrica();

            // Zero means no factory parts supplier is configured. Its code is needed to look up
            // the fallback delivery timing just below.
            if (codigoFornecedorPecasFabrica == 0)
                throw new BeltaroException("Falta o Fornecedor de Peças (Fabrica) nos parametros do Fabrica Selrozo", null, 412);


            // VERIFICA BASE DE ENTREGA FORNECEDOR
            ToyFornecedorTempoEntregaModel toyFornecedorTempoEntrega = this.toyFornecedorTempoEntregaModulo.GetToyFornecedorTempoEntregaCod(filtro.Empresa, filtro.Revenda, codigoFornecedorPecasFabrica);

            // This record supplies the fallback timing for every item that does not have exactly
            // one supplier timing row of its own.
            if (toyFornecedorTempoEntrega == null)
                throw new BeltaroException($"Falta o tempo de entrega para o Fornecedor {codigoFornecedorPecasFabrica} no cadastro", null, 412);


            // VERIFICA DESAFIO ACESSORIOS
            decimal DesafioAcessorios = this.pecParametroModulo.ObterDadosDesafioAcessoriosSelrozo(filtro.Empresa, filtro.Revenda);


            //PERIODO DE SEMANAS APARTIR DA SEMANA ATUAL + 24 (6 meses) em relacao a data atual
            PeriodoSemanas periodoSemanas = this.toyDataSemanaModulo.RetornaPeriodoSemanas(filtro.Empresa, filtro.Revenda, 24);

            string formulaClassificacao = "";

            // Oracle joins strings with || and SQL Server with +. Either way the ABC and XYZ
            // classes are joined into the subclass key matched in TOY_CLASSE_SUBCLASSE_SSD, and
            // only these two BancoDados values set the formula.
            switch (base.ConexaoDat.BancoDados)
            {
                case "ORACLE":
                    formulaClassificacao = "PIR.CLASS_ABC || PIR.CLASS_XYZ";
                    break;
                case "SQLSERVER":
                    formulaClassificacao = "PIR.CLASS_ABC + PIR.CLASS_XYZ";
                    break;
            }

            // Selects accessory items (category identification 'A') that are factory items for the
            // company and dealer. The inner join keeps only items with a demand row for semanaFim.
            // FORNECITEM counts an item's supplier timing rows and takes their minimum values, and
            // TICE uses the priority special class unless it is blank. Desafio is written into the
            // text with its comma replaced by a dot, so a culture that prints 1.5 as "1,5" still
            // gives valid SQL. The zero columns are filled in later by the loop.
            string select = $@"select PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                   PIE.ITEM_ESTOQUE as ItemEstoque,
                                   PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                   VF.FAMILIA as Familia,
                                   VF.DES_FAMILIA as DesFamilia,
                                   TDA.DEMANDA_SEIS_MESES_PECAS QtdeDemanda6Meses,
                                   FORNECITEM.QTDEREG as FornecItemQtdeReg,
                                   FORNECITEM.FREQUENCIAPEDIDOOC as FrequenciaPedidoOC,
                                   FORNECITEM.TEMPOENTREGALT as TempoEntregaLT,
                                   FORNECITEM.ESTOQUESEGURANCATE as EstoqueSegurancaTE,
                                   TCSS.ESTOQUE_SEGURANCA as EstoqueSegurancaIccScc,
                                  {FormulasGerais.FormulaDisponivelOficina} as Disponivel,
                                   TDA.DEMANDA_SEIS_MESES_VEICULOS as QtdeVendasVeiculos6Meses,
                                   TDA.PREVISAO_PROXIMO_MES_VEICULOS as PrevVendasVeiculosProximoMes,
                                   0 as TaxaInstalacao,
                                  {DesafioAcessorios.ToString().Replace(",",".")} as Desafio,
                                   0 as TaxaRevisada,
                                   0 as DemandaPrevista,
                                   0 as Mip,
                                   0 as Soq
                              from PEC_ITEM_REVENDA PIR
                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIR.EMPRESA
                                                             and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             inner join PEC_CATEGORIA PC on (PIE.EMPRESA = PC.EMPRESA
                                                         and PIE.CATEGORIA = PC.CATEGORIA)
                             inner join TOY_DEMANDA_ACESSORIOS TDA on (TDA.EMPRESA = PIR.EMPRESA
                                                                   and TDA.REVENDA = PIR.REVENDA 
                                                                   and TDA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                                                                   and TDA.ANO_SEMANA = :semanaFim)
                              left join (select TICE.EMPRESA,
                                                TICE.REVENDA,
                                                TICE.ITEM_ESTOQUE,
                                                COALESCE((CASE WHEN TICE.CLASSE_ESP_PRIORITARIA = '  '
                                                               OR TICE.CLASSE_ESP_PRIORITARIA = ' '
                                                               OR TICE.CLASSE_ESP_PRIORITARIA = ''
                                                               OR TICE.CLASSE_ESP_PRIORITARIA IS NULL
                                                          THEN TICE.CLASSE_ESPECIAL
                                                          ELSE TICE.CLASSE_ESP_PRIORITARIA
                                                          END), '  ') as CLASSE_ESPECIAL
                                           from TOY_ITEM_CLASSE_ESPECIAL TICE) TICE on (TICE.EMPRESA = PIR.EMPRESA
                                                                                    and TICE.REVENDA = PIR.REVENDA
                                                                                    and TICE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join (select COUNT(1) as QTDEREG,
                                                MIN(TFTE.FREQUENCIA_PEDIDO) as FREQUENCIAPEDIDOOC,
                                                MIN(TFTE.TEMPO_ENTREGA) as TEMPOENTREGALT,
                                                MIN(TFTE.ESTOQUE_SEGURANCA_TE) as ESTOQUESEGURANCATE,
                                                TFTE.EMPRESA,
                                                TFTE.REVENDA,
                                                PIF.ITEM_ESTOQUE
                                           from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE
                                          inner join PEC_ITEM_FORNECEDOR PIF on (TFTE.EMPRESA = PIF.EMPRESA
                                                                             and TFTE.FORNECEDOR = PIF.FORNECEDOR)
                                          group by TFTE.EMPRESA,
                                                   TFTE.REVENDA,
                                                   PIF.ITEM_ESTOQUE) FORNECITEM on (FORNECITEM.EMPRESA = PIR.EMPRESA
                                                                                and FORNECITEM.REVENDA = PIR.REVENDA
                                                                                and FORNECITEM.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                              left join TOY_CLASSE_SUBCLASSE_SSD TCSS on (TCSS.EMPRESA = PIR.EMPRESA
                                                                      and TCSS.REVENDA = PIR.REVENDA
                                                                      and TCSS.CLASSE_SUBCLASSE = ({formulaClassificacao})
                                                                      and TCSS.CLASSE_ESPECIAL = COALESCE(TICE.CLASSE_ESPECIAL, '  '))
                              left join VEI_FAMILIA VF on (VF.EMPRESA = PIR.EMPRESA
                                                       and VF.FAMILIA = TDA.FAMILIA)
                             where PIR.EMPRESA = :Empresa
                               and PIR.REVENDA = :Revenda
                               and PC.IDENTIFICACAO = 'A'
                               and PIE.ITEM_DE_FABRICA = 'S'
                             order by PIE.DES_ITEM_ESTOQUE";

            // Query columns map by their aliases onto GestaoAcessoriosResult properties. If no
            // rows come back, the loop does nothing and the spreadsheet has no data rows.
            List<GestaoAcessoriosResult> listaGestaoAcessorios = base.DbContext.ObterLista<GestaoAcessoriosResult>(select, new { empresa = filtro.Empresa, revenda = filtro.Revenda, semanaFim = periodoSemanas.semanaFim });

            foreach (GestaoAcessoriosResult itemGestao in listaGestaoAcessorios)
            {
                // With no timing row, or with several supplier rows for the item, the per-item
                // minimums are not used. The three timings then come from the parameter supplier's
                // record; for example, an item with two suppliers takes that record's values.
                if (itemGestao.FornecItemQtdeReg != 1)
                {
                    itemGestao.FrequenciaPedidoOC = toyFornecedorTempoEntrega.frequenciaPedido;
                    itemGestao.TempoEntregaLT = toyFornecedorTempoEntrega.tempoEntrega;
                    itemGestao.EstoqueSegurancaTE = toyFornecedorTempoEntrega.estoqueSegurancaTe;
                }

                // Positive values are divided by 20 and rounded to two places, while zero and
                // negative values are kept as they are. For example, frequency 30 gives 1.5, lead
                // time 10 gives 0.5, TE 20 gives 1 and ICC/SCC 10 gives 0.5.
                itemGestao.FrequenciaPedidoOC = itemGestao.FrequenciaPedidoOC <= 0 ? itemGestao.FrequenciaPedidoOC : Math.Round((decimal)itemGestao.FrequenciaPedidoOC / 20, 2);
                itemGestao.TempoEntregaLT = itemGestao.TempoEntregaLT <= 0 ? itemGestao.TempoEntregaLT : Math.Round((decimal)itemGestao.TempoEntregaLT / 20, 2);
                itemGestao.EstoqueSegurancaIccSCC = itemGestao.EstoqueSegurancaIccSCC <= 0 ? itemGestao.EstoqueSegurancaIccSCC : Math.Round((decimal)itemGestao.EstoqueSegurancaIccSCC / 20, 2);
                itemGestao.EstoqueSegurancaTE = itemGestao.EstoqueSegurancaTE <= 0 ? itemGestao.EstoqueSegurancaTE : Math.Round((decimal)itemGestao.EstoqueSegurancaTE / 20, 2);

                //Soma o estoque de segurança ICC/SCC ao estoque de segurança TE
                itemGestao.EstoqueSegurancaTE += itemGestao.EstoqueSegurancaIccSCC;

                decimal janelaTempo = 0;

                //SOMA DA JANELA DE TEMPO
                janelaTempo = (decimal)(itemGestao.FrequenciaPedidoOC + itemGestao.TempoEntregaLT + itemGestao.EstoqueSegurancaTE);

                // The unrounded Desafio is passed here. Rounding it below affects only what is
                // returned and written to the spreadsheet.
                GestaoAcessoriosMipResult dadosAcessoriosRetorno = this.toyDemandaAcessoriosModulo.CalculaMipAcessorios(filtro.Empresa, filtro.Revenda, itemGestao.ItemEstoque, periodoSemanas.semanaFim, itemGestao.Desafio, (decimal)janelaTempo, itemGestao.Familia);

                itemGestao.TaxaInstalacao = dadosAcessoriosRetorno.TaxaInstalacao;
                itemGestao.Desafio = Math.Round(itemGestao.Desafio, 2);
                itemGestao.TaxaRevisada = dadosAcessoriosRetorno.TaxaRevisada;
                itemGestao.DemandaPrevista = dadosAcessoriosRetorno.DemandaPrevista;
                itemGestao.Mip = dadosAcessoriosRetorno.Mip;
                // Soq is Mip minus Disponivel, with a floor of zero. For example, Mip 5 and
                // Disponivel 3 give 2, while Disponivel 7 gives 0.
                itemGestao.Soq = itemGestao.Mip - itemGestao.Disponivel < 0 ? 0 : itemGestao.Mip - itemGestao.Disponivel;
            }

            return listaGestaoAcessorios;
        }

        /// <summary>
        /// Gera uma planilha excel com os dados para serem inseridos no relatorio
        /// </summary>
        /// <param name="filtro">Filtro para inserir o codigo da empresa e revenda no nome do arquivo</param>
        /// <param name="dados">Dados que renderão o relatorio</param>
        /// <returns>Arquivo em formato xls e seu nome</returns>
        private RetornaPlanilhaExcel GeraPlanilhaExcel(GestaoAcessoriosFiltroRequest filtro, List<GestaoAcessoriosResult> dados)
        {
            RetornaPlanilhaExcel retorno = new RetornaPlanilhaExcel();
            List<InformacaoPlanilha> informacoesPlanilha = new List<InformacaoPlanilha>();
            // Each item takes one row, starting at row 7, with values in columns 2 to 17 in a
            // fixed order that matches the template.
            int linhaAtual = 7;

            foreach (GestaoAcessoriosResult item in dados)
            {
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 2, item.ItemEstoquePub));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 3, item.DesFamilia));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 4, item.DesItemEstoque));
                // The extra true flag is passed on the numeric columns and left off the text
                // columns.
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 5, item.QtdeDemanda6Meses, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 6, item.FrequenciaPedidoOC, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 7, item.TempoEntregaLT, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 8, item.EstoqueSegurancaTE, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 9, item.Disponivel, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 10, item.QtdeVendasVeiculos6Meses, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 11, item.PrevVendasVeiculosProximoMes, true));
                // The three rates are written as fractions, so 25 becomes 0.25.
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 12, item.TaxaInstalacao / 100, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 13, item.Desafio / 100, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 14, item.TaxaRevisada / 100, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 15, item.DemandaPrevista, true));
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 16, item.Mip, true));
                // A Soq of zero becomes an empty cell. Any other value becomes text in "F" format,
                // with two decimals in the current culture, so 2 is written as "2.00" or "2,00".
                informacoesPlanilha.Add(new InformacaoPlanilha(linhaAtual, 17, item.Soq == 0 ? "" : item.Soq.ToString("F")));
                linhaAtual++;
            }

            retorno.nomeArquivo = RetornaNomeArquivo(filtro.Empresa, filtro.Revenda);

            // The template is loaded by the same name that was checked earlier, and the collected
            // cell values are written into it to produce the file bytes.
            retorno.arquivoExcel = this.carregaPlanilhaExcel.GerarArquivo(this.arquivoTemplate.GetToyArquivoTemplate(ToyTemplate.RelatorioGestaoAcessorios.ToString()), informacoesPlanilha);

            return retorno;
        }

        /// <summary>
        /// Retorna o nome do arquivo que será baixado
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <returns>Nome do arquivo</returns>
        private string RetornaNomeArquivo(int empresa, int revenda)
        {
            // Local time down to the second in ddMMyy_HHmmss form. For company 1 and dealer 2 the
            // name is RelatorioGestaoAcessorios_1_2_ followed by the stamp, so two calls within
            // the same second get the same name.
            return $"RelatorioGestaoAcessorios_{empresa}_{revenda}_{DateTime.Now.ToString("ddMMyy_HHmmss")}.xls";
        }
    }
}
