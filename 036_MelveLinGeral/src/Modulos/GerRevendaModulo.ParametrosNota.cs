/*
 * Reads per-company, per-branch settings from the GER_REVENDA table, keyed by EMPRESA and REVENDA,
 * and returns them as scalars, models, lists or configured selection grids. Each public method
 * builds its SQL text, binds named parameters and runs it through the inherited DbContext, so the
 * calls are independent and share no state beyond that context. The SelRegistro builders set key,
 * separator, column and selection fields before calling execute, and return the executed object.
 * BuscaFormularioNotas is the one two-step lookup: it picks a note form number from the branch row
 * by direction and origin, then reads that form's header from GER_FORMULARIO_CAPA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using System.Linq;
using MelveLin.Infra.Interfaces;
using Microsoft.AspNetCore.Http;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {
        public SelRegistro SelRegistroRevendaComMarca(SelRegistroRevendaMarcaModel model)
        {

            // Shared filter and ordering for Indice 0 and 1; Indice 2 ignores it and writes its
            // own aliased filter inside the join query.
            var where = "";

            // Only a null Marca skips the filter here, so an empty string still adds "where MARCA
            // = :Marca"; Indice 2 instead skips on null or empty.
            if (model.Marca != null)
            {
                where += " where MARCA = :Marca ";
            }

            where += " order by EMPRESA, REVENDA";

            SelRegistro sel = new SelRegistro();
            // A null Indice is treated as 0. Each case differs mainly in the columns shown, and
            // the Colunas array must list them in the same order as the SELECT.
            switch (model.Indice ?? 0)
            {
                case 0:
                    // Only this layout pre-selects a default: with no Selecionados, empresa 1 and
                    // revenda 3 give "1.3", the Empresa;Revenda key joined by fSeparadorCampo ".".
                    model.Selecionados = model.Selecionados == null ? model.Empresa + "." + model.Revenda : model.Selecionados;
                    sel.fChaveTipoString = false;
                    sel.fCampoChave = "Empresa;Revenda";
                    sel.fCampoDescricao = "Razão Social";
                    sel.fSeparadorCampo = ".";
                    sel.fSeparadorRegistro = ",";
                    sel.fCommandText = $@" select EMPRESA,
                                                          REVENDA, 
                                                          NOME_FANTASIA 
                                                          from GER_REVENDA {where}";
                    // Marca is bound even when no filter was added, so the parameter object is the
                    // same whether or not the WHERE clause exists.
                    sel.Parameters = new { model.Marca };
                    sel.Colunas = new[] { "Empresa", "Revenda", "Razão Social" };
                    sel.fIndice = 0;
                    sel.fMultiplaEscolha = model.MultiplaEscolha;
                    sel.fSelecionados = model.Selecionados;
                    break;
                case 1:
                    sel.fChaveTipoString = false;
                    sel.fCampoChave = "Empresa;Revenda";
                    sel.fCampoDescricao = "Razão Social";
                    sel.fSeparadorCampo = ".";
                    sel.fSeparadorRegistro = ",";
                    sel.fCommandText = $@" select EMPRESA,
                                                          REVENDA, 
                                                          NOME_FANTASIA,
                                                          MARCA
                                                          from GER_REVENDA {where}";
                    sel.Parameters = new { model.Marca };
                    // Adds the MARCA column for display; the key, the separators and the
                    // description column match Indice 0.
                    sel.Colunas = new[] { "Empresa", "Revenda", "Razão Social", " Marca" };
                    sel.fIndice = 0;
                    sel.fMultiplaEscolha = model.MultiplaEscolha;
                    sel.fSelecionados = model.Selecionados;
                    break;
                case 2:
                    sel.fChaveTipoString = false;
                    sel.fCampoChave = "Empresa;Revenda";
                    sel.fCampoDescricao = "Razão Social";
                    sel.fSeparadorCampo = ".";
                    sel.fSeparadorRegistro = ",";
                    // The inner join drops any branch whose MARCA has no row in GER_MARCA, so this
                    // layout can list fewer branches than Indice 0 or 1 with the same filter.
                    sel.fCommandText = $@"SELECT GR.EMPRESA,
                                                         GR.REVENDA,
                                                         GR.MARCA,
                                                         M.NOME_MARCA,
                                                         GR.NOME_FANTASIA 
                                                    FROM GER_REVENDA GR
                                              INNER JOIN GER_MARCA M on M.MARCA = GR.MARCA 
                                                         {(string.IsNullOrEmpty(model.Marca) ? "" : "WHERE GR.MARCA = :Marca")}
                                                ORDER BY GR.EMPRESA, GR.REVENDA";
                    sel.Parameters = new { model.Marca };
                    sel.Colunas = new[] { "Empresa", "Revenda", "Marca", "Nome Marca", "Razão Social" };
                    sel.fIndice = 0;
                    sel.fMultiplaEscolha = model.MultiplaEscolha;
                    sel.fSelecionados = model.Selecionados;
                    break;
            }


            sel.execute();

            return sel;
        }

        /// <summary>
        /// Returns only the distinct Empresa values, either for one company or for the
        /// company/branch pairs named in filial.
        /// </summary>
        public List<GerRevendaBaseModel> ObterRegistroGerRevenda(int empresa, string filial, IDbTransaction transaction = null)
        {
            dynamic Parameters = new { Empresa = empresa, Filial = filial };
            var Comandtext = "SELECT DISTINCT Empresa FROM GER_REVENDA";


            // With no filial, the query filters on the company alone, and Filial in the parameter
            // object goes unused.
            if (string.IsNullOrEmpty(filial))
            {
                Comandtext += " WHERE EMPRESA = :Empresa";
            }
            else
            {
                // The helper gets the existing parameter object and builds an IN-style clause over
                // the EMPRESA and REVENDA columns from the filial text. Its returned Parameter
                // replaces the original, so the query binds whatever the helper produced.
                var paramSql = CNPUtils.GetSqlInClauseEmpresaRevenda(filial, "EMPRESA", "REVENDA", Parameters);

                Parameters = paramSql.Parameter;
                Comandtext += string.Format(" WHERE {0}", paramSql.Command);
            }

            return DbContext.ObterLista<GerRevendaBaseModel>(Comandtext, Parameters, transaction);
        }

        /// <summary>
        /// Builds dropdown entries whose text is "&lt;revenda&gt; - &lt;nome fantasia&gt;", either
        /// for all of a company's branches or for the one branch in use.
        /// </summary>
        public List<ObterRevendaOrigemRS> ListarRevendasDropDown(int usuario, int empresa, int revendaAplicacao)
        {
            var consulta = "SELECT REVENDA AS Revenda, ";
            // The concatenation syntax depends on the database: CONCAT on SQL Server, the ||
            // operator otherwise. Both yield text such as "2 - Centro".
            if (DbContext.IsSqlServer())
            {
                consulta += " CONCAT(REVENDA, ' - ', NOME_FANTASIA) AS NomeFantasia";
            }
            else
            {
                consulta += " REVENDA || ' - ' || NOME_FANTASIA AS NomeFantasia";
            }

            var lista = new List<ObterRevendaOrigemRS>();
            if (new FuncoesGerais().PermissaoFuncao(usuario, 533, null))
            {
                lista.Add(new ObterRevendaOrigemRS() { Revenda = "0", NomeFantasia = "0 - TODOS" });
                consulta += " FROM GER_REVENDA WHERE EMPRESA = :empresa";
                var resultado = DbContext.ObterLista<ObterRevendaOrigemRS>(consulta, new { empresa = empresa });
                lista.AddRange(resultado);
            }
            else
            {
                consulta += " FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revendaAplicacao";
                lista = DbContext.ObterLista<ObterRevendaOrigemRS>(consulta, new { empresa = empresa, revendaAplicacao = revendaAplicacao });
            }

            return lista;
        }

        /// <summary>
        /// Builds a single-key selection grid over one company's branches, keyed by the revenda
        /// number alone.
        /// </summary>
        public SelRegistro SelRegistroRevendaUtilizado(
            SelRegistroRevendaUtilizadoRequestModel pfiltro,
            bool multipla
        )

        {
            // An Empresa of 0 is rejected with status 412 before any query runs.
            if (pfiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }

            SelRegistro sel = new SelRegistro();
            sel.fChaveTipoString = false;
            // Unlike the Empresa;Revenda layouts above, the key here is the single "Rev." column,
            // so Selecionados holds plain branch numbers separated by ",".
            sel.fCampoChave = "Rev.";
            sel.fSeparadorCampo = ".";
            sel.fSeparadorRegistro = ",";
            sel.Colunas = new[] { "Rev.", "Razão Social" };

            // The company number is written into the SQL text itself rather than bound as a
            // parameter.
            sel.fCommandText = $@"Select REVENDA as Revenda, 
                                     RAZAO_SOCIAL as RazaoSocial
                              from GER_REVENDA where EMPRESA = {pfiltro.Empresa}
                              order by REVENDA";

            sel.fIndice = 0;
            sel.fMultiplaEscolha = multipla;
            sel.fSelecionados = pfiltro.Selecionados;

            sel.fCampoDescricao = "Razão Social";
            sel.execute();

            return sel;
        }

        public List<CodEmpresaRevendaModel> ObterListaEmpresaComIntegracaoEquals()
        {

            // Lists every company/branch pair flagged with EQUALS_INTEGRACAO = 'S'. Other values,
            // or NULL, are left out.
            string Sql = @"SELECT  
                            EMPRESA AS Empresa,
                            REVENDA AS Revenda
                        FROM 
                            GER_REVENDA 
                        WHERE  
                            EQUALS_INTEGRACAO = 'S'";

            return DbContext.ObterLista<CodEmpresaRevendaModel>(Sql);
        }

        public string ObterDiretorioEquals(int empresa, int revenda)
        {

            string Sql = @"select gr.EQUALS_DIRETORIO_CSV 
                                from GER_REVENDA gr 
                                where gr.EMPRESA = :empresa
                                and gr.REVENDA = :revenda";

            // Returns the CSV directory stored for one branch, or whatever Obter yields when no
            // row or value exists.
            return DbContext.Obter<string>(Sql, new { empresa, revenda });
        }

        public decimal ObterRegistroGerPercentIR(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Reads the branch's PCT_IR as a non-nullable decimal.
            var comandtext = @"  Select PCT_IR PctIR
                                        from GER_REVENDA 
                                       where EMPRESA =  :empresa
                                         and REVENDA =  :revenda";

            return DbContext.ObterScalar<decimal>(comandtext, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Checks existence by the composite key through the base-class helper, optionally inside
        /// the caller's transaction.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("GER_REVENDA", "EMPRESA = :Empresa and REVENDA = :Revenda",
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda
                }, transaction);
        }

        /// <summary>
        /// A trailing % turns this into a prefix match, so "12345678" finds any branch whose CNPJ
        /// starts with those digits. An empty pCNPJ becomes "%" and matches any non-null CNPJ.
        /// </summary>
        public bool ExisteRegistro(string pCNPJ, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("GER_REVENDA", "CNPJ like :CNPJ",
                new
                {
                    CNPJ = pCNPJ + "%"
                }, transaction);
        }

        public GerRevendaImprimeNFSErvicoForm RetornaDadosGeraNFSOutroFormulario(int empresa, int revenda)
        {
            // Reads the four service-invoice print settings of one branch into a single model.
            return this.DbContext.Obter<GerRevendaImprimeNFSErvicoForm>(@"SELECT IMPRIME_NFSERVICOS_OUTROFORM ImprimeNFSErvicosOutroForm,
                                               PERGUNTA_SEPARA_PECSERV PerguntaSeparaPecServ,
                                               IMPNF_PECSERV_FORM_SEPARADO ImpNfPecServFormSeparado,
                                               MODELO_NFPRESTSERV ModeloNFSPrestServ
                                          from GER_REVENDA
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda", new { empresa, revenda });
        }

        /// <summary>
        /// Returns true only when the MARCA value read through BuscaGerRevenda exactly equals one
        /// of the two listed strings. Any other value, including a different case, gives false.
        /// </summary>
        public bool ValidaApolloVWMostrarParametrosVW(int Empresa, int Revenda)
        {
            var marca = BuscaGerRevenda(Empresa, Revenda, "MARCA");
            if (marca == "VW" || marca == "VOLKSWAGEM")
                return true;
            else
                return false;
        }

        public int ObterTimeoutPagamentoQRBeltaro(int empresa, int revenda)
        {
            // COALESCE turns a NULL timeout column into 0 inside the query.
            var comandtext = @"SELECT COALESCE(TIMEOUT_QRLINX, 0) 
                          FROM GER_REVENDA 
                         WHERE EMPRESA = :empresa 
                           AND REVENDA = :revenda";

            return this.DbContext.ExecuteScalar<int>(comandtext, new { empresa, revenda });
        }

        public int ObterDiasRetroEquals(int empresa, int revenda)
        {
            // The EQUALS_INTEGRACAO = 'S' condition means branches without that flag find no row.
            // That case, like a NULL column, falls back to 0.
            string Sql = @"SELECT 
	                            DIAS_ENVIO_RETRO_EQUALS 
                            FROM
	                            GER_REVENDA
                            WHERE 
                                 EMPRESA = :empresa
                            AND 
                                 REVENDA = :revenda
                            AND 
                                 EQUALS_INTEGRACAO = 'S'";

            return DbContext.ObterScalar<int?>(Sql, new
            {
                empresa,
                revenda
            }) ?? 0;
        }
        public string GetRotaDms(int empresa, int revenda)
        {
            // Reads the stored URL that GetRotaDms rewrites into the services route.
            var sql = $@"Select URL_MELVELIN
                              from GER_REVENDA
                             where EMPRESA = :empresa
                               and REVENDA = :revenda";

            // The stored URL has "MelveLinPrincipal" replaced with "Services" to get the services
            // route. A null or empty value ends in an exception rather than an empty route.
            var rota = DbContext.ExecuteScalar<string>(sql, new { empresa, revenda })?.Replace("MelveLinPrincipal", "Services");
            if (string.IsNullOrEmpty(rota))
            {
                throw new Exception("Rota não encontrada");
            }
            return rota;
        }

        public string ObterUsaNfe(int empresa, int revenda)
        {
            // Returns the raw USA_NFE value unchanged, with no default for a missing row.
            var Sql = $@"SELECT 
                                USA_NFE
                            FROM 
                                GER_REVENDA
                            WHERE  
                                EMPRESA = :empresa
                            AND 
                                REVENDA = :revenda";

            return DbContext.Obter<string>(Sql, new
            {
                empresa,
                revenda
            });
        }

        public int ObterNfeAmbiente(int empresa, int revenda)
        {
            string sql = $@"SELECT 
                                NFE_AMBIENTE
                             FROM 
                                GER_REVENDA
                             WHERE  
                                EMPRESA = :empresa
                            AND 
                                REVENDA = :revenda";

            // A missing row or NULL NFE_AMBIENTE becomes 0.
            return DbContext.ObterScalar<int?>(sql, new
            {
                empresa,
                revenda
            }) ?? 0;
        }
        /// <summary>
        /// Chooses the branch's note form for a direction and origin, then fills in the NF-e flag
        /// and the series of that form. FormularioNota starts at -1 and keeps it if nothing is
        /// chosen.
        /// </summary>
        public BuscaFormularioNotasResult BuscaFormularioNotas(int empresa, int revenda, char saidaEntrada, char origem)
        {
            BuscaFormularioNotasResult retorno = new BuscaFormularioNotasResult();
            retorno.FormularioNota = -1;

            string Sql = @"SELECT 
                           MODELO_NFVEICULOS ModeloNfveiculos,
                           MODELO_NFPECAS ModeloNfpecas, 
                           MODELO_NFOFICINA ModeloNfoficina,
                           MODELO_NFENTRADA ModeloNfentrada FROM GER_REVENDA
                       WHERE EMPRESA = :empresa
                       and REVENDA = :revenda ";

            BuscaInformacoesFormularioNotas result =
              base.DbContext.Obter<BuscaInformacoesFormularioNotas>(Sql, new
              {
                  empresa,
                  revenda
              });

            if (result != null)
            {
                // For entries ('E'), a form set specifically in MODELO_NFENTRADA takes priority
                // over the origin-based choice.
                if (saidaEntrada == 'E')
                {
                    //Caso seja Definido Revenda e Empresa do Emitente um Formulario para essa Revenda, utilizar este Formulario
                    if (result.ModeloNfentrada != null)
                    {
                        retorno.FormularioNota = (int)result.ModeloNfentrada;
                    }
                    else
                    {
                        // Origins F, L, O and S map to the workshop form, A and P to the parts
                        // form, and V to the vehicles form. Any other origin leaves the value as
                        // it was.
                        switch (origem)
                        {
                            case 'F':
                            case 'L':
                            case 'O':
                            case 'S':
                                retorno.FormularioNota = result.ModeloNfoficina;
                                break;
                            case 'A':
                            case 'P':
                                retorno.FormularioNota = result.ModeloNfpecas;
                                break;
                            case 'V':
                                retorno.FormularioNota = result.ModeloNfveiculos;
                                break;
                        }
                    }
                }
                else
                {
                    // Any direction other than 'E' uses only the origin mapping. For example,
                    // saidaEntrada 'S' with origem 'P' picks ModeloNfpecas.
                    switch (origem)
                    {
                        case 'F':
                        case 'L':
                        case 'O':
                        case 'S':
                            retorno.FormularioNota = result.ModeloNfoficina;
                            break;
                        case 'A':
                        case 'P':
                            retorno.FormularioNota = result.ModeloNfpecas;
                            break;
                        case 'V':
                            retorno.FormularioNota = result.ModeloNfveiculos;
                            break;
                    }
                }

                //Consultar Dados do Formulario
                Sql = @"SELECT NF_E NfE, SERIE_CONTINGENCIA SerieContingencia, SERIE Serie FROM GER_FORMULARIO_CAPA 
                    WHERE EMPRESA = :empresa
                    AND   FORMULARIO = :FormularioNota ";
                // This runs whatever number was chosen, including -1. With no matching form
                // header, FormularioEhNFe and both series keep the defaults of
                // BuscaFormularioNotasResult.
                var consultaNotaFiscalFormulario = base.DbContext.Obter<ConsultaNotaFiscalFormulario>(Sql, new
                {
                    empresa = empresa,
                    FormularioNota = retorno.FormularioNota,
                });

                if (consultaNotaFiscalFormulario != null)
                {
                    // A NULL NF_E is treated as '0', so only an explicit 'S' marks the form as
                    // NF-e.
                    if ((consultaNotaFiscalFormulario.NfE ?? '0') == 'S')
                    {
                        retorno.FormularioEhNFe = true;
                    }
                    else
                    {
                        retorno.FormularioEhNFe = false;
                    }

                    // A null or empty series becomes "", so callers get a non-null string whenever
                    // a form header was found.
                    if (!string.IsNullOrEmpty(consultaNotaFiscalFormulario.Serie))
                    {
                        retorno.SerieNFe = consultaNotaFiscalFormulario.Serie;
                    }
                    else
                    {
                        retorno.SerieNFe = "";
                    }

                    if (!string.IsNullOrEmpty(consultaNotaFiscalFormulario.SerieContingencia))
                    {
                        retorno.SerieNFeContingencia = consultaNotaFiscalFormulario.SerieContingencia;
                    }
                    else
                    {
                        retorno.SerieNFeContingencia = "";
                    }
                }
            }
            else
            {
                // Reached only when the branch row itself is missing. The second query is skipped
                // and FormularioNota stays -1.
                retorno.Mensagem = $@"[Erro 2050] A Revenda [{revenda}] não possui formulário de nota fiscal cadastrado.";
            }
            return retorno;
        }

        public int? RetornaDiasUtilizarNfretroativa(int empresa, int revenda)
        {
            string Sql = @"Select DIAS_UTILIZAR_NFRETROATIVA 
                     from GER_REVENDA
                    where EMPRESA = :empresa
                      and REVENDA = :revenda";

            // Unlike ObterNfeAmbiente, NULL is passed back to the caller rather than replaced with
            // 0.
            return DbContext.ExecuteScalar<int?>(Sql, new { empresa, revenda });
        }

        public char? ObtemUsarPerACrescimoPartilha(int empresa, int revenda)
        {
            // Returns the flag character of the column, or null when it is NULL. The two methods
            // that follow work the same way on other columns.
            string Sql = @"SELECT USAR_PER_ACRESCIMO_PARTILHA FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            return DbContext.ObterScalar<char?>(Sql, new { empresa, revenda });
        }
        public char? ObtemEstPecasST(int empresa, int revenda)
        {
            string Sql = @"SELECT ESTPECAS_ST FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            return DbContext.ObterScalar<char?>(Sql, new { empresa, revenda });
        }

        public char? ObtemObrigarFornecNfentrada(int empresa, int revenda)
        {
            string Sql = @"SELECT OBRIGAR_FONTE_FORNEC_NFENTRADA FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            return DbContext.ObterScalar<char?>(Sql, new { empresa, revenda });
        }

        public RetornaParametrosNotaModel RetornaParametrosNota(int empresa, int revenda)
        {
            // Reads the tax and markup settings used for notes in one query, mapped by the column
            // aliases onto RetornaParametrosNotaModel.
            string Sql = @"select 
                            TRIBUTA_FRETE TributaFrete,
                            TRIBUTA_SEGURO TributaSeguro,
                            TRIBUTA_ENCARGOS TributaEncargos,
                            PCT_MVA_ICMSST_FPF PctMvaIcmsstFpf,
                            PCT_ALIQICMS_ICMSRET_PF PctAliqicmsIcmsretPf,
                            MARGEM_LUCRO MargemLucro,
                            OBRIGAR_FONTE_FORNEC_NFENTRADA ObrigarFonteFornecNfentrada,
                            VALIDA_CHAVE_NFE_ENTRADA ValidaChaveNfeEntrada
                        from GER_REVENDA
                            WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            return DbContext.Obter<RetornaParametrosNotaModel>(Sql, new { empresa, revenda });
        }

        public PecPrecificacaoModel GetPrecificacao(int empresa, int revenda)
        {
            var sql = @$"   select  PRECIFICACAO_LINXCOMMERCE as PrecificacaoBeltaroCommerce,
									COEF_PADRAO_LINXCOMMERCE as CoeficientePadraoBeltaroCommerce
							from    GER_REVENDA
							where   EMPRESA = :empresa
								and REVENDA = :revenda
                    
            ";

            // Uses QueryFirst rather than Obter, so a missing row behaves as that DbContext method
            // does.
            return DbContext.QueryFirst<PecPrecificacaoModel>(sql, new { empresa, revenda });
        }

        public double? RetornaMargemLucro(int empresa, int revenda)
        {
            string Sql = @"select MARGEM_LUCRO from GER_REVENDA
                            WHERE EMPRESA = :empresa and REVENDA = :revenda ";
            // MARGEM_LUCRO is read as a nullable double and passed through unchanged.
            return DbContext.ObterScalar<double?>(Sql, new { empresa, revenda });
        }

        public List<ComboBoxRazaoSocialModel> ComboBoxRazaoSocial(int empresa)
        {
            // No ORDER BY is given, so the row order of the combo list is left to the database.
            string Sql = $@" SELECT REVENDA as Revenda, 
                                CLIENTE as Cliente,
                                RAZAO_SOCIAL as RazaoSocial 
                         FROM GER_REVENDA    
                                where EMPRESA = :empresa ";
            return DbContext.ObterLista<ComboBoxRazaoSocialModel>(Sql, new { empresa });
        }
    }

}
