/*
 * Maintains economic lot records in PEC_LOTE_ECONOMICO: listing, single lookup, existence check,
 * insert, update, delete, and two selection sources (a SelRegistro grid and a dropdown list). The
 * read methods share one SELECT built by GetSelectString, whose aliases match
 * PecLotesEconomicoModel. Before an insert or update, a brand rule is checked. For GM, if a lot is
 * flagged multi-brand and has no fifth-tier quantity, the method returns the error text instead of
 * writing anything. Callers must therefore compare the returned string with "Ok", because this
 * rule never throws an exception.
 */
using System;
using System.Collections.Generic;
using MelveLin.Geral;
using System.Data;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Pecas.Modulos
{
    public class PecLotesEconomicosModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the DbContext constructor with null, leaving the choice of context to
        /// BaseModulo.
        /// </summary>
        public PecLotesEconomicosModulo()
            : this(null)
        {
        }

        /// <summary>
        /// Returned by Put/Post on success and compared by LiberadoInserirMultimarcaGM.
        /// </summary>
        private string mensagemOk = "Ok";

        /// <summary>
        /// The single validation message that Put and Post can return; ReturnMensagemErro exposes
        /// the same text.
        /// </summary>
        private string mensagemError = "É necessário informar a Quantidade referente ao Lote 5.";

        public PecLotesEconomicosModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {

        }

        public string ReturnMensagemErro() 
        { 
            return mensagemError; 
        }

        /// <summary>
        /// The comparison ignores case because of ToUpper, so "gm" and "Gm" both return true. A
        /// null marca throws.
        /// </summary>
        public bool LiberarQuantidadeMultimarca(string marca)
        {
            return marca.ToUpper() == "GM" ? true : false;
        }

        /// <summary>
        /// Same case-insensitive equality test as the GM check, against a different brand constant.
        /// </summary>
        public bool LiberarDatasValidadeItensPromocao(string marca)
        {
            return marca.ToUpper() == "RALRETOR" ? true : false;
        }

        public bool FordCamposLotesEconomicos(string marca)
        {
            return marca.ToUpper() == "FORD" ? true : false;
        }

        public List<PecLotesEconomicoModel> GetMntLotesEconomicosPecas(
             int empresa,
             IDbTransaction transaction = null)
        {
            // The filter and ordering are appended to the shared SELECT, so the list comes back
            // sorted by COD_LOTE.
            var query = GetSelectString() + " WHERE EMPRESA = :empresa ORDER BY COD_LOTE";

            var parametros = new { EMPRESA = empresa };

            return DbContext.ObterLista<PecLotesEconomicoModel>(
                sqlCommand: query,
                parameters: parametros,
                transaction: transaction
            );
        }

        public PecLotesEconomicoModel GetMntLotesEconomicoPeca(int empresa, string codLote,
            IDbTransaction transaction = null)
        {
            var query = GetSelectString() + " WHERE EMPRESA = :empresa and COD_LOTE = :codLote";

            var parametros = new
            {
                EMPRESA = empresa,
                COD_LOTE = codLote
            };

            return DbContext.Obter<PecLotesEconomicoModel>(
                sqlCommand: query,
                parameters: parametros,
                transaction: transaction
            );
        }

        /// <summary>
        /// Shared by both Get methods. Its aliases are the names that Dapper-style mapping uses to
        /// fill PecLotesEconomicoModel. Renaming a model property requires the matching alias to
        /// change here too.
        /// </summary>
        internal static string GetSelectString()
        {
            return
                @"SELECT EMPRESA AS empresa,
                                        COD_LOTE AS codLote,
                                        DES_LOTE AS desLote,
                                        DESCONTO_1 AS desconto1,
                                        QUANTIDADE_1 AS quantidade1,
                                        DESCONTO_2 AS desconto2,
                                        QUANTIDADE_2 AS quantidade2,
                                        DESCONTO_3 AS desconto3,
                                        QUANTIDADE_3 AS quantidade3,
                                        DESCONTO_4 AS desconto4,
                                        QUANTIDADE_4 AS quantidade4,
                                        DESCONTO_5 AS desconto5,
                                        QUANTIDADE_5 AS quantidade5,
                                        MULTIMARCAS_GM AS multimarcasGm,
                                        QUANTIDADE_MULTIMARCAS AS quantidadeMultimarcas,
                                        COLUNA_ITEM AS colunaItem,
                                        DESCONTO_MAXIMO AS descontoMaximo,
                                        DTA_VALIDADE_INI_1 AS dataValidadeIni_1,
                                        DTA_VALIDADE_FIM_1 AS dataValidadeFim_1,
                                        DTA_VALIDADE_INI_2 AS dataValidadeIni_2,
                                        DTA_VALIDADE_FIM_2 AS dataValidadeFim_2,
                                        DTA_VALIDADE_INI_3 AS dataValidadeIni_3,
                                        DTA_VALIDADE_FIM_3 AS dataValidadeFim_3,
                                        DTA_VALIDADE_INI_4 AS dataValidadeIni_4,
                                        DTA_VALIDADE_FIM_4 AS dataValidadeFim_4,
                                        DTA_VALIDADE_INI_5 AS dataValidadeIni_5,
                                        DTA_VALIDADE_FIM_5 AS dataValidadeFim_5
                                        FROM PEC_LOTE_ECONOMICO";
        }

        /// <summary>
        /// codLoteUpdate is the lot's current code and is used in the WHERE clause. The model's
        /// codLote becomes the new value, so a lot can be renamed in place.
        /// </summary>
        public string PutMntLotesEconomicosPecas(
            PecLotesEconomicoModel model,
            string codLoteUpdate,
            string marca,
            IDbTransaction transaction = null)
        {

            var query =
                @"UPDATE PEC_LOTE_ECONOMICO SET EMPRESA = :empresa, COD_LOTE = :codLote, DES_LOTE = :desLote, 
                                DESCONTO_1 = :desconto1,  QUANTIDADE_1 = :quantidade1, 
                                DESCONTO_2 = :desconto2, QUANTIDADE_2 = :quantidade2, 
                                DESCONTO_3 = :desconto3, QUANTIDADE_3 = :quantidade3, 
                                DESCONTO_4 = :desconto4, QUANTIDADE_4 = :quantidade4, 
                                DESCONTO_5 = :desconto5, QUANTIDADE_5 = :quantidade5, 
                                MULTIMARCAS_GM = :multimarcasGm, QUANTIDADE_MULTIMARCAS = :quantidadeMultimarcas, 
                                COLUNA_ITEM = :colunaItem, DESCONTO_MAXIMO = :descontoMaximo, 
                                DTA_VALIDADE_INI_1 = :dataValidadeIni_1, DTA_VALIDADE_FIM_1 = :dataValidadeFim_1, 
                                DTA_VALIDADE_INI_2 = :dataValidadeIni_2, DTA_VALIDADE_FIM_2 = :dataValidadeFim_2, 
                                DTA_VALIDADE_INI_3 = :dataValidadeIni_3, DTA_VALIDADE_FIM_3 = :dataValidadeFim_3, 
                                DTA_VALIDADE_INI_4 = :dataValidadeIni_4, DTA_VALIDADE_FIM_4 = :dataValidadeFim_4, 
                                DTA_VALIDADE_INI_5 = :dataValidadeIni_5, DTA_VALIDADE_FIM_5 = :dataValidadeFim_5
                                WHERE EMPRESA = :empresa
                                AND COD_LOTE = '" + codLoteUpdate?.Replace("'", "''") + "'";

            // Rejects the update only when all three parts hold. For example, quantidade5 null,
            // multimarcasGm 'S' and marca "GM" return the error text and nothing is written. The
            // same lot under "FORD" is saved.
            if(LiberadoInserirMultimarcaGM(model.quantidade5) != mensagemOk && model.multimarcasGm == 'S' && LiberarQuantidadeMultimarca(marca))
            {
                return mensagemError;
            }
            
            // The affected-row count is not checked, so updating a code that does not exist still
            // returns "Ok".
            DbContext.Execute(
                    query,
                    model,
                    transaction
                );

            return mensagemOk;
        }

        /// <summary>
        /// Returns "Ok" when quantidade5 has a value, and the error text otherwise. Zero counts as
        /// a value.
        /// </summary>
        private string LiberadoInserirMultimarcaGM(int? quantidade5)
        {
            if (quantidade5 != null)
            {
                return mensagemOk;
            }

            return mensagemError;
        }

        public string PostMntLotesEconomicosPecas(
            PecLotesEconomicoModel model,
            string marca,
            IDbTransaction transaction = null)
        {
            var query =
                @"INSERT INTO PEC_LOTE_ECONOMICO ( EMPRESA, COD_LOTE, DES_LOTE, DESCONTO_1, QUANTIDADE_1, 
                                                                 DESCONTO_2, QUANTIDADE_2, DESCONTO_3, QUANTIDADE_3,
                                                                 DESCONTO_4, QUANTIDADE_4, DESCONTO_5, QUANTIDADE_5,
                                                                 MULTIMARCAS_GM, QUANTIDADE_MULTIMARCAS, COLUNA_ITEM,
                                                                 DESCONTO_MAXIMO, DTA_VALIDADE_INI_1, DTA_VALIDADE_FIM_1,
                                                                 DTA_VALIDADE_INI_2, DTA_VALIDADE_FIM_2, DTA_VALIDADE_INI_3,
                                                                 DTA_VALIDADE_FIM_3, DTA_VALIDADE_INI_4, DTA_VALIDADE_FIM_4,
                                                                 DTA_VALIDADE_INI_5, DTA_VALIDADE_FIM_5)
                                                                 VALUES ( :empresa, :codLote, :desLote, 
                                                                            :desconto1, :quantidade1, :desconto2, :quantidade2,
                                                                            :desconto3, :quantidade3, :desconto4, :quantidade4,
                                                                            :desconto5, :quantidade5, :multimarcasGm, :quantidadeMultimarcas,
                                                                            :colunaItem, :descontoMaximo, :dataValidadeIni_1,
                                                                            :dataValidadeFim_1, 
                                                                            :dataValidadeIni_2,
                                                                            :dataValidadeFim_2, 
                                                                            :dataValidadeIni_3, 
                                                                            :dataValidadeFim_3, 
                                                                            :dataValidadeIni_4, 
                                                                            :dataValidadeFim_4, 
                                                                            :dataValidadeIni_5, 
                                                                            :dataValidadeFim_5 )";

            // Same three-part GM rule as the update; it runs before the INSERT.
            if (LiberadoInserirMultimarcaGM(model.quantidade5) != mensagemOk && model.multimarcasGm == 'S' && LiberarQuantidadeMultimarca(marca))
            {
                return mensagemError;
            }

            DbContext.Execute(
                    query,
                    model,
                    transaction
                );

            return mensagemOk;
        }

        /// <summary>
        /// An existence check that selects only the key columns. It is true when a row with this
        /// empresa and code is found.
        /// </summary>
        public bool VerificaBanco(int empresa, string codLote,
            IDbTransaction transaction = null)
        {
            var query = "SELECT EMPRESA AS empresa, COD_LOTE as codLote FROM PEC_LOTE_ECONOMICO WHERE EMPRESA = :empresa AND COD_LOTE = :codLote";

            return DbContext.Obter<PecLotesEconomicoModel>(
                sqlCommand: query,
                parameters: new { empresa = empresa, codLote = codLote },
                transaction: transaction
            ) != null;
        }

        /// <summary>
        /// Runs no validation and checks no row count, so deleting a missing lot fails silently.
        /// </summary>
        public void DeleteMntLotesEconomicosPecas(
            int empresa,
            string codLote,
            IDbTransaction transaction = null)
        {
            var query =
                "DELETE FROM PEC_LOTE_ECONOMICO WHERE EMPRESA = :empresa AND COD_LOTE = :codLote";

            DbContext.Execute(
                    query,
                    new { empresa = empresa, codLote = codLote },
                    transaction
                );
        }

        /// <summary>
        /// Obtém uma grid pelos dados da tabela de lotes economicos de pecas (PEC_LOTE_ECONOMICO)
        /// </summary>
        /// <param name="filtro">filtro com a empresa e os registros selecionados</param>
        /// <param name="indice">indice de exibição na grid</param>
        /// <returns>SelRegistro que é usado para montar a grid de seleção de registros</returns>
        public SelRegistro SelRegistroLotesEconomicos(
              SelRegistroLotesEconomicosModel filtro,
              int indice = 0,
              bool MultiplaEscolha = false)
        {
            // The grid lists code/description pairs for one empresa. Empresa is interpolated into
            // the SQL text and not bound. fIndice is always set to 0, whatever indice was passed.
            SelRegistro Registro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Lote",
                fCampoDescricao = "Descricao",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",

                fCommandText = @$"SELECT COD_LOTE AS Lote, 
                                             DES_LOTE AS Descricao 
                                        FROM PEC_LOTE_ECONOMICO 
                                       WHERE EMPRESA = {filtro.Empresa} 
                                       ORDER BY COD_LOTE",
                Colunas = new string[2] { "Lote", "Descrição" },
                fIndice = 0
            };

            // The caller's multi-select flag and previously selected keys are copied into the grid
            // before execute.
            Registro.fMultiplaEscolha = MultiplaEscolha;
            Registro.fSelecionados = filtro.Selecionados;

            // Index 1 only adds a space after the comma that separates registros, for example "1,
            // 2" instead of "1,2".
            if (indice == 1)
            {
                Registro.fSeparadorRegistro = ", ";
            }

            // The grid is populated before it is returned, so callers receive rows and not just a
            // configuration.
            Registro.execute();

            return Registro;
        }

        /// <summary>
        /// Retorna os dados dos lotes economicos referente a um dropdown.
        /// </summary>
        /// <param name="empresa">Parâmetro para pesquisar os dados dos lotes economicos de uma empresa especifica.</param>
        public List<PecLotesEconomicoDropDownModel> ListarLotesEconomicosDropDown(int empresa)
        {
            // Same columns and ordering as the SelRegistro grid, but here the empresa is bound as
            // a parameter and the rows map to dropdown models.
            var query =
                @"SELECT COD_LOTE AS Lote, 
                                       DES_LOTE AS Descricao 
                                  FROM PEC_LOTE_ECONOMICO 
                                 WHERE EMPRESA = :empresa 
                                 ORDER BY COD_LOTE";

            return DbContext.ObterLista<PecLotesEconomicoDropDownModel>(
                sqlCommand: query,
                parameters: new { empresa = empresa }
            );
        }
    }
}
