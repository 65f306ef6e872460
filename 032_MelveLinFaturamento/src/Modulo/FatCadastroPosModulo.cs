/*
 * Reads and maintains POS terminal records in FAT_CADASTRO_POS, keyed by empresa, revenda and
 * ID_POS, together with their linked salespeople, which travel on the model as one comma-separated
 * string. Reads fill Vendedores through FatCadastroPosVendedoresModulo, which joins the link rows
 * into that string, and writes split it back into link rows through InserirVendedores. Post, Put
 * and Delete each open a transaction on DbContext and pass it to every step, nested module calls
 * included. On failure they roll back and rethrow as BeltaroException, and they write a change log
 * through FuncoesGerais with the key empresa-revenda-IdPos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Models;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCadastroPosModulo : BaseModulo
    {
        /// <summary>
        /// Used by the insert, update and delete methods only to write the change log after their
        /// database work.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Column aliases match the CadastroMaquininhaModel properties; callers append their own
        /// where clause, which is why the text ends with a space.
        /// </summary>
        private const string SQL_SELECT = @"select EMPRESA as Empresa,
                                                   REVENDA as Revenda,
                                                   ID_POS as IdPos,
                                                   DES_POS as DesPos,
                                                   NUMERO_SERIE as NumeroSerie,
                                                   MODELO_POS as ModeloPos,
                                                   MARCA_IMPRESSORA as MarcaImpressora,
                                                   CODIGO_MD5 as CodigoMd5,
                                                   VERSAO_SOFTWARE_BASICO as VersaoSoftwareBasico
                                              from FAT_CADASTRO_POS ";

        public FatCadastroPosModulo()
        {
        }

        public FatCadastroPosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Lists every terminal of one empresa and revenda, then runs one salesperson query per
        /// terminal, so n terminals cost n + 1 queries. The two ints are placed straight into the
        /// SQL text rather than bound, and no transaction is used.
        /// </summary>
        public List<CadastroMaquininhaModel> GetCadCartaoPos(int empresa, int revenda)
        {
            var SQL = $"{SQL_SELECT} where EMPRESA = {empresa} and REVENDA = {revenda}";

            var cadCartaoPos = DbContext.ObterLista<CadastroMaquininhaModel>(SQL);
            foreach (var item in cadCartaoPos)
            {
                item.Vendedores = new FatCadastroPosVendedoresModulo(DbContext).ObterVendedores(empresa, revenda, item.IdPos);                
            }

            return cadCartaoPos;
        }

        /// <summary>
        /// Same columns as SQL_SELECT but with bound parameters and an optional transaction, so Put
        /// and Delete can read a row inside the transaction they hold open. A full key match gives
        /// zero or one row, but the result is still a list.
        /// </summary>
        public List<CadastroMaquininhaModel> GetCadCartaoPos(int empresa, int revenda, int idPos, IDbTransaction transaction = null)
        {
            var SQL = @"select EMPRESA as Empresa,
                                                   REVENDA as Revenda,
                                                   ID_POS as IdPos,
                                                   DES_POS as DesPos,
                                                   NUMERO_SERIE as NumeroSerie,
                                                   MODELO_POS as ModeloPos,
                                                   MARCA_IMPRESSORA as MarcaImpressora,
                                                   CODIGO_MD5 as CodigoMd5,
                                                   VERSAO_SOFTWARE_BASICO as VersaoSoftwareBasico
                                              from FAT_CADASTRO_POS  where EMPRESA = :empresa 
                                           and REVENDA = :revenda 
                                           and ID_POS = :idPos";

            var cadCartaoPos = DbContext.ObterLista<CadastroMaquininhaModel>(SQL, new { empresa, revenda, idPos}, transaction);

            foreach (var item in cadCartaoPos)
            {
                // Passing the same transaction lets the salesperson read see rows already changed
                // inside it.
                item.Vendedores = new FatCadastroPosVendedoresModulo(DbContext).ObterVendedores(empresa, revenda, item.IdPos, transaction);
            }

            return cadCartaoPos;
        }

        /// <summary>
        /// Inserts the terminal and then one link row per salesperson in a single transaction, so
        /// either both land or neither does.
        /// </summary>
        public void PostCadCartaoPos(CadastroMaquininhaModel cadCartaoPos)
        {
            var transaction = DbContext.BeginTrasaction();
            try
            {
                var sqlInsert = $@"insert into FAT_CADASTRO_POS ( EMPRESA , REVENDA, ID_POS, DES_POS, NUMERO_SERIE, MODELO_POS, MARCA_IMPRESSORA,CODIGO_MD5, VERSAO_SOFTWARE_BASICO) 
                                                 values (:Empresa, :Revenda, :IdPos, :DesPos, :NumeroSerie, :ModeloPos, :MarcaImpressora, :CodigoMd5, :VersaoSoftwareBasico)";

                DbContext.Execute(sqlInsert, cadCartaoPos, transaction);

                if (cadCartaoPos.Vendedores.IsAny())
                {
                    InserirVendedores(cadCartaoPos.Empresa, cadCartaoPos.Revenda, cadCartaoPos.IdPos, cadCartaoPos.Vendedores, transaction);
                }
                
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                // Only the original exception's message survives, appended to the fixed text.
                throw new ExceptionManager.BeltaroException("Erro ao inserir registro. " + e.Message);
            }

            // Runs after the try block, so a failure while logging surfaces as-is and does not
            // undo the committed insert. The same object is passed as both the before and after
            // value; empresa 1, revenda 2, IdPos 30 give the key "1-2-30".
            _funcoesGerais.GravaLogAlteracao(cadCartaoPos.Empresa, cadCartaoPos.Revenda, "I", "FAT_CADASTRO_POS", $"{cadCartaoPos.Empresa}-{cadCartaoPos.Revenda}-{cadCartaoPos.IdPos}", cadCartaoPos, cadCartaoPos);
        }

        /// <summary>
        /// Returns a new GUID as upper-case text, hex digits and hyphens.
        /// </summary>
        public string GeraGuid()
        {
            return Guid.NewGuid().ToString().ToUpper();
        }

        /// <summary>
        /// IdPosAntigo is the terminal's current key and cadCartaoPos.IdPos the key it will have,
        /// so the update can renumber a terminal. Links are removed under the old key and recreated
        /// under the new one, which replaces the whole set rather than merging it.
        /// </summary>
        public void PutCadCartaoPos(CadastroMaquininhaModel cadCartaoPos, int IdPosAntigo)
        {
            var transaction = DbContext.BeginTrasaction();
            try
            {
                new FatCadastroPosVendedoresModulo(DbContext).DeletarVendedores(cadCartaoPos.Empresa, cadCartaoPos.Revenda, IdPosAntigo, transaction);

                // Read before the update so the log can record the previous values.
                var cadCartaoPosAntigo = GetCadCartaoPos(cadCartaoPos.Empresa, cadCartaoPos.Revenda, IdPosAntigo, transaction);

                var SQL = $@"update FAT_CADASTRO_POS set                            
                            ID_POS = :IdPos,
                            DES_POS = :DesPos,
                            NUMERO_SERIE = :NumeroSerie,
                            MODELO_POS = :ModeloPos,
                            MARCA_IMPRESSORA = :MarcaImpressora,
                            CODIGO_MD5 = :CodigoMd5,
                            VERSAO_SOFTWARE_BASICO = :VersaoSoftwareBasico                            
                            where EMPRESA = :Empresa
                            and Revenda = :Revenda                        
                            and ID_POS = {IdPosAntigo}
                            ";

                // IdPosAntigo is an int placed into the SQL text; the other values bind from the
                // model's properties by name, so ID_POS receives the new id.
                DbContext.Execute(SQL, cadCartaoPos, transaction);

                // A null or empty string leaves the terminal with no salespeople, since the old
                // links were already deleted above.
                if (!string.IsNullOrEmpty(cadCartaoPos.Vendedores))
                {
                    InserirVendedores(cadCartaoPos.Empresa, cadCartaoPos.Revenda, cadCartaoPos.IdPos, cadCartaoPos.Vendedores, transaction);
                }

                DbContext.CommitTransaction(transaction);
                

                // Logged inside the try after the commit, with the snapshot read before the update
                // as the old value and the incoming model as the new one.
                _funcoesGerais.GravaLogAlteracao(cadCartaoPos.Empresa, cadCartaoPos.Revenda, "A", "FAT_CADASTRO_POS", $"{cadCartaoPos.Empresa}-{cadCartaoPos.Revenda}-{cadCartaoPos.IdPos}", cadCartaoPosAntigo, cadCartaoPos);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                throw new ExceptionManager.BeltaroException("Erro ao atualiar o registro. " + e.Message);
            }
        }

        /// <summary>
        /// Removes the link rows before the terminal row, reads the terminal for the log in
        /// between, and commits all three steps together.
        /// </summary>
        public void DeleteCadCartaoPos(int empresa, int revenda, int idPos)
        {
            var transaction = DbContext.BeginTrasaction();
            try
            {
                new FatCadastroPosVendedoresModulo(DbContext).DeletarVendedores(empresa, revenda, idPos, transaction);

                var cadCartaoPos = GetCadCartaoPos(empresa, revenda, idPos, transaction);

                var SQL = @"delete from FAT_CADASTRO_POS where EMPRESA = :empresa 
                                                               and REVENDA = :revenda 
                                                               and ID_POS = :idPos";

                DbContext.Execute(SQL, new { empresa, revenda, idPos}, transaction);

                DbContext.CommitTransaction(transaction);

                _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "FAT_CADASTRO_POS", $"{empresa}-{revenda}-{idPos}", cadCartaoPos, cadCartaoPos);
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(transaction);
                throw new ExceptionManager.BeltaroException("Erro ao deletar o registro. " + e.Message);
            }
        }

        /// <summary>
        /// Splits on commas and converts each piece with Convert.ToInt32, so "12,15" inserts
        /// salespeople 12 and 15, and spaces around a number are accepted. An empty piece, as in
        /// "12,,15" or a trailing comma, throws FormatException. That exception reaches the
        /// caller's catch and rolls the whole transaction back.
        /// </summary>
        public void InserirVendedores(int empresa, int revenda, int idPos, string vendedores, IDbTransaction transaction)
        {
            var vendedoresArray = vendedores.Split(",");
            foreach (var item in vendedoresArray)
            {
                var vendedorPos = new FatCadastroPosVendedoresModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Vendedor = Convert.ToInt32(item),
                    IdPos = idPos
                };

                new FatCadastroPosVendedoresModulo(DbContext).Inserir(vendedorPos, transaction);
            }
        }

        /// <summary>
        /// The query is filtered by the empresa, revenda and idPos parameters. It returns the
        /// terminal's serial once when the terminal has at least one salesperson.
        /// </summary>
        public List<string> ObterSeriais(int empresa, int revenda, int idPos, IDbTransaction transaction = null)
        {
            var SQL = @"SELECT DISTINCT FCP.NUMERO_SERIE
                              FROM FAT_CADASTRO_POS FCP
                            INNER JOIN FAT_CADASTRO_POS_VENDEDORES FCPV ON FCP.EMPRESA = FCPV.EMPRESA
                                                                       AND FCP.REVENDA = FCPV.REVENDA
                                                                       AND FCP.ID_POS = FCPV.ID_POS
                             WHERE FCP.EMPRESA = :empresa
                               AND FCP.REVENDA = :revenda
                               AND FCP.ID_POS = :idPos";

            // An empty list comes back when the terminal has no link rows or does not exist.
            return DbContext.ObterListaScalar<string>(SQL, new { empresa, revenda, idPos}, transaction);
        }
    }
}
