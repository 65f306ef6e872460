/*
 * Searches promotions in DRARORO_PROMOCAO for one company and brand, building the WHERE clause
 * from a filter model, and loads promotion images from disk. ObterLista runs the Valida* helpers
 * in a fixed order. Each helper returns an SQL fragment and rewrites fields of the same filter
 * object: dates are trimmed, LIKE patterns are wrapped in %, and TipoRegistro is remapped. That
 * changed filter then supplies the bind parameters. Item and chassi conditions share one
 * correlated subquery builder, items per promotion come from a separate module, and images are
 * found by a file name read from the promotion row plus a directory from the parameters module.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class DRAROROPromocaoModulo : BaseModulo
    {
        private readonly DRAROROPromocaoItemModulo draroroPromocaoItemModulo;
        private readonly DRAROROParametroPromocaoModulo draroroParametrosPromocaoModulo;
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo;
        private readonly VeiModeloModulo veiModeloModulo;

        public DRAROROPromocaoModulo() : this(null)
        {

        }

        public DRAROROPromocaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.draroroPromocaoItemModulo = new DRAROROPromocaoItemModulo(DbContext);
            this.draroroParametrosPromocaoModulo = new DRAROROParametroPromocaoModulo(DbContext);
            this.ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            // Built with its parameterless constructor, so unlike the other helper modules it is
            // not given this module's DbContext.
            this.veiModeloModulo = new VeiModeloModulo();
        }

        /// <summary>
        /// Either both dates or neither must be given; one alone fails with HTTP 412, and so does a
        /// start day after the end day. With both, the start is cut to midnight and the end is
        /// pushed to 23:59:59 of its day, so an end of 10:30 becomes 23:59:59 that same day. The
        /// promotion's own range must then contain both ends. With neither, only today must fall
        /// inside the promotion range.
        /// </summary>
        private void ValidaData(DraroroPromocaoFiltroModel pFiltro, out string pCondicao)
        {
            if (pFiltro.DataInicial != null || pFiltro.DataFinal != null)
            {
                if (pFiltro.DataInicial == null)
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data inicial"), httpCode: 412);
                }
                if (pFiltro.DataFinal == null)
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data final"), httpCode: 412);
                }
                DateTime dataInicial = pFiltro.DataInicial.Value;
                // Compares calendar days only, so the same day with a later start time still
                // passes.
                if (DateTime.Compare(dataInicial.Date, pFiltro.DataFinal.Value.Date) > 0)
                {
                    throw new BeltaroException(string.Format("Data {0} maior que {1}.", "inicial", "data final"), httpCode: 412);
                }
                pFiltro.DataInicial = dataInicial.Date;
                pFiltro.DataFinal = pFiltro.DataFinal.GetValueOrDefault().Date.AddHours(23).AddMinutes(59).AddSeconds(59);
                pCondicao = $" and :DataInicial between HP.DTA_INICIO and HP.DTA_FIM\n" +
                            $"                                        and :DataFinal between HP.DTA_INICIO and HP.DTA_FIM";
            } 
            else
            {
                // Writing today into the filter is what gives :DataInicial its value for the
                // single-date condition.
                pFiltro.DataInicial = DateTime.Now.Date;
                pCondicao = $" and :DataInicial between HP.DTA_INICIO and HP.DTA_FIM";
            }
        }

        /// <summary>
        /// Picks the commercial-action text filter from TipoRegistro: 'A' matches ATACADO, 'P'
        /// matches VAREJO, and any other value adds no action filter. Every value except 'A' also
        /// limits rows to LOCAL_DMS 'X' or the caller's :LocalDMS, while 'A' ignores LOCAL_DMS.
        /// </summary>
        private void ValidaTipoRegistro(DraroroPromocaoFiltroModel pFiltro, out string pCondicaoLocal, out string pCondicaoTipoAcao)
        {
            pCondicaoLocal = string.Empty;
            if (pFiltro.TipoRegistro != 'A')
            {
                pCondicaoLocal = @" and (HP.LOCAL_DMS = 'X' or HP.LOCAL_DMS = :LocalDMS)";
            }
            switch( pFiltro.TipoRegistro)
            {
                case 'A':
                    pCondicaoTipoAcao = " and UPPER(HP.TIPO_ACAO_COMERCIAL) like '%ATACADO%' ";
                    // 'A' is rewritten to 'P' after the switch has read it. The :TipoRegistro
                    // check in ObterLista then matches codes whose character after '-' is 'P'.
                    pFiltro.TipoRegistro = 'P';
                    break;
                case 'P':
                    pCondicaoTipoAcao = " and UPPER(HP.TIPO_ACAO_COMERCIAL) like '%VAREJO%' ";
                    break;
                default:
                    pCondicaoTipoAcao = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Adds an EXISTS over promotion items when a part number or a part description is given,
        /// and asks the subquery only for the criteria that are filled. Both fields are then
        /// wrapped in % for LIKE, so an unused empty one becomes "%%" but is never referenced by
        /// the SQL. The subquery compares UPPER of the column against the pattern exactly as given.
        /// </summary>
        private void ValidaPeca(DraroroPromocaoFiltroModel pFiltro, out string pCondicao)
        {
            pCondicao = string.Empty;
            if (!string.IsNullOrEmpty(pFiltro.ItemEstoquePub) || !string.IsNullOrEmpty(pFiltro.DescricaoItemEstoque))
            {
                pCondicao = $" and EXISTS ({ObterCondicaoPromocaoItem(!string.IsNullOrEmpty(pFiltro.ItemEstoquePub), false, !string.IsNullOrEmpty(pFiltro.DescricaoItemEstoque))})";
                pFiltro.ItemEstoquePub = $"%{pFiltro.ItemEstoquePub}%";
                pFiltro.DescricaoItemEstoque = $"%{pFiltro.DescricaoItemEstoque}%";
            }
        }

        /// <summary>
        /// Turns each requested model into a LIKE pattern. When the vehicle module maps a model to
        /// a service model for the filter's company, that service model is added too, so a model M1
        /// with service model S1 yields "%M1%" and "%S1%". A null Modelos yields an empty list.
        /// </summary>
        private List<DraroroPromocaoModeloModel> ValidaModelos(DraroroPromocaoFiltroModel pFiltro)
        {
            List<DraroroPromocaoModeloModel> listaRetorno = new List<DraroroPromocaoModeloModel>();

            pFiltro.Modelos?.ForEach(i =>
            {
                listaRetorno.Add(new DraroroPromocaoModeloModel { Modelo = $"%{i}%" });
                string modeloServico = veiModeloModulo.ObterModeloServico(pFiltro.Empresa, i);
                if(!string.IsNullOrEmpty(modeloServico))
                {
                    listaRetorno.Add(new DraroroPromocaoModeloModel { Modelo = $"%{modeloServico}%" });
                }
            });
            return listaRetorno;
        }

        /// <summary>
        /// When a chassi is given, looks up its model in the service records and fails with 412 if
        /// none is found. That model and its service model are appended to the shared list through
        /// ref. The chassi itself is matched against items by EXISTS and is wrapped in % only after
        /// the raw value was used for the lookup. The fragment has no leading 'and' because
        /// ValidaModeloChassi joins it with 'or'.
        /// </summary>
        private void ValidaChassi(DraroroPromocaoFiltroModel pFiltro, ref List<DraroroPromocaoModeloModel> pModelos, out string pCondicao)
        {
            pCondicao = string.Empty;
            if (!string.IsNullOrEmpty(pFiltro.Chassi))
            {
                OfiFichaSeguimentoModeloModel model = ofiFichaSeguimentoModulo.ObterModelo(pFiltro.Chassi);
                if(model == null)
                {
                    throw new BeltaroException("Número do Chassi incorreto.", httpCode: 412);
                }

                pModelos.Add(new DraroroPromocaoModeloModel { Modelo = $"%{model.Modelo}%" });
                // Uses the company from the service record, not the filter's company.
                string modeloServico = veiModeloModulo.ObterModeloServico(model.Empresa, model.Modelo);
                if (!string.IsNullOrEmpty(modeloServico))
                {
                    pModelos.Add(new DraroroPromocaoModeloModel { Modelo = $"%{modeloServico}%" });
                }

                pCondicao = $" EXISTS ({ObterCondicaoPromocaoItem(false, true, false)})";
                pFiltro.Chassi = $"%{pFiltro.Chassi}%";
            }
        }

        /// <summary>
        /// Combines the model patterns and the chassi condition into one parenthesized OR group on
        /// HP.MODELO_VEICULO. The parameter bag is built from pFiltro, with Modelos ignored, plus
        /// the pattern values. If nothing was requested, the result keeps an empty Sql and
        /// ObterLista binds pFiltro directly.
        /// </summary>
        private DynamicParametersSQLModel ValidaModeloChassi(DraroroPromocaoFiltroModel pFiltro)
        {
            DynamicParametersSQLModel composicaoOr = new DynamicParametersSQLModel();
            List<DraroroPromocaoModeloModel> modelosPesquisa = ValidaModelos(pFiltro);

            ValidaChassi(pFiltro, ref modelosPesquisa, out string condicaoChassi);

            if (modelosPesquisa.Count > 0)
            {
                composicaoOr = CNPUtilsInfra.MontaSQLParametrosDinamicos(
                    sql: string.Empty,
                    model: pFiltro,
                    propriedadesIgnoradas: new List<string> { "Modelos" },
                    valores: modelosPesquisa,
                    colunas: new List<string> { "HP.MODELO_VEICULO" });
            }

            if(!string.IsNullOrEmpty(composicaoOr.Sql))
            {
                if(!string.IsNullOrEmpty(pFiltro.Chassi))
                {
                    // A chassi always adds at least one model, so its EXISTS is appended after
                    // 'or', giving " and (<model LIKEs> or  EXISTS (...))".
                    composicaoOr.Sql = $@"{composicaoOr.Sql} or ";
                }
                composicaoOr.Sql = $" and ({composicaoOr.Sql} {condicaoChassi})";
            }

            return composicaoOr;
        }

        /// <summary>
        /// The Valida* steps must run before the query because they set the date and pattern values
        /// that the bind parameters read. Results are ordered by sequence and then by code. With
        /// pBuscaItens, each promotion gets its items through one more query per row, keyed by its
        /// five key values.
        /// </summary>
        public List<DraroroPromocaoModel> ObterLista(DraroroPromocaoFiltroModel pFiltro, bool pBuscaItens = true)
        {
            // Takes the one character after the first '-' in the promotion code, cast to a
            // one-character varchar, or 'X' when the code has no '-'; a code like "...-P..."
            // yields 'P'. The helpers build this text for Oracle or for the other dialect.
            string subString = CNPUtils.MontaCharIndex("HP.COD_DIVULGACAO_COMERCIAL", "-", DbContext.IsOracle());
            string stringInicial = $" and \n" +
                                   $"                                                    (case when {subString} > 0 \n" +
                                   $"                                                        then cast({CNPUtils.MontaSubString("HP.COD_DIVULGACAO_COMERCIAL", $"{subString}+1", "1", DbContext.IsOracle())} \n" +
                                   $"                                                                    as {CNPUtils.GetTipoVarchar(DbContext.IsOracle())}(1))" + "\n" +
                                   $"                                                        else 'X'" + "\n" +
                                   $"                                                    end) = :TipoRegistro";

            ValidaData(pFiltro, out string condicaoData);
            ValidaTipoRegistro(pFiltro, out string condicaoLocal, out string condicaoTipoAcao);
            ValidaPeca(pFiltro, out string condicaoPeca);
            DynamicParametersSQLModel parametrosModelo = ValidaModeloChassi(pFiltro);

            string sql = $"Select  HP.EMPRESA Empresa,\n" +
                         $"                                    HP.COD_DIVULGACAO_COMERCIAL CodPromocao,\n" +
                         $"                                    HP.SEQUENCIA_DIVULGACAO SequenciaDiv,\n" +
                         $"                                    HP.MARCA Marca,\n" +
                         $"                                    HP.TITULO Titulo,\n" +
                         $"                                    HP.DTA_REGISTRO DataRegistro,\n" +
                         $"                                    HP.DESCRICAO_DRARORO DescricaoDRARORO,\n" +
                         $"                                    HP.TIPO_ACAO_COMERCIAL TipoAcao,\n" +
                         $"                                    HP.MODELO_VEICULO ModeloVeiculo,\n" +
                         $"                                    HP.DTA_INICIO DataInicio,\n" +
                         $"                                    HP.DTA_FIM DataFim,\n" +
                         $"                                    HP.LOCAL_DMS LocalDMS\n" +
                         $"                            From DRARORO_PROMOCAO HP\n" +
                         $"                            Where HP.EMPRESA = :Empresa\n" +
                         $"                                and HP.MARCA = :Marca\n" +
                         $"                                {stringInicial}\n" +
                         $"                                {condicaoTipoAcao}\n" +
                         $"                                {condicaoLocal}\n" +
                         $"                                {parametrosModelo.Sql}\n" +
                         $"                                {condicaoData}\n" +
                         $"                                {condicaoPeca}\n" +
                         $"                            Order by HP.SEQUENCIA_DIVULGACAO, HP.COD_DIVULGACAO_COMERCIAL";

            // When an OR group was built, its value bag already carries the filter fields;
            // otherwise the filter object itself is bound.
            List<DraroroPromocaoModel> retorno = DbContext.ObterLista<DraroroPromocaoModel>(sql, parametrosModelo.Valores ?? (object)pFiltro);

            if (pBuscaItens)
            {
                foreach (DraroroPromocaoModel itemRetorno in retorno)
                {
                    itemRetorno.Itens = draroroPromocaoItemModulo.ObterLista(itemRetorno.Empresa, itemRetorno.CodPromocao, itemRetorno.SequenciaDiv, itemRetorno.Marca, itemRetorno.LocalDMS);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Reads the file name stored on the promotion row; with no name the result comes back with
        /// Imagem unset. The name is appended directly to the company's directory, so that
        /// directory must carry its own trailing separator. A missing file fails with 412 naming
        /// only the file, and the file contents are returned as Base64.
        /// </summary>
        public DraroroPromocaoImagemModel ObterImagem(int pEmpresa, string pCodPromocao, int pSequenciaDiv, string pMarca, string pLocalDMS) 
        {
            DraroroPromocaoImagemModel retorno = new DraroroPromocaoImagemModel();
            string nomeArquivo = ObterNomeArquivo(pEmpresa, pCodPromocao, pSequenciaDiv, pMarca, pLocalDMS);
            if (!string.IsNullOrEmpty(nomeArquivo))
            {
                string arquivoSelecionadoCompleto = $"{draroroParametrosPromocaoModulo.ObterDiretorio(pEmpresa)}{nomeArquivo}";
                if (File.Exists(arquivoSelecionadoCompleto))
                {
                    retorno.Imagem = Convert.ToBase64String(File.ReadAllBytes(arquivoSelecionadoCompleto));
                }
                else
                {
                    throw new BeltaroException(string.Format("Caminho inválido. Arquivo [{0}] não foi encontrado.", nomeArquivo), httpCode: 412);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns NOME_ARQUIVO of the row that matches all five key columns, read through the
        /// scalar helper.
        /// </summary>
        private string ObterNomeArquivo(int pEmpresa, string pCodPromocao, int pSequenciaDiv, string pMarca, string pLocalDMS)
        {
            string sql = @"Select NOME_ARQUIVO 
                            From DRARORO_PROMOCAO
                            Where EMPRESA = :Empresa
                                and COD_DIVULGACAO_COMERCIAL = :CodPromocao
                                and SEQUENCIA_DIVULGACAO = :SequenciaDiv
                                and MARCA = :Marca
                                and LOCAL_DMS = :LocalDMS";

            return base.DbContext.ObterScalar<string>(sql, parameters: new { pEmpresa, pCodPromocao, pSequenciaDiv, pMarca, pLocalDMS });
        }

        /// <summary>
        /// Builds a TOP 1 correlated subquery on DRARORO_PROMOCAO_ITEM. It joins on all five key
        /// columns of the outer HP row, so items of another LocalDMS never match.
        /// </summary>
        private string ObterCondicaoPromocaoItem(bool pBuscaItemEstoquePub, bool pBuscaChassi, bool pBuscaDescricaoItem)
        {
            // Each flag adds one LIKE filter whose parameter comes from the outer query's bind
            // values; with all three off, only the key join remains.
            string itemEstoquePub = pBuscaItemEstoquePub ? "and UPPER(HPI.PN) LIKE :ItemEstoquePub" : string.Empty;
            string chassi = pBuscaChassi ? " and HPI.CHASSI LIKE :Chassi " : string.Empty;
            string itemEstoqueDescricao = pBuscaDescricaoItem ? " and UPPER(HPI.DESCRICAO_ITEM) LIKE :DescricaoItemEstoque" : string.Empty;

            // The dialect flag is passed so the single-row limit is expressed for the current
            // database.
            return CNPUtils.MontaSQLTop($@"1 From DRARORO_PROMOCAO_ITEM HPI
                               Where HPI.EMPRESA = HP.EMPRESA
                                    and HPI.SEQUENCIA_DIVULGACAO = HP.SEQUENCIA_DIVULGACAO
                                    and HPI.COD_DIVULGACAO_COMERCIAL = HP.COD_DIVULGACAO_COMERCIAL
                                    and HPI.MARCA = HP.MARCA
                                    and HPI.LOCAL_DMS = HP.LOCAL_DMS
                                    {itemEstoquePub}
                                    {chassi}
                                    {itemEstoqueDescricao}", DbContext.IsOracle());
        }
    }
}
