/*
 * Reads, creates, updates, deletes and searches promotion rows in OFI_PROMOCAO through the
 * DbContext inherited from BaseModulo, and each call can join a caller's transaction. Creation
 * first rejects a duplicate description, then takes the next ID from FuncoesGerais, inserts the
 * row and reads it back, so the caller gets the stored values. The search path builds a complete
 * SELECT as text in RetornarSqlPesquisa and hands it to ObterListaPromocaoPeriodo. Update and
 * delete failures are rethrown as BeltaroException with code 412, while zero affected rows only
 * produces a message string.
 */
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using System.Text;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPromocaoModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Passes a null context on; what DbContext then holds is decided by BaseModulo.
        /// </summary>
        public OfiPromocaoModulo()
            : this(null)
        { }

        public OfiPromocaoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            // Uses the DbContext property rather than the argument, because the base constructor
            // has already run and resolved it, even when null was passed in.
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        public List<OfiPromocaoModel> ObterListaOfiPromocao(IDbTransaction transaction = null)
        {
            // No WHERE clause, so rows of every Empresa and Revenda are returned; the aliases
            // match the model's property names.
            string strSql = $@"SELECT ID Id,
					EMPRESA Empresa,
					REVENDA Revenda,
					DESCRICAO Descricao,
					ATIVO Ativo,
					DATA_INICIO DataInicio,
					DATA_FIM DataFim FROM OFI_PROMOCAO ";

            return DbContext.ObterLista<OfiPromocaoModel>(strSql, new { }, transaction);
        }

        public OfiPromocaoModel ObterRegistroOfiPromocao(int id, IDbTransaction transaction = null)
        {
            string strSql = $@"SELECT ID Id,
					EMPRESA Empresa,
					REVENDA Revenda,
					DESCRICAO Descricao,
					ATIVO Ativo,
					DATA_INICIO DataInicio,
					DATA_FIM DataFim FROM OFI_PROMOCAO WHERE ID = {id}";

            return DbContext.Obter<OfiPromocaoModel>(strSql, new { }, transaction);
        }

        public OfiPromocaoModel CriaRegistroOfiPromocao(OfiPromocaoModel registro, IDbTransaction transaction = null)
        {
            // The comparison upper-cases both sides, so a description that differs only in case
            // counts as a duplicate within the same Empresa and Revenda.
            string strSqlCheck = $@"SELECT ID Id FROM OFI_PROMOCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND upper(DESCRICAO) = upper(:Descricao)";

            List<OfiPromocaoModel> verificaPromocao = DbContext.ObterLista<OfiPromocaoModel>(strSqlCheck, registro, transaction);

            if (verificaPromocao.Any())
            {
                throw new BeltaroException("Já existe uma promoção com a mesma descrição.", null, 412);
            }

            // Id is set before the insert so the same value can bind :Id and drive the reread; the
            // call gets the fixed arguments 1 and 1, not the record's Empresa and Revenda, and
            // runs inside the caller's transaction.
            registro.Id = funcoesGerais.BuscaProximoNumeroTran(1, 1, "OFI_PROMOCAO", "ID", Conexao: transaction);

            string strSql = $@"INSERT INTO OFI_PROMOCAO (ID,
					EMPRESA,
					REVENDA,
					DESCRICAO,
					ATIVO,
					DATA_INICIO,
					DATA_FIM) VALUES (:Id,
					:Empresa,
					:Revenda,
					:Descricao,
					:Ativo,
					:DataInicio,
					:DataFim)";

            if (DbContext.Execute(strSql, registro, transaction) > 0)
            {
                // Rereads inside the same transaction, so the uncommitted row is visible.
                return ObterRegistroOfiPromocao(registro.Id, transaction);
            }
            else
            {
                return null;
            }
        }

        public string AlteraRegistroOfiPromocao(OfiPromocaoModel registro, int id, IDbTransaction transaction = null)
        {
            // Id comes from the argument, while Empresa and Revenda come from registro; if they do
            // not match the stored row, nothing is updated and the "Nenhum registro" message comes
            // back instead of an error.
            string strSql = $@"UPDATE OFI_PROMOCAO SET 
					DESCRICAO = :Descricao,
					ATIVO = :Ativo,
					DATA_INICIO = :DataInicio,
					DATA_FIM = :DataFim 
					WHERE 
					EMPRESA = :Empresa and
                    REVENDA = :Revenda and
					ID = {id} ";
            try
            {
                if (DbContext.Execute(strSql, registro, transaction) > 0)
                {
                    return $"Registro atualizado com sucesso";
                }
                else
                {
                    return $"Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The whole exception text, stack trace included, is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_PROMOCAO'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }
        public string ExcluiRegistroOfiPromocao(int id, int empresa, int revenda, IDbTransaction transaction = null)
        {
            string strSql = $@"DELETE FROM OFI_PROMOCAO 
						WHERE 
						ID = :Id and
						EMPRESA = :Empresa and
						REVENDA = :Revenda ";
            try
            {
                // The throwaway model only carries the three named parameters.
                if (DbContext.Execute(strSql, new OfiPromocaoModel { Id = id, Empresa = empresa, Revenda = revenda }, transaction) > 0)
                {
                    return $"registro excluído com sucesso";
                }
                else
                {
                    return $"Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_PROMOCAO'." + e.ToString(), null, 412);
            }
        }



        public List<OfiPromocaoModel> ObterListaPromocaoPeriodo(OfiPromocaoPesquisaModel filter, IDbTransaction transaction = null)
        {
            // Despite its name, condicaoWhere holds the complete SELECT statement.
            string condicaoWhere = RetornarSqlPesquisa(filter);

            return DbContext.ObterLista<OfiPromocaoModel>(condicaoWhere, new { }, transaction);
        }

        private string RetornarSqlPesquisa(OfiPromocaoPesquisaModel filter)
        {
            var d = DateTime.Now;

            // Today's date, without its time, is turned into text for the connected database and
            // spliced into the SQL below.
            var dataAtual = CNPUtils.DataPSql(d.Date, Conexao.BancoDados());

            // A range counts only when both ends are set and later than DateTime.MinValue; a range
            // with one end given is ignored entirely.
            bool temPeriodoDataInicio = filter.PeriodoInicioDataInicio != null && filter.PeriodoInicioDataInicio > DateTime.MinValue && filter.PeriodoInicioDataFim != null && filter.PeriodoInicioDataFim > DateTime.MinValue;

            bool temPeriodoDataFim = filter.PeriodoFimDataInicio != null && filter.PeriodoFimDataInicio > DateTime.MinValue && filter.PeriodoFimDataFim != null && filter.PeriodoFimDataFim > DateTime.MinValue;

            string strSql = $@"SELECT ID Id,
					EMPRESA Empresa,
					REVENDA Revenda,
					DESCRICAO Descricao,
					ATIVO Ativo,
					DATA_INICIO DataInicio,
					DATA_FIM DataFim 
					FROM OFI_PROMOCAO ";

            // Every search is limited to the filter's Empresa and Revenda.
            StringBuilder condicaoWhere = new StringBuilder($" WHERE EMPRESA = {filter.Empresa} AND REVENDA = {filter.Revenda} ");

            if (!String.IsNullOrEmpty(filter.Descricao))
            {
                // Prefix match with single quotes doubled, so "Troca d'oleo" becomes LIKE 'Troca
                // d''oleo%'.
                condicaoWhere.Append($" AND DESCRICAO LIKE '{filter.Descricao.Replace("'", "''")}%' ");
            }

            // Ativo 'S' replaces both date ranges: only promotions that run today and are flagged
            // 'S' match.
            if (filter.Ativo == 'S')
            {
                condicaoWhere.Append($" AND DATA_INICIO <= {dataAtual} AND DATA_FIM >= {dataAtual} AND ATIVO = 'S'");
            }
            else
            {
                if (temPeriodoDataInicio)
                {
                    condicaoWhere.Append($" AND DATA_INICIO >= {CNPUtils.DataPSql((DateTime)filter.PeriodoInicioDataInicio, Conexao.BancoDados())} ");
                    condicaoWhere.Append($" AND DATA_INICIO <= {CNPUtils.DataPSql((DateTime)filter.PeriodoInicioDataFim, Conexao.BancoDados())} ");
                }
                if (temPeriodoDataFim)
                {

                    condicaoWhere.Append($" AND DATA_FIM >= {CNPUtils.DataPSql((DateTime)filter.PeriodoFimDataInicio, Conexao.BancoDados())} ");
                    condicaoWhere.Append($" AND DATA_FIM <= {CNPUtils.DataPSql((DateTime)filter.PeriodoFimDataFim, Conexao.BancoDados())}");

                }

            }

            // Status 1 maps to 'S', any other value except 3 maps to 'N', and null or 3 adds no
            // condition; with Ativo 'S' and Status 2, both ATIVO conditions are appended and no
            // row can match.
            if (filter.Status != null && filter.Status != 3)
            {
                string statusPromocao = filter.Status == 1 ? "S" : "N";
                condicaoWhere.Append($" AND ATIVO = '{statusPromocao}' ");
            }

            return $"{strSql} {condicaoWhere}";
        }




    }
}
