/*
 * Writes one SMS contact row into CAC_CONTATO and computes MAX-plus-one sequence numbers. Both
 * GravaContatoSms overloads follow the same path: they use the caller's transaction or open one,
 * settle the Empresa and Revenda keys, look up a department in FAT_VENDEDOR by user and then by
 * contact, draw a new CONTATO number with BuscaProximoNumeroTran, and insert the row. Each
 * overload commits only a transaction it opened itself. BuscaProximoNumero builds its MAX query
 * over any table and key set, committing or rolling back only when it owns the transaction.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
#pragma warning disable CS1591
        #region *** Métodos ***
        /// <summary>
        /// Saves an SMS contact taken from a model and returns true once the insert has run; any
        /// failure in the insert or the commit surfaces as a BeltaroException instead.
        /// </summary>
        public bool GravaContatoSms(GravaContatoSmsModel contatoModel, IDbTransaction transaction = null)
        {
            // A zero OS number becomes null, so NRO_OS is stored empty rather than as 0.
            int? NroOs = (contatoModel.ContatoSmsModel.NroOs != 0 ? contatoModel.ContatoSmsModel.NroOs : null);

            // Set only when this method opens the transaction, so a caller's transaction is left
            // for the caller to commit.
            bool commit = false;
            int departamento = 0;
            if (transaction is null)
            {
                transaction = DbContext.BeginTrasaction();
                commit = true;
            }

            // The model is replaced before any lookup, so the department query, the numbering and
            // the insert all use the Empresa and Revenda that VerificaEmpresaRevendaContatoSms
            // returns.
            contatoModel.ContatoSmsModel = VerificaEmpresaRevendaContatoSms(contatoModel.ContatoSmsModel);

            // The department comes first from the seller row of the logged user.
            string depto = DbContext.ExecuteScalar<string>(@"select DEPARTAMENTO from FAT_VENDEDOR
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and USUARIO = :Usuario ", new { Empresa = contatoModel.ContatoSmsModel.Empresa, Revenda = contatoModel.ContatoSmsModel.Revenda, Usuario = contatoModel.ContatoSmsModel.UsuarioLogado }, transaction);

            if (!string.IsNullOrEmpty(depto))
            {
                departamento = depto.ToInt();
            }
            else
            {
                // Fallback when the user has no department: try the seller row tied to the
                // originating contact. If both lookups find nothing, departamento stays 0.
                if (contatoModel.ContatoSmsModel.NroContato != 0)
                {
                    depto = DbContext.ExecuteScalar<string>(@"select DEPARTAMENTO from FAT_VENDEDOR
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and CONTATO = :NroContato ", new { Empresa = contatoModel.ContatoSmsModel.Empresa, Revenda = contatoModel.ContatoSmsModel.Revenda, NroContato = contatoModel.ContatoSmsModel.NroContato }, transaction);
                    if (!string.IsNullOrEmpty(depto))
                    {
                        departamento = depto.ToInt();
                    }
                }
            }

            // The new CONTATO number is drawn in the same transaction as the insert that uses it.
            int Contato = BuscaProximoNumeroTran(contatoModel.ContatoSmsModel.Empresa, contatoModel.ContatoSmsModel.Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);

            string sqlInsert =
                   @"insert into CAC_CONTATO 
                           (EMPRESA,
                            REVENDA,
                            CONTATO,
                            DTA_CONTATO,
                            SITUACAO,
                            DES_CONTATO,
                            ATIVO_PASSIVO,
                            DEPARTAMENTO, 
                            NRO_OS,
                            TIPO_CONTATO,
                            SUB_TIPO_CONTATO,
                            USUARIO_ABRIU,
                            USUARIO_ENCAMINHADO_ORIGINAL,
                            USUARIO_ENCAMINHADO,
                            CLIENTE,
                            FORMA_CONTATO,
                            ORIGEM_TRAFEGO,
                            ORIGEM,
                            FORMA_CADASTRO,
                            PAIS_CELULAR_SMS, 
                            DDD_CELULAR_SMS, 
                            CELULAR_SMS, 
                            TIPO_SMS ,
                            CONTATO_ORIGEM_SMS) 
                        values (
                            :Empresa,
                            :Revenda,
                            :Contato,
                            :DataContato,
                            :Situacao,
                            :DesContato,
                            :AtivoPassivo,
                            :departamento,
                            :nroOs,
                            :TipoContato,
                            :SubTipoContato,
                            :UsuarioAbriu,
                            :UsuarioEncaminhadoOriginal,
                            :UsuarioEncaminhado,
                            :Cliente,
                            :FormaContato,
                            :OrigemTrafego,
                            :Origem,
                            :FormaCadastro,
                            :PaisCelularSMS,
                            :DDDCelularSMS,
                            :CelularSMS,
                            :TipoSms,
                            :ContatoOrigemSMS)";
            try
            {
                // Origem, FormaCadastro and Situacao are fixed values here, and the logged user
                // fills all three user columns. ContatoOrigemSMS keeps the originating contact
                // only when it is positive; otherwise it is stored as null.
                DbContext.Execute(sqlInsert, new
                {
                    Empresa = contatoModel.ContatoSmsModel.Empresa,
                    Revenda = contatoModel.ContatoSmsModel.Revenda,
                    Contato = Contato,
                    DataContato = contatoModel.DataContato,
                    Situacao = "A",
                    DesContato = contatoModel.DescricaoContato,
                    AtivoPassivo = "P",
                    Departamento = departamento,
                    nroOs = NroOs,
                    TipoContato = contatoModel.TipoContato,
                    SubTipoContato = contatoModel.SubTipoContato,
                    UsuarioAbriu = contatoModel.ContatoSmsModel.UsuarioLogado,
                    UsuarioEncaminhadoOriginal = contatoModel.ContatoSmsModel.UsuarioLogado,
                    UsuarioEncaminhado = contatoModel.ContatoSmsModel.UsuarioLogado,
                    Cliente = contatoModel.ContatoSmsModel.Cliente,
                    FormaContato = contatoModel.FormaContato,
                    OrigemTrafego = contatoModel.OrigemTrafego,
                    Origem = "A",
                    FormaCadastro = "A",
                    PaisCelularSMS = contatoModel.ContatoSmsModel.CodPais,
                    DDDCelularSMS = contatoModel.ContatoSmsModel.Ddd,
                    CelularSMS = contatoModel.ContatoSmsModel.Celular,
                    TipoSms = contatoModel.ContatoSmsModel.TipoSms,
                    ContatoOrigemSMS = (contatoModel.ContatoSmsModel.NroContato > 0 ? contatoModel.ContatoSmsModel.NroContato : null)
                }, transaction, true);

                // Inside the try, so a failed commit is also reported as the 412 error below.
                if (commit)
                {
                    DbContext.CommitTransaction(transaction);
                }

                return true;
            }
            catch
            {
                // The original exception is not passed on; callers see only this message with
                // status 412.
                throw new BeltaroException("Erro ao gravar o contato de SMS", statusCode: 412);
            }
        }

        /// <summary>
        /// Same insert as the model-based overload, but it takes loose values and may move the
        /// record to another Empresa and Revenda when the originating contact lives there.
        /// </summary>
        public bool GravaContatoSMS(int Empresa, int Revenda, int Usuario, DateTime DtaContato, string Texto,
                                    string TipoSMS, int TipoContato, int SubTipoContato, int FormaContato, int OrigemTrafego,
                                    int CodPais, int DDD, int Celular, int Cliente, int NroOS, int? NroContato, DbTransaction transaction = null)
        {
            int Contato = 0;
            int departamento = 0;
            string OS = "";
            bool retorno = false;

            bool commit = false;
            if (transaction is null)
            {
                transaction = DbContext.BeginTrasaction();
                commit = true;
            }

            // Zero maps to a null OS so NRO_OS stays empty; any other number is sent as its text.
            if (NroOS == 0)
                OS = null;
            else
                OS = NroOS.ToString();

            // A null NroContato fails this test, since lifted comparison with null is false, so
            // the relocation step is skipped.
            if (NroContato > 0)
            {
                // Checks whether the originating contact exists for this client under the given
                // Empresa and Revenda.
                string temContato = DbContext.ExecuteScalar<string>(@"select CONTATO
                    from CAC_CONTATO
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and CONTATO = :NroContato
                      and CLIENTE = :Cliente ", new { Empresa, Revenda, NroContato, Cliente }, transaction);

                if (string.IsNullOrEmpty(temContato))
                {
                    // If it does not, the contact is looked up for this client in any Empresa and
                    // Revenda, newest DTA_CONTATO first.
                    var groupContato = DbContext.ToDictionary(@"select EMPRESA, REVENDA
                       from CAC_CONTATO
                      where CONTATO = :NroContato
                        and CLIENTE = :Cliente
                      order by DTA_CONTATO DESC", new { NroContato, Cliente }, transaction);

                    if (groupContato != null)
                    {
                        // Overwrites the parameters, so the department lookup, the numbering and
                        // the insert below all use the found keys. Example: contact 500 of client
                        // 10 exists only under Empresa 2, Revenda 1; a call with Empresa 1 writes
                        // the new row under Empresa 2, Revenda 1.
                        Empresa = groupContato["EMPRESA"].ToString().ToInt();
                        Revenda = groupContato["REVENDA"].ToString().ToInt();
                    }
                }
            }

            // The department lookup uses the Empresa and Revenda as settled above.
            string depto = DbContext.ExecuteScalar<string>(@"select DEPARTAMENTO from FAT_VENDEDOR
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and USUARIO = :Usuario ", new { Empresa, Revenda, Usuario }, transaction);
            if (!string.IsNullOrEmpty(depto))
            {
                departamento = depto.ToInt();
            }
            else
            {
                // A null NroContato passes this test, since null != 0 is true. The query then runs
                // with a null parameter, which SQL equality matches to no row, so departamento
                // stays 0.
                if (NroContato != 0)
                {
                    depto = DbContext.ExecuteScalar<string>(@"select DEPARTAMENTO from FAT_VENDEDOR
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and CONTATO = :NroContato ", new { Empresa, Revenda, NroContato }, transaction);
                    if (!string.IsNullOrEmpty(depto))
                    {
                        departamento = depto.ToInt();
                    }
                }
            }

            // Numbered under the possibly relocated keys, inside the same transaction as the
            // insert.
            Contato = BuscaProximoNumeroTran(Empresa, Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transaction);
            string sqlInsert =
                   @"insert into CAC_CONTATO 
                           (EMPRESA,
                            REVENDA,
                            CONTATO,
                            DTA_CONTATO,
                            SITUACAO,
                            DES_CONTATO,
                            ATIVO_PASSIVO,
                            DEPARTAMENTO, 
                            NRO_OS,
                            TIPO_CONTATO,
                            SUB_TIPO_CONTATO,
                            USUARIO_ABRIU,
                            USUARIO_ENCAMINHADO_ORIGINAL,
                            USUARIO_ENCAMINHADO,
                            CLIENTE,
                            FORMA_CONTATO,
                            ORIGEM_TRAFEGO,
                            ORIGEM,
                            FORMA_CADASTRO,
                            PAIS_CELULAR_SMS, 
                            DDD_CELULAR_SMS, 
                            CELULAR_SMS, 
                            TIPO_SMS ,
                            CONTATO_ORIGEM_SMS) 
                        values (
                            :Empresa,
                            :Revenda,
                            :Contato,
                            :DtaContato,
                            :Situacao,
                            :DesContato,
                            :AtivoPassivo,
                            :Departamento,
                            :OS,
                            :TipoContato,
                            :SubTipoContato,
                            :UsuarioAbriu,
                            :UsuarioEncaminhadoOriginal,
                            :UsuarioEncaminhado,
                            :Cliente,
                            :FormaContato,
                            :OrigemTrafego,
                            :Origem,
                            :FormaCadastro,
                            :PaisCelularSMS,
                            :DDDCelularSMS,
                            :CelularSMS,
                            :TipoSMS,
                            :ContatoOrigemSMS)";
            try
            {
                // ContatoOrigemSMS is stored only for a positive NroContato; null or non-positive
                // values become null.
                DbContext.Execute(sqlInsert, new
                {
                    Empresa,
                    Revenda,
                    Contato,
                    DtaContato,
                    Situacao = "A",
                    DesContato = Texto,
                    AtivoPassivo = "P",
                    Departamento = departamento,
                    OS,
                    TipoContato,
                    SubTipoContato,
                    UsuarioAbriu = Usuario,
                    UsuarioEncaminhadoOriginal = Usuario,
                    UsuarioEncaminhado = Usuario,
                    Cliente,
                    FormaContato,
                    OrigemTrafego,
                    Origem = "A",
                    FormaCadastro = "A",
                    PaisCelularSMS = CodPais,
                    DDDCelularSMS = DDD,
                    CelularSMS = Celular,
                    TipoSMS,
                    ContatoOrigemSMS = (NroContato > 0 ? NroContato : null)
                }, transaction, true);
                // Only reached when the insert did not throw; the method never returns false.
                retorno = true;
            }
            catch
            {
                // Failures in the insert surface only as this 412 error, with the original
                // exception dropped.
                throw new BeltaroException("Erro ao gravar o contato de SMS", statusCode: 412);
            }

            // Outside the try here, so a failed commit propagates as its own exception, unlike the
            // model-based overload.
            if (commit)
            {
                DbContext.CommitTransaction(transaction);
            }
            return retorno;
        }

        /// <summary>
        /// Returns the highest nomeCampoSequencia in tabela among rows matching every key plus one,
        /// or 1 when no row matches. Example: a maximum of 41 gives 42. The result is never null.
        /// </summary>
        public int? BuscaProximoNumero(Dictionary<string,object> keys, string nomeCampoSequencia, string tabela, IDbTransaction trasaction = null)
        {


            // True when the caller supplied a transaction; the branch below uses this to decide
            // who commits.
            var newTransaction = trasaction is not null ;

            var transaction = trasaction ?? DbContext.BeginTrasaction();
            // Keys and parameters follow the dictionary's enumeration order. keys must not be
            // empty, or the WHERE and GROUP BY clauses would be left with nothing after them.
            var keysList = keys.Select(x => x.Key).ToList();
            StringBuilder sql = new StringBuilder("select ");
            var parametros = new Dictionary<string, object>();
          
            var i = 0;
            // Column and table names are placed into the SQL text as given; only the key values
            // travel as parameters.
            sql.AppendLine($"Max({nomeCampoSequencia})");
            sql.AppendLine($"FROM {tabela}");
            sql.AppendLine("WHERE ");
            // Builds "k0 = :p0 AND k1 = :p1 ..." using the shared counter i for both the parameter
            // name and the placement of AND.
            keysList.ForEach(x =>
            {
                parametros.Add("p" + i, keys[x]);
                if (i == 0)
                {
                    sql.AppendLine( x + " = :p" + i);
                }
                else
                {
                    sql.AppendLine(" AND " + x + " = :p" + i);
                }
                i++;
            });
            sql.AppendLine("GROUP BY ");
            // The counter is reset so the GROUP BY list puts a comma before every key but the
            // first.
            i = 0;
            keysList.ForEach(x => {

                if (i == 0)
                {
                    sql.AppendLine(x);
                }
                else
                {
                    sql.AppendLine("," + x);
                }
                i++;
            });

            // No transaction was supplied, so the one opened above is committed after the read and
            // rolled back on failure.
            if (!newTransaction)
            {

                try
                {
                    var retorno = DbContext.ObterScalar<int?>(sql.ToString(), parametros, transaction);
                    transaction.Commit();
                    // A null MAX, meaning no matching rows, counts as 0, so the first number is 1.
                    return new int?(retorno.GetValueOrDefault(0) + 1);
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    // Rethrows with the original message and inner message, but without a status
                    // code.
                    throw new BeltaroException(ex.Message, ex.InnerException?.Message, statusCode: null, source: null);
                }
            }
            else
            {
                // With the caller's transaction, nothing is committed or rolled back here, and
                // exceptions propagate as thrown.
                var retorno = DbContext.ObterScalar<int?>(sql.ToString(), parametros, transaction);
                return new int?(retorno.GetValueOrDefault(0) + 1);
            }
        
        }

        #endregion
#pragma warning restore CS1591
    }
}
