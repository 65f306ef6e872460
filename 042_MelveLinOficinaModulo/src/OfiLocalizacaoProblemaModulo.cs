/*
 * Maintains problem-location codes in OFI_LOCALIZACAO_PROBLEMA, keyed by company and location
 * number, and offers them as a lookup list. Inserts, updates and deletes each run their SQL
 * through DbContext and then record the change with FuncoesGerais.GravaLogAlteracao. Each log call
 * passes an operation letter (I, A or E), the table name, a company-location key and the record
 * before and after. Update and delete read the existing row first so the log holds its prior
 * state.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    public class OfiLocalizacaoProblemaModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper used in this class to write a change log after each write.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        #region MntLocalizacaoProblema
        public List<OfiLocalizacaoProblemaModel> GetOfiMntLocalizacaoProblema(int empresa)
        {
            string query = GetSelectString() + " where EMPRESA = :empresa order by LOCALIZACAO";

            return DbContext.ObterLista<OfiLocalizacaoProblemaModel>(query, new { empresa });
        }

        /// <summary>
        /// Column aliases match the model's property names so Obter and ObterLista can fill it;
        /// callers append their own WHERE clause.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select
                        EMPRESA as empresa,
                        LOCALIZACAO as localizacao,
                        DES_LOCALIZACAO as desLocalizacao
                     from OFI_LOCALIZACAO_PROBLEMA";
        }

        public void PostOfiMntLocalizacaoProblema(OfiLocalizacaoProblemaModel model)
        {
            string query = @"insert into OFI_LOCALIZACAO_PROBLEMA 
                                      ( EMPRESA , LOCALIZACAO , DES_LOCALIZACAO )
                                values
                                      (:empresa, :localizacao, :desLocalizacao)";
            DbContext.Execute(query, model);
            // An insert has no prior state, so the new model is logged as both the before and the
            // after record.
            _funcoesGerais.GravaLogAlteracao(
                model.empresa,
                1,
                "I",
                "OFI_LOCALIZACAO_PROBLEMA",
                $"{model.empresa}-{model.localizacao}",
                model,
                model);
        }

        /// <summary>
        /// localizacao is the current key and model.localizacao the new one, so the update can
        /// renumber a location: with localizacao 5 and model.localizacao 7, row 5 becomes 7 and the
        /// log key ends in -7.
        /// </summary>
        public void PutOfiMntLocalizacaoProblema(OfiLocalizacaoProblemaModel model, int localizacao)
        {
            // The old row is read by the current key before the update changes it.
            var registroAnterior = DbContext.Obter<OfiLocalizacaoProblemaModel>($"{GetSelectString()} where EMPRESA = :empresa and LOCALIZACAO = :localizacao", new { empresa = model.empresa, localizacao });
            string query = @"update OFI_LOCALIZACAO_PROBLEMA set
                                    LOCALIZACAO = :localizacao,
                                    DES_LOCALIZACAO = :desLocalizacao
                                where
                                    EMPRESA = :empresa and
                                    LOCALIZACAO = :localizacaoAux";
            DbContext.Execute(query, new
            {
                localizacao = model.localizacao,
                desLocalizacao = model.desLocalizacao,
                empresa = model.empresa,
                localizacaoAux = localizacao
            });
            _funcoesGerais.GravaLogAlteracao(
                model.empresa,
                1,
                "A",
                "OFI_LOCALIZACAO_PROBLEMA",
                $"{model.empresa}-{model.localizacao}",
                registroAnterior,
                model);
        }

        public void DeleteOfiMntLocalizacaoProblema(int empresa, int localizacao)
        {
            // The row must be read before the delete removes it; the same object is then logged as
            // both before and after.
            var registroAnterior = DbContext.Obter<OfiLocalizacaoProblemaModel>($"{GetSelectString()} where EMPRESA = :empresa and LOCALIZACAO = :localizacao", new { empresa, localizacao });
            string query = @"delete from OFI_LOCALIZACAO_PROBLEMA 
                                where
                                    EMPRESA = :empresa and
                                    LOCALIZACAO = :localizacao";
            DbContext.Execute(query, new { empresa, localizacao });
            _funcoesGerais.GravaLogAlteracao(
                empresa,
                1,
                "E",
                "OFI_LOCALIZACAO_PROBLEMA",
                $"{empresa}-{localizacao}",
                registroAnterior,
                registroAnterior);
        }

        /// <summary>
        /// Reports through ExisteRegistro whether a row with this company and location exists.
        /// </summary>
        public bool VerificaBanco(int empresa, int localizacao)
        {
            return ExisteRegistro("OFI_LOCALIZACAO_PROBLEMA", "EMPRESA = :empresa and LOCALIZACAO = :localizacao", new { empresa, localizacao });
        }
        #endregion MntLocalizacaoProblema

        #region SelRegistro
        public SelRegistro SelRegistroLocalizacaoProblema(SelRegistroLocalizacaoProblemaRequest pFiltro, bool multiplaEscolha = false)
        {
            string query = @" SELECT LOCALIZACAO,
                                 DES_LOCALIZACAO
                            FROM OFI_LOCALIZACAO_PROBLEMA 
                           WHERE EMPRESA = :Empresa
                        ORDER BY LOCALIZACAO";
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            // fCampoChave and fCampoDescricao carry the same labels used in Colunas below.
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";

            selRegistro.Parameters = new { Empresa = pFiltro.Empresa };
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = query;
            selRegistro.Colunas = new string[2] { "Cód.", "Descrição" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            // execute() runs only after every setting above is assigned, and the filled object is
            // returned for the caller to use.
            selRegistro.execute();
            return selRegistro;
        }
        #endregion SelRegistro
    }
}
