/*
 * Reads and writes the per-company BeltaroPromo parameter rows in GER_PARAMETRO_BELTARO_PROMO,
 * which are keyed by EMPRESA. ObterRegistro fetches one row. Salvar and ReplicarConfiguracao call
 * it inside a transaction to choose between AlteraRegistro (UPDATE) and CriaRegistro (INSERT);
 * ReplicarConfiguracao does this for each company in a comma-separated list. ObterRegistros lists
 * only rows whose company has the "ILP" product released, and ValidaIntegracaoAtiva tests whether
 * that list is non-empty. RetornarBeltaroPromoModel supplies fixed label/value option lists, and
 * SelRegistroEmpresa builds a company picker whose comma-joined selection feeds
 * ReplicarConfiguracao.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Transactions;
using System.Collections.Generic;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Application.BeltaroPromo
{
    public class GerParametroBeltaroPromoModulo : BaseModulo
    {
        /// <summary>
        /// Delegates with a null IMelveLinDbContext; which context DbContext then refers to depends
        /// on BaseModulo.
        /// </summary>
        public GerParametroBeltaroPromoModulo() : this(null)
        {
        }

        /// <summary>
        /// Used by SelRegistroEmpresa to decide whether the filter's user sees all companies or
        /// only linked ones.
        /// </summary>
        private readonly Login loginModulo = new Login();

        public GerParametroBeltaroPromoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The column aliases match the model's property names so the mapper can fill them. Callers
        /// pass their open transaction so this read sees the same unit of work as the write that
        /// follows, and they test the result with ?. so that a null result counts as no row.
        /// </summary>
        public GerParametroBeltaroPromoModel ObterRegistro(Int32 empresa, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						COMPANY_ID CompanyId,
						URL_WEBSERVICE UrlWebservice,
						CLIENT_ID ClientId,
						USER_NAME UserName,
						PASSWORD Password,
						SCOPE Scope,
						UTILIZA_PREFIXO_EMPRESA UtilizaPrefixoEmpresa,
						PREFIXO_EMPRESA PrefixoEmpresa,
						PREFIXO_PECA PrefixoPeca,
						CAMPO_CODIGO_PECA CampoCodigoPeca,
						CAMPO_DESCRICAO_PECA CampoDescricaoPeca,
						MARCA_PECA MarcaPeca,
						MARCA_PADRAO_PECA MarcaPadraoPeca,
						FAMILIA_PECA FamiliaPeca,
						CAMPO_DESCRICAO_SERVICO CampoDescricaoServico,
						URL_MOTOR UrlMotor,
						PREFIXO_SERVICO PrefixoServico,
                        CARTAO_FIDELIDADE CartaoFidelidade,
                        TIPO_CARTAO_FIDELIDADE TipoCartaoFidelidade
					FROM GER_PARAMETRO_BELTARO_PROMO 
					WHERE EMPRESA = :empresa ";

            return this.DbContext.Obter<GerParametroBeltaroPromoModel>(sql, new
            {
                empresa = empresa,
            }, transaction);
        }

        /// <summary>
        /// True when at least one company has parameters and passes the product check applied in
        /// ObterRegistros.
        /// </summary>
        public bool ValidaIntegracaoAtiva()
        {
            return this.ObterRegistros().Count > 0;
        }

        /// <summary>
        /// Reads through the shared Conexao instance, not this.DbContext, so it is outside any
        /// transaction begun by Salvar or ReplicarConfiguracao.
        /// </summary>
        public List<GerParametroBeltaroPromoModel> ObterRegistros()
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						COMPANY_ID CompanyId,
						URL_WEBSERVICE UrlWebservice,
						CLIENT_ID ClientId,
						USER_NAME UserName,
						PASSWORD Password,
						SCOPE Scope,
						UTILIZA_PREFIXO_EMPRESA UtilizaPrefixoEmpresa,
						PREFIXO_EMPRESA PrefixoEmpresa,
						PREFIXO_PECA PrefixoPeca,
						CAMPO_CODIGO_PECA CampoCodigoPeca,
						CAMPO_DESCRICAO_PECA CampoDescricaoPeca,
						MARCA_PECA MarcaPeca,
						MARCA_PADRAO_PECA MarcaPadraoPeca,
						FAMILIA_PECA FamiliaPeca,
						CAMPO_DESCRICAO_SERVICO CampoDescricaoServico,
						URL_MOTOR UrlMotor,
						PREFIXO_SERVICO PrefixoServico,
                        CARTAO_FIDELIDADE CartaoFidelidade,
                        TIPO_CARTAO_FIDELIDADE TipoCartaoFidelidade
					FROM GER_PARAMETRO_BELTARO_PROMO 
					WHERE EMPRESA > 0 ";

            // The internal flag is set on the shared connection before the read and is not reset
            // in this method.
            Conexao.GetInstance().setInternal(true);
            var retorno = Conexao.GetInstance().ObterLista<GerParametroBeltaroPromoModel>(sql, true);

            // Companies without the released product are marked with Empresa = -1 instead of being
            // removed during iteration. For example, rows for companies 1 and 2 where only 2 is
            // released yield a list holding just company 2.
            foreach (var item in retorno)
            {
                // The third argument is true here, while BeltaroPromoUtils.BeltaroPromoAtivo
                // passes false; keep the two calls consistent when changing either.
                if (!ChaveMelveLinModulo.ProdutoLiberado(item.Empresa, "ILP", true))
                {
                    item.Empresa = -1;
                }
            }
            // Keeps only positive company numbers, which drops the -1 markers; if no company
            // qualifies, the result is an empty list.
            return retorno.FindAll(x => x.Empresa > 0) ?? new List<GerParametroBeltaroPromoModel>();
        }

        /// <summary>
        /// Binds each :Name placeholder to the model property of the same name. Returns true when
        /// at least one row was inserted.
        /// </summary>
        public bool CriaRegistro(GerParametroBeltaroPromoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO GER_PARAMETRO_BELTARO_PROMO (
					            EMPRESA,
					            COMPANY_ID,
					            URL_WEBSERVICE,
					            CLIENT_ID,
					            USER_NAME,
					            PASSWORD,
					            SCOPE,
					            UTILIZA_PREFIXO_EMPRESA,
					            PREFIXO_EMPRESA,
					            PREFIXO_PECA,
					            CAMPO_CODIGO_PECA,
					            CAMPO_DESCRICAO_PECA,
					            MARCA_PECA,
					            MARCA_PADRAO_PECA,
					            FAMILIA_PECA,
					            CAMPO_DESCRICAO_SERVICO,
					            URL_MOTOR,
					            PREFIXO_SERVICO,
					            CARTAO_FIDELIDADE,
					            TIPO_CARTAO_FIDELIDADE)
					            VALUES (
					            :Empresa,
					            :CompanyId,
					            :UrlWebservice,
					            :ClientId,
					            :UserName,
					            :Password,
					            :Scope,
					            :UtilizaPrefixoEmpresa,
					            :PrefixoEmpresa,
					            :PrefixoPeca,
					            :CampoCodigoPeca,
					            :CampoDescricaoPeca,
					            :MarcaPeca,
					            :MarcaPadraoPeca,
					            :FamiliaPeca,
					            :CampoDescricaoServico,
					            :UrlMotor,
					            :PrefixoServico,
					            :CartaoFidelidade,
					            :TipoCartaoFidelidade)";

            return this.DbContext.Execute(sql, registro, transaction, true) > 0;
        }

        /// <summary>
        /// Matches on registro.Empresa and writes EMPRESA back to the same value, so this can never
        /// move a row to another company. Returns false when no row matched.
        /// </summary>
        public bool AlteraRegistro(GerParametroBeltaroPromoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE GER_PARAMETRO_BELTARO_PROMO SET 
						    EMPRESA = :Empresa,
						    COMPANY_ID = :CompanyId,
						    URL_WEBSERVICE = :UrlWebservice,
						    CLIENT_ID = :ClientId,
						    USER_NAME = :UserName,
						    PASSWORD = :Password,
						    SCOPE = :Scope,
						    UTILIZA_PREFIXO_EMPRESA = :UtilizaPrefixoEmpresa,
						    PREFIXO_EMPRESA = :PrefixoEmpresa,
						    PREFIXO_PECA = :PrefixoPeca,
						    CAMPO_CODIGO_PECA = :CampoCodigoPeca,
						    CAMPO_DESCRICAO_PECA = :CampoDescricaoPeca,
						    MARCA_PECA = :MarcaPeca,
						    MARCA_PADRAO_PECA = :MarcaPadraoPeca,
						    FAMILIA_PECA = :FamiliaPeca,
						    CAMPO_DESCRICAO_SERVICO = :CampoDescricaoServico,
						    URL_MOTOR = :UrlMotor,
						    PREFIXO_SERVICO = :PrefixoServico,
                            CARTAO_FIDELIDADE = :CartaoFidelidade,
                            TIPO_CARTAO_FIDELIDADE = :TipoCartaoFidelidade
					    WHERE EMPRESA = :Empresa ";

            try
            {
                return this.DbContext.Execute(sql, registro, transaction, true) > 0;
            }
            catch (Exception ex)
            {
                // Any execution failure is wrapped with the full original exception text and code
                // 412. Inside Salvar or ReplicarConfiguracao it is caught again and rewrapped with
                // code 500.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'GER_PARAMETRO_BELTARO_PROMO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}",
                    "", null, 412);
            }
        }

        /// <summary>
        /// Upsert for one company in its own transaction; the result is whatever the chosen update
        /// or insert returns.
        /// </summary>
        public bool Salvar(GerParametroBeltaroPromoModel registro)
        {
            var transaction = this.DbContext.BeginTrasaction();
            try
            {
                var existente = this.ObterRegistro(registro.Empresa, transaction);

                // A null result, or an Empresa of zero or below, counts as absent and sends the
                // model to CriaRegistro.
                if (existente?.Empresa > 0)
                {
                    return this.AlteraRegistro(registro, transaction);
                }
                else
                {
                    return this.CriaRegistro(registro, transaction);
                }
            }
            catch (Exception ex)
            {
                // Rolls back, then rethrows with the original exception, its message and a
                // captured stack trace under code 500.
                this.DbContext.RollbackTransaction();
                throw new BeltaroException(ex, "Falha ao gravar registro na tabela GER_PARAMETRO_BELTARO_PROMO", ex.Message, new StackTrace(true), 500);
            }
            finally
            {
                // Runs on every exit: after a normal return, and also after the rollback and
                // rethrow above.
                this.DbContext.CommitTransaction();
            }
        }

        /// <summary>
        /// Option lists are rebuilt on every call; each pairs a display Label with a code Value and
        /// is assigned to the BeltaroPromoModel property of the same name.
        /// </summary>
        public BeltaroPromoModel RetornarBeltaroPromoModel()
        {
            var CodigoPecaLista = new List<EnumValue>()
            {
                new EnumValue
                {
                    Label= "Código Interno ",
                    Value="ITEM_ESTOQUE"
                },
                new EnumValue
                {
                    Label= "Código do Fabricante ",
                    Value="ITEM_ESTOQUE_PUB"
                }
            };

            // ITEM_ESTOQUE_PUB also appears in CodigoPecaLista, so the same value is offered for
            // both the code and the description choice.
            var DescricaoPecaLista = new List<EnumValue>()
            {
                new EnumValue
                {
                    Label= "Código do fabricante",
                    Value="ITEM_ESTOQUE_PUB"
                },
                new EnumValue
                {
                    Label= "Descrição da Peça",
                    Value="DES_ITEM_ESTOQUE"
                }
            };

            var MarcaPecaLista = new List<EnumValue>()
            {
                new EnumValue
                {
                    Label= "Marca",
                    Value="GER_MARCA"
                },
                new EnumValue
                {
                    Label= "Fabricante",
                    Value="PEC_FABRICANTE"
                }
            };

            var FamiliaPecaLista = new List<EnumValue>()
            {
                new EnumValue
                {
                    Label= "Identificação",
                    Value="IDENTIFICACAO"
                },
                new EnumValue
                {
                    Label= "Tipo de Item",
                    Value="TIPO_ITEM"
                },
                new EnumValue
                {
                    Label= "Categoria Contábil",
                    Value="CATEGORIA_CONTABIL"
                },
                new EnumValue
                {
                    Label= "Grupo",
                    Value="IDENTIFICACAO_GRUPO"
                }
            };

            var DescricaoServicoLista = new List<EnumValue>()
            {
                new EnumValue
                {
                    Label= "Descrição Resumida",
                    Value="DES_RESUMIDA"
                },
                new EnumValue
                {
                    Label= "Mão de Obra",
                    Value="MAODEOBRA"
                }
            };

            return new BeltaroPromoModel()
            {
                CodigoPecaLista = CodigoPecaLista,
                DescricaoPecaLista = DescricaoPecaLista,
                FamiliaPecaLista = FamiliaPecaLista,
                MarcaPecaLista = MarcaPecaLista,
                DescricaoServicoLista = DescricaoServicoLista
            };
        }

        /// <summary>
        /// Keys are numeric (fChaveTipoString false), and multiple selections are joined with
        /// commas, which is the format ReplicarConfiguracao splits.
        /// </summary>
        public SelRegistro SelRegistroEmpresa(GerEmpresaSelRegistro pFiltro)
        {
            // When the application name is MELVELINVENDAS, the list is limited to companies with
            // the TOYO brand.
            bool venda = ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal").ToUpper() == "MELVELINVENDAS";
            // When UsuarioAdministradorApollo is true, the user table is LEFT joined, so the
            // company of every resale is listed. Otherwise an INNER join limits the list to
            // companies where the user is linked to a resale. DISTINCT collapses several resales
            // of one company into a single row, e.g. resales A and B of company 3 give one entry,
            // 3.
            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorRegistro = ",",
                fCampoChave = "Empresa",
                fCampoDescricao = "Empresa",
                Colunas = new string[]
                {
                    "Empresa"
                },
                fCommandText = $@" select DISTINCT GR.EMPRESA Empresa 
                                  from GER_REVENDA GR  
                             {(loginModulo.UsuarioAdministradorApollo(pFiltro.Usuario) ? "left" : "inner")} join 
                                       (select EMPRESA, REVENDA, USUARIO, PADRAO  
                                          from GER_USUARIO_REVENDA) GUR on (GUR.EMPRESA = GR.EMPRESA  
                                                                        and GUR.REVENDA = GR.REVENDA  
                                                                        and GUR.USUARIO = {pFiltro.Usuario}) 
                             left join (select EMPRESA, REVENDA, UTILIZA_PPS 
                                          from GER_PARAMETRO_PPS) GPP on (GPP.EMPRESA = GR.EMPRESA 
                                                                      and GPP.REVENDA = GR.REVENDA)
                              
                              {(venda ? "where GR.MARCA = 'TOYO'" : "")} ",
                fIndice = 0,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,

            };

            // Runs the built query and fills the selector before it is handed back.
            selRegistro.execute();
            return selRegistro;
        }



        /// <summary>
        /// Applies one parameter set to every selected company inside a single transaction. Passing
        /// model to AlteraRegistro and CriaRegistro requires ReplicarParametrosModel to be a
        /// GerParametroBeltaroPromoModel.
        /// </summary>
        public bool ReplicarConfiguracao(ReplicarParametrosModel model)
        {
            var transaction = this.DbContext.BeginTrasaction();
            try
            {
                // RemoveEmptyEntries drops blanks from doubled or trailing commas, so "1,,3,"
                // yields "1" and "3".
                var empresasArray = model.EmpresasSelecionadas.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < empresasArray.Length; i++)
                {
                    // Surrounding spaces are accepted, as in " 3". A non-numeric entry throws,
                    // which lands in the catch below, where the transaction is rolled back and the
                    // error rethrown. The same model object is reused: only Empresa changes per
                    // pass, and after the loop it holds the last company.
                    model.Empresa = Convert.ToInt32(empresasArray[i]);
                    var existente = this.ObterRegistro(model.Empresa, transaction);

                    if (existente?.Empresa > 0)
                    {
                        // The write results are not checked; the method returns true once every
                        // entry has been processed without an exception.
                        this.AlteraRegistro(model, transaction);
                    }
                    else
                    {
                        this.CriaRegistro(model, transaction);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                this.DbContext.RollbackTransaction();
                throw new BeltaroException(ex, "Falha ao gravar registro na tabela GER_PARAMETRO_BELTARO_PROMO", ex.Message, new StackTrace(true), 500);
            }
            finally
            {
                this.DbContext.CommitTransaction();
            }
        }
    }
}
