/*
 * Maintains the fleet-size bands in OFI_TAMANHO_FROTA, each a key with a description, a minimum
 * and maximum, and an optional TAM_FROTA_RENAULT value. Insert and update first run ValidaMarca,
 * which requires that value for dealerships of the RENA and NISS brands. They then run Verifica,
 * which, for users with fleet-type scheduling enabled, rejects missing, inverted or overlapping
 * ranges. Update and delete read the prior row, change the table and write the change log inside
 * one transaction, turning any failure into a 412 error. Every log entry is recorded under company
 * 1 and dealership 1.
 */
using Dapper;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    public class OfiTamanhoFrotaModulo : BaseModulo
    {
        public string GetSelectString()
        {
            // A shared column list with aliases matching OfiTamanhoFrotaModel. Callers append
            // WHERE or ORDER BY, which is why the text ends with a space.
            return @"SELECT TAMANHO_FROTA as TamanhoFrota,
                                DESCRICAO as Descricao,
                                MINIMO as Minimo,
                                MAXIMO as Maximo,
                                TAM_FROTA_RENAULT as TamFrotaRenault
                        from OFI_TAMANHO_FROTA ";
        }

        public List<OfiTamanhoFrotaModel> GetTamanhoFrota()
        {
            // Sorted by the start of the range, with the key breaking ties.
            string sqlCommand = GetSelectString() + @" order by MINIMO, TAMANHO_FROTA";

            return DbContext.ObterLista<OfiTamanhoFrotaModel>(sqlCommand, new { });
        }

        public void ValidaMarca(OfiTamanhoFrotaModel model, int empresa, int revenda)
        {
            GerRevendaModulo revendaModulo = new GerRevendaModulo(empresa, revenda);
            // The brand comes from the dealership record; dealerships of other brands accept a
            // null TamFrotaRenault.
            if (model.TamFrotaRenault == null && revendaModulo.Marca == "RENA")
            {
                throw new BeltaroException("Tamanho de Frota Renault", statusCode: 412);
            }
            else if (model.TamFrotaRenault == null && revendaModulo.Marca == "NISS")
            {
                throw new BeltaroException("Tamanho de Frota Drabetix", statusCode: 412);
            }
        }

        public void PostTamanhoFrota(OfiTamanhoFrotaModel model, int empresa, int revenda, int usuario)
        {
            ValidaMarca(model, empresa, revenda);
            Verifica(model, usuario);

            //Inserir tamanho de frota
            var sqlCommand = @"INSERT INTO OFI_TAMANHO_FROTA
                        ( TAMANHO_FROTA , DESCRICAO , MINIMO , MAXIMO , TAM_FROTA_RENAULT)
                        values
                        ( :TamanhoFrota, :Descricao, :Minimo, :Maximo, :TamFrotaRenault)";

            DbContext.Execute(sqlCommand, model);

            // The inserted model is logged as both the before and the after image, under its key,
            // or under an empty key when that is null.
            new FuncoesGerais().GravaLogAlteracao(empresa: 1, revenda: 1, "I", "OFI_TAMANHO_FROTA",
                chave: model.TamanhoFrota ?? "", objAnterior: model, objAtual: model);
        }

        public void PutTamanhoFrota(OfiTamanhoFrotaModel model, int empresa, int revenda, int usuario, string TamanhoFrotaAux)
        {
            ValidaMarca(model, empresa, revenda);
            // The band being edited is still stored under its previous key during the range check.
            Verifica(model, usuario, TamanhoFrotaAux);

            // ValidaMarca and Verifica ran before this point, so their own 412 messages reach the
            // caller unchanged; only failures from here on become the generic message.
            var dbTransaction = this.DbContext.BeginTrasaction();
            try
            {
                // Reads the row under its old key to serve as the log's before image.
                OfiTamanhoFrotaModel antes = this.DbContext.Obter<OfiTamanhoFrotaModel>(GetSelectString()+ " WHERE TAMANHO_FROTA = :TamanhoFrotaAux ", new { TamanhoFrotaAux }, dbTransaction);

                // The key itself may change: the row is found by TamanhoFrotaAux and receives
                // model.TamanhoFrota.
                this.DbContext.Execute(@"UPDATE OFI_TAMANHO_FROTA SET
                        TAMANHO_FROTA = :TamanhoFrota,
                        DESCRICAO = :Descricao,
                        MINIMO = :Minimo,
                        MAXIMO = :Maximo,
                        TAM_FROTA_RENAULT = :TamFrotaRenault
                        where  
                        TAMANHO_FROTA = :TamanhoFrotaAux ",
                        new
                        {
                            model.TamanhoFrota,
                            model.Descricao,
                            model.Minimo,
                            model.Maximo,
                            model.TamFrotaRenault,
                            TamanhoFrotaAux
                        }, dbTransaction,  true);

                new FuncoesGerais(this.DbContext).GravaLogAlteracao(empresa: 1, revenda: 1, "A", "OFI_TAMANHO_FROTA",
                     chave: model.TamanhoFrota ?? "", objAnterior: antes, objAtual: model, transacao: dbTransaction);

                this.DbContext.CommitTransaction();

            }
            catch
            {
                // Every exception, whatever its cause, is reported as the row being in use
                // elsewhere.
                this.DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível atualizar o registro, pois o mesmo é utilizado em outras tabelas do sistema.", statusCode: 412);
            }
        }

        public void DeleteTamanhoFrota(int empresa, int revenda, int usuario, string TamanhoFrota)
        {
            var sqlgetTamanhoFrota = GetSelectString() + " WHERE TAMANHO_FROTA = :TamanhoFrota";
            // The before image is read outside the transaction and also supplies the key written
            // to the log.
            OfiTamanhoFrotaModel antes = this.DbContext.Obter<OfiTamanhoFrotaModel>(sqlgetTamanhoFrota, new { TamanhoFrota });

            var dbTransaction = this.DbContext.BeginTrasaction();
            try
            {
                this.DbContext.Execute(@"DELETE FROM OFI_TAMANHO_FROTA
                        where
                        TAMANHO_FROTA = :TamanhoFrota ",
                        new
                        {
                            TamanhoFrota
                        }, dbTransaction, true);

                new FuncoesGerais(this.DbContext).GravaLogAlteracao(empresa: 1, revenda: 1, "E", "OFI_TAMANHO_FROTA",
                   chave: antes.TamanhoFrota ?? "", objAnterior: antes, objAtual: antes, transacao: dbTransaction);

                this.DbContext.CommitTransaction();
            }
            catch
            {
                this.DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível atualizar o registro, pois o mesmo é utilizado em outras tabelas do sistema.", statusCode: 412);
            }
        }

        /// <summary>
        /// The range check applies only when HabilitarAgendaTipoFrota is true for the user;
        /// otherwise any range is accepted, including missing bounds.
        /// </summary>
        private void Verifica(OfiTamanhoFrotaModel model, int usuario, string tamanhoFrotaGravado = null)
        {
            UsuariosModulo usuariosModulo = new UsuariosModulo();
            if (usuariosModulo.HabilitarAgendaTipoFrota(usuario))
            {
                bool retorno = false;

                // Missing or inverted bounds fail without querying the table.
                if (model.Minimo == null || model.Maximo == null || (model.Minimo > model.Maximo))
                {
                    retorno = true;
                }
                else
                {
                    // A stored band matches when the new minimum or maximum falls inside it, or
                    // when the new range encloses it entirely.
                    string sql = @"SELECT TAMANHO_FROTA
                            FROM OFI_TAMANHO_FROTA
                            where
                            (:Minimo >= MINIMO and
                             :Minimo <= MAXIMO) or
                            (:Maximo >= MINIMO and
                             :Maximo <= MAXIMO) or
                            (:Minimo < MINIMO and
                             :Maximo > MAXIMO)
                            order by MINIMO";
                    // Minimo and Maximo are bound from the model by name.
                    List<IDictionary<string, object>> listTamanhoFrota = DbContext.ToListDictionary(sql, model, commandTimeout: null);
                    if ((listTamanhoFrota != null) && (listTamanhoFrota.Count > 0))
                    {
                        // Two or more overlapping bands always fail. Example: with bands A 1–10
                        // and B 11–20, a new range of 5–15 touches both and is rejected.
                        if (listTamanhoFrota.Count > 1)
                        {
                            retorno = true;
                        }
                        else if ((tamanhoFrotaGravado ?? model.TamanhoFrota) != listTamanhoFrota[0]["TAMANHO_FROTA"].ToString())
                        {
                            // A single overlap is allowed only when it is the band being saved.
                            // Editing A from 1–10 to 2–9 matches just A under its stored key and
                            // passes, while a new band 3–4 also matches only A, under a different
                            // key, and fails.
                            retorno = true;
                        }
                    }
                }
                if (retorno)
                {
                    throw new BeltaroException("É necessário informar um intervalo válido nos campos Mínimo e Máximo.", statusCode: 412);
                }
            }
        }
    }
}
