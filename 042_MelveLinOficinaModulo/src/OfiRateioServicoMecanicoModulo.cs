/*
 * Reads and writes OFI_RATEIO_SERVICO_MECANICO rows, which split a service line among one or more
 * mechanics by percentage. Reads are SQL queries run through DbContext, optionally filtered by
 * whichever model fields are positive. The batch write methods first call PreparaDados to
 * reconcile the service's single Mecanico field with its Mecanicos list. They then require the
 * percentages to sum to 100 and insert one row per mechanic; the alter path deletes the service's
 * existing rows first. Each write method opens, commits and rolls back a transaction only when the
 * caller passes none, so nested calls share the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using static MelveLin.Utils.CNPComponentes.EnumerableExtensions;
using static MelveLin.Utils.Extensions.DoubleExtensions;

namespace MelveLin.Oficina.Modulo
{
    public class OfiRateioServicoMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// Used only by ObterProximoId to draw new IDs from the numerator routine.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        
        public OfiRateioServicoMecanicoModulo() : this(null) { }

        public OfiRateioServicoMecanicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from the DbContext set up by the base constructor, so numbering runs against
            // the same context as the queries here.
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        #region Obter

        /// <summary>
        /// Returns every row unfiltered; the empty anonymous object means the query binds no
        /// parameters.
        /// </summary>
        public List<OfiRateioServicoMecanicoModel> ObterListaOfiRateioServicoMecanico(IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO NroLancamento,
						MECANICO Mecanico,
						USUARIO Usuario,
						PERCENTUAL Percentual
					FROM OFI_RATEIO_SERVICO_MECANICO";
            return DbContext.ObterLista<OfiRateioServicoMecanicoModel>(query, new { }, transaction);
        }

        /// <summary>
        /// Only identificadorRegistro.Id is referenced by the query, binding to :Id.
        /// </summary>
        public OfiRateioServicoMecanicoModel ObterRegistroOfiRateioServicoMecanico(OfiRateioServicoMecanicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO NroLancamento,
						MECANICO Mecanico,
						USUARIO Usuario,
						PERCENTUAL Percentual
					FROM OFI_RATEIO_SERVICO_MECANICO 
					WHERE 
						ID = :Id";
            return DbContext.Obter<OfiRateioServicoMecanicoModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Filters the same way as ObterRegistrosOfiRateioServicoMecanico, but joins OFI_MECANICO
        /// to add the mechanic's name. Because Mecanico is read from the joined table, a row with
        /// no matching mechanic comes back with Mecanico and Nome empty. Example: Empresa 1 and
        /// NroSolicitacao 50, all other fields 0, gives "WHERE 1 = 1 and ORSM.EMPRESA = :Empresa
        /// and ORSM.NRO_SOLICITACAO = :NroSolicitacao".
        /// </summary>
        public List<RateioServicoMecanicoModel> ObterRegistrosOfiRateioServicoMecanicoPercentual(OfiRateioServicoMecanicoModel registro, IDbTransaction transaction = null)
        {
            string query = @"SELECT OM.MECANICO Mecanico,
						       ORSM.PERCENTUAL Percentual,
                               OM.NOME Nome
					FROM OFI_RATEIO_SERVICO_MECANICO ORSM
                    LEFT JOIN OFI_MECANICO OM ON (OM.EMPRESA = ORSM.EMPRESA AND OM.REVENDA = ORSM.REVENDA AND OM.MECANICO = ORSM.MECANICO)
					WHERE 1 = 1 ";
            // A field adds a condition only when it is greater than zero, so zero or negative
            // values leave that column unfiltered.
            List<string> condicao = new List<string>();
            if (registro.Id > 0)
            {
                condicao.Add(" ORSM.ID = :Id ");
            }
            if (registro.Empresa > 0)
            {
                condicao.Add(" ORSM.EMPRESA = :Empresa ");
            }
            if (registro.Revenda > 0)
            {
                condicao.Add(" ORSM.REVENDA = :Revenda ");
            }
            if (registro.Contato > 0)
            {
                condicao.Add(" ORSM.CONTATO = :Contato ");
            }
            if (registro.NroSolicitacao > 0)
            {
                condicao.Add(" ORSM.NRO_SOLICITACAO = :NroSolicitacao ");
            }
            if (registro.NroLancamento > 0)
            {
                condicao.Add(" ORSM.NRO_LANCAMENTO = :NroLancamento ");
            }
            if (registro.Mecanico > 0)
            {
                condicao.Add(" ORSM.MECANICO = :Mecanico ");
            }
            if (registro.Usuario > 0)
            {
                condicao.Add(" ORSM.USUARIO = :Usuario ");
            }
            if (registro.Percentual > 0)
            {
                condicao.Add(" ORSM.PERCENTUAL = :Percentual ");
            }
            if (condicao.IsAny())
            {
                // The fixed "1 = 1" lets every collected condition be appended after a plain " and
                // ".
                query = query + " and " + string.Join(" and ", condicao);
            }
            // The registro object itself supplies the named parameters; unused properties are
            // simply not referenced by the SQL.
            return DbContext.ObterLista<RateioServicoMecanicoModel>(query, registro, transaction);
        }

        /// <summary>
        /// Builds a query that returns full rows matching every positive field of registro. If all
        /// fields are zero, the query returns the whole table.
        /// </summary>
        public List<OfiRateioServicoMecanicoModel> ObterRegistrosOfiRateioServicoMecanico(OfiRateioServicoMecanicoModel registro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO NroLancamento,
						MECANICO Mecanico,
						USUARIO Usuario,
						PERCENTUAL Percentual
					FROM OFI_RATEIO_SERVICO_MECANICO 
					WHERE 1 = 1 ";
            List<string> condicao = new List<string>();
            if (registro.Id > 0)
            {
                condicao.Add(" ID = :Id ");
            }
            if (registro.Empresa > 0)
            {
                condicao.Add(" EMPRESA = :Empresa ");
            }
            if (registro.Revenda > 0)
            {
                condicao.Add(" REVENDA = :Revenda ");
            }
            if (registro.Contato > 0)
            {
                condicao.Add(" CONTATO = :Contato ");
            }
            if (registro.NroSolicitacao > 0)
            {
                condicao.Add(" NRO_SOLICITACAO = :NroSolicitacao ");
            }
            if (registro.NroLancamento > 0)
            {
                condicao.Add(" NRO_LANCAMENTO = :NroLancamento ");
            }
            if (registro.Mecanico > 0)
            {
                condicao.Add(" MECANICO = :Mecanico ");
            }
            if (registro.Usuario > 0)
            {
                condicao.Add(" USUARIO = :Usuario ");
            }
            if (registro.Percentual > 0)
            {
                condicao.Add(" PERCENTUAL = :Percentual ");
            }
            if (condicao.IsAny())
            {
                query = query + " and " + string.Join(" and ", condicao);
            }
            return DbContext.ObterLista<OfiRateioServicoMecanicoModel>(query, registro, transaction);
        }

        #endregion
        
        /// <summary>
        /// Read by AjustaGerNumerador to place a new ID past the highest one already stored.
        /// </summary>
        public long ObterUltimoId(IDbTransaction transaction = null)
        {
            string query = "SELECT max(ID) FROM OFI_RATEIO_SERVICO_MECANICO";
            return DbContext.ExecuteScalar<long>(query, null, transaction);
        }

        /// <summary>
        /// Runs one query per item, matching only the five service key fields, and replaces each
        /// item's Mecanicos list with the rows found.
        /// </summary>
        public void CarregarMecanicosAtendimento(List<ManutencaoAtendimentoServicosItem> registros)
        {
            foreach (ManutencaoAtendimentoServicosItem item in registros)
            {
                item.Mecanicos = ObterRegistrosOfiRateioServicoMecanicoPercentual(new OfiRateioServicoMecanicoModel()
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Contato = item.Contato,
                    NroSolicitacao = item.NroSolicitacao,
                    NroLancamento = item.NroLancamento
                });
            }
        }

        /// <summary>
        /// Reconciles the single Mecanico field with the Mecanicos list, and does nothing unless
        /// isAutoshop is set. Example: Mecanico 7 with an empty list gives a list of one entry, 7
        /// at 100%. No Mecanico with a list [3, 5] sets Mecanico to 3. The batch methods below call
        /// it with alterando false.
        /// </summary>
        public void PreparaDados(ManutencaoAtendimentoServicosItem servico, bool isAutoshop, bool alterando = false)
        {
            if (!isAutoshop) return;
            int? mecanicoInformadoNaTela = servico.Mecanico;
            if (alterando)
            {
                servico.Mecanico = null; //Caso for alteração deve excluir os mecânicos jás gravados, entao envia como null para funcionar a lógica abaixo;
            }
            // When alterando is set, Mecanico is null here, so no list is synthesized from the
            // on-screen value.
            if (servico.Mecanico > 0 && !servico.Mecanicos.IsAny())
            {
                servico.Mecanicos = new List<RateioServicoMecanicoModel>
                {
                    new RateioServicoMecanicoModel
                    {
                        Mecanico = servico.Mecanico.Value,
                        Percentual = 100
                    }
                };
            }
            // The first list entry becomes the main mechanic when none is set, including after
            // alterando cleared it.
            if (servico.Mecanico.GetValueOrDefault() <= 0 && servico.Mecanicos.IsAny())
            {
                servico.Mecanico = servico.Mecanicos.FirstOrDefault()?.Mecanico;
            }
            // Reached with alterando when the list was empty, so Mecanico is still null and the
            // on-screen value is put back.
            if (alterando && mecanicoInformadoNaTela.HasValue && !servico.Mecanico.HasValue)
            {
                servico.Mecanico = mecanicoInformadoNaTela;
            }
        }

        /// <summary>
        /// Inserts one rateio row per mechanic of the service after PreparaDados. Nothing is
        /// written when isAutoshop is false or the prepared list is empty.
        /// </summary>
        public void CriaRegistrosOfiRateioServicoMecanico(ManutencaoAtendimentoServicosItem servico, bool isAutoshop, IDbTransaction transaction = null)
        {
            PreparaDados(servico, isAutoshop);
            if (!isAutoshop || !servico.Mecanicos.IsAny()) return;

            // Example: 60 + 40 passes; 60 + 30 = 90 throws, with 90 shown in the message.
            double percentualTotal = servico.Mecanicos.Sum(x => x.Percentual);
            if (!percentualTotal.IsEqual(100))
            {
                throw new BeltaroParametrosRequestInvalidos($"Soma dos percentuais dos mecanicos diferente de 100%, percentual informado [{percentualTotal}]");
            }
            // The method owns the transaction only when the caller gave none. Only then does it
            // commit or roll back.
            bool gerenciaTransacao = transaction == null;
            if (gerenciaTransacao)
            {
                transaction = DbContext.IniciaTransacao();
            }
            try
            {
                // One model is reused for every mechanic. Its Mecanico and Percentual are
                // overwritten each pass, and its Id is assigned inside
                // CriaRegistroOfiRateioServicoMecanico.
                OfiRateioServicoMecanicoModel registro = new OfiRateioServicoMecanicoModel {Empresa = servico.Empresa, Revenda = servico.Revenda, Contato = servico.Contato, NroSolicitacao = servico.NroSolicitacao, NroLancamento = servico.NroLancamento, Usuario = servico.Usuario, Mecanico = 0, Percentual = 0, Id = 0};
                foreach (var mecanico in servico.Mecanicos)
                {
                    registro.Mecanico = mecanico.Mecanico;
                    registro.Percentual = mecanico.Percentual;
                    // Passing the transaction keeps all inserts in one unit. A mechanic listed
                    // twice is caught by the duplicate check on the second insert, which sees the
                    // first row in the same transaction.
                    CriaRegistroOfiRateioServicoMecanico(registro, transaction);
                }

                if (gerenciaTransacao)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (gerenciaTransacao)
                {
                    DbContext.RollbackTransaction();
                }
                
                // Rethrows the original exception after any rollback, so callers see the
                // validation or database error unchanged.
                throw;
            }
        }

        /// <summary>
        /// Same flow as CriaRegistrosOfiRateioServicoMecanico, except every existing row for the
        /// service key is deleted before the new ones are inserted.
        /// </summary>
        public void AlteraRegistrosOfiRateioServicoMecanico(ManutencaoAtendimentoServicosItem servico, bool isAutoshop, IDbTransaction transaction = null)
        {
            PreparaDados(servico, isAutoshop);
            if (!isAutoshop || !servico.Mecanicos.IsAny()) return;

            double percentualTotal = servico.Mecanicos.Sum(x => x.Percentual);
            if (!percentualTotal.IsEqual(100))
            {
                throw new BeltaroParametrosRequestInvalidos($"Soma dos percentuais dos mecanicos diferente de 100%, percentual informado [{percentualTotal}]");
            }
            bool gerenciaTransacao = transaction == null;
            if (gerenciaTransacao)
            {
                transaction = DbContext.IniciaTransacao();
            }
            try
            {
                OfiRateioServicoMecanicoModel registro = new OfiRateioServicoMecanicoModel { Empresa = servico.Empresa, Revenda = servico.Revenda, Contato = servico.Contato, NroSolicitacao = servico.NroSolicitacao, NroLancamento = servico.NroLancamento, Usuario = servico.Usuario, Mecanico = 0, Percentual = 0, Id = 0 };

                // The delete must come before the inserts; otherwise the duplicate check in
                // CriaRegistroOfiRateioServicoMecanico would find the old rows and throw for any
                // mechanic kept from before.
                ExcluiRegistroPelaOfiPecaSolicitada(servico, transaction);
                foreach (var mecanico in servico.Mecanicos)
                {
                    registro.Mecanico = mecanico.Mecanico;
                    registro.Percentual = mecanico.Percentual;
                    CriaRegistroOfiRateioServicoMecanico(registro, transaction);
                }

                if (gerenciaTransacao)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (gerenciaTransacao)
                {
                    DbContext.RollbackTransaction();
                }

                throw;
            }
        }

        /// <summary>
        /// Runs only when the ID drawn from the numerator already exists in the table. It then
        /// moves the ID past the current maximum and calls ObterProximoId with that value; the
        /// returned number is discarded. Example: drawn ID 10 already exists and the max is 15, so
        /// Id becomes 16 and ObterProximoId(16) is called.
        /// </summary>
        private void AjustaGerNumerador(OfiRateioServicoMecanicoModel registro, IDbTransaction transaction = null)
        {
            if (ExisteRegistro("OFI_RATEIO_SERVICO_MECANICO", "ID = :Id ", new { registro.Id }, transaction))
            {
                long ultID = ObterUltimoId(transaction);
                if (ultID >= registro.Id)
                {
                    registro.Id = ultID + 1;
                    ObterProximoId((int)registro.Id, transaction);
                }
            }
        }

        private long ObterProximoId(int incremeto, IDbTransaction transaction = null)
        {
            return funcoesGerais.BuscaProximoNumeroTran(1, 1, "OFI_RATEIO_SERVICO_MECANICO", "ID", incremeto, "", 0, transaction);
        }

        /// <summary>
        /// Inserts a single row after rejecting a mechanic already recorded for the same service
        /// key. The ID comes from the numerator, adjusted by AjustaGerNumerador. Returns a status
        /// message rather than a flag.
        /// </summary>
        public string CriaRegistroOfiRateioServicoMecanico(OfiRateioServicoMecanicoModel registro, IDbTransaction transaction = null)
        {
            bool gerenciaTransacao = transaction == null;
            if (gerenciaTransacao)
            {
                transaction = DbContext.IniciaTransacao();
            }
            try
            {
                // Matches the five service key fields plus Mecanico, dropping any that are zero,
                // within the current transaction.
                if (ObterRegistrosOfiRateioServicoMecanico(new OfiRateioServicoMecanicoModel
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Contato = registro.Contato,
                    NroSolicitacao = registro.NroSolicitacao,
                    NroLancamento = registro.NroLancamento,
                    Mecanico = registro.Mecanico
                }, transaction).IsAny())
                {
                    throw new BeltaroParametrosRequestInvalidos($"Não é possível informar o mesmo mecânico mais de uma vez, mecânico [{registro.Mecanico}].");
                }
                
                // The ID must be drawn before AjustaGerNumerador, which checks this exact value
                // against the table.
                registro.Id = ObterProximoId(1, transaction);
                AjustaGerNumerador(registro, transaction);
                string query = @"INSERT INTO OFI_RATEIO_SERVICO_MECANICO (
					ID,
					EMPRESA,
					REVENDA,
					CONTATO,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO,
					MECANICO,
					USUARIO,
					PERCENTUAL)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Contato,
					:NroSolicitacao,
					:NroLancamento,
					:Mecanico,
					:Usuario,
					:Percentual)";
                // Success means at least one row was affected.
                bool sucesso = DbContext.Execute(query, registro, transaction) > 0;

                // The commit happens before the message is chosen. When the caller owns the
                // transaction, nothing is committed here.
                if (gerenciaTransacao)
                {
                    DbContext.CommitTransaction();
                }

                if (!sucesso)
                {
                    return "Nenhum registro foi gravado";
                }
                return "Registro gravado com sucesso";
            }
            catch (Exception)
            {
                if (gerenciaTransacao)
                {
                    DbContext.RollbackTransaction();
                }
                
                throw;
            }
        }

        /// <summary>
        /// Overwrites every column, including ID, on the row whose ID equals
        /// identificadorRegistro's; the combined update model supplies both :Id and :OriginalId. It
        /// neither opens nor commits a transaction, so it runs in whatever transaction is passed.
        /// </summary>
        public string AlteraRegistroOfiRateioServicoMecanico(OfiRateioServicoMecanicoModel registro, OfiRateioServicoMecanicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE OFI_RATEIO_SERVICO_MECANICO SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						NRO_SOLICITACAO = :NroSolicitacao,
						NRO_LANCAMENTO = :NroLancamento,
						MECANICO = :Mecanico,
						USUARIO = :Usuario,
						PERCENTUAL = :Percentual
					WHERE
						ID = :OriginalId";

            try
            {
                if ((DbContext.Execute(query, new OfiRateioServicoMecanicoUpdateModel(registro, identificadorRegistro), transaction)) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any database error is rethrown as BeltaroException with code 412, and the
                // original exception text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_RATEIO_SERVICO_MECANICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Removes all rateio rows for the service key, issuing one DELETE per row found. Key
        /// fields that are zero widen the match, as in ObterRegistrosOfiRateioServicoMecanico.
        /// </summary>
        public void ExcluiRegistroPelaOfiPecaSolicitada(ManutencaoAtendimentoServicosItem registro, IDbTransaction transaction = null)
        {
            OfiRateioServicoMecanicoModel registroRateio = new OfiRateioServicoMecanicoModel();
            registroRateio.Empresa = registro.Empresa;
            registroRateio.Revenda = registro.Revenda;
            registroRateio.Contato = registro.Contato;
            registroRateio.NroSolicitacao = registro.NroSolicitacao;
            registroRateio.NroLancamento = registro.NroLancamento;
            foreach (OfiRateioServicoMecanicoModel item in ObterRegistrosOfiRateioServicoMecanico(registroRateio, transaction))
            {
                ExcluiRegistroOfiRateioServicoMecanico(item.Id, transaction);
            }
        }

        /// <summary>
        /// Deletes by ID and reports how many rows went; a missing ID yields the "Nenhum registro"
        /// message instead of an error.
        /// </summary>
        public string ExcluiRegistroOfiRateioServicoMecanico(long id, IDbTransaction transaction = null)
        {
            string query = "DELETE FROM OFI_RATEIO_SERVICO_MECANICO WHERE ID = :Id";

            try
            {
                int retorno = DbContext.Execute(query, new OfiRateioServicoMecanicoBaseModel() { Id = id }, transaction);

                if (retorno > 0)
                {
                    return retorno + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // Wraps any database error in BeltaroException with code 412, appending the
                // original exception text.
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_RATEIO_SERVICO_MECANICO'." + e.ToString(), null, 412);
            }
        }
        
    }
}
