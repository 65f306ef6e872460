/*
 * Maintains labour codes in OFI_MAODEOBRA, keyed by company and a string code, together with
 * lookups over them. The maintenance methods follow one pattern: read the existing row when there
 * is one, run the insert, update or delete through DbContext, then call
 * FuncoesGerais.GravaLogAlteracao. That call gets an operation letter, the table, a company-code
 * key and the before and after records. The other methods read a description, test a view, build a
 * SelRegistro list, search by prefix and fetch one row. They also change a single column with a
 * logged before/after and insert a reduced record that returns a message instead of logging.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public class OfiMaoDeObraModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper used in this class to write change logs after maintenance writes.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        #region MntMaodeobra
        public List<OfiMaoDeObraModel> GetOfiMntMaoDeObra(int Empresa)
        {
            // Rows of one company in code order, mapped through the aliases of GetSelectString.
            string query = GetSelectString() + " where EMPRESA = :Empresa order by MAODEOBRA";
        
            return DbContext.ObterLista<OfiMaoDeObraModel>(query, new {Empresa = Empresa});
        }

        /// <summary>
        /// Aliases turn each column into the model's property name so Obter and ObterLista can fill
        /// OfiMaoDeObraModel; callers append their own WHERE clause. ObterListaOfiMaoDeobra repeats
        /// the same aliases in its own text, so a new column has to be added in both places.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        MAODEOBRA as Maodeobra,
                        DES_RESUMIDA as DesResumida,
                        DES_MAODEOBRA as DesMaodeobra,
                        AUTORIZACAO as Autorizacao,
                        SITUACAO as Situacao,
                        DTA_SITUACAO as DtaSituacao,
                        ID_PRODUTO_LANRERIA as IdProdutoLanreria,
                        ENVIADO_DATALAKE as EnviadoDatalake,
                        DTA_ENVIADO_DATALAKE as DtaEnviadoDatalake,
                        TIPO_SELROZO as TipoSelrozo,
                        GERA_CHIP_SELROZO as GeraChipSelrozo,
                        NIVEL_HABILIDADE_SELROZO as NivelHabilidadeSelrozo,
                        COS_REVISAO as CosRevisao,
                        ENVIA_OSS_GM as EnviaOssGm,
                        SCA_DES_SERIE as ScaDesSerie
                      from OFI_MAODEOBRA";
        }

        /// <summary>
        /// All sixteen columns are inserted, and each :name placeholder is filled from the model
        /// property of the same name, so property names and placeholders must stay matched.
        /// </summary>
        public void PostOfiMntMaoDeObra(OfiMaoDeObraModel model)
        {

            string query = @"insert into OFI_MAODEOBRA 
                                       ( EMPRESA , 
                                         MAODEOBRA , 
                                         DES_RESUMIDA , 
                                         DES_MAODEOBRA ,
                                         AUTORIZACAO,
                                         SITUACAO,
                                         DTA_SITUACAO,
                                         ID_PRODUTO_LANRERIA,
                                         ENVIADO_DATALAKE,
                                         DTA_ENVIADO_DATALAKE,
                                         TIPO_SELROZO,
                                         GERA_CHIP_SELROZO,
                                         NIVEL_HABILIDADE_SELROZO,
                                         COS_REVISAO,
                                         ENVIA_OSS_GM,
                                         SCA_DES_SERIE)
                                values
                                        (:Empresa, 
                                         :Maodeobra, 
                                         :DesResumida, 
                                         :DesMaodeobra,
                                         :Autorizacao,
                                         :Situacao,
                                         :DtaSituacao,
                                         :IdProdutoLanreria,
                                         :EnviadoDatalake,
                                         :DtaEnviadoDatalake,
                                         :TipoSelrozo,
                                         :GeraChipSelrozo,
                                         :NivelHabilidadeSelrozo,
                                         :CosRevisao,
                                         :EnviaOssGm,
                                         :ScaDesSerie)";

            DbContext.Execute(query, model);
            // With no prior row, the inserted model is logged as both before and after.
            _funcoesGerais.GravaLogAlteracao(
                model.Empresa,
                1,
                "I",
                "OFI_MAODEOBRA",
                $"{model.Empresa}-{model.Maodeobra}",
                model,
                model);
        }

        /// <summary>
        /// MaodeobraAux is the code of the row to change and model.Maodeobra its new value, so the
        /// update can rename the code: with MaodeobraAux "A10" and model.Maodeobra "A11", row A10
        /// becomes A11 and the log key for company 1 is "1-A11".
        /// </summary>
        public void PutOfiMntMaoDeObra(OfiMaoDeObraModel model, string MaodeobraAux)
        {
            // The previous row is read by the old code before the update so the log keeps its
            // former values.
            var registroAnterior = DbContext.Obter<OfiMaoDeObraModel>(GetSelectString() + " where EMPRESA = :Empresa and MAODEOBRA = :MaodeobraAux", new {Empresa = model.Empresa, MaodeobraAux = MaodeobraAux });
            string query = @"update OFI_MAODEOBRA set
                                    MAODEOBRA = :Maodeobra,
                                    DES_RESUMIDA = :DesResumida,
                                    DES_MAODEOBRA = :DesMaodeobra,
                                    AUTORIZACAO = :Autorizacao,
                                    SITUACAO = :Situacao,
                                    DTA_SITUACAO = :DtaSituacao,
                                    ID_PRODUTO_LANRERIA = :IdProdutoLanreria,
                                    ENVIADO_DATALAKE = :EnviadoDatalake,
                                    DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
                                    TIPO_SELROZO = :TipoSelrozo,
                                    GERA_CHIP_SELROZO = :GeraChipSelrozo,
                                    NIVEL_HABILIDADE_SELROZO = :NivelHabilidadeSelrozo,
                                    COS_REVISAO = :CosRevisao,
                                    ENVIA_OSS_GM = :EnviaOssGm,
                                    SCA_DES_SERIE = :ScaDesSerie
                                where
                                    EMPRESA = :Empresa and
                                    MAODEOBRA = :MaodeobraAux";
           
            // An anonymous object is built because MaodeobraAux is not a property of the model;
            // every placeholder in the statement appears in it.
            DbContext.Execute(query, new { 
                Maodeobra = model.Maodeobra,
                DesResumida = model.DesResumida,
                DesMaodeobra = model.DesMaodeobra,
                Autorizacao = model.Autorizacao,
                Situacao = model.Situacao,
                DtaSituacao = model.DtaSituacao,
                IdProdutoLanreria = model.IdProdutoLanreria,
                EnviadoDatalake = model.EnviadoDatalake,
                DtaEnviadoDatalake = model.DtaEnviadoDatalake,
                TipoSelrozo = model.TipoSelrozo,
                GeraChipSelrozo = model.GeraChipSelrozo,
                NivelHabilidadeSelrozo = model.NivelHabilidadeSelrozo,
                Empresa = model.Empresa,
                CosRevisao = model.CosRevisao,
                EnviaOssGm = model.EnviaOssGm,
                ScaDesSerie = model.ScaDesSerie,
                MaodeobraAux = MaodeobraAux
            });
            _funcoesGerais.GravaLogAlteracao(
                model.Empresa,
                1,
                "A",
                "OFI_MAODEOBRA",
                $"{model.Empresa}-{model.Maodeobra}",
                registroAnterior,
                model);
        }

        public void DeleteOfiMntMaoDeObra(int Empresa, string Maodeobra)
        {
            // The existing row is read first because it cannot be read after the delete; it is
            // logged as both before and after.
            var registroAnterior = DbContext.Obter<OfiMaoDeObraModel>(GetSelectString() + " where EMPRESA = :Empresa and MAODEOBRA = :Maodeobra", new { Empresa = Empresa, Maodeobra = Maodeobra });
            string query = @"delete from OFI_MAODEOBRA 
                                where
                                    EMPRESA = :Empresa and
                                    MAODEOBRA = :Maodeobra";
            DbContext.Execute(query, new { Empresa = Empresa, Maodeobra = Maodeobra});
            _funcoesGerais.GravaLogAlteracao(
                Empresa,
                1,
                "E",
                "OFI_MAODEOBRA",
                $"{Empresa}-{Maodeobra}",
                registroAnterior,
                registroAnterior);
        }
        /// <summary>
        /// Returns ExisteRegistro's answer on whether a row exists for this company and code.
        /// </summary>
        public bool VerificaBanco(int Empresa, string Maodeobra)
        {
            return ExisteRegistro("OFI_MAODEOBRA", "EMPRESA = :Empresa and MAODEOBRA = :MaoDeObra", new { Empresa, Maodeobra });

        }
    
      
        /// <summary>
        /// Returns the short description (DES_RESUMIDA) of one code through ExecuteScalar; the
        /// optional transaction lets the read run inside the caller's.
        /// </summary>
        public string BuscaDescricaoMO(int Empresa, string Maodeobra, IDbTransaction transacao = null)
        {
            string query = @"Select OMO.DES_RESUMIDA
                                from OFI_MAODEOBRA OMO
                               where OMO.EMPRESA   = :Empresa
                                 and OMO.MAODEOBRA = :Maodeobra ";
                
            return DbContext.ExecuteScalar<string>(query, new { Empresa = Empresa, Maodeobra = Maodeobra }, transacao);
        }
        #endregion MntMaodeobra

        #region FUNÇÕES GENÉRICAS E ANTIGAS QUE PODEM SER DESCONTINUADAS E RETIRADAS
        /// <summary>
        /// True when VWB_MAODEOBRA_COS_REVISAO holds a row with this code whose INATIVO differs
        /// from 'S'. The view is not filtered by company, and a row with a null INATIVO fails the
        /// != test in SQL, so it counts as absent.
        /// </summary>
        public bool BuscaStatusEdicaoCosRevisaoVW(string maodeobra)
        {
            string query = @"SELECT 
                            vmcr.MAODEOBRA 
                         FROM
                            VWB_MAODEOBRA_COS_REVISAO vmcr
                         WHERE 
                            vmcr.MAODEOBRA = :maodeobra
                         AND
                          	vmcr.INATIVO != 'S'";

            return DbContext.ExecuteScalar<string>(query, new { maodeobra = maodeobra }) != null;
        }

        public SelRegistro SelRegistroBuscaMaoDeObra(OfiMaoDeObraBuscaSelRegistro request, bool usaOrderBy = false)
        {
            string query = "SELECT MAODEOBRA, DES_RESUMIDA FROM OFI_MAODEOBRA WHERE EMPRESA = :Empresa";
            // order by 1 sorts on the first selected column, MAODEOBRA; without it the row order
            // is left to the database.
            if (usaOrderBy)
            {
                query += " order by 1 ";
            }
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Mão de Obra";
            selRegistro.fCampoDescricao = "Descrição";

            selRegistro.Parameters = new { Empresa = request.Empresa };
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = query;
            selRegistro.Colunas = new string[2] { "Mão de Obra", "Descrição" };
            selRegistro.fIndice = 0;
            // Single or multiple choice and the codes already selected both come from the request.
            selRegistro.fMultiplaEscolha = request.MultiplaEscolha;
            selRegistro.fSelecionados = request.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Searches one company's codes by prefix. A non-empty Maodeobra wins and DesResumida is
        /// then ignored; with both empty, every code of the company is returned. Example: Maodeobra
        /// "A1" builds MAODEOBRA like 'A1' || '%', matching A1, A10 and A1B.
        /// </summary>
        public List<OfiMaoDeObraModel> ObterListaOfiMaoDeobra(OfiMaoDeObraModelRequest request, IDbTransaction transaction = null)
        {
            var query = @"select EMPRESA Empresa,
                                  MAODEOBRA Maodeobra,
                                  DES_RESUMIDA DesResumida,
                                  DES_MAODEOBRA DesMaodeobra,
                                  AUTORIZACAO Autorizacao,
                                  SITUACAO Situacao,
                                  DTA_SITUACAO DtaSituacao,
                                  ID_PRODUTO_LANRERIA IdProdutoLanreria,
                                  ENVIADO_DATALAKE EnviadoDatalake,
                                  DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
                                  TIPO_SELROZO TipoSelrozo,
                                  GERA_CHIP_SELROZO GeraChipSelrozo,
                                  NIVEL_HABILIDADE_SELROZO NivelHabilidadeSelrozo,
                                  COS_REVISAO CosRevisao,
                                  ENVIA_OSS_GM EnviaOssGm,
                                  SCA_DES_SERIE ScaDesSerie
					         from OFI_MAODEOBRA
                            where EMPRESA = :Empresa ";

            if (request.Maodeobra != null && request.Maodeobra != string.Empty)
            {
                query = query + " and MAODEOBRA like :Maodeobra || '%'";
            }
            else if (request.DesResumida != null && request.DesResumida != string.Empty)
            {
                query = query + " and DES_RESUMIDA like :DesResumida || '%' ";
            }

            // The request itself supplies the parameters, so its property names must match
            // :Empresa, :Maodeobra and :DesResumida.
            return DbContext.ObterLista<OfiMaoDeObraModel>(query, request, transaction);
        }

        public OfiMaoDeObraModel GetMaoDeObra(int empresa, string maoDeObra)
        {
            // Reads one row by company and code through the shared select.
            return DbContext.Obter<OfiMaoDeObraModel>(GetSelectString() + " where EMPRESA = :empresa and MAODEOBRA = :maoDeObra", new { empresa, maoDeObra });
        }
        /// <summary>
        /// Changes only SCA_DES_SERIE. It reads the row before and after the update on the same
        /// transaction, so the second read sees the uncommitted change and the log records the
        /// stored values rather than an in-memory model.
        /// </summary>
        public void AtualizaScaDesSerieScania(int empresa, string maodeobra, string scaDesSerie, IDbTransaction transaction = null)
        {
            var registroAnterior = DbContext.Obter<OfiMaoDeObraModel>(GetSelectString() + " where EMPRESA = :empresa and MAODEOBRA = :maodeobra", new { empresa, maodeobra }, transaction);
            string query = @"update OFI_MAODEOBRA set SCA_DES_SERIE = :scaDesSerie
                                  where EMPRESA = :empresa
                                    and MAODEOBRA = :maodeobra";
            DbContext.Execute(query, new { empresa, maodeobra, scaDesSerie }, transaction);
            var registroAtualizado = DbContext.Obter<OfiMaoDeObraModel>(GetSelectString() + " where EMPRESA = :empresa and MAODEOBRA = :maodeobra", new { empresa, maodeobra }, transaction);
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "A", "OFI_MAODEOBRA", $"{empresa}-{maodeobra}", registroAnterior, registroAtualizado, transaction);

        }

        /// <summary>
        /// Inserts only company, code and short description, leaving the other columns unset by
        /// this statement, and writes no change log, unlike PostOfiMntMaoDeObra.
        /// </summary>
        public string CadastraOfiMaodeobraSimplificada(OfiMaoDeObraSimplificadaModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO OFI_MAODEOBRA (
					EMPRESA,
					MAODEOBRA,
					DES_RESUMIDA)
					VALUES (
					:Empresa,
					:Maodeobra,
					:DesResumida)";

            var rowsAffected = DbContext.Execute(query, registro, transaction);
            // The message depends on the affected row count: any row written gives the success
            // text, zero gives the other.
            return rowsAffected > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        #endregion FUNÇÕES GENÉRICAS E ANTIGAS QUE PODEM SER DESCONTINUADAS E RETIRADAS
    }
}
